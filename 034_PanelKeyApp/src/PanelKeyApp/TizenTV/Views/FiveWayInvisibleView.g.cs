// InitializeComponent of FiveWayInvisibleView.xaml (what the toolkit's XAML generator makes): the x:Name fields, filled by
// the NUI stand-in's XAML loader from the embedded .xaml.
using Tizen.TV.FLUX.Component;

namespace PanelKeyApp.TizenTV.Views
{
    public partial class FiveWayInvisibleView
    {

        private void InitializeComponent()
        {
            global::Tizen.NUI.Xaml.Extensions.LoadFromXaml(this, typeof(FiveWayInvisibleView));
        }

        private void ExitXaml()
        {
            global::Tizen.NUI.EXaml.EXamlExtensions.DisposeXamlElements(this);
        }
    }
}
