// Stand-in addition for the setup wizard (070): the layout direction of a layout-direction change under the name
// the toolkit gives it.
namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        public partial class LayoutDirectionChangedEventArgs
        {
            public ViewLayoutDirectionType LayoutDirection => Type;
        }
    }
}
