// Stand-in addition for the setup wizard app (026): the toolkit's VisualView (a view that holds visuals),
// named by the wizard's Resource holder. Nothing is drawn.
namespace Tizen.NUI.BaseComponents
{
    public class VisualView : View
    {
    }
}
