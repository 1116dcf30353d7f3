/*
 * Drives restoring TV Plus virtual channels. The restore button opens a confirmation popup and
 * cancel hides it. Confirm hides it, restores the channels through TVSUtil, shows a toast when the
 * message text exists, then reloads channels and categories and notifies other listeners. The
 * three event handlers are registered in the constructor and unregistered in Dispose in reverse
 * order. Deactivating the controller calls PopupManager.Hide with false, unlike the true passed on
 * cancel and confirm.
 */
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.App.ChannelList.ChannelManagerTextResources;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    internal class TVPlusRestoreHandler : AbstractHandler
    {
        internal TVPlusRestoreHandler(IButtonHandlerController controller) : base(controller)
        {
            Logger.Debug();
            EventManager.Instance.RegisterEvent(Event.RESTORE_TV_PLUS_BUTTON_CLICKED, RestoreTVPlusButtonClicked);
            EventManager.Instance.RegisterEvent(Event.CONFIRM_RESTORE_TV_PLUS_CHANNEL, OnConfirmRestoreTVPlusChannel);
            EventManager.Instance.RegisterEvent(Event.CANCEL_RESTORE_TV_PLUS_CHANNEL, OnCancelRestoreTVPlusChannel);
        }

        public override void Dispose()
        {
            Logger.Debug();
            EventManager.Instance.UnregisterEvent(Event.CANCEL_RESTORE_TV_PLUS_CHANNEL, OnCancelRestoreTVPlusChannel);
            EventManager.Instance.UnregisterEvent(Event.CONFIRM_RESTORE_TV_PLUS_CHANNEL, OnConfirmRestoreTVPlusChannel);
            EventManager.Instance.UnregisterEvent(Event.RESTORE_TV_PLUS_BUTTON_CLICKED, RestoreTVPlusButtonClicked);
        }

        public override void OnControllerDeactivated()
        {
            Logger.Debug("");
            ChannelManagerApp.PopupManager.Hide(false);
        }

        public override void OnControllerActivated()
        {
            Logger.Debug($"EMPTY");
        }

        private void OnCancelRestoreTVPlusChannel(object eventData, object userData)
        {
            Logger.Debug();
            ChannelManagerApp.PopupManager.Hide(true);
        }

        private void OnConfirmRestoreTVPlusChannel(object eventData, object userData)
        {
            ChannelManagerApp.PopupManager.Hide(true);
            Logger.Debug($"OnConfirmRestoreVirtualChannel called ");

            TVSUtil.RestoreVirtualChannels();
            var message = TextResources.Resources.TV_SID_QUAVILOR_TV_PLUS_CH_BEEN_RESTORED;
            // The text resource may be null. In that case the toast is skipped, but the restore
            // and reload still run.
            if (message != null)
            {
                ToastUtil.BakeToast(message, 3000);
            }
            // Invalidate runs before LoadChannels(true), and categories reload after the channels,
            // all before the events below are sent.
            this.ChannelListViewModel.Invalidate();
            this.ChannelListViewModel.LoadChannels(true);
            CategoryViewModel.LoadCategories();

            // Other listeners are told to update the channel list and the sidebar selection only
            // after the local reload calls above have returned.
            EventManager.Instance.SendEvent(Event.UPDATE_CHANNEL_LIST, null);
            EventManager.Instance.SendEvent(Event.REFRESH_SIDEBAR_SELECTED_ITEM, null);
            Logger.Debug($"RestoreVirtualChannel Finished");
        }

        private void RestoreTVPlusButtonClicked(object eventData, object userData)
        {
            ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.CONFIRM_POPUP, TVPlusPopupData.GetDataForPopup());
            ChannelManagerApp.PopupManager.Show();
        }
    }
}
