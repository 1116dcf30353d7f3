/*
 * Runs a transparent notification-type overlay window that shows one content page at a time and
 * routes panel and remote-control key events to it. Create must run first: it starts the TTS
 * service, initializes the component library, configures the window, takes the default layer as
 * the page layer, subscribes to key and resize events and grabs keys unless the system manager
 * reports a flip device. Each key event is converted to a panel key ID and given to the current
 * page, after this class has decided whether to switch pages first. SwitchTo hides and destroys
 * the old page before building the new one, and Destroy undoes Create's setup. Toasts go on a
 * popup layer that is created on first use.
 */
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.TizenTV.ContentPages;
using PanelKeyApp.TizenTV.Utils;
using PanelKeyApp.TizenTV.Views;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using DALILayer = Tizen.NUI.Layer;
using DALIWindow = Tizen.NUI.Window;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenTVNavigation : INavigation
    {
        private readonly ILogger _logger;
        private readonly ISystemInfoManager _sysMgr;

        private readonly TizenTVTtsService _tts;
        private readonly ContentPageFactory _pageFactory;

        /// <summary>
        /// The single visible page, null until the first SwitchTo; pages get their duration timer,
        /// key, and rotation calls only through this field.
        /// </summary>
        private ContentPage _currentPage;

        /// <summary>
        /// The window's default layer, assigned in Create; Pop removes each page's root layout from
        /// it.
        /// </summary>
        private DALILayer _mainLayer;

        /// <summary>
        /// Created by the first OpenToast and kept for later toasts until Destroy removes it.
        /// </summary>
        private DALILayer _popupLayer;
        private ToastView _toastView;

        private readonly PanelKeyIdConverter _keyConverter;

        /// <summary>
        /// Remote keys that close the app on a non-five-way device when they come from any device
        /// other than the panel key device; the names match the topmost grabs in GrabKeys.
        /// </summary>
        private List<string> _oneWayHideKeys;
        private bool _isQRCodeExitToStartGuide;
        private bool _isGotoPrvMenu;

        /// <summary>
        /// On five-way devices the setter does nothing, so the flag keeps its default of false
        /// there. When the flag is true, a key release on OneWayMobileRemoteGuidePage returns to
        /// OneWayGuidanceContentPage.
        /// </summary>
        public bool IsQRCodeExitToStartGuide
        {
            get
            {
                return _isQRCodeExitToStartGuide;
            }
            set
            {
                if (_sysMgr.IsFiveWay() == false)
                {
                    _isQRCodeExitToStartGuide = value;
                }
            }
        }

        public bool IsGotoPrevMenu()
        {
            return _isGotoPrvMenu;
        }

        /// <summary>
        /// Same five-way gating as IsQRCodeExitToStartGuide: on five-way devices the value stays
        /// false.
        /// </summary>
        public void SetGotoPrevMenu(bool value)
        {
            if (_sysMgr.IsFiveWay() == false)
            {
                _isGotoPrvMenu = value;
            }
        }

        /// <summary>
        /// Only helpers are built here; no window work happens until Create. The page factory
        /// receives this instance and the TTS service, so pages can call SwitchTo and
        /// HandleKeyOnContentPage.
        /// </summary>
        public TizenTVNavigation(ILogger logger, ISystemInfoManager sysMgr)
        {
            _logger = logger;
            _sysMgr = sysMgr;

            _tts = new TizenTVTtsService(_logger);
            _keyConverter = new PanelKeyIdConverter(_sysMgr);
            _pageFactory = new ContentPageFactory(_logger, _sysMgr, this, _tts);
        }

        public void Create()
        {
            _logger.TraceBegin();

            _tts.Create();

            // Initialized before the window is configured; Destroy cleans it up only after both
            // window handlers are detached.
            ComponentEntry.Initialize();
            ConfigWindow();

            _mainLayer = DALIWindow.Instance.GetDefaultLayer();

            DALIWindow.Instance.KeyEvent += WindowInstance_KeyEvent;
            DALIWindow.Instance.Resized += WindowInstance_Resized;

            // Destroy applies the same flip check, so every grab made here is paired with an
            // ungrab.
            if (_sysMgr.IsFlip() == false)
            {
                GrabKeys();
            }

            _oneWayHideKeys = new List<string>()
            {
                "Return",
                "XF86RaiseChannel",
                "XF86LowerChannel",
                "XF86AudioRaiseVolume",
                "XF86AudioLowerVolume",
                "Up",
                "Down",
                "Left",
                "Right",
                "XF86Back",
                "XF86Exit"
            };

            _logger.TraceEnd();
        }

        public void Destroy()
        {
            _logger.TraceBegin();

            // The toast view is disposed before the popup layer it was built on is removed.
            DestroyToastView();
            DestroyPopupLayer();
            if (_sysMgr.IsFlip() == false)
            {
                UngrabKeys();
            }

            DALIWindow.Instance.Resized -= WindowInstance_Resized;
            DALIWindow.Instance.KeyEvent -= WindowInstance_KeyEvent;
            ComponentEntry.CleanUp();

            _tts.Destroy();
            _logger.TraceEnd();
        }

        /// <summary>
        /// The current page's duration timer runs only while the window is shown, and OnWindowHide
        /// stops it.
        /// </summary>
        public void OnWindowShow()
        {
            _currentPage?.StartDurationTimer();
        }

        public void OnWindowHide()
        {
            _currentPage?.StopDurationTimer();
        }

        public void OpenToast(string text, uint durationInSeconds)
        {
            // The layer has to exist before the toast view, because ToastView takes _popupLayer in
            // its constructor; both are reused for every later toast.
            CreatePopupLayer();

            CreateToastView();
            _toastView.ShowToast(text, durationInSeconds);
        }

        public void CloseToast()
        {
            // Does nothing if no toast has been opened yet or after Destroy.
            _toastView?.HideToast();
        }

        /// <summary>
        /// Pop always runs before Push, so at most one page's layout and touch handler are live.
        /// The key handler also calls this method to change pages before it delivers the key.
        /// </summary>
        public void SwitchTo(string pageName)
        {
            Pop();
            Push(pageName);
        }

        private void Push(string pageName)
        {
            _logger.TraceBegin();

            // Page switching in the key handler is decided by the factory's GetCurrentPagename,
            // not by this field.
            _currentPage = _pageFactory.CreateContentPage(pageName);

            // A touch handler is attached only to a RootLayout; Pop detaches it, so a touch down
            // on a page that has been removed can no longer close the app.
            var layout = _currentPage.GetLayout() as RootLayout;
            if (layout != null)
            {
                layout.TouchEvent += OnRootViewTouched;
            }

            _currentPage.Show();

            _logger.TraceEnd();
        }

        private void Pop()
        {
            _logger.TraceBegin();
            if (null != _currentPage)
            {
                _currentPage.Hide();

                var layout = _currentPage.GetLayout() as RootLayout;
                if (layout != null)
                {
                    layout.TouchEvent -= OnRootViewTouched;
                }

                // The layout is removed from the main layer before Destroy is called on the page.
                _mainLayer.Remove((RootLayout)_currentPage.GetLayout());

                _currentPage.Destroy();
            }
            _logger.TraceEnd();
        }

        private void ConfigWindow()
        {
            _logger.TraceBegin();

            // A base-level notification window that is transparent and does not accept focus sits
            // over other content without taking input focus away from it.
            DALIWindow.Instance.Type = WindowType.Notification;
            DALIWindow.Instance.SetNotificationLevel(NotificationLevel.Base);
            // The hint ID that AddAuxiliaryHint returns is needed to set a second value on that
            // same hint.
            uint hintId = DALIWindow.Instance.AddAuxiliaryHint("wm.policy.win.zone.desk.layout.mode", "fullscreen");
            DALIWindow.Instance.SetAuxiliaryHintValue(hintId, "id_startup_by");
            // Configure for limited ux
            DALIWindow.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            // Configure for unlimited ux
            DALIWindow.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");

            // For disable to get window event listerners. ex) PointerEvent, KeyEvent with webux windows and 3D.
            DALIWindow.Instance.SetAcceptFocus(false);
            // Transparency and a transparent background color leave only the page's own views
            // visible.
            DALIWindow.Instance.SetTransparency(true);
            DALIWindow.Instance.BackgroundColor = Color.Transparent;
            DALIWindow.Instance.Title = "PanelKeyApp";

            _logger.TraceEnd();
        }

        /// <summary>
        /// Every key is logged first. On a non-five-way device a matching remote key closes the
        /// app. Keys that have a panel key ID are then routed by state: Down goes to
        /// ProcessKeyPressed and Up goes to ProcessKeyReleased.
        /// </summary>
        private void WindowInstance_KeyEvent(object sender, DALIWindow.KeyEventArgs e)
        {
            _logger.TraceBegin();
            _logger.Info($"{e.Key.KeyPressedName} {e.Key.KeyCode} {e.Key.State} {e.Key.DeviceName}");

            // When RC Key Pressed OSD Hide.
            if (_sysMgr.IsFiveWay() == false
                && e.Key.DeviceName != _sysMgr.PanelKeyDeviceName()
                && _oneWayHideKeys.Contains(e.Key.KeyPressedName))
            {
                _logger.Info("RC key " + e.Key.KeyPressedName + " received, hide OSD!");
                Tizen.Applications.Application.Current.Exit();
            }

            // Convert keyCode to PanelKeyId
            if (_keyConverter.TryConvert((uint)e.Key.KeyCode, out var panelKeyId))
            {
                // On key down, the handler swaps between the two invisible guidance pages
                // according to whether the OSD is displayed, then sends the press to whichever
                // page is now current. Example: when FiveWayUIGuidanceInvisibleContentPage is
                // showing and IsOsdDisplaying is false, the handler switches to
                // FiveWayGuidanceInvisibleContentPage, and that new page receives
                // ProcessKeyPressed.
                if (e.Key.State == Key.StateType.Down)
                {
                    /** For inVisibleGude.
                      * It's to process the onebuton event when there's no active ContentPage. */
                    if (_pageFactory.GetCurrentPagename == "FiveWayUIGuidanceInvisibleContentPage"
                    && _sysMgr.IsOsdDisplaying() == false)
                    {
                        SwitchTo("FiveWayGuidanceInvisibleContentPage");
                    }
                    else if (_pageFactory.GetCurrentPagename == "FiveWayGuidanceInvisibleContentPage"
                        && _sysMgr.IsOsdDisplaying() == true)
                    {
                        SwitchTo("FiveWayUIGuidanceInvisibleContentPage");
                    }

                    _currentPage?.ProcessKeyPressed(panelKeyId);
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    // When the QR-code flag is set on OneWayMobileRemoteGuidePage, the release
                    // switches to OneWayGuidanceContentPage and clears the flag. In that branch no
                    // page receives ProcessKeyReleased for this key.
                    if (_pageFactory.GetCurrentPagename == "OneWayMobileRemoteGuidePage" &&
                    IsQRCodeExitToStartGuide == true)
                    {
                        SwitchTo("OneWayGuidanceContentPage");
                        IsQRCodeExitToStartGuide = false;
                    }
                    else
                    {
                        _currentPage?.ProcessKeyReleased(panelKeyId);
                    }
                }
            }

            _logger.TraceEnd();
        }


        /// <summary>
        /// Gives the current page a full press-then-release for a key name, without the app-exit
        /// and page-switching checks of the window key handler. Names that cannot be converted are
        /// ignored.
        /// </summary>
        public void HandleKeyOnContentPage(string KeyName)
        {
            // Convert keyName to PanelKeyId
            if (_keyConverter.TryConvert(KeyName, out var panelKeyId))
            {
                _currentPage?.ProcessKeyPressed(panelKeyId);
                _currentPage?.ProcessKeyReleased(panelKeyId);
            }
        }
        /// <summary>
        /// On every resize the handler logs the new size and orientation and tells the current page
        /// it was rotated, whether or not the orientation actually changed.
        /// </summary>
        private void WindowInstance_Resized(object sender, DALIWindow.ResizedEventArgs e)
        {
            _logger.TraceBegin();
            _logger.Info($"width:{e.WindowSize.Width}, height:{e.WindowSize.Height}");

            DALIWindow.WindowOrientation orientation = DALIWindow.Instance.GetCurrentOrientation();
            _logger.Info($"{orientation}");

            _currentPage?.OnWindowRotated();

            _logger.TraceEnd();
        }

        /// <summary>
        /// The six panel keys are grabbed exclusively on every device where this runs. Remote keys
        /// are grabbed in topmost mode only on non-five-way devices, which is also the only case
        /// where the key handler reacts to them.
        /// </summary>
        private void GrabKeys()
        {
            _logger.TraceBegin();

            TVWindow.GrabKey(DALIWindow.Instance, "XF86PanelEnter", TVKeyGrabModes.GrabExclusive);
            TVWindow.GrabKey(DALIWindow.Instance, "XF86PanelExit", TVKeyGrabModes.GrabExclusive);
            TVWindow.GrabKey(DALIWindow.Instance, "XF86PanelUp", TVKeyGrabModes.GrabExclusive);
            TVWindow.GrabKey(DALIWindow.Instance, "XF86PanelDown", TVKeyGrabModes.GrabExclusive);
            // 5-way only has PanelUp and PanelDown keys,  
            // and RCU PanelUp key sometimes may be missed by XF86PanelEnable in above sec.
            TVWindow.GrabKey(DALIWindow.Instance, "XF86PanelMinus", TVKeyGrabModes.GrabExclusive);
            TVWindow.GrabKey(DALIWindow.Instance, "XF86PanelPlus", TVKeyGrabModes.GrabExclusive);
            //Grab other physical keys for 1-way.
            if (_sysMgr.IsFiveWay() == false)
            {
                TVWindow.GrabKey(DALIWindow.Instance, "Return", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "XF86RaiseChannel", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "XF86LowerChannel", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "XF86AudioRaiseVolume", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "XF86AudioLowerVolume", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "Up", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "Down", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "Left", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "Right", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "XF86Back", TVKeyGrabModes.GrabTopmost);
                TVWindow.GrabKey(DALIWindow.Instance, "XF86Exit", TVKeyGrabModes.GrabTopmost);
            }

            _logger.TraceEnd();
        }

        /// <summary>
        /// UngrabKeys has to release the same key names in the same modes as GrabKeys, including
        /// the same five-way condition.
        /// </summary>
        private void UngrabKeys()
        {
            _logger.TraceBegin();

            TVWindow.UnGrabKey(DALIWindow.Instance, "XF86PanelEnter", TVKeyGrabModes.GrabExclusive);
            TVWindow.UnGrabKey(DALIWindow.Instance, "XF86PanelExit", TVKeyGrabModes.GrabExclusive);
            TVWindow.UnGrabKey(DALIWindow.Instance, "XF86PanelUp", TVKeyGrabModes.GrabExclusive);
            TVWindow.UnGrabKey(DALIWindow.Instance, "XF86PanelDown", TVKeyGrabModes.GrabExclusive);
            TVWindow.UnGrabKey(DALIWindow.Instance, "XF86PanelMinus", TVKeyGrabModes.GrabExclusive);
            TVWindow.UnGrabKey(DALIWindow.Instance, "XF86PanelPlus", TVKeyGrabModes.GrabExclusive);
            if (_sysMgr.IsFiveWay() == false)
            {
                TVWindow.UnGrabKey(DALIWindow.Instance, "Return", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "XF86RaiseChannel", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "XF86LowerChannel", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "XF86AudioRaiseVolume", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "XF86AudioLowerVolume", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "Up", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "Down", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "Left", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "Right", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "XF86Back", TVKeyGrabModes.GrabTopmost);
                TVWindow.UnGrabKey(DALIWindow.Instance, "XF86Exit", TVKeyGrabModes.GrabTopmost);
            }
            _logger.TraceEnd();
        }

        private void CreatePopupLayer()
        {
            // The layer is only added to the window once, and later calls keep the existing one.
            if (_popupLayer == null)
            {
                _popupLayer = new DALILayer()
                {
                    Name = "popupLayer",
                };
                DALIWindow.Instance.AddLayer(_popupLayer);
            }
        }

        private void DestroyPopupLayer()
        {
            if (_popupLayer != null)
            {
                DALIWindow.Instance.RemoveLayer(_popupLayer);
                // The field is cleared after dispose so a later OpenToast builds a new layer
                // rather than reusing a disposed one.
                _popupLayer.Dispose();
                _popupLayer = null;
            }
        }

        private void CreateToastView()
        {
            // The ToastView is bound to whichever popup layer existed when it was first built.
            if (_toastView == null)
            {
                _toastView = new ToastView(_popupLayer);
            }
        }

        private void DestroyToastView()
        {
            if (_toastView != null)
            {
                _toastView.Dispose();
                // Clearing the field lets CloseToast become a no-op and lets the next OpenToast
                // build a new view.
                _toastView = null;
            }
        }

        /// <summary>
        /// Only a Down state on the first touch point closes the app and marks the touch as
        /// consumed. Every other state returns false and is passed on.
        /// </summary>
        private bool OnRootViewTouched(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                _logger.Info("OnRootViewTouched");
                Tizen.Applications.Application.Current.Exit();
                return true;
            }

            return false;
        }
    }
}
