/*
 * Builds a bridge-depth settings page in the same order as the sibling pages: base setup, then a
 * SettingListViewModel rooted at RootTile, then a BridgeDepthView list view created inside the
 * background view and stored as MainView. Each of these steps is bracketed by start and end log
 * lines.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class BridgeDepthPage : SettingViewPluginPageBase
    {
        public BridgeDepthPage() : base()
        {
        }

        public override void Create(FluxView bgView, NSTile root)
        {
            FSLogger.InfoC("Page Create Start");
            base.Create(bgView, root);
            CreateViewModel(root);
            CreateView(bgView);
            FSLogger.InfoC("Page Create End");
        }
        public override void Destroy()
        {
            base.Destroy();
        }

        public override void CreateView(FluxView myView)
        {
            FSLogger.InfoC("CreateView Start");
            // With any ViewModel other than a SettingListViewModel, only the two log lines appear
            // and MainView is untouched.
            if (ViewModel is SettingListViewModel svm)
            {
                MenuNListViewBase nListView = new BridgeDepthView(svm);
                nListView?.CreateViews(myView);
                MainView = nListView;
            }
            FSLogger.InfoC("CreateView End");
        }

        public override void CreateViewModel(NSTile root)
        {
            FSLogger.InfoC("CreateViewModel Start");
            SettingListViewModel vm = new SettingListViewModel();
            vm.SetRoot(RootTile);
            ViewModel = vm;
            FSLogger.InfoC("CreateViewModel End");
        }
    }
}
