/*
 * Manages how the NUI home window hides, lowers and times out, and routes certain remote keys. The
 * constructor registers window-manager auxiliary hints, keeps the ids of the ones it may change
 * later, and subscribes to focus, key, touch and hover events. Each of these events restarts a
 * one-minute auto-hide timer; when it fires, it hides the UI through the owning NUIApp in X7SHOW
 * state or feeds an Exit key in full multiview. OnHideFinished stops both timers, turns auto-hide
 * off until SetAutoHideEnabled turns it back on, and may lower the window. Back, Home, Apps and
 * menu keys move page focus or relaunch the app, and Back schedules a focus check 100 ms later.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System;

using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

using static Tizen.TV.Service.ViewPlugin.Page.CurrentState;
using static Tizen.TV.Service.ViewPlugin.Page.CurrentStateManager;
using static Tizen.TV.Service.ViewPlugin.Page.ViewEventHandler;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class WindowHider
    {
        private Window window;
        private NUIApp parent;
        private Timer autoHideTimer = null;
        /// <summary>
        /// Cleared by StopAutoHide and set again only through SetAutoHideEnabled; while it is
        /// false, no event restarts the auto-hide timer.
        /// </summary>
        private bool autoHideEnabled = true;
        private readonly int autoHideTime = 60000; // 1 minute
        /// <summary>
        /// The tile that was focused when Back moved focus; the focus timer compares it with the
        /// tile focused 100 ms later. It is reset on every key-down.
        /// </summary>
        private Tile preFocusedTile = null;
        private Timer focusUpdateTimer = null;
        /// <summary>
        /// Ids returned by AddAuxiliaryHint in the constructor; the hint setters below need them to
        /// change these values later.
        /// </summary>
        private uint hintIdBufferFlush = 0;
        private uint hintIdDeiconifyUpdate = 0;
        /// <summary>
        /// Both start as "1", the value each hint is registered with, so the setters skip
        /// window-manager calls that would not change anything.
        /// </summary>
        private string lastValueBufferFlush = "1";
        private string lastValueDeiconifyUpdate = "1";

        public WindowHider(Window window, NUIApp _parent)
        {
            FSLogger.InfoC("Start");
            this.window = window;
            parent = _parent;
            CurrentState.FocusChanged += FocusChanged;
            FSLogger.InfoC("- RegistFocusChanged");
            window.KeyEvent += w_KeyEvent;

            // These two hint ids are kept so the setters can change them later. The other hints
            // are set once, except the video animation hint, whose id is stored in Vdb.
            hintIdDeiconifyUpdate = Window.Instance.AddAuxiliaryHint("wm.policy.win.deiconify.update", "1");
            FSLogger.InfoC("- GethintIdDeiconifyUpdate");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");
            FSLogger.InfoC("- SetAddAuxiliaryHint");
            hintIdBufferFlush = Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify.buffer.flush", "1");

            FSLogger.InfoC("- GethintIdBufferFlush");

            // Ambient mode is declared unsupported unless SERO_TV_FLAG is set.
            if (!GUIDef.SERO_TV_FLAG)
            {
                Window.Instance.AddAuxiliaryHint("wm.ambient.app.type", "notsupport");
            }
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "1");
            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.style", "fade_slow");
            Window.Instance.AddAuxiliaryHint("wm.hwc.window", "1"); // support HWC
            Window.Instance.AddAuxiliaryHint("wm.hwc.dynamic_opaque_window", "0");

            //avoid black screen when play file
            Window.Instance.AddAuxiliaryHint("wm.screensaver.reset.timeout.exception.hint", "screensaver_block_reset_timeout");
            var HintID = Window.Instance.AddAuxiliaryHint("wm.video.animation.mode", "0 0 0 0 0");

            // The video animation hint id is stored in Vdb under a custom key, so it is reachable
            // outside this class.
            Vdb.GetInstance().SetCustomKey("wm.video.animation.mode.id", HintID);

            // Touch-down and hover both count as user activity and restart the auto-hide
            // countdown.
            Window.Instance.InterceptTouchEvent += WindowInstance_InterceptTouchEvent;
            Window.Instance.HoverEvent += WindowInstance_HoverEvent;

            FSLogger.InfoC("End");
        }

        /// <summary>
        /// wm.policy.win.deiconify.update is an advanced feature that must be set just before calling window.lower()
        /// </summary>
        /// <param name="value"> 0 or 1 </param>
        public void SetDeiconifyUpdateHint(string value)
        {
            FSLogger.InfoC($"Set wm.policy.win.deiconify.update = {value}, current = {lastValueDeiconifyUpdate}");
            // Only a changed value reaches the window manager; for example, setting "1" right
            // after construction makes no call.
            if (lastValueDeiconifyUpdate != value)
            {
                Window.Instance.SetAuxiliaryHintValue(hintIdDeiconifyUpdate, value);
                lastValueDeiconifyUpdate = value;
            }
        }

        public void SetBufferFlushHint(string value)
        {
            FSLogger.InfoC($"Set wm.policy.win.iconify.buffer.flush = {value}, current = {lastValueBufferFlush}");
            // Uses the same cached-value check as the deiconify hint.
            if (lastValueBufferFlush != value)
            {
                Window.Instance.SetAuxiliaryHintValue(hintIdBufferFlush, value);
                lastValueBufferFlush = value;
            }
        }

        public void Hide(bool bySelf = false)
        {
            // Repeated Hide calls from the timer, Back or Exit do nothing while already hidden;
            // the parent NUIApp performs the actual hide.
            if (parent.Hidden)
            {
                FSLogger.DebugC("WindowHider.Hide ignore, already hiding");
                return;
            }
            FSLogger.DebugC("WindowHider.Hide");
            parent.Hide(bySelf);
        }

        public void OnHideFinished(bool bySelf = false, bool byRequest = false)
        {
            // StopAutoHide also sets autoHideEnabled to false, so later focus, key or touch events
            // do not restart the timer until SetAutoHideEnabled(true) is called.
            StopAutoHide();
            StopFocusUpdateTimer();

            // When not paused with show, or when the hide was self-initiated, the window is
            // lowered here unless power is On with on/off mode 1. byRequest lowers it in every
            // case; for example, power On, mode 1 and byRequest false skip the lower.
            if (!PausedWithShow || bySelf)
            {
                FSPowerManager pmi = new FSPowerManager();
                FSConfigAdapter.GetInstance().GetConfigInt(IntKey.CFG_KEY_OSP_POWER_MODE_ONOFF, out int onOffMode);
                if (pmi.PowerState() != FSPowerManager.State.On || onOffMode != 1 || byRequest)
                {
                    window.Lower();
                }
                //else if app is deiconify state, lower is called in
                //HandleRunStateMessage. so window not lower at here.
            }
            else if (CurrentMode == ShowMode.MULTIVIEW && PARTIAL_UI_TYPE == "multiview_key")
            {
                // In the paused-with-show case, only multiview opened by the multiview key is
                // lowered; other modes keep the window where it is.
                window.Lower();
            }
            FSLogger.CheckTimeC("OnHideFinished");

            // BPI event run for refreshing key.
            GUIDef.SendBpiEvent(BPIEvent.EDENVIEW_CLOSE);
        }

        public void StartAutoHideIfEnabled()
        {
            FSLogger.DebugC($"enabled = {(autoHideEnabled ? 'T' : 'F')}");
            if (autoHideEnabled)
            {
                using (new CheckTime("StartAutoHide")) // check elapsed time
                {
                    // The timer is created once and reused. Start restarts the one-minute
                    // countdown, so each user event pushes the hide back.
                    if (autoHideTimer == null)
                    {
                        autoHideTimer = new Timer((uint)autoHideTime);
                        autoHideTimer.Tick += delegate (object source, Timer.TickEventArgs e)
                        {
                            // In X7SHOW state the UI hides itself after sending a BPI event. In
                            // full multiview, a synthetic Exit key-down is fed into the window
                            // instead, and other modes do nothing.
                            if (CurrentState.GetShowModeState(CurrentMode) == ShowModeState.X7SHOW)
                            {
                                GUIDef.SendBpiEvent(BPIEvent.X7SHOW_UI_HIDE);
                                Hide(true);
                            }
                            else if (CurrentState.CurrentMode == ShowMode.MULTIVIEW_FULL)
                            {
                                Key key = new Key();
                                key.State = Key.StateType.Down;
                                key.KeyPressedName = "XF86Exit";

                                Window.Instance.FeedKey(key);
                            }
                            // Returning false stops the timer after this tick, which makes every
                            // countdown one-shot.
                            return false;
                        };
                    }
                    autoHideTimer.Start();
                }
            }
        }

        public void StopAutoHide()
        {
            FSLogger.InfoC("Stop autoHideTimer");
            if (autoHideTimer != null)
            {
                autoHideTimer.Stop();
                autoHideTimer.Dispose();
                autoHideTimer = null;
            }
            autoHideEnabled = false;
        }

        public void SetAutoHideEnabled(bool enable)
        {
            // FULL and FULL_MENU force auto-hide off whatever the caller asks. For example,
            // SetAutoHideEnabled(true) in FULL leaves it false, or turns it off if it was on.
            bool newEnable = (CurrentState.CurrentMode == ShowMode.FULL || CurrentState.CurrentMode == ShowMode.FULL_MENU) ? false : enable;
            // Only a change starts or stops the timer, so repeated calls with the same value do
            // nothing.
            if (autoHideEnabled != newEnable)
            {
                FSLogger.InfoC($"AutoHide : {(autoHideEnabled ? 'T' : 'F')} -> {(newEnable ? 'T' : 'F')}");
                autoHideEnabled = newEnable;
                if (autoHideEnabled)
                {
                    StartAutoHideIfEnabled();
                }
                else
                {
                    StopAutoHide();
                }
            }
        }

        private void StartFocusUpdateTimer()
        {
            FSLogger.InfoC("");
            if (focusUpdateTimer == null)
            {
                // Created once and fires 100 ms after Back moved focus. If the same tile is still
                // focused, a forced page-focus event is sent to make the move take effect.
                focusUpdateTimer = new Timer(100);
                focusUpdateTimer.Tick += delegate (object source, Timer.TickEventArgs args)
                {
                    FSLogger.InfoC($"PreFocusedTile: {preFocusedTile?.ID} -> CurrentFocusedTile: {FocusedTile?.ID}");
                    if (preFocusedTile == null || FocusedTile == null)
                    {
                        return false;
                    }
                    else if (preFocusedTile == FocusedTile)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PAGE_FOCUS_FORCE, null);
                    }
                    // Every branch returns false, so the check runs once per Start.
                    return false;
                };
            }
            focusUpdateTimer.Start();
        }

        private void StopFocusUpdateTimer()
        {
            FSLogger.DebugC("");
            if (focusUpdateTimer != null)
            {
                focusUpdateTimer.Stop();
                focusUpdateTimer.Dispose();
                focusUpdateTimer = null;
            }
        }

        private bool IsKeyToStopTimer(string key)
        {
            // For Home and Back, w_KeyEvent skips the auto-hide restart at its end; every other
            // key, and key-up events, restart it.
            return key == "XF86Home" || key == "XF86Back";
        }

        private void FocusChanged()
        {
            FSLogger.DebugC("FocusChanged");
            StartAutoHideIfEnabled();
        }

        private bool WindowInstance_InterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down)
            {
                StartAutoHideIfEnabled();
            }
            return false;
        }


        private void WindowInstance_HoverEvent(object source, Window.HoverEventArgs e)
        {
            StartAutoHideIfEnabled();
        }

        private void w_KeyEvent(object source, Window.KeyEventArgs e)
        {
            // Only key-down events are routed here; key-up events still reach the auto-hide
            // restart at the end.
            if (e?.Key?.State == Key.StateType.Down)
            {
                FSLogger.InfoC(
                    $"Key={e.Key.KeyPressedName}, " +
                    $"CurrentState.WindowFocused= {(WindowFocused ? 'T' : 'F')} " +
                    $"{CurrentShowState} " +
                    $"{FSLogger.GetEnumName(FocusedViewType())}");

                // Each key-down cancels any pending Back focus check before the new key is
                // handled.
                preFocusedTile = null;
                StopFocusUpdateTimer();
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        // In X7SHOW state, Back hides only while a partial state is shown.
                        // Otherwise, with the window and page focused, it moves focus to a
                        // remembered tile or to the first tile.
                        if (GetShowModeState(CurrentMode) == ShowModeState.X7SHOW)
                        {
                            if (CurrentShowState == "partial" || CurrentShowState == "partial_menu")
                            {
                                Hide(true);
                            }
                        }
                        else if (WindowFocused == true && IsFocused(FocusType.PAGE) == true)
                        {
                            preFocusedTile = FocusedTile;
                            string lastFocus = Vconf.GetString("memory/home/ug_back_focus");
                            // A stored back-focus id is used once and then cleared, so the next
                            // Back falls back to TO_FIRST.
                            if (!string.IsNullOrEmpty(lastFocus))
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PAGE_FOCUS_LIMITED_WITH_ANGLE, new ViewEventArgs(false, lastFocus));
                                Vconf.SetString("memory/home/ug_back_focus", "");
                            }
                            else
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PAGE_FOCUS_LIMITED_WITH_ANGLE, SetFocusToPageType.TO_FIRST);
                            }
                            StartFocusUpdateTimer();
                        }
                        break;
                    case "XF86Home":
                        // Home is ignored while the UI is not shown.
                        if (CurrentState.Shown == false)
                        {
                            FSLogger.ErrorC("Ignore home key in hide state.");
                            break;
                        }
                        if (WindowFocused == false)
                        {
                            // When another window has focus, the app is relaunched to bring it to
                            // the front. Partial modes pass focus_to_page in the bundle; other
                            // modes set page focus directly before the launch.
                            Dictionary<string, string> bundle = new Dictionary<string, string>();
                            bundle.Add("entry_point", "smarthub_key");
                            if (CurrentMode == ShowMode.PARTIAL || CurrentMode == ShowMode.PARTIAL_MENU)
                            {
                                bundle.Add("focus_to_page", "true");
                            }
                            else
                            {
                                FocusedState = new FocusState(FocusType.PAGE);
                            }
                            AppLauncher.LaunchApp("com.quavilor.tv.csfs", bundle); // just bring CSFS window to front.
                        }
                        else if (IsFocused(FocusType.PAGE) == true)
                        {
                            // With the page focused, Home refocuses the page; with navigation
                            // focused, it sends a window-home event instead.
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PAGE_FOCUS_LIMITED_WITH_ANGLE, true/* focus in */);
                        }
                        else if (IsFocused(FocusType.NAVIGATION) == true)
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.CSFS_WINDOW_HOME);
                        }
                        break;
                    case "XF86LaunchApps":
                        // The Apps key is handled only when ANDROID_TV_FLAG is false.
                        if (GUIDef.ANDROID_TV_FLAG == false)
                        {
                            FSLogger.InfoC($"currently selected tile: {CurrentStateManager.SelectedPageTile?.ID}");
                            Vdb.GetInstance().SetCustomKey("hide_toast", true);
                            // If the media tile is already selected, focus goes straight to the
                            // media apps tile. Otherwise focus changes to the media tile first,
                            // and NEXT_FOCUS_ID records the apps tile as the next target.
                            if (CurrentStateManager.SelectedPageTile?.ID == GUIDef.MEDIA_TILE_ID)
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PAGE_FOCUS_LIMITED_WITH_ANGLE, new ViewEventArgs(false, GUIDef.MEDIA_APPS_TILE_ID));
                            }
                            else
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PAGE_CHANGE_FOCUS, GUIDef.MEDIA_TILE_ID);
                                GUIDef.NEXT_FOCUS_ID = GUIDef.MEDIA_APPS_TILE_ID;
                            }
                        }
                        break;
                    case "XF86Display":
                        WidgetManager wm = Singleton.Resolve<WidgetManager>();
                        // The Display key closes any image toast before sending the SVP toggle
                        // event.
                        wm.HideImageToastPopup();
                        GUIDef.SendBpiEvent(BPIEvent.SVP_TOGGLE);
                        break;
                    case "XF86Exit":
                        // Exit hides only in partial or multiview modes, and only while a partial
                        // state is shown.
                        if (CurrentMode == ShowMode.PARTIAL || CurrentMode == ShowMode.PARTIAL_MENU ||
                             CurrentMode == ShowMode.MULTIVIEW)
                        {
                            if (CurrentShowState == "partial" || CurrentShowState == "partial_menu")
                            {
                                Hide(true);
                            }
                        }
                        break;
                    case "XF86AndroidMenu":
                    case "XF86KeyQuickSetting":
                        if (CurrentMode == ShowMode.PARTIAL || CurrentMode == ShowMode.PARTIAL_MENU ||
                            CurrentMode == ShowMode.MULTIVIEW)
                        {
                            if (CurrentShowState == "partial" || CurrentShowState == "partial_menu")
                            {
                                // [CSR for CSFS] TV tells remote whether CSFS is foreground and CNP is focused
                                // Hide CSFS first to give raw key event to CNP
                                // Because TV can't get information about CSFS visibility from DBUS firstly
                                // CSFS will hide, TV will send raw key event, CNP will show and see if key event is available
                                // if not, remote prints LOG message but don't send raw key event.
                                parent.waitPauseWhenHideByPartialKey = true;
                                Hide(true);
                            }
                            // This early return skips the auto-hide restart at the end of the
                            // handler, which makes these keys the only ones that leave early.
                            return;
                        }
                        else
                        {
                            // Outside partial modes, the app is first brought to the front if
                            // unfocused. Then the Android menu key stores the current time under a
                            // custom key, and the quick-setting key opens quick settings.
                            if (WindowFocused == false)
                            {
                                Dictionary<string, string> bundle = new Dictionary<string, string>();

                                AppLauncher.LaunchApp("com.quavilor.tv.csfs", bundle);
                            }
                            if (e.Key.KeyPressedName == "XF86AndroidMenu")
                            {
                                Vdb.GetInstance().SetCustomKey("Android_MenuKey", global::System.DateTime.Now.ToString());
                            }
                            else if (e.Key.KeyPressedName == "XF86KeyQuickSetting")
                            {
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DISPLAY_OPEN_QUICKSETTING, new ViewEventArgs("quicksetting_key"));
                            }
                        }
                        break;
                }
            }

            // e may be null here; a null key name is neither Home nor Back, so the timer still
            // restarts.
            if (IsKeyToStopTimer(e?.Key?.KeyPressedName) == false)
            {
                StartAutoHideIfEnabled();
            }
        }
    }
}
