using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;
using R = Tizen.TV.App.ChannelList.ChannelManagerTextResources.TextResources.Resources;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Handles the "Add Channels" button of a favourite list (Event.AddToXFinity, or the activation the app requests when
    /// an empty favourite list is chosen): a popup lists the channels that are not in the list yet; OK checks them, Right
    /// goes to the popup's buttons; its Add button puts the checked channels at the end of the list, Cancel or Back
    /// closes it. While it is shown the app's own models and events are muted (HandlerAction.AddChannelsPopupShow/Hide).
    /// </summary>
    internal class AddFavoritesHandler : AbstractHandler
    {
        private Layer layer;
        private RootLayout popup;
        private ListV list;
        private ButtonBasicText addButton, cancelButton;
        private ChannelListViewModel popupModel;
        private Category favorite;

        public AddFavoritesHandler(IButtonHandlerController controller) : base(controller)
        {
            EventManager.Instance.RegisterEvent(Event.AddToXFinity, OnAddClicked, null);
            EventManager.Instance.RegisterEvent(Event.BUTTON_HANDLER_REQUEST_ACTIVATION, OnActivationRequested, null);
        }

        public override void Dispose()
        {
            EventManager.Instance.UnregisterEvent(Event.AddToXFinity, OnAddClicked, null);
            EventManager.Instance.UnregisterEvent(Event.BUTTON_HANDLER_REQUEST_ACTIVATION, OnActivationRequested, null);
            Hide();
        }

        public override void OnControllerDeactivated() => Hide();

        private void OnActivationRequested(object eventData, object userData)
        {
            if (eventData is ButtonType button && button == ButtonType.AddFavorite)
            {
                Show();
            }
        }

        private void OnAddClicked(object eventData, object userData) => Show();

        private void Show()
        {
            favorite = ChannelManagerApp.PreviewCategory;
            if (popup != null || favorite == null || favorite.id != Category.ID.Favorite)
            {
                return;
            }
            controller.SendHandlerAction(HandlerAction.AddChannelsPopupShow, null);

            layer = new Layer();
            Window.Instance.AddLayer(layer);
            popup = new RootLayout(layer, LayoutTypes.Fixed) { Name = "AddChannelsPopup" };
            popup.Add(new TextLabel { Name = "Title", Text = R.TV_SID_CH_ADD_CHANNELS });
            list = new ListV { Name = "AddChannelsList" };
            addButton = new ButtonBasicText("C_ButtonBasicText_01") { Name = "AddButton", Text = R.TV_SID_CH_ADD_CHANNELS };
            cancelButton = new ButtonBasicText("C_ButtonBasicText_01") { Name = "CancelButton", Text = R.SID_CANCEL };
            popup.Add(list);
            popup.Add(addButton);
            popup.Add(cancelButton);
            addButton.Execute += (s, e) => AddChecked();
            cancelButton.Execute += (s, e) => Hide();
            popup.KeyEvent += OnPopupKey;

            // The channels of All that this list does not hold yet.
            var inList = new HashSet<ulong>(TVSUtil.GetServicesFromTVS(favorite, false));
            popupModel = new ChannelListViewModel(CLViewType.AddChannelsPopupChannel);
            popupModel.BindList(list);
            popupModel.SetPreviewCategory(Category.CategoryAll);
            popupModel.FilterChannelList(popupModel.ChannelItems.Where(c => !inList.Contains(c.ServiceId)).ToList());
            if (!list.SetFocusTo(0))
            {
                FocusManager.Instance.SetCurrentFocusView(cancelButton);
            }
        }

        /// <summary>Right from the list to the buttons, Left back, Up/Down between the buttons; Back closes.</summary>
        private bool OnPopupKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }
            View focused = FocusManager.Instance.GetCurrentFocusView();
            bool onButtons = focused == addButton || focused == cancelButton;
            switch (e.Key.KeyPressedName)
            {
                case "XF86Back":
                    Hide();
                    return true;
                case "Right" when !onButtons:
                    return FocusManager.Instance.SetCurrentFocusView(addButton);
                case "Left" when onButtons:
                    return list.SetFocusTo(global::System.Math.Max(0, list.FocusedItemIndex)) || true;
                case "Down" when focused == addButton:
                    return FocusManager.Instance.SetCurrentFocusView(cancelButton);
                case "Up" when focused == cancelButton:
                    return FocusManager.Instance.SetCurrentFocusView(addButton);
            }
            return onButtons;
        }

        private void AddChecked()
        {
            List<ulong> ids = popupModel.CheckedItems.Select(i => popupModel.ChannelItems[i].ServiceId).ToList();
            Category category = favorite;
            if (ids.Count > 0 && TVSUtil.UpdateFavorites(true, ids, (ushort)category.subID))
            {
                ChannelListViewModel.AddedChannelsCount = ids.Count;
                TTSLogic.Instance.lastButtonClickedEvent = Event.AddToXFinity;
                ToastUtil.BakeToast(string.Format(R.TV_SID_BROADCAST_MIX_CH_BEEN_ADDED, ids.Count), 3000);
            }
            Hide();
            ChannelListViewModel.Invalidate();
            ChannelListViewModel.SetPreviewCategory(category, true);
            ChannelListViewModel.SetFocusOnChannelList();
        }

        private void Hide()
        {
            if (popup == null)
            {
                return;
            }
            popupModel.Dispose();
            popupModel = null;
            popup.KeyEvent -= OnPopupKey;
            Window.Instance.RemoveLayer(layer);
            popup.Dispose();
            popup = null;
            layer = null;
            controller.SendHandlerAction(HandlerAction.AddChannelsPopupHide, null);
            EventManager.Instance.SendEvent(Event.SetFocusToButton, ButtonType.AddFavorite);
        }
    }
}
