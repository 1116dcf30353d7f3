/*
 * Shows an on-screen debug overlay that lists recent toast messages. Show builds the layer and two
 * labels if they are missing, and appends the toast message to a history capped at 30 entries. It
 * then renders the numbered history and picks colors from the debug config value. Finally it adds
 * the layer to the window and starts a 15-second timer. When the timer ticks, or on Dispose, the
 * labels and layer are removed and disposed; the history list survives, so the next Show rebuilds
 * the views with the earlier messages.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /**
     * @brief ToastDebugPopupView
     */
    class ToastDebugPopupView : IDisposable
    {
        /// <summary>
        /// Lazily created singleton without locking; its constructor creates the hide timer.
        /// </summary>
        static ToastDebugPopupView instance;
        public static ToastDebugPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastDebugPopupView();
                }
                return instance;
            }
        }

        /// <summary>
        /// Message history, oldest first, holding at most 30 entries.
        /// </summary>
        List<string> debugMsg = new List<string>();
        /// <summary>
        /// Counts the entries dropped from the front, so each message keeps the same number across
        /// redraws.
        /// </summary>
        int index = 0;

        Timer timer = null;
        Layer layer = null;
        TextLabel headline = null;
        TextLabel message = null;

        private ToastDebugPopupView()
        {
            // Interval in milliseconds; the tick handler tears the popup down after 15 seconds.
            timer = new Timer(15000);
            timer.Tick += OnToastPopupTimerTick;
        }

        public void Show(ToastPopup toastPopup)
        {
            // Only parts that are missing are created, so repeated Show calls reuse the same views
            // while the popup is up.
            CreatePopup();

            debugMsg.Add(toastPopup.Message());

            // On the 31st message the count becomes 31, so index goes to 1 and the oldest entry is
            // removed; the lines then read [1] to [30].
            if (debugMsg.Count > 30)
            {
                index++;
                debugMsg.RemoveAt(0);
            }

            string msg = "";
            int position = 0;

            foreach (string val in debugMsg)
            {
                msg += "[" + (position + index) + "] " + val + "\n";
                position++;
            }

            message.Text = msg;

            // A DOT_NET_DEBUG value of zero selects the red warning style; any other value selects
            // the dark style.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DOT_NET_DEBUG, out int isDebugPopup);
            if (isDebugPopup == 0)
            {
                message.TextColor = new Color(0.067f, 0.067f, 0.067f, 1.0f);
                message.BackgroundColor = new Color(1f, 0f, 0f, 0.75f);

                /**
                 * @brief 다른 Package 가 예외 발생한 경우, 색상 변경
                 */
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SOURCE_CODE_PKG_NAME, out string pkgName);
                // When the exception comes from another package, a tint is derived from a hash so
                // that each package gets its own color.
                if (FSLogger.PackageName() != pkgName)
                {
                    string hashString = FSLogger.PackageName() + FSLogger.OwnerEmail();
                    Int32 hash = 0x00;
                    // Each character code times 31 is XORed with its distance from the end of the
                    // string and summed into a 32-bit int, which wraps on overflow in the default
                    // unchecked context.
                    for (int i = 0x00; i < hashString.Length; ++i) hash += ((int)hashString[i] * 31 ^ (hashString.Length - i - 1));
                    // The low three bytes become red, green and blue in the range 0 to 255/256;
                    // the text then uses the complement so it contrasts with the background.
                    float red = ((hash & 0xFF0000) >> 0x10) / 256f, green = ((hash & 0x00FF00) >> 0x08) / 256f, blue = ((hash & 0x0000FF) >> 0x00) / 256f;

                    message.TextColor = new Color(1f - red, 1f - green, 1f - blue, 1f);
                    message.BackgroundColor = new Color(red, green, blue, 0.75f);
                }
            }
            else
            {
                message.TextColor = new Color(1f, 1f, 1f, 1.0f);
                message.BackgroundColor = new Color(0.063f, 0.063f, 0.063f, 0.9f);
            }


            FSLogger.DebugC("1");
            Window.Instance.AddLayer(layer);

            FSLogger.DebugC("2");
            // Keeps the overlay above other layers in the window.
            layer.RaiseToTop();

            FSLogger.DebugC("3");
            // Starting the timer on each Show schedules the popup to be taken down.
            timer.Start();

            FSLogger.DebugC("4");
        }

        public void Dispose()
        {
            FSLogger.DebugC("Dispose");

            DestoryPopup();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private void CreatePopup()
        {
            // The layer is created first because both labels are added to it.
            if (layer == null)
            {
                layer = new Layer();
            }

            if (headline == null)
            {
                headline = new TextLabel();
                headline.PositionUsesPivotPoint = true;
                headline.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                headline.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                // The headline is 60 pixels tall at y 150, so the message label placed at y 210
                // starts right below it.
                headline.Position = new Position(160, 150, 0);
                headline.Size2D = new Size2D(1600, 60);
                headline.FontFamily = "QuavilorOneUI_400";
                headline.MultiLine = true;
                headline.PointSize = 16f;
                headline.VerticalAlignment = VerticalAlignment.Top;
                headline.HorizontalAlignment = HorizontalAlignment.Begin;
                layer.Add(headline);

                headline.TextColor = new Color(0.067f, 0.067f, 0.067f, 1f);
                headline.BackgroundColor = new Color(1, 0.75f, 0, 0.75f);
                headline.Text = "DOTNET_EXCEPTION (PackageName:" + FSLogger.PackageName() + ")\n";
                headline.Text += "Please share '/opt/media/USBDriveA1/Exception*' or '/home/share/owner/def/Exception*' files with " + FSLogger.OwnerEmail();
            }

            if (message == null)
            {
                message = new TextLabel();
                message.PositionUsesPivotPoint = true;
                message.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                message.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                message.Position = new Position(160, 210, 0);
                message.Size2D = new Size2D(1600, 660);
                message.FontFamily = "QuavilorOneUI_400";
                message.MultiLine = true;
                message.PointSize = 16f;
                message.VerticalAlignment = VerticalAlignment.Top;
                message.HorizontalAlignment = HorizontalAlignment.Begin;
                layer.Add(message);
            }
        }

        private void DestoryPopup()
        {
            // Each child is removed from the layer before it is disposed, and the layer leaves the
            // window last.
            if (headline != null)
            {
                layer?.Remove(headline);
                headline.Dispose();
                headline = null;
            }

            if (message != null)
            {
                layer?.Remove(message);
                message.Dispose();
                message = null;
            }

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            FSLogger.DebugC("OnToastPopupTimerTick");

            DestoryPopup();

            // Returning false stops the timer, so the popup is taken down once for each Show.
            return false;
        }
    }
}
