/*
 * Defines a screen control menu layout built from compiled XAML, whose constructor loads the
 * markup, applies properties, runs an overridable logic hook and then updates the layout, in that
 * order.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Xaml;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Prism.One
{
    [XamlFilePath("Views/remoteless/OneWayControlMenuForScreen.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteLessControlMenuForScreen : RootLayout
    {
        public RemoteLessControlMenuForScreen(Tizen.NUI.Layer parent, LayoutTypes type, bool enableDefaultBackground) : base(parent, type, enableDefaultBackground)
        {
            InitializeComponent();
            SetProperties();
            InitializeAppLogic();
            UpdateLayout();
        }

        /// <summary>
        /// Runs after the XAML tree exists and before UpdateLayout, so overrides can reach the
        /// loaded elements.
        /// </summary>
        protected virtual void InitializeAppLogic()
        {

        }

        void SetProperties()
        {

        }

        protected override void Dispose(DisposeTypes type)
        {
            // Repeated disposal returns here, so ExitXaml runs at most once.
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                //Called by User
                ExitXaml();
            }

            base.Dispose(type);
        }
    }
}
