// Stand-in for the toolkit's VisualView (Tizen.NUI.BaseComponents.VisualView): a view that holds visuals. Nothing is
// drawn.
namespace Tizen.NUI.BaseComponents
{
    public class VisualView : View
    {
    }
}
