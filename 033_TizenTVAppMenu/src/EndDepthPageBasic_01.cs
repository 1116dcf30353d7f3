/*
 * Builds a basic end-depth settings page: the base setup runs, then a SettingListViewModel rooted
 * at RootTile, then an EndDepthViewBasic_01 list view created inside the background view and
 * stored as MainView.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class EndDepthPageBasic_01 : SettingViewPluginPageBase
    {
        public override void Create(FluxView bgView, NSTile root)
        {
            base.Create(bgView, root);
            CreateViewModel(root);
            CreateView(bgView);
        }
        public override void Destroy()
        {
            base.Destroy();
        }

        public override void CreateView(FluxView myView)
        {
            // Nothing is built unless CreateViewModel has already set a SettingListViewModel.
            if (ViewModel is SettingListViewModel svm)
            {
                 MenuNListViewBase nListView = new EndDepthViewBasic_01(svm);
                 nListView?.CreateViews(myView);
                MainView = nListView;
            }
        }

        public override void CreateViewModel(NSTile root)
        {
            SettingListViewModel vm = new SettingListViewModel();
            vm.SetRoot(RootTile);
            ViewModel = vm;
        }
    }
}
