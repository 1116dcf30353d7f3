using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The plugin page.
    /// </summary>
    internal class FirstDepthPage : SettingViewPluginPageBase
    {
        /// <summary>
        /// The FirstDepthPage Constructor.
        /// </summary>
        public FirstDepthPage() { }

        /// <summary>
        /// Create the page
        /// </summary>
        /// <param name="bgView">background view</param>
        /// <param name="root">root tile of the page</param>
        public override void Create(FluxView bgView, NSTile root)
        {
            // The suggestion manager is initialised before anything else, ahead of the base call
            // and the view and view model creation.
            Singleton.Resolve<SuggestionManager>().Init();
            FSLogger.InfoC("Page Create Start");

            // The base call runs first so that RootTile is set before CreateViewModel reads it.
            base.Create(bgView, root);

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

            // If ViewModel is not a SettingListViewModel, MainView is left unchanged.
            if (ViewModel is SettingListViewModel viewModel)
            {
                var settingView = new FirstDepthView(viewModel);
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
