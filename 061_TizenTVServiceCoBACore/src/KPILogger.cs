/*
 * Turns home-screen activity into KPI log events and sends them to the TV event logger on
 * background tasks. The constructor subscribes to BPI events, power changes and two config
 * strings, and reads their current values, but only when KPI is supported. Changes to the current
 * scene and BPI browser events move the media page between shown and hidden, and the showRequested
 * flag pairs each hide with an earlier show. Reference and hide-reason setters store values that
 * later show, hide, impression and sidebar reports read. Every report goes through Send, which
 * checks support and disclaimer consent, adds shared fields, and hands the result to SendEvent.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Collects KPI events of the home screen and sends them to the event logger.
    /// </summary>
    public sealed class KPILogger : Singleton<KPILogger>, OnBPIListener, IConfigStrListener, IAdditionalConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Default service name used by Send when the caller gives none; for a TizenYear of "24" it
        /// becomes "24_smarthub".
        /// </summary>
        internal static string SERVICE_NAME = FSSystemProperty.TizenYear + "_smarthub";
        private KPILogger()
        {
            using (CheckTime ct = new CheckTime("KPILogger", ".ctor"))
            {
                // When KPI is unsupported nothing is registered and powerManager stays null, so
                // every later path that uses it depends on this same check.
                if (!IsKPISupport)
                {
                    return;
                }

                powerManager = new FSPowerManager();
                powerManager.SetListener(this);
                BPIFactory.GetInstance().RegisterEvent(this);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_SCENE, this);
                // The current scene is read right after registering, so currentPage is set before
                // the first change arrives.
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_SCENE, out this.currentPage);
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(ugVconf, this);
                FSConfigAdapter.GetInstance().GetConfigStr(ugVconf, out this.targetGroup);
                // An empty or missing config value is stored as the literal "null", the same as
                // the field's default.
                if( string.IsNullOrEmpty(this.targetGroup))
                {
                    this.targetGroup = "null";
                }
                // Creating the tab manager here makes it exist before any show or hide report asks
                // it for tab data.
                Singleton<TabKPIManager>.GetInstance();
            }
        }

        ~KPILogger()
        {
            // Mirrors the constructor's check: if nothing was registered, there is nothing to
            // unregister.
            if (!IsKPISupport)
            {
                return;
            }

            powerManager.RemoveListener(this);
            powerManager = null;
            BPIFactory.GetInstance().UnregisterEvent(this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CURRENT_SCENE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(ugVconf, this);
        }

        /// <summary>
        /// Maps a launch reason to a short code in inReference; null or empty input is ignored and
        /// does not update beforeInref.
        /// </summary>
        public void SetInReference(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                FSLogger.DebugC("before:%s1 / now:%s2", s1: beforeInref, s2: str);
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
                    // Unknown reasons, such as a single "resume", keep the previous code but are
                    // still saved in beforeInref below.
                    default:
                        //inReference is unchanged
                        break;
                }

                //Unplug&Plug vs wakeup; unplug portrait vs wakeup
                if (beforeInref == "resume" && str == "resume")
                {
                    // Two "resume" reasons in a row give "rtkey" whatever the switch chose;
                    // "resume" followed by "booting" gives "astart".
                    inReference = "rtkey";
                }
                beforeInref = str;
                FSLogger.DebugC("KPI inReference:%s1", s1: inReference);
            }
        }

        /// <summary>
        /// Null or empty input is ignored, so the previous extraReference stays and is attached to
        /// every later Send.
        /// </summary>
        public void SetExtraReference(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                FSLogger.DebugC("KPI extraReference:%s1", s1: str);
                extraReference = str;
            }
        }

        internal static void ReleaseInstance()
        {
            var instance = Singleton<KPILogger>.GetInstance();
            if (instance != null)
            {
                instance = null;
            }
        }

        internal void SetHideReason(string reason) => SetHideReason(reason, null);

        /// <summary>
        /// The reason and the clicked component are read once by SendHideKPIEvent, which then
        /// resets them.
        /// </summary>
        internal void SetHideReason(string reason, Component clickedComp)
        {
            FSLogger.DebugC(clickedComp?.ID);
            hideReason = reason;
            selectedComp = clickedComp;
        }
        /// <summary>
        /// Holds the sidebar hide reason and component until SendHideSideBarEvent reports and
        /// resets them.
        /// </summary>
        internal void SetBarHideReason(string reason, Component clickedComp)
        {
            FSLogger.DebugC(clickedComp?.ID);
            barHideReason = reason;
            selectedCategoryComp = clickedComp;
        }

        /// <summary>
        /// Only changes to the current scene are handled; leaving the media category page reports a
        /// hide, and entering it reports a show.
        /// </summary>
        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.CURRENT_SCENE:
                    FSLogger.DebugC("%s1, %s2", s1: currentPage, s2: changedValue);
                    if (currentPage == "d/media.category" && changedValue != "d/media.category")
                    {
                        HideMedia();
                    }
                    else if (currentPage != "d/media.category" && changedValue == "d/media.category")
                    {
                        SendShowKPIEvent();
                    }
                    // Updated after the comparison, so the checks above compare the old page
                    // against the new value.
                    currentPage = changedValue;
                    break;
            }
        }

        /// <summary>
        /// Runs only when a show is pending; clearing showRequested here means a second hide
        /// without a new show sends nothing.
        /// </summary>
        private void HideMedia()
        {
            if (FSSystemProperty.IsSidebarMode) return;

            if (!showRequested)
            {
                return;
            }

            showRequested = false;

            // Impressions are sent here only when the content manager reports no UG support.
            if (!Singleton<ContentKPIManager>.GetInstance().IsUGSupported())
            {
                FSEventManager.Send(delegate (FSEventManager.Object o)
                {
                    FSParallelThread.Task((object a) =>
                    {
                        SendImpressionEvent();
                        return null;
                    }, null, false, 5000);
                },
                null, FSEventManager.Priority.LOW);
            }

            // Each report is queued on the event manager at low priority and then run on a
            // parallel task, so this method returns before anything is sent.
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                FSParallelThread.Task((object a) =>
                {
                    // The landing tab is sent before the hide event, in this order, on the same
                    // task.
                    Singleton<TabKPIManager>.GetInstance().SendLandTab();
                    SendHideKPIEvent("d/media.category");
                    return null;
                }, null, false, 5000);
            },
            null, FSEventManager.Priority.LOW);
        }

        void IAdditionalConfigStrListener.OnChange(string key, string changedValue)
        {
            // Other keys are ignored; the new value goes as is into every later report's target
            // group, with no empty-value check.
            if (key == ugVconf)
            {
                targetGroup = changedValue;
            }
        }

        void OnBPIListener.OnBPIEvent(BPIEvent e)
        {
            FSLogger.DebugC("[Event Received] %s1, currentPage %s2", s1: FSLogger.GetEnumName(e), s2: currentPage);
            switch (e)
            {
                // A full-browser show counts only while the current scene is the media category
                // page.
                case BPIEvent.SHOW_FULL_BROWSER:
                    {
                        if (currentPage == "d/media.category")
                        {
                            SendShowKPIEvent();
                        }
                        break;
                    }

                case BPIEvent.HOME_HIDE_BROWSER:
                    {
                        if (currentPage == "d/media.category")
                        {
                            HideMedia();
                        }
                        break;
                    }
                case BPIEvent.CHANGED_LAYOUT_TO_CATEGORY:
                    {
                        // A switch to the category layout marks later reports with the extra
                        // reference "longpress".
                        Singleton<KPILogger>.GetInstance().SetExtraReference("longpress");
                        break;
                    }
                case BPIEvent.INVOKE_KPI_EVENT:
                    {
                        // The scene current at this moment is saved as the sidebar reference, and
                        // any earlier sidebar component is dropped.
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_SCENE, out string currentScene);
                        barReference = currentScene;
                        selectedCategoryComp = null;
                        break;
                    }
                case BPIEvent.HIDE_SIDEBAR:
                    {
                        SendHideSideBarEvent();
                        break;
                    }
            }
        }

        internal void Send(KPIData data, string serviceName = null)
        {
            // When KPI is unsupported, only the one package named here still gets past this check.
            if (IsKPISupport == false && DB.PACKAGE_NAME != "com.quavilor.tv.csfs")
            {
                return;
            }

            bool licensed = Singleton<Util.Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            FSLogger.DebugC("agreed : %s1", s1: licensed ? "T" : "F");

            // Nothing is sent until the default disclaimer is agreed; the check is made again on
            // every call.
            if (licensed == false)
            {
                FSLogger.DebugC("KPI block duo to not agreed.");
                return;
            }

            FSLogger.DebugC("%s1, %s2 KPILogger Send", s1: serviceName, s2: FSLogger.GetEnumName(data.TcName));
            FSConfigAdapter.GetInstance().GetConfigStr("memory/eden/home_entrypoint", out string entryPoint);


            // Common data settings for all TCs
            data.InReference = entryPoint;
            data.ExtraReference = extraReference;
            data.ugTargetGruop = targetGroup;

            if (string.IsNullOrEmpty(serviceName))
            {
                serviceName = SERVICE_NAME;
            }
            // The data object builds the event name, category and description for its TcName; an
            // empty description means there is nothing to send.
            data.GetEventInformation(data.TcName, out string eventName, out string category, out string desc, serviceName);

            if (string.IsNullOrEmpty(desc))
            {
                return;
            }

            try
            {
                SendEvent(eventName, category, desc, serviceName);
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        internal void SendMenuHide(KPIData data, string serviceName)
        {
            Send(data, serviceName);
        }

        /// <summary>
        /// Runs the logger call on a parallel task; logger and other exceptions are caught inside
        /// the task, so they never reach the caller of Send.
        /// </summary>
        private void SendEvent(string eventName, string category, string desc, string serviceName = null)
        {
            FSParallelThread.Task((object o) =>
            {
                FSLogger.DebugC("SendEvent %s1 Run", s1: eventName);
                try
                {
                    FSLogger.DebugC("serviceName:%s1 / eventName:%s2 / category:%s3", s1: serviceName, s2: eventName, s3: category);
                    FSLogger.DebugC("desc:%s1", s1: desc);
                    Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, eventName, category, desc);
                }
                catch (LoggerException lex)
                {
                    FSLogger.DebugC("MESSAGE %s1", s1: lex.Message);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Gives up unless the home-ad config is exactly 1; the current tab info is still set
        /// before the later checks can return.
        /// </summary>
        private void SendShowKPIEvent()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HOME_AD_ENABLE, out int sendAllowed);
            if (sendAllowed != 1) return;

            Singleton<TabKPIManager>.GetInstance().SetCurrentInfo();

            // Skipped in sidebar mode, when a show is already pending, or when power is not on, so
            // repeated triggers send one show until HideMedia clears the flag.
            if (FSSystemProperty.IsSidebarMode || showRequested || powerManager.PowerState() != FSPowerManager.State.POWER_ON)
            {
                return;
            }
            showRequested = true;

            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                FSParallelThread.Task((object a) =>
                {
                    try
                    {
                        using (var ct = new CheckTime("SendShowKPIEvent", "SendShowKPIEvent"))
                        {
                            // The show time is taken on the background task, and SendHideKPIEvent
                            // later measures the duration from it.
                            lastShowTime = DateTime.Now;
                            KPIManager.SendShowMedia();
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Exception(ex);
                    }
                    return null;
                }, null, false, 5000);
            },
            null, FSEventManager.Priority.LOW);
        }

        /// <summary>
        /// For each tab with impression data, sends three events per item: content positions,
        /// content titles and group data.
        /// </summary>
        private void SendImpressionEvent()
        {
            try
            {
                // The tab list and impression data come from the shared tab and content managers
                // at the moment this runs.
                foreach (string tabName in Singleton<TabKPIManager>.GetInstance().GetTabList())
                {
                    string tabTitle = Singleton<TabKPIManager>.GetInstance().GetTabName(tabName);
                    Dictionary<string, ContentKPIManager.SendData> cntDict = Singleton<ContentKPIManager>.GetInstance().GetImpressionData(tabName);
                    // An empty or null tab is skipped, and the remaining tabs are still sent.
                    if (cntDict == null || cntDict.Count == 0)
                    {
                        continue;
                    }

                    foreach (KeyValuePair<string, ContentKPIManager.SendData> item in cntDict)
                    {
                        FSLogger.DebugC("%s1 %s2 %s3 %s4 %s5", s1: item.Key, s2: item.Value.groupPos, s3: item.Value.groupTitle, s4: item.Value.contentPos, s5: item.Value.contentTitles);

                        KPIData data = new KPIData();
                        data.tabName = tabTitle;

                        //Send TC_ID: "CONTENT_IMPRESSION_HOME"
                        data.TcName = KPIData.TcNameType.CONTENT_IMPRESSION_HOME;
                        data.GroupTitle = item.Value.groupTitle;
                        data.GroupPos = item.Value.groupPos;
                        data.ContentPos = item.Value.contentPos;
                        //drop the trailing separator
                        int index = data.ContentPos.LastIndexOf('|');
                        if (index != -1)
                        {
                            data.ContentPos = data.ContentPos.Substring(0, index);
                        }
                        Send(data);

                        //Send TC_ID: "VW_CONTENT_IMPRESSION_HOME"
                        data.TcName = KPIData.TcNameType.VW_CONTENT_IMPRESSION_HOME;
                        data.ContentTitles = item.Value.contentTitles;
                        //drop the trailing separator
                        index = data.ContentTitles.LastIndexOf('|');
                        if (index != -1)
                        {
                            data.ContentTitles = data.ContentTitles.Substring(0, index);
                        }
                        Send(data);

                        //Send TC_ID " GROUP_IMPRESSION_HOME"
                        KPIData data2 = new KPIData();
                        data2.tabName = tabTitle;
                        data2.TcName = KPIData.TcNameType.GROUP_IMPRESSION_HOME;
                        data2.GroupTitle += item.Value.groupTitle;
                        data2.GroupPos += item.Value.groupPos;
                        Send(data2);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// Reports a media hide with its duration, reason and clicked component; only the media
        /// category page is reported.
        /// </summary>
        private void SendHideKPIEvent(string page)
        {
            using (var ct = new CheckTime("SendHideKPIEvent", "SendHideKPIEvent"))
            {
                FSLogger.DebugC(page);
                if (selectedComp == null)
                {
                    FSLogger.DebugC("sel null");
                }

                // Power-off overrides any stored reason, so the hide is reported as "Instant off"
                // with no component.
                if (powerManager.PowerState() == FSPowerManager.State.POWER_OFF)
                {
                    hideReason = "Instant off";
                    selectedComp = null;
                }
                if (hideReason == null)
                {
                    FSLogger.DebugC("hideReason null");
                }


                if (page != "d/media.category" || hideReason == null)
                {
                    return;
                }

                // A show time before productYear gives a duration of 0; for a TizenYear of "24"
                // that is any time before 2023.
                double durationLauncher = lastShowTime.Year >= productYear ? DateTime.Now.Subtract(lastShowTime).TotalSeconds : 0;
                FSLogger.DebugC("F/S is HIDE (reason %s1, duration launcher %f1", s1: hideReason, f1: durationLauncher);
                KPIManager.SendHideMedia((int)durationLauncher, hideReason, selectedComp);
                // After a report the reason goes back to "External", so a hide with no
                // SetHideReason call is reported as external.
                hideReason = "External";
                selectedComp = null;
                PreviewManager.GetInstance().ClearMemory();
            }
        }

        /// <summary>
        /// Only runs in sidebar mode; it reports the saved sidebar reference, reason and component,
        /// then resets them the same way the media hide does.
        /// </summary>
        private void SendHideSideBarEvent()
        {
            if (!FSSystemProperty.IsSidebarMode) return;
            FSParallelThread.Task(delegate (object o)
            {
                try
                {
                    using (var ct = new CheckTime("SendHideSideBarEvent", "SendHideSideBarEvent"))
                    {
                        KPIManager.SendHideSideBar(barReference, barHideReason, selectedCategoryComp);
                        barHideReason = "External";
                        selectedCategoryComp = null;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Only the change to power on is handled; it tries a show report, which SendShowKPIEvent's
        /// own checks may still block.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            switch (current)
            {
                case FSPowerManager.State.POWER_ON:
                    {
                        SendShowKPIEvent();
                        break;
                    }
            }
        }

        /// <summary>
        /// Worked out on the first read and cached in supportKPI; false unless the Eden profile is
        /// on and either sidebar mode is on or the package matches.
        /// </summary>
        private bool IsKPISupport
        {
            get
            {
                if (supportKPI.HasValue == false)
                {
                    supportKPI = false;
                    if (FSSystemProperty.IsEdenProfile == false)
                    {
                        supportKPI = false;
                        return supportKPI.Value;
                    }

                    if (FSSystemProperty.IsSidebarMode)
                    {
                        supportKPI = true;
                        return supportKPI.Value;
                    }
                    if (DB.PACKAGE_NAME == "com.quavilor.tv.home.media")
                    {
                        supportKPI = true;
                        return supportKPI.Value;
                    }
                }
                return supportKPI.Value;
            }
        }

        /// <summary>
        /// Last raw reason given to SetInReference, used to detect two "resume" reasons in a row.
        /// </summary>
        private string beforeInref = "";
        /// <summary>
        /// Target group tag read from the ugVconf config key and attached to every Send.
        /// </summary>
        private string targetGroup = "null";
        private static string ugVconf = "rtc/db/comss/targetgrouptag/terra";
        private string inReference = null;
        private string extraReference = null;
        private string barReference = null;
        private string barHideReason = null;
        private DateTime lastShowTime = DateTime.Now;
        /// <summary>
        /// One less than the full Tizen year, used to tell a real show time apart from an unset
        /// clock.
        /// </summary>
        private static readonly int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture) - 1;
        private string hideReason = "External";
        private Component selectedComp = null;
        private Component selectedCategoryComp = null;
        private string currentPage = "";
        /// <summary>
        /// True between a sent show and the next hide, which keeps show and hide reports in pairs.
        /// </summary>
        private bool showRequested = false;
        private Dictionary<string, int> tabHistory = new Dictionary<string, int>();
        private FSPowerManager powerManager = null;
        /// <summary>
        /// Null until IsKPISupport first runs, then holds the cached answer.
        /// </summary>
        private bool? supportKPI = null;
    }
}
