/*
 * Runs the single NUI window of an overlay control UI. It sets up FLUX components, window
 * properties, a root layout and exclusive grabs for the arrow and Return keys, then keeps one
 * content page at a time attached to the root layout. ProcessCommand gets a page from
 * ContentPageFactory for each Show command and switches to it, raising and showing the window when
 * it is hidden. A release of the Back key hides the window. A primary press on the root layout
 * feeds a synthetic Back key, and a 300 ms timer limits how often this happens. Create must run
 * before any command, because switching pages needs the root layout; Destroy undoes the setup.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.Settings;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.BaseComponents;
using VirtualRemoteControl.TizenTV.Utils;
using VirtualRemoteControl.TizenTV.Views;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.LayoutTypes;
using static Tizen.TV.UIFW.UIConfig.UIConfig;

namespace VirtualRemoteControl.TizenTV.ContentPages
{
    public class ContentPageManager
    {
        private IServiceManager _svcMgr = null;
        private ISystemInfoManager _sysMgr = null;
        private ILogger _logger = null;

        /// <summary>
        /// Built once by CreateRootLayout and set back to null by DestroyRootLayout; the current
        /// page's FLUX layout is the child swapped in and out of it.
        /// </summary>
        private RootLayout _rootLayout = null;
        /// <summary>
        /// Created on the first primary press. Its tick handler returns false, so each Start gives
        /// one 300 ms interval during which presses feed no further Back keys.
        /// </summary>
        private Timer _keySendTimer = null;
        /// <summary>
        /// Null until the first Show command. OnWindowShow and OnWindowHide dereference it without
        /// a check, so they need a Show command to have run first.
        /// </summary>
        private IContentPage _currContentPage = null;
        /// <summary>
        /// Pages are compared by reference in SwitchContentPage, so whether the factory hands back
        /// the same instance decides between refreshing a page and swapping it.
        /// </summary>
        private ContentPageFactory _factory = null;

        public ContentPageManager(IServiceManager svcMgr)
        {
            _svcMgr = svcMgr;
            _logger = _svcMgr.Logger;
            _sysMgr = svcMgr.SystemInfoManager;

            _factory = new ContentPageFactory(_svcMgr);
        }

        /// <summary>
        /// The window is hidden at the end, so nothing appears until the first Show command raises
        /// it.
        /// </summary>
        public void Create()
        {
            _logger.TraceBegin();
            FluxComponentCreate();
            ConfigWindow();
            CreateRootLayout();
            GrabKeys();
            Tizen.NUI.Window.Instance.Hide();

            _logger.TraceEnd();
        }

        /// <summary>
        /// The timer is removed first so it cannot tick during teardown, and keys are released
        /// before the pages and the root layout go away.
        /// </summary>
        public void Destroy()
        {
            _logger.TraceBegin();
            DestroyKeySendTimer();
            UngrabKeys();
            _factory.Clear();
            DestroyRootLayout();
            FluxComponentDestroy();

            _logger.TraceEnd();
        }

        public void ProcessCommand(ControlUICommand cmd)
        {
            _logger.TraceBegin();
            switch (cmd.kind)
            {
                case CommandKind.Show:
                    var reason = cmd.showReason;
                    var category = cmd.category;
                    var layout = cmd.layout;
                    var caller = cmd.caller;
                    // The page is resolved before the visibility check, and both branches switch
                    // to it in the same way.
                    var nextContentPage = _factory.GetContentPage(category, layout);
                    // A window that is already visible raises no new show, so the page is told
                    // directly. When the window is hidden, OnWindowDidShow is not called here;
                    // OnWindowShow makes that call when it is invoked.
                    if (Tizen.NUI.Window.Instance.IsVisible())
                    {
                        SwitchContentPage(nextContentPage, reason, caller, category, layout);
                        _currContentPage.OnWindowDidShow();
                    }
                    else
                    {
                        SwitchContentPage(nextContentPage, reason, caller, category, layout);
                        // Raise comes before Show so the window is stacked above other windows
                        // when it appears.
                        Tizen.NUI.Window.Instance.Raise();
                        Tizen.NUI.Window.Instance.Show();
                    }
                    break;

                case CommandKind.Hide:
                    Tizen.NUI.Window.Instance.Hide();
                    break;

                // Invalid and Noop commands do nothing apart from tracing.
                case CommandKind.Invalid:
                    break;

                case CommandKind.Noop:
                    break;
            }
            _logger.TraceEnd();
        }

        public void OnWindowShow()
        {
            _logger.TraceBegin();
            _currContentPage.OnWindowDidShow();
            _logger.TraceEnd();
        }

        public void OnWindowHide()
        {
            _logger.TraceBegin();
            // The page is hidden but stays attached to the root layout, so a later Show for the
            // same instance takes the refresh path.
            _currContentPage.Hide();
            _logger.TraceEnd();
        }

        /// <summary>
        /// For Show commands that resolve to pages A, A, then B: the first attaches A, the second
        /// only reprocesses and reshows A, and the third hides and removes A before attaching B. A
        /// new page gets its show request before its layout is added to the root.
        /// </summary>
        private void SwitchContentPage(IContentPage page, ShowReason showReason, CallerKind caller, CategoryKind category, LayoutKind layout)
        {
            _logger.TraceBegin();
            if (page == _currContentPage)
            {
                _currContentPage.ProcessShowRequest(showReason, caller, category, layout);
                _currContentPage.Show();
            }
            else
            {
                // Null only on the first switch, when no page layout is attached yet.
                if (_currContentPage != null)
                {
                    _currContentPage.Hide();
                    _rootLayout.Remove(_currContentPage.GetFluxLayout());
                }

                _currContentPage = page;
                _currContentPage.ProcessShowRequest(showReason, caller, category, layout);

                _rootLayout.Add(_currContentPage.GetFluxLayout());
                _currContentPage.Show();
            }
            // Runs on both paths, so a refreshed page is laid out again too.
            _rootLayout.UpdateLayout();
            _logger.TraceEnd();
        }

        private void FluxComponentCreate()
        {
            _logger.TraceBegin();
            // Scaling is enabled before ComponentEntry.Initialize, and the custom color chip and
            // color preset tables are loaded from the app's files after it.
            FluxApplication.IsAllScalable = true;
            ComponentEntry.Initialize();

            Tizen.TV.UIFW.UIConfig.ColorChipTable.Instance.UpdateColorChipTable(ImagePathUtility.GetFilePath("custom_colorchip/CC_ControlUI_Custom_ColorChip.json"));
            ColorPresetManager.UpdateColorPresetTable(ImagePathUtility.GetFilePath("custom_colorchip/CP_Control_Custom_Buttons.json"));
            _logger.TraceEnd();
        }

        private void FluxComponentDestroy()
        {
            _logger.TraceBegin();
            ComponentEntry.CleanUp();
            _logger.TraceEnd();
        }

        private void ConfigWindow()
        {
            _logger.TraceBegin();
            // Sets the supported pointing mode before the window properties below.
            SupportPointingMode = PointingMode.PointingModeFPS;
            Tizen.NUI.Window.Instance.SetTransparency(true);
            Tizen.NUI.Window.Instance.BackgroundColor = Color.Transparent;
            // The window does not take focus, so the arrow and Return keys reach it through the
            // grabs in GrabKeys.
            Tizen.NUI.Window.Instance.SetAcceptFocus(false);
            Tizen.NUI.Window.Instance.Title = "VirtualRemoteControl";
            Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");                   // to avoid FocusOut effect in TV Theme RWV
            Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");                  // to avoid iconify to manage window only by API.
            Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "overlay");                   // to keep showing control window in camera preview and so on.
            // A notification window at base level is stacked apart from ordinary application
            // windows.
            Tizen.NUI.Window.Instance.Type = WindowType.Notification;
            Tizen.NUI.Window.Instance.SetNotificationLevel(Tizen.NUI.NotificationLevel.Base);
            _logger.TraceEnd();
        }

        private void GrabKeys()
        {
            _logger.TraceBegin();
            // The five grabs here must match UngrabKeys by name and mode, or a grab would stay
            // after Destroy.
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "Up", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "Down", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "Left", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "Right", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.GrabKey(Tizen.NUI.Window.Instance, "Return", TVKeyGrabModes.ExclusiveGrab);
            _logger.TraceEnd();
        }

        private void UngrabKeys()
        {
            _logger.TraceBegin();
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "Up", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "Down", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "Left", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "Right", TVKeyGrabModes.ExclusiveGrab);
            TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "Return", TVKeyGrabModes.ExclusiveGrab);
            _logger.TraceEnd();
        }

        private void CreateRootLayout()
        {
            // The null guard makes a second Create keep the existing layout and its handlers
            // instead of building another.
            if (_rootLayout == null)
            {
                _rootLayout = new RootLayout(Tizen.NUI.Window.Instance.GetDefaultLayer(), LayoutTypes.LANDSCAPE, false);
                _rootLayout.LayoutParam.ExpandWidthToUIArea = true;
                _rootLayout.LandscapeHandler += OnLandscapeChanged;
                _rootLayout.PortraitHandler += OnPortraitChanged;
                _rootLayout.UIDirectionChangedEvent += OnUIDirectionChanged;
                _rootLayout.KeyEvent += OnRootLayoutKeyEvent;
                _rootLayout.TouchEvent += OnRootLayoutTouchEvent;
            }
        }

        private void DestroyRootLayout()
        {
            if (_rootLayout != null)
            {
                _rootLayout.TouchEvent -= OnRootLayoutTouchEvent;
                _rootLayout.KeyEvent -= OnRootLayoutKeyEvent;
                _rootLayout.LandscapeHandler -= OnLandscapeChanged;
                _rootLayout.PortraitHandler -= OnPortraitChanged;
                _rootLayout.UIDirectionChangedEvent -= OnUIDirectionChanged;
                // The layout is removed from the default layer after its handlers are detached and
                // before the reference is dropped.
                Tizen.NUI.Window.Instance.GetDefaultLayer().Remove(_rootLayout);
                _rootLayout = null;
            }
        }

        /// <summary>
        /// The orientation is stored in the system info manager first, then the page, if any, is
        /// told, and the layout is updated last.
        /// </summary>
        private void OnLandscapeChanged(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            _logger.Info();
            _svcMgr.SystemInfoManager.SetOrientation(ContentPageOrientation.Landscape);
            _currContentPage?.OnOrientationChanged(ContentPageOrientation.Landscape);
            _rootLayout.UpdateLayout();
        }

        private void OnPortraitChanged(object sender, Tizen.NUI.Window.ResizedEventArgs e)
        {
            _logger.Info();
            _svcMgr.SystemInfoManager.SetOrientation(ContentPageOrientation.Portrait);
            _currContentPage?.OnOrientationChanged(ContentPageOrientation.Portrait);
            _rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Only logs and forwards the change; the layout is not updated here.
        /// </summary>
        private void OnUIDirectionChanged(object sender, FluxView.DirectionChangedEventArgs e)
        {
            _logger.Info($"UIDirection Change, current UIDirection: {SystemProperty.Instance.UIDirection}");
            _currContentPage?.OnUIDirectionChanged();
        }

        /// <summary>
        /// Key presses are ignored, because both switch cases break. Only a Back release hides the
        /// window, and only when it is visible. Every key event returns true, so it is consumed.
        /// </summary>
        private bool OnRootLayoutKeyEvent(object source, View.KeyEventArgs e)
        {
            _logger.Info($"{e.Key.KeyPressedName}, {e.Key.State}");
            var keyName = e.Key.KeyPressedName;
            if (e.Key.State == Key.StateType.Down)
            {
                switch (keyName)
                {
                    case "XF86Back":
                        break;
                    default:
                        break;
                }
            }
            else if (e.Key.State == Key.StateType.Up)
            {
                if (keyName == "XF86Back")
                {
                    if(Tizen.NUI.Window.Instance.IsVisible()) {
                        Tizen.NUI.Window.Instance.Hide();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Acts only on a primary-button press of the first touch point; other buttons and states
        /// are consumed without action.
        /// </summary>
        private bool OnRootLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    CreateKeySendTimer();
                    // A press within 300 ms of the previous one feeds no key, although Start is
                    // still called on every press.
                    if (!_keySendTimer.IsRunning())
                    {
                        // A press and then a release are fed, because the key handler hides the
                        // window only on the release of the Back key.
                        Key keyBack = new Key();
                        keyBack.KeyPressedName = "XF86Back";
                        keyBack.State = Key.StateType.Down;
                        Tizen.NUI.Window.Instance.FeedKey(keyBack);
                        keyBack.State = Key.StateType.Up;
                        Tizen.NUI.Window.Instance.FeedKey(keyBack);
                    }
                    _keySendTimer.Start();
                }
            }
            return true;
        }

        private void CreateKeySendTimer()
        {
            if (_keySendTimer == null)
            {
                _keySendTimer = new Timer(300);
                _keySendTimer.Tick += OnKeySendTimerTick;
            }
        }

        private void DestroyKeySendTimer()
        {
            if (_keySendTimer != null)
            {
                _keySendTimer.Tick -= OnKeySendTimerTick;
                _keySendTimer.Dispose();
                _keySendTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer after its first tick, which ends the 300 ms interval.
        /// </summary>
        private bool OnKeySendTimerTick(object source, Timer.TickEventArgs e)
        {
            return false;
        }
    }
}
