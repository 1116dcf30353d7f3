using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The plugin page.
    /// </summary>
    internal class SearchPage : SettingViewPluginPageBase
    {
        /// <summary>
        /// The SearchPage Constructor.
        /// </summary>
        public SearchPage() { }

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
            FSLogger.InfoC("CreateView Start %s1", RootTile.MenuID);

            if (ViewModel is SettingListViewModel viewModel)
            {
                // The search page always builds a SearchView; it relies on the
                // SearchResultViewModel made in CreateViewModel.
                SettingPageViewBase settingView = new SearchView(viewModel);

                settingView?.CreateViews(myView);
                MainView = settingView;
            }

            FSLogger.InfoC("CreateView End %s1", RootTile.MenuID);
        }

        /// <summary>
        /// Create the plugin ViewModel
        /// </summary>
        /// <param name="root">root tile of the page</param>
        public override void CreateViewModel(NSTile root)
        {
            FSLogger.InfoC("CreateViewModel Start %s1", root.MenuID);

            // The page always uses a search result model, whatever the MenuID of the root tile.
            SettingListViewModel viewModel = new SearchResultViewModel();

            // The root comes from RootTile rather than the root parameter, so it depends on
            // base.Create having run.
            viewModel.SetRoot(RootTile);
            ViewModel = viewModel;

            FSLogger.InfoC("CreateViewModel End %s1", root.MenuID);
        }
    }
}
