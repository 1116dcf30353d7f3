// Stand-in for the TV platform's Tizen.TV.Application.Utility.ResourceLoader. The repo only names it (033 gives it
// an alias and calls nothing on it), so it has no members here.
namespace Tizen.TV.Application.Utility
{
    public static class ResourceLoader
    {
    }
}
