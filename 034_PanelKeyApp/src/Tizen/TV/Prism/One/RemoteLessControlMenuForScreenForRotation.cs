/*
 * Root layout built from XAML: the constructor loads components, applies properties, runs the
 * overridable InitializeAppLogic hook, then updates layout. Dispose calls ExitXaml only on
 * explicit disposal.
 */
namespace Tizen.TV.Prism.One
{
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.NUI.Binding;
    using Tizen.NUI.Xaml;

    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Tizen.TV.UIFW.UIConfig;

#pragma warning disable CS0108,CS1591
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteLessControlMenuForScreenForRotation : RootLayout
    {
        public RemoteLessControlMenuForScreenForRotation(Layer parent, LayoutTypes type, bool enableDefaultBackground) :
            base(parent, type, enableDefaultBackground)
        {
            InitializeComponent();
            SetProperties();

            // Subclasses override this to add behaviour; it runs after the markup and properties
            // are set, so it can use them.
            InitializeAppLogic();

            this.UpdateLayout();
        }

        protected virtual void InitializeAppLogic()
        {

        }

        private void SetProperties()
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Returning early stops a repeated Dispose call from cleaning up twice.
            if (base.Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                ExitXaml();
            }

            base.Dispose(type);
        }
    }
#pragma warning restore CS0108,CS1591
}
