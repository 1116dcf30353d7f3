/*
 * Builds an end-depth settings page whose list view depends on the root tile's menu id. The sound
 * output menu gets a SoundOutputView and every other id gets an EndDepthViewBasic_02. Both views
 * are fed the same SettingListViewModel and stored as MainView.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class EndDepthPageBasic_02 : SettingViewPluginPageBase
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
                MenuNListViewBase nListView;
                // The match is an exact, case-sensitive string comparison, so any other spelling
                // takes the basic view.
                if (RootTile.MenuID == "soundoutput")
                {
                    nListView = new SoundOutputView(svm);
                }
                else
                {
                     nListView = new EndDepthViewBasic_02(svm);
                }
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
