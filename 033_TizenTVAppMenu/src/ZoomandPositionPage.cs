using Tizen.TV.FLUX;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The plugin page.
    /// </summary>
    internal class ZoomandPositionPage : SettingViewPluginPageBase
    {
        /// <summary>
        /// The ZoomandPositionPage Constructor.
        /// </summary>
        public ZoomandPositionPage() { }

        /// <summary>
        /// Create the page
        /// </summary>
        /// <param name="bgView">background view</param>
        /// <param name="root">root tile of the page</param>
        public override void Create(FluxView bgView, NSTile root)
        {
            // The base call runs first so that RootTile is set before CreateViewModel reads it.
            base.Create(bgView, root);

            // The view model must exist before CreateView, which builds nothing when ViewModel is
            // not a SettingListViewModel.
            CreateViewModel(root);
            CreateView(bgView);
        }

        /// <summary>
        /// Destroy the page
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// Create the plugin View
        /// </summary>
        public override void CreateView(FluxView myView)
        {
            // If ViewModel is not a SettingListViewModel, MainView is left unchanged.
            if (ViewModel is SettingListViewModel viewModel)
            {
                var settingView = new ZoomandPositionView(viewModel);
                settingView?.CreateViews(myView);
                MainView = settingView;
            }
        }

        /// <summary>
        /// Create the plugin ViewModel
        /// </summary>
        /// <param name="root">root tile of the page</param>
        public override void CreateViewModel(NSTile root)
        {
            var viewModel = new SettingListViewModel();
            // The root comes from RootTile rather than the root parameter, so it depends on
            // base.Create having run.
            viewModel.SetRoot(RootTile);
            ViewModel = viewModel;
        }

    }
}
