using System;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// What a banner view reports to its owner: a button press (data = button index), the banner shown,
    /// its hide started or finished, or a move of the banner finished.
    /// </summary>
    public class PopupEventArgs : EventArgs
    {
        public enum EventType
        {
            ButtonPressed,
            PopupShow,
            PopupHiddenStarted,
            PopupHiddenFinished,
            BannerMoveUpFinished,
            BannerMoveDownFinished,
            BannerAdjustFinished,
        }

        public readonly EventType type;
        public readonly object data;

        public PopupEventArgs(EventType type, object data = null)
        {
            this.type = type;
            this.data = data;
        }
    }
}
