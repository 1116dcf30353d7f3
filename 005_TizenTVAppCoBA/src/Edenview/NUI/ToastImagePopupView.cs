/*
 * Shows a full-window image as a popup that closes itself after 15 seconds, or earlier when
 * Return, Back or Home is pressed. One shared instance is reached through Instance. Show builds a
 * layer holding a focusable ImageBox, attaches it to the window, focuses the image so its key
 * handler gets input, and starts the timer. Closing by key or by timer tears the layer and image
 * down and raises VisibleChangeHandler with false, while Show raises it with true. Hide only stops
 * the timer and tears down, without raising the event.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Edenview.NUI {
    internal class ToastImagePopupView : IDisposable
    {
        public static ToastImagePopupView Instance
        {
            get {
                if (instance == null) {
                    instance = new ToastImagePopupView();
                }
                return instance;
            }
        }
        private static ToastImagePopupView instance = null;
        private Timer timer = null;
        private Layer layer = null;
        private ImageBox image = null;
        public  event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;
        private ToastImagePopupView()
        {
            // The interval is in milliseconds, so 15 * 1000 gives 15 seconds before
            // OnToastPopupTimerTick closes the popup.
            timer = new Timer(15 * 1000);
            timer.Tick += OnToastPopupTimerTick;
        }
        public void Show(ToastPopup toastPopup)
        {
            FSLogger.DebugC("url: %s1", toastPopup.ImageUrl());
            CreateImagePopup();

            image.ResourceUrl = toastPopup.ImageUrl();

            VisibleChangeHandler?.Invoke(true, DimType.AliveSinceLaunch);

            // The layer is attached to the window here rather than in CreateImagePopup, then
            // raised above the other layers so the image covers the screen.
            Window.Instance.AddLayer(layer);
            layer.RaiseToTop();
            // Focusing the image routes remote keys to m_KeyEventHandler; without it the popup
            // could only close through the timeout.
            FocusManager.Instance.SetCurrentFocusView(image);

            timer.Start();
        }
        public void Hide()
        {
            timer.Stop();
            DestroyImagePopup();
        }
        /// <summary>
        /// Acts only on key-down. Return, Back and Home close the popup and consume the key by
        /// returning true, while any other key returns false so it passes on.
        /// </summary>
        private bool m_KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e == null || e.Key == null)
            {
                FSLogger.DebugC("Received null key event");
                return false;
            }

            FSLogger.DebugC("e.Key.KeyPressedName: %s1", e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                    case "XF86Back":
                    case "XF86Home":
                        Hide();
                        VisibleChangeHandler?.Invoke(false, DimType.OnDim);
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Tears the popup down before stopping, unhooking and releasing the timer; afterwards
        /// timer is null.
        /// </summary>
        public void Dispose()
        {
            FSLogger.DebugC("Dispose");
            DestroyImagePopup();

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }
        /// <summary>
        /// Each step is null-checked, so this can run from Hide, the tick and Dispose in any order.
        /// The image is removed from its layer and unhooked before disposal, and the layer goes
        /// last because it contains the image.
        /// </summary>
        private void DestroyImagePopup()
        {
            if (image != null) {
                layer?.Remove(image);
                image.KeyEvent -= m_KeyEventHandler;
                image.Dispose();
                image = null;
            }

            if (layer != null) {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }
        /// <summary>
        /// Builds the layer and the window-sized image only when they are missing, so repeated Show
        /// calls reuse them and only swap the URL.
        /// </summary>
        private void CreateImagePopup()
        {
            if (layer == null) {
                layer = new Layer();
            }
            if (image == null) {
                // Use FLUX component for layout
                image = new ImageBox
                {
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.TopLeft,
                    UnitSize = new UnitSize(GUIDef.WINDOW_WIDTH, GUIDef.WINDOW_HEIGHT),
                };
                image.KeyEvent += m_KeyEventHandler;
                image.Focusable = true;
                layer.Add(image);
                image.UpdateLayout();
            }
        }
        /// <summary>
        /// Returning false stops the timer after this single tick, so each Show yields one
        /// 15-second timeout.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            FSLogger.DebugC("OnToastPopupTimerTick");
            DestroyImagePopup();
            VisibleChangeHandler?.Invoke(false, DimType.OnDim);
            return false;
        }
    }
}
