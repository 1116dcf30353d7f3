/*
 * Holds the no-channel text box and its scan and cancel buttons. AddCallbacks subscribes key
 * handlers that forward to EventManager as no-channel scan or cancel events, and Dispose removes
 * them. The button fields must be set before either call.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    public class NoChannelLayout
    {
        public TextBox TextBox;
        public ButtonBasicText ScanButton;
        public ButtonBasicText CancelButton;

        /// <summary>
        /// Only unsubscribes the handlers and disposes no views. A null button field throws here.
        /// </summary>
        internal void Dispose()
        {
            Logger.Debug("");
            ScanButton.KeyEvent -= ScanButtonClicked;
            CancelButton.KeyEvent -= CancelButtonClicked;
        }
        private bool ScanButtonClicked(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Debug("");
            // The key event's handled result is whatever SendEventOnButtonClicked returns.
            return EventManager.Instance.SendEventOnButtonClicked(sender, e, Common.Event.ONCHANNELLISTCREATEEVENT_NOCHANNELSCAN);
        }
        private bool CancelButtonClicked(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Debug("");
            return EventManager.Instance.SendEventOnButtonClicked(sender, e, Common.Event.ONCHANNELLISTCREATEEVENT_NOCHANNELCANCEL);
        }

        public void AddCallbacks()
        {
            Logger.Debug("");
            ScanButton.KeyEvent += ScanButtonClicked;
            CancelButton.KeyEvent += CancelButtonClicked;

        }
    }
}
