using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The plugin page.
    /// </summary>
    internal class PixelRefreshPage : SettingViewPluginPageBase
    {   
        /// <summary>
        /// The PixelRefreshPage Constructor.
        /// </summary>
        public PixelRefreshPage() { }

        /// <summary>
        /// Create the page
        /// </summary>
        /// <param name="bgView">background view</param>
        /// <param name="root">root tile of the page</param>
        public override void Create(FluxView bgView, NSTile root)
        {
            FSLogger.InfoC("Page Create Start");

            // The base call runs first so that RootTile is set before CreateViewModel reads it.
            base.Create(bgView, root);

            // The view model must exist before CreateView, which builds nothing when ViewModel is
            // not a SettingListViewModel.
            CreateViewModel(root);
            CreateView(bgView);

            FSLogger.InfoC("Page Create End");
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
            FSLogger.InfoC("CreateView Start");

            // If ViewModel is not a SettingListViewModel, MainView is left unchanged and only the
            // log lines run.
            if (ViewModel is SettingListViewModel viewModel)
            {
                var settingView = new PixelRefreshView(viewModel);
                settingView?.CreateViews(myView);
                MainView = settingView;
            }

            FSLogger.InfoC("CreateView End");
        }

        /// <summary>
        /// Create the plugin ViewModel
        /// </summary>
        /// <param name="root">root tile of the page</param>
        public override void CreateViewModel(NSTile root)
        {
            FSLogger.InfoC("CreateViewModel Start");

            var viewModel = new SettingListViewModel();
            // The root comes from RootTile rather than the root parameter, so it depends on
            // base.Create having run.
            viewModel.SetRoot(RootTile);
            ViewModel = viewModel;

            FSLogger.InfoC("CreateViewModel End");
        }
    }
}
