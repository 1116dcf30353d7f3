// Stand-in for the platform's feedback player (Tizen.System.Feedback): named by the parts, not called.
namespace Tizen.System
{
    public class Feedback
    {
    }
}
