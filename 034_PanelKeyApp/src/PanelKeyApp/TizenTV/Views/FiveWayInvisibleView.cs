using Tizen.TV.FLUX.Component;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend FiveWayInvisibleView.xaml to apply app logic
    /// </summary>
    [Tizen.NUI.Xaml.XamlCompilation(Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
    public partial class FiveWayInvisibleView : RootLayout
    {
        /// <summary>
        /// An empty layout on the default layer, used for five-way key handling with nothing
        /// visible.
        /// </summary>
        public FiveWayInvisibleView() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            InitializeComponent();
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            // Guards against repeated Dispose calls.
            if (Disposed)
            {
                return;
            }

            // The XAML is released only on explicit disposal, before the base class frees the
            // native view.
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                //Called by User
                ExitXaml();
            }

            //You must call base.Dispose(type) at last
            base.Dispose(type);
        }
    }
}
