/*
 * Code-behind for a compiled-XAML root layout, with empty setup hooks and a disposal step that
 * tears down XAML state before the base cleanup.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;
using Tizen.NUI.Xaml;

namespace Tizen.TV.Prism.One
{
    [XamlFilePath("Views/remoteless/DirectionalPadMenu.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectionalPadMenu : RootLayout
    {
        protected virtual void InitializeAppLogic()
        {
        }

        void SetProperties()
        {
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed) return;
            // Only explicit disposal calls ExitXaml, and a repeated call returns early at the
            // Disposed check.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
                ExitXaml();
            base.Dispose(type);
        }
    }
}
