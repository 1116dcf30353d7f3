/*
 * Builds the balance settings page. Create runs the base setup, then sets a SettingListViewModel
 * rooted at RootTile, then wraps it in a BalanceView whose views are created inside the background
 * view and kept as MainView.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class BalancePage : SettingViewPluginPageBase
    {
        public BalancePage() : base()
        {
        }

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
            // A view is built only when ViewModel is a SettingListViewModel, so CreateViewModel
            // has to run first; otherwise MainView is left as it was.
            if (ViewModel is SettingListViewModel svm)
            {
                MenuViewBase nListView = new BalanceView(svm);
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
