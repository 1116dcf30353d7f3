/*
 * Renames the favorites list shown as the preview category, using an input field of up to
 * maxInputLength characters prefilled with the list's name. The category is captured when the
 * button event arrives and reused when the input is accepted. The new name is saved through
 * TVSUtil.UpdateFavoriteName, and only if that succeeds is the local name updated, broadcast and
 * spoken. Every exit path goes through Hide, which disposes the field and resumes channel-manager
 * speech.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Handles the <c>"Rename favorites"</c> button.
    /// </summary>
    internal class RenameFavoritesHandler : AbstractHandler
    {
        /// <summary>
        /// The limit given to the input field and shown in the prompt text.
        /// </summary>
        private const int maxInputLength = 20;

        /// <summary>
        /// Favorites category being renamed.
        /// </summary>
        private Category category = null;
        /// <summary>
        /// Set while the input field is open and null otherwise; Hide checks it before tearing
        /// down.
        /// </summary>
        private InputFieldLayout imeLayout = null;


        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="controller">The controller</param>
        public RenameFavoritesHandler(IButtonHandlerController controller)
            : base(controller)
        {
            Logger.Debug("");
            EventManager.Instance.RegisterEvent(Event.BUTTON_RENAME_FAVORITE_LIST_REGISTERED, OnRenameFavoritesButtonClicked, null);
            EventManager.Instance.RegisterEvent(Event.CHANNEL_LIST_APP_FOCUS_LOST, OnApplicationFocusLost, null);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            Logger.Debug("");
            EventManager.Instance.UnregisterEvent(Event.BUTTON_RENAME_FAVORITE_LIST_REGISTERED, OnRenameFavoritesButtonClicked, null);
            EventManager.Instance.UnregisterEvent(Event.CHANNEL_LIST_APP_FOCUS_LOST, OnApplicationFocusLost, null);
            Hide();
        }

        /// <summary>
        /// Rename Favorites button click handler.
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="userData"></param>
        private void OnRenameFavoritesButtonClicked(object eventData, object userData)
        {
            // Kept in a field because AcceptedEvent runs later and renames this same category
            // object.
            category = ChannelManagerApp.PreviewCategory;
            // Renaming is offered only for a favorites category; any other preview category logs
            // an error and opens no field.
            if (category.id != Category.ID.ALL_FAVORITES)
            {
                Logger.Error("Can be shown only when favorite category is set. Current category is " + category.categoryName);
                return;
            }

            imeLayout = new InputFieldLayout(maxInputLength);
            imeLayout.Accepted += AcceptedEvent;
            imeLayout.Canceled += CanceledEvent;
            imeLayout.SetInputText(category.categoryName);
            imeLayout.SetLabelText( string.Format(ChannelManagerTextResources.TextResources.Resources.COM_MIX_ENTER_NEW_NAME_MAX_LEN_MSG, category.categoryName, maxInputLength) );
            imeLayout.ShowLayout();
        }

        /// <summary>
        /// Hide event handler
        /// </summary>
        private void Hide()
        {
            Logger.Debug("");
            if (imeLayout != null)
            {
                imeLayout.HideInputFieldLayout();
                // The child view is looked up only to be logged next to imeLayout.
                View childView = ChannelManagerApp.LayoutManager.MainLayout.RootLayout.FindChildByName("inputFieldLayout");
                Logger.Debug($"a={childView}, imeLayout={imeLayout}");
                imeLayout.Accepted -= AcceptedEvent;
                imeLayout.Canceled -= CanceledEvent;
                imeLayout.CallDispose();
                imeLayout = null;

                // Speech resumes for the rename-favorites button only when a field was actually
                // closed; a repeated Hide skips this.
                EventManager.Instance.SendEvent(Event.RESUME_TTS_FOR_CHANNEL_MANAGER, ButtonType.RenameFavoriteList);

            }
            else
            {
                Logger.Debug("imeLayout is null");
            }
        }

        /// <summary>
        /// Handler for inputField accepted event.
        /// </summary>
        /// <param name="message">Message was inputed.</param>
        private void AcceptedEvent(string message)
        {
            Logger.Debug("message=" + message);
            // The trimmed text is saved; the same trimmed text becomes the local name below.
            bool ret = TVSUtil.UpdateFavoriteName(category, message.Trim());
            // On failure the category keeps its old name and no update event or speech is sent,
            // but the field still closes.
            if(!ret)
            {
                Logger.Error("Fail to change name");
            }
            else
            {
                category.categoryName = message.Trim();
                // Listeners receive the same category object whose name was just changed.
                EventManager.Instance.SendEvent(Event.UPDATE_FAVORITES_NAME, category);
                TTSManager.Instance.Speak(string.Format(ChannelManagerTextResources.TextResources.Resources.TV_SID_MIX_CHANGED_TO, category.categoryName));
            }
            Hide();
        }

        /// <summary>
        /// Handler for inputField canceled event.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event data</param>
        private void CanceledEvent(object sender, global::System.EventArgs e)
        {
            Logger.Debug("");
            Hide();
        }

        /// <summary>
        /// deactivated handler
        /// </summary>
        public override void OnControllerDeactivated()
        {
            Logger.Debug("");
            Hide();
        }

        /// <summary>
        /// activated handler
        /// </summary>
        public override void OnControllerActivated()
        {
            Logger.Debug("EMPTY");
        }

        /// <summary>
        /// Application focus lost event handler
        /// </summary>
        private void OnApplicationFocusLost(object eventData, object userData)
        {
            Logger.Debug("");
            Hide();
        }
    }
}
