/*
 * Handles channel search for the channel manager. A search-button click shows a popup through the
 * view model. An executed search with satellite criteria queries matching services, maps them to
 * channel items, and stores the first filtered channel and the result count in TTSLogic. Both
 * event handlers are registered in the constructor and removed in Dispose, and deactivating the
 * controller hides the popup.
 */
using Tizen.TV.App.ChannelList.Common;
using static Tizen.TV.App.ChannelList.ChannelManager.TTSLogic;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    internal class SearchHandler : AbstractHandler
    {
        SearchPopupViewModel viewModel = null;

        public SearchHandler(IButtonHandlerController controller) : base(controller)
        {
            Logger.Debug();
            viewModel = new SearchPopupViewModel(ChannelManagerApp.LayoutManager);
            EventManager.Instance.RegisterEvent(Event.SEARCH_BUTTON_CLICKED, OnSearchButtonClicked);
            EventManager.Instance.RegisterEvent(Event.SEARCH_EXECUTE_EVENT, OnSearchExecute);
        }
        private void OnSearchExecute(object eventData, object userData)
        {
            Logger.Debug();
            // Event data of any other type is ignored, so TTSLogic keeps its previous values.
            if (eventData is SatelliteSearchInfo info)
            {
                var serviceDatas = TVSUtil.GetServicesForSearchCriteria(info);

                var results = ChannelCache.GetChannelItemData(serviceDatas);
                // The count is read before FilterChannelList is called, from the full list the
                // cache returned.
                int count = results.Count;
                TTSLogic.FirstFilteredChannel = ChannelListViewModel.FilterChannelList(results);
                TTSLogic.FilteredChannelCount = count;
            }
        }
        public override void Dispose()
        {
            Logger.Debug($"{viewModel}");
            viewModel.Dispose();
            EventManager.Instance.UnregisterEvent(Event.SEARCH_EXECUTE_EVENT, OnSearchExecute);
            EventManager.Instance.UnregisterEvent(Event.SEARCH_BUTTON_CLICKED, OnSearchButtonClicked);
        }
        private void OnSearchButtonClicked(object eventData, object userData)
        {
            viewModel.ShowPopup();
        }
        public override void OnControllerDeactivated()
        {
            Logger.Debug("");
            viewModel.HidePopup();
        }
        public override void OnControllerActivated()
        {
            Logger.Debug($"EMPTY");
        }
    }
}
