using System.Collections.Generic;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Handles the Lock/Unlock button: it asks the PIN (lock, or unlock when every checked channel is locked, the
    /// button's mode), then writes the lock of the checked channels to the TV service and reloads the list. The PIN
    /// popup tells a valid PIN with Event.Hide and the kind it asked for; a delete's PIN goes on as PinLockIsValid.
    /// </summary>
    internal class LockUnlockHandler : AbstractHandler
    {
        public LockUnlockHandler(IButtonHandlerController controller) : base(controller)
        {
            EventManager.Instance.RegisterEvent(Event.LockUnlockButtonClicked, OnLockClicked);
            EventManager.Instance.RegisterEvent(Event.Hide, OnPinIsValid);
        }

        public override void Dispose()
        {
            EventManager.Instance.UnregisterEvent(Event.Hide, OnPinIsValid);
            EventManager.Instance.UnregisterEvent(Event.LockUnlockButtonClicked, OnLockClicked);
        }

        private void OnLockClicked(object eventData, object userData)
        {
            bool unlock = TVSUtil.GetButtonState(Feature.Lock, ChannelManagerApp.AppStateArguments).ButtonMode == ButtonMode.UNLOCK;
            PinPopupViewModel popupViewModel = new PinPopupViewModel();
            ChannelManagerApp.PopupManager.CreateCustomPopup(popupViewModel, unlock ? PinPopupKind.PINUnlock : PinPopupKind.PINLock);
            ChannelManagerApp.PopupManager.Show();
            popupViewModel.SetFocusToPinView();
        }

        private void OnPinIsValid(object eventData, object userData)
        {
            if (!(eventData is PinPopupKind kind) || kind == PinPopupKind.PINConfirmDelete)
            {
                EventManager.Instance.SendEvent(Event.PinLockIsValid, eventData);
                return;
            }
            ChannelManagerApp.PopupManager.Hide(true);
            var services = new List<ServiceData>();
            var serviceIds = new List<ulong>();
            foreach (int index in ChannelListViewModel.CheckedItems)
            {
                ChannelItemData item = ChannelListViewModel.ChannelItems[index];
                item.LockedMode = kind == PinPopupKind.PINLock ? LockedMode.ManuallyLocked : LockedMode.Unlocked;
                item.ServiceData.Set(ServiceDataTag.SERVICE_MODIFIED, true);
                services.Add(item.ServiceData);
                serviceIds.Add(item.ServiceId);
            }
            using (var service = TVServiceAPI.Instance().CreateService())
            {
                int ret = service?.UpdateServiceList(services) ?? -2;
                Logger.Debug($"kind={kind}, count={services.Count}, ret={ret}");
            }
            ChannelListViewModel.Invalidate(serviceIds);
            ChannelListViewModel.LoadChannels(true);
            ChannelListViewModel.SetFocusToCurrentChannel();
            ChannelListViewModel.UpdateSelected();
        }
    }
}
