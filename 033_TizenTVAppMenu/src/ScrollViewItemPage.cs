/*
 * Builds a settings page whose view model and view are both chosen by the root tile's MenuID.
 * Create runs the base setup, then CreateViewModel, then CreateView. That order matters because
 * CreateView only builds a view when ViewModel already holds a SettingListViewModel. The recent
 * and suggestion pages each get their own view model and view, the main menu item page pairs the
 * plain SettingListViewModel with MenuItemView, and any other ID gets no view.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// The plugin page.
    /// </summary>
    internal class ScrollViewItemPage : SettingViewPluginPageBase
    {
        /// <summary>
        /// The ScrollViewItemPage Constructor.
        /// </summary>
        public ScrollViewItemPage() { }

        /// <summary>
        /// Create the page
        /// </summary>
        /// <param name="bgView">background view</param>
        /// <param name="root">root tile of the page</param>
        public override void Create(FluxView bgView, NSTile root)
        {
            FSLogger.InfoC("Page Create Start");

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
                SettingPageViewBase settingView = null;

                // An ID not listed here leaves settingView null, so CreateViews is skipped and
                // MainView is set to null.
                switch (RootTile.MenuID)
                {
                    case "recentpage":
                        settingView = new RecentView(viewModel);
                        break;
                    case "suggestionpage":
                        settingView = new SuggestionView(viewModel);
                        break;
                    case "mainmenuitempage":
                        settingView = new MenuItemView(viewModel);
                        break;
                }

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

            SettingListViewModel viewModel;
            // Only recentpage and suggestionpage get subclasses; every other ID, mainmenuitempage
            // included, falls to the plain SettingListViewModel. Every branch yields a
            // SettingListViewModel, so the type check in CreateView passes once this method has
            // run.
            switch (RootTile.MenuID)
            {
                case "recentpage":
                    {
                        viewModel = new RecentViewModel();
                        break;
                    }
                case "suggestionpage":
                    {
                        viewModel = new SuggestionPageViewModel();
                        break;
                    }
                default:
                    {
                        viewModel = new SettingListViewModel();
                        break;
                    }
            }
            // The view model takes RootTile rather than the root argument, while the log lines
            // around it print root's MenuID.
            viewModel.SetRoot(RootTile);
            ViewModel = viewModel;

            FSLogger.InfoC("CreateViewModel End %s1", root.MenuID);
        }
    }
}
