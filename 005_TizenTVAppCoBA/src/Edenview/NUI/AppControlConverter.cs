/*
 * Turns a received Tizen app control into an AppControlEventArgs whose control dictionary copies
 * the extra data, and acts on some keys directly by sending page view events. OnAppControlReceived
 * checks the keys in a fixed order. Some branches return null once they have acted, some return
 * the args early, and the rest fall through to the entry_point switch and the previous-app lookup.
 * SetInReference maps each entry point to a short code kept in static state and writes it to vconf
 * on a background task. CheckStopVideo and BoostRequestByAppControl run only for a found
 * OnItemClick tile, and they keep their own static state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;
using Tizen.TV.System.Boost;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Page = Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public static class AppControlConverter
    {
        /// <summary>
        /// Overwritten on every call with the sender's id, which may be null. Later branches
        /// compare it with fixed app ids.
        /// </summary>
        public static string CallerApplicationId { get; private set; } = null;

        /// <summary>
        /// Code written to vconf by SetInReference. It stays "shkey" until an entry point maps to
        /// something else, and an unmapped entry point keeps the previous code.
        /// </summary>
        private static string inReference = "shkey";
        /// <summary>
        /// Raw entry point from the previous SetInReference call, used only to detect two "resume"
        /// calls in a row.
        /// </summary>
        private static string beforeInref = "";

        /// <summary>
        /// Created on the first BoostRequestByAppControl call and reused afterwards.
        /// </summary>
        private static Boost boost = null;
        /// <summary>
        /// Latch for CheckStopVideo. It is cleared once uptime has passed 120 s, and nothing shown
        /// sets it back, so later calls skip reading /proc/uptime.
        /// </summary>
        private static bool IsNeedStopVideo = true;
        /// <summary>
        /// Returns null when a branch has fully handled the request. Otherwise it returns the args
        /// with receivedApp set. reply is false unless the "sync" check is reached with the value
        /// "true"; every earlier return leaves it false.
        /// </summary>
        public static AppControlEventArgs OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e, out bool reply, bool beforeFirstResume = false)
        {
            AppControlEventArgs outp = new AppControlEventArgs() { control = new Dictionary<string, string>() };
            AppControlConverter.CallerApplicationId = e.ReceivedAppControl?.CallerApplicationId;
            // extra is null when the received control is not an AppControl, and then every key
            // lookup below finds nothing.
            Tizen.Applications.AppControl.ExtraDataCollection extra = (e.ReceivedAppControl as Tizen.Applications.AppControl)?.ExtraData as Tizen.Applications.AppControl.ExtraDataCollection;

            if (extra != null && extra.Count() > 0)
            {
                foreach (string key in extra.GetKeys())
                {
                    if (key != null)
                    {
                        string value;
                        extra.TryGet(key, out value);
                        FSLogger.ErrorC(" => %s1, %s2", key, value);
                        // Before the first resume, an "exit_key" value is stored as
                        // "smarthub_key". For example, entry_point=exit_key then takes the
                        // smarthub_key case, and SetInReference records "shkey" rather than
                        // "exkey".
                        if (beforeFirstResume && value == "exit_key")
                        {
                            outp.control.Add(key, "smarthub_key");
                        }
                        else
                        {
                            outp.control.Add(key, value);
                        }
                    }
                }
            }

            reply = false;

            // With no RPC port, this clears the category id that an earlier switch_page stored
            // near the end of its branch.
            string port = outp.control.GetOrDefault("__K_RPC_PORT", null);
            if (!string.IsNullOrEmpty(port))
            {
                Singleton<IPC_Stub>.GetInstance().Initialize();
            }
            else
            {
                FocusPosition.CategoryIdByPriority = null;
            }

            // This branch always returns. It returns the args only when the value is "1" and the
            // page is not shown; otherwise it returns null, including for values other than "1"
            // and "0".
            string contentBrowserScrollDirection = outp.control.GetOrDefault("contentbrowser", null);
            if (!string.IsNullOrEmpty(contentBrowserScrollDirection))
            {
                if (contentBrowserScrollDirection == "1")
                {
                    if (Page.CurrentState.Shown)
                    {
                        // External focus is requested only when the focused tile id contains the
                        // bottom-item marker or the sender is the listed daemon.
                        if ((Page.CurrentState.FocusedTile != null && Page.CurrentState.FocusedTile.ID.Contains("s/terra.bottom.item")) || CallerApplicationId == "com.quavilor.tv.ghdaemon")
                        {
                            Page.CurrentState.AutoPlayTimeForTV = Page.CurrentState.AutoPlayType.TIME_AFTER_LAUNCH;
                            Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FOCUS, Page.SetFocusToPageType.FOCUS_EXTERNAL);
						}
                    }
                    else
                    {
                        Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FOCUS, true);
                        return outp;
                    }
                }
                else if (contentBrowserScrollDirection == "0")
                {
                    if ((Page.CurrentState.IsFocused(Page.FocusType.TOP_PANEL) || Page.CurrentState.IsFocused(Page.FocusType.BOTTOM_PANEL)) || Page.CurrentState.IsFocused(Page.FocusType.NONE))
                    {
                        Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FIRST_FOCUS, null);
                    }
                }

                FSLogger.ErrorC("Done - contentbrowser");
                return null;
            }

            // Returns only if the tile exists. An unknown tile id falls through to the checks
            // below.
            string setFocusto = outp.control.GetOrDefault("setfocusto", null);
            if (!string.IsNullOrEmpty(setFocusto))
            {
                Page.Tile tile = NewPageModel.GetInstance().GetTile(setFocusto, null);
                FSLogger.DebugC("FocusTo[%s1]", tile?.ID);
                if (tile != null)
                {
                    Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FOCUS, new Page.ViewEventArgs(false, setFocusto));
                    return null;
                }
            }

            // Any non-empty focustotab stops processing here with no action, so all later keys are
            // ignored.
            string focusToTab = outp.control.GetOrDefault("focustotab", null);
            if (!string.IsNullOrEmpty(focusToTab))
            {
                return null;
            }

            // Works like setfocusto but also needs the window to have focus. If either test fails,
            // processing falls through.
            string requestGroupTag = outp.control.GetOrDefault("__COBA_REQUEST_FOCUS_GROUPTAG__", null);
            if (!string.IsNullOrEmpty(requestGroupTag))
            {
                Page.Tile tile = NewPageModel.GetInstance().GetTile(requestGroupTag, null);
                FSLogger.DebugC("FocusTo[%s1]", tile?.ID);
                if (tile != null && Page.CurrentState.WindowFocused)
                {
                    Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FOCUS, new Page.ViewEventArgs(false, requestGroupTag));
                    return null;
                }
            }

            string switchPage = outp.control.GetOrDefault("switch_page", null);
            if (!string.IsNullOrEmpty(switchPage))
            {
                // The call-by-resume flag is true only while SWITCH_PAGE is sent and is reset
                // right after, so it does not stay set for other events.
                Singleton.Resolve<ViewController>()?.SetCallByResume(true);

                Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SWITCH_PAGE, switchPage);

                Singleton.Resolve<ViewController>()?.SetCallByResume(false);

                // This branch does not return, so an app control with switch_page continues into
                // the checks below.
                FocusPosition.CategoryIdByPriority = switchPage;

                // For these three senders, page loading completion is signalled here directly
                // after the switch.
                if (CallerApplicationId == "org.tizen.art-app" || CallerApplicationId == "com.quavilor.tv.ghdaemon" || CallerApplicationId == "com.quavilor.tv.lightwarp")
                {
                    FSLogger.InfoC();
                    Page.CurrentState.PageLoadingCompletedInvoke();
                }

                FSLogger.ErrorC("Done - Switchpage");
            }

            string onItemClick = outp.control.GetOrDefault("OnItemClick", null);
            // Returns null whether or not the tile is found. CheckStopVideo and boosting run only
            // for a found tile, and before the click is handled.
            if (!string.IsNullOrEmpty(onItemClick))
            {
                FSLogger.ErrorC("Start - OnItemClick[%s1]", onItemClick);
                FSLogger.CheckTimeC("Start - OnItemClick[%s1]", onItemClick);
                Page.Tile tile = NewPageModel.GetInstance().GetTile(onItemClick, null);
                if (tile != null)
                {
                    CheckStopVideo();
                    BoostRequestByAppControl();
                    FSLogger.ErrorC("Find - OnItemClick[%s1]", tile.ID);
                    Singleton.Resolve<ViewController>()?.OnItemClick(tile);
                }

                FSLogger.ErrorC("Done - OnItemClick");
                return null;
            }

            string focusToSysKey = outp.control.GetOrDefault("FocusToSystemByKey", null);
            // With window focus, the key is posted with FocusTileID and null is returned. Without
            // focus, the args return early, so CallerAppId is not filled from the previous-app
            // data.
            if (!string.IsNullOrEmpty(focusToSysKey))
            {
                string tileId = outp.control.GetOrDefault("FocusTileID", null);
                FSLogger.InfoC("key event : %s1 tile id:%s2 window f:%s3", focusToSysKey, tileId, Page.CurrentState.WindowFocused ? "T" : "F");
                if (Page.CurrentState.WindowFocused)
                {
                    Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.KEY_POSTED, new Page.ViewEventArgs(focusToSysKey, tileId));
                    FSLogger.ErrorC("Done - OnKeyEvent");
                    return null;
                }
                else
                {
                    outp.receivedApp = e.ReceivedAppControl;
                    return outp;
                }
            }

            string MultiScreenLauncher = outp.control.GetOrDefault("MultiScreenLauncher", null);
            // Only "Show" returns. "Hide", "Init" and any other value fall through to the later
            // checks.
            if (!string.IsNullOrEmpty(MultiScreenLauncher))
            {
                switch (MultiScreenLauncher)
                {
                    case "Show":
                        {
                            if (Page.CurrentState.Shown)
                            {
                                Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.GUI_SHOW, null);
                                FSLogger.ErrorC("Done - MultiScreenLauncher");
                                return null;
                            }
                            else
                            {
                                Singleton.Resolve<ViewController>()?.HandlePartialKey("multiScreenlauncher", Page.ShowMode.PARTIALGUIOPEN);
                                KeyRegistrant.GetInstance().RegisterExitKey();
                                return outp;
                            }
                        }
                    case "Hide":
                    case "Init":
                        {
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            string sync = outp.control.GetOrDefault("sync", null);
            if (sync == "true")
            {
                reply = true;
            }

            string entryPoint = outp.control.GetOrDefault("entry_point", null);
            // Runs before the switch, so the androidmenu_key rewrite below does not change the
            // recorded code: it stays "amkey", not "qlaunch".
            SetInReference(entryPoint);
            switch (entryPoint)
            {
                // When the page is shown, only quick_source and quick_setting post a key; the
                // other four entry points return null. When it is hidden, all six open the partial
                // GUI and register the exit key.
                case "no_sign_popup":
                case "source_key":
                case "quicksetting_key":
                case "settings"://settings from bixby
                case "quick_source":
                case "quick_setting":
                    {
                        if (Page.CurrentState.Shown)
                        {
                            if (entryPoint == "quick_source" || entryPoint == "quick_setting")
                            {
                                Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.KEY_POSTED, new Page.ViewEventArgs(entryPoint, null));
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            Singleton.Resolve<ViewController>()?.HandlePartialKey(entryPoint, Page.ShowMode.PARTIALGUIKEY);
                            KeyRegistrant.GetInstance().RegisterExitKey();
                        }
                        break;
                    }
                case "androidmenu_key":
                    {
                        // Inside the partial GUI, a window without focus ends processing with
                        // null; with focus, the first focus goes to the settings tile.
                        if (Page.CurrentState.Shown && Page.CurrentState.CurrentMode == Page.ShowMode.PARTIALGUI)
                        {
                            if (!Page.CurrentState.WindowFocused)
                            {
                                return null;
                            }

                            Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FIRST_FOCUS, GUIDef.SETTING_TILE_ID);
                        }
                        else
                        {
                            // Remove comes before Add because Dictionary.Add throws on an existing
                            // key. The returned args then carry "quick_setting" instead of
                            // "androidmenu_key".
                            outp.control.Remove("entry_point");
                            outp.control.Add("entry_point", "quick_setting");
                            Singleton.Resolve<ViewController>()?.HandlePartialKey("quick_setting", Page.ShowMode.PARTIALGUIOPEN);
                            KeyRegistrant.GetInstance().RegisterExitKey();
                        }

                        break;
                    }
                case "multiview_key":
                        // Records the partial UI type and whether the sender is the quick launch
                        // app before the view is shown or opened.
                        Page.CurrentState.PARTIAL_UI_TYPE = entryPoint;
                        GUIDef.enterFromQuickLaunch = CallerApplicationId == GUIDef.QUICK_LAUNCH_APPID;

                        FSLogger.InfoC("PartialUIType=%s1, launch by %s2", entryPoint, CallerApplicationId);
                        if (Page.CurrentState.Shown)
                        {
                            if (entryPoint == "quick_source")
                            {
                                Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.KEY_POSTED, new Page.ViewEventArgs(entryPoint, null));
                            }
                            else
                            {
                                Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.GUI_SHOW, new Page.ViewEventArgs(true, null));
                            }
                        }
                        else
                        {
                            Singleton.Resolve<ViewController>()?.HandlePartialKey(entryPoint, Page.ShowMode.PARTIALGUIOPEN);
                            KeyRegistrant.GetInstance().RegisterExitKey();
                        }
						break;
                    
                case "smarthub_key":
                    {
                        //change from homekey
                        if (GUIDef.ANDROID_TV_FLAG || Page.CurrentState.ShownWithRecentApp != Page.RecentAppSupportType.FULL_LAUNCHER)
                        {
                            if (Page.CurrentState.Shown && 
                                !Page.CurrentState.WindowFocused &&
                                Page.CurrentState.CurrentShowState == "partial_menu" && 
                                (Page.CurrentState.IsFocused(Page.FocusType.SYSTEM) ||
                                Page.CurrentState.IsFocused(Page.FocusType.BOTTOM_PANEL)))
                            {
                                FSLogger.InfoC("Focus to the system. Skip the showstate change.");
                            }
                            else
                            {  
                                Page.CurrentState.CurrentShowState = "full";
                            }
                        }

                        if (Page.CurrentState.Shown)
                        {
                            // Focus moves to the page only when the page is already shown and
                            // focus_to_page is exactly "true".
                            string focusToPage = outp.control.GetOrDefault("focus_to_page", null);
                            if (focusToPage == "true")
                            {
                                Page.ViewEventHandler.GetInstance().SendViewEvent(Page.ViewEvent.SET_FOCUS, true);
                            }
                        }

                        break;
                    }
            } // End of switch

            if (GUIDef.ANDROID_TV_FLAG)
            {
                // Under the Android TV flag, a non-empty update_cnhome_mode value is stored as a
                // custom key in Vdb.
                string cnHomeKey = outp.control.GetOrDefault("update_cnhome_mode", null);
                if (!string.IsNullOrEmpty(cnHomeKey))
                {
                    Singleton<Tizen.TV.Service.CoBA.Core.Vdb>.GetInstance().SetCustomKey("update_cnhome_mode", cnHomeKey);
                }
            }

            //follow previous appid call from other app (ex.myvideo)
            if (extra != null)
            {
                // AppcontrolData of collection type is available in TV4.0 or over.
                // Please be cautious when use AppcontrolData of collection type in Tizen3.0
                if (extra.IsCollection("__TVCONTEXT_PREV_APP__"))
                {
                    // For a collection, the first entry is used, and an empty sequence gives null.
                    // If reading it fails, the sender's id is used instead.
                    IEnumerable<string> prevApp;
                    if (extra.TryGet<IEnumerable<string>>("__TVCONTEXT_PREV_APP__", out prevApp))
                    {
                        outp.CallerAppId = prevApp.FirstOrDefault<string>();
                    }
                    else
                    {
                        outp.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                    }
                }
                else
                {
                    try
                    {
                        // Reads a single string. A missing key falls back to the sender's id, and
                        // when extra is null CallerAppId is left unset.
                        outp.CallerAppId = extra.Get<string>("__TVCONTEXT_PREV_APP__");
                    }
                    catch (KeyNotFoundException)
                    {
                        outp.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                    }
                }
            }

            outp.receivedApp = e.ReceivedAppControl;
            return outp;
        }

        /// <summary>
        /// Blank input returns before any state change or vconf write. Example: "smarthub_key" and
        /// then "resume" gives "shkey", then "shkey" again because "resume" is unmapped. A second
        /// "resume" gives "rtkey".
        /// </summary>
        internal static void SetInReference(string str)
        {
            if (string.IsNullOrWhiteSpace(str))
            {
                return;
            }

            FSLogger.DebugC("before:%s1 / now:%s2", beforeInref, str);
            switch (str)
            {
                case "booting":
                case "cold_booting":
                    inReference = "astart";
                    break;
                case "smarthub_key":
                    inReference = "shkey";
                    break;
                case "source_key":
                    inReference = "srckey";
                    break;
                case "exit_key":
                    inReference = "exkey";
                    break;
                case "androidmenu_key":
                    inReference = "amkey";
                    break;
                case "quicksetting_key":
                    inReference = "qskey";
                    break;
                case "settings":
                    inReference = "stbixby";
                    break;
                case "no_sign_popup":
                    inReference = "nosig";
                    break;
                case "quick_source":
                case "quick_setting":
                    inReference = "qlaunch";
                    break;
                default: break;
            }

            if (beforeInref == "resume" && str == "resume")
            {
                inReference = "rtkey";
            }

            beforeInref = str;
            // The task reads the static inReference when it runs, not when it is queued, and
            // writes it to the home entry point vconf key.
            FSParallelThread.Task((object o) =>
            {
                Tizen.TV.System.Vconf.SetString("memory/eden/home_entrypoint", inReference);
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Asks the boost service to boost the current process for an app control event in the CSFS
        /// framework. Any exception is logged and swallowed, so callers continue.
        /// </summary>
        public static void BoostRequestByAppControl()
        {
            try
            {
                if (boost == null)
                {
                    boost = new Boost();
                }

                // The Process object is disposed after its id is read.
                using (global::System.Diagnostics.Process pros = global::System.Diagnostics.Process.GetCurrentProcess())
                {
                    int pid = pros.Id;
                    FSLogger.InfoC("Request boosting for Pid(%d1)", pid);

                    BoostCsfsInfo appcontrolBoostInfo = new BoostCsfsInfo();
                    appcontrolBoostInfo.parent.frameworkType = (Tizen.TV.System.Boost.BoostTypeFramework.CSFS);
                    appcontrolBoostInfo.csfsEvent = (BoostCsfsEvent.APP_CONTROL);
                    appcontrolBoostInfo.boostingTimeMs = 0;
                    boost.BoostRequestByPid(pid, out appcontrolBoostInfo);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Deactivates the TV source only while uptime is at most 120 s. For example, "95.32
        /// 180.10" deactivates, while "130.5 …" clears the latch and skips. A read or parse error
        /// returns without deactivating and leaves the latch set, so the next call reads again.
        /// </summary>
        private static void CheckStopVideo()
        {
            if(IsNeedStopVideo == false)
            {
                FSLogger.DebugC("more 120 seconds");
                return;
            }

            // Opening the file happens outside the try, so only read and parse errors are caught
            // below.
            using (StreamReader proc = new StreamReader("/proc/uptime"))
            {
                try
                {
                    string content = proc.ReadToEnd();
                    string[] upArr = content.Split(' ');

                    // The first space-separated field is seconds since boot. Invariant culture
                    // keeps "." as the decimal separator whatever the locale.
                    float uptime = float.Parse(upArr[0], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                    FSLogger.InfoC("current uptime = %f1", uptime);
                    if(uptime > 120)
                    {
                        IsNeedStopVideo = false;
                        FSLogger.InfoC("more 120 seconds");
                        return;
                    }
                }
                catch(Exception)
                {
                    FSLogger.ErrorC("Read /proc/uptime - fail");
                    return;
                }
            }

            Singleton<TVServiceController>.GetInstance().DeactivateSource();
        }
    }
}
