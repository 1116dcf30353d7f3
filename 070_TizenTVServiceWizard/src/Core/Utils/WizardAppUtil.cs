/*
 * Static helpers for the setup wizard: reading feature flags and launch extras, timing each shown
 * page and reporting that trail as a KPI event, resetting boot-related vconf keys, and blocking on
 * marker files. The KPI path needs a fixed order. SetCurrentPageNameForKPI is called on each page
 * change to close the previous page's interval and append it to the history. SendPageHistoryKPI
 * then closes the last page and sends the whole trail. All state lives in static fields shared by
 * every caller, with no locking, and RunInitResolutionThread moves the wait for the resolution
 * marker file onto a new thread.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.System;
using System.IO;
using System.Threading;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System.Diagnostics;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    class WizardAppUtil
    {
        //////////////////////////////////////////////////////////////////////////////
        /// Variable for KPI
        private static long currentPageStartTime = 0;
        /// <summary>
        /// Pipe-separated names of pages already left, oldest first; it stays null until the first
        /// page is closed, so SetCurrentPageNameForKPI writes no leading separator.
        /// </summary>
        private static string pageHistory = null;
        private static string currentPage = null;
        /// <summary>
        /// Sum of per-page durations, each divided by 1000 with integer truncation before adding,
        /// so a page shown for 1999 units adds 1.
        /// </summary>
        private static long totalDurataion = 0;

        static private bool waitingBGM = false;
        /// <summary>
        /// One shared instance handed out by GetPID; each call overwrites its Pid and returns the
        /// same object.
        /// </summary>
        static private ResourcePidInfo pidInfo = new ResourcePidInfo();
        private static readonly string fileInitResolutionReady = "/tmp/.volume_init_ready";

        private static readonly string keyNeedSetupWizard = "db/boot/need_setup_wizard";
        private static readonly string keyNeedStartWizard = "db/wizard/need_start_wizard";
        private static readonly string keyFirstbootAfterOtm = "db/boot/firstboot_after_otm";
        /// <summary>
        /// Reset values written by the Initialize methods; IsOOBEStatus treats any
        /// need_setup_wizard value other than this zero as setup still pending.
        /// </summary>
        private const int valueNeedSetupWizardInit = 0;
        private const string valueNeedStartWizardInit = "OFF";
        private const int valueFirstbootAfterOtmInit = 0;

        /// <summary>
        /// Maps lowercase direction words to the enum with the default case-sensitive comparer, so
        /// "Next" is not found.
        /// </summary>
        public Dictionary<string, PageMovingDirections> PageMovingDir
        {
            get;
            private set;
        } = new Dictionary<string, PageMovingDirections>()
        {
            {"next",  PageMovingDirections.Next },
            {"prev",  PageMovingDirections.Previous },
            {"jump",  PageMovingDirections.Jump },
            {"start",  PageMovingDirections.Start }
        };

        //////////////////////////////////////////////////////////////////////////////

        ///////////////////////////////////////////////////////////////////////////////////////////
        /////// Region for WIZARD
        public static bool HasMultiOOBEPath()
        {
            // The initial true is replaced by whatever TryGetValue assigns to the out parameter,
            // so a failed lookup does not keep the true.
            bool type = true;
            if (!Tizen.System.Information.TryGetValue("com.quavilor/featureconf/wizard.has_multi_oobe_path", out type))
            {
                FSLogger.Error("com.quavilor/featureconf/wizard.has_multi_oobe_path is failed");
            }
            FSLogger.Info($"type:{type}");
            return type;
        }

        public static string GetOOBEPath()
        {
            // Returned even when the lookup fails, leaving callers whatever TryGetValue put in
            // path.
            string path;
            if (!Tizen.System.Information.TryGetValue("com.quavilor/featureconf/wizard.oobe_pagelist_path", out path))
            {
                FSLogger.Error("com.quavilor/featureconf/wizard.oobe_pagelist_path is failed");
            }
            FSLogger.Info("path" + path);
            return path;
        }

        public static string ExtractValue(AppControl service, string key)
        {
            string value = null;
            // The null-conditional chain skips the lookup when the AppControl or its extra data is
            // null, so value stays null and null is returned.
            service?.ExtraData?.TryGet(key, out value);
            if (value == null)
            {
                FSLogger.Error("get data failed. key:" + key);
            }
            FSLogger.Info("key:" + key + ", value:" + value);

            return value;
        }
        /// <summary>
        /// Unlike the overload above, a missing event, extra data or key yields an empty string
        /// instead of null.
        /// </summary>
        public static string ExtractValue(AppControlReceivedEventArgs e, string key)
        {
            string value;
            
            if (e.ReceivedAppControl != null
                && e.ReceivedAppControl.ExtraData != null
                && e.ReceivedAppControl.ExtraData.TryGet(key, out value))
            {
                return value;
            }
            return "";
        }

        /// <summary>
        /// Example: the first call with "A" only stores the start time and name; "B" after 5000
        /// units gives history "A" and adds 5; "C" after 3000 more gives "A|B" and adds 3.
        /// </summary>
        public static void SetCurrentPageNameForKPI(string page)
        {
            long currentPageDurataion = 0;
            long endTime = FSLogger.CurrentTime();

            if (currentPage == null)
            {
                currentPageStartTime = endTime;
                currentPage = page;
            }
            else
            {
                currentPageDurataion = endTime - currentPageStartTime;
                if (pageHistory != null)
                {
                    pageHistory += "|";
                }
                pageHistory += currentPage;
                totalDurataion += currentPageDurataion / 1000;
                currentPageStartTime = endTime;
                currentPage = page;
            }
        }

        public static void SendPageHistoryKPI(SetupTypes type)
        {
            // Returns before touching any field when no page was ever recorded, because the start
            // time is still zero.
            if (currentPage == "" || currentPageStartTime == 0)
            {
                return;
            }

            long currentPageDurataion = 0;
            long endTime = FSLogger.CurrentTime();

            // Closes the last page the same way SetCurrentPageNameForKPI does, so it belongs after
            // the final page change.
            currentPageDurataion = endTime - currentPageStartTime;
            pageHistory += "|";
            pageHistory += currentPage;
            totalDurataion += currentPageDurataion / 1000;

            string durataion = totalDurataion.ToString();
            string kpi_param = "";
            kpi_param = "{start=";

            // OOBE maps to "init", Initial to "menu" and every other type to "eden"; after pages A
            // and B with C last, OOBE gives {start=init;behavior=A|B|C;totaldu=N}.
            if (type == SetupTypes.OOBE)
            {
                kpi_param += "init";
            }
            else if (type == SetupTypes.Initial)
            {
                kpi_param += "menu";
            }
            else
            {
                kpi_param += "eden";
            }

            kpi_param += ";behavior=";
            kpi_param += pageHistory;
            kpi_param += ";totaldu=";
            kpi_param += durataion;
            kpi_param += "}";

            Singleton<WizardLogManager>.GetInstance().SendKPILog(new KpiData("OVERALLOOBE", "EV044", kpi_param, ""));
        }

        public static void SetWaitingBGM(bool wait)
        {
            waitingBGM = wait;
        }

        public static bool GetWaitingBGM()
        {
            return waitingBGM;
        }

        public static string GetDefaultAssistantAppId()
        {
            string appId = Vconf.GetString(@"db/multi-assistant/default_assistant_appid");
            FSLogger.Info("appid:" + appId);
            // Falls back to the voice-client id when the read returns null or the voice-app id;
            // any other id is returned unchanged.
            if ((appId != null && appId.CompareTo("org.tizen.voice-app") == 0) || appId == null)
            {
                appId = "org.tizen.voice-client";
            }

            return appId;
        }

        public static void RunInitResolutionThread()
        {
            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // the wait and InitResolution finish.
            Thread th = new Thread(new ThreadStart(WatingInitResolutionReady));
            th.Start();
        }


        public static void WatingInitResolutionReady()
        {
            FSLogger.Error("");
            // Resolution setup runs only after WaitFlag returns for the marker file.
            WizardFileUtil.WaitFlag(fileInitResolutionReady, 10000u);
            WizardConfigUtil.InitResolution();
        }

        public static void InitializeVconfForNeedSetupWizard()
        {
            FSLogger.Info("");
            // Writing zero marks setup as done, which makes IsOOBEStatus return false.
            int ret = Vconf.SetInt(keyNeedSetupWizard, valueNeedSetupWizardInit);
            if (ret != 0)
            {
                FSLogger.Error($"failed to set need_setup_wizard:{ret}");
            }
        }

        public static void InitializeVconfForFirstbootAfterOTM()
        {
            FSLogger.Info("");
            int ret = Vconf.SetInt(keyFirstbootAfterOtm, valueFirstbootAfterOtmInit);
            if (ret != 0)
            {
                FSLogger.Error($"failed to set FIRSTBOOT_AFTER_OTM:{ret}");
            }
        }

        public static void InitializeVconfForNeedStartWizard()
        {
            FSLogger.Info("");
            int ret = Vconf.SetString(keyNeedStartWizard, valueNeedStartWizardInit);
            if (ret != 0)
            {
                FSLogger.Error($"failed to set Need_start_wizard:{ret}");
            }
        }

        /////////////////////////////////////////////////////////
        public static bool IsWizardMobileExceptionPage(string pageName)
        {
            // Exact, case-sensitive match against these three page names only.
            if (pageName == "wizard-error" || pageName == "wizard-progress" || pageName == "wizard-delaying")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example: source "Hi &lt;&lt;name&gt;&gt;", substring "name", replace "TV" gives "Hi TV";
        /// a null source gives "" rather than null.
        /// </summary>
        public static string ConvertString(string source, string substring, string replace)
        {
            string str = source;
            if (source == null)
            {
                return "";
            }

            string target = "<<";
            target += substring;
            target += ">>";
            str = str.Replace(target, replace);
            return str;
        }

        public static bool IsOOBEStatus()
        {
            int data = 0;
            // The return code is not checked, so the result rests on whatever GetInt writes into
            // data.
            Vconf.GetInt(keyNeedSetupWizard, out data);
            FSLogger.Error($"need_setup_wizard[{data}]");
            return data == valueNeedSetupWizardInit ? false : true;
        }

        public static void WaitForFlag(string path)
        {
            FSLogger.Info("Waiting for " + path + " Start");
            // Polls every 100 ms with no timeout, blocking the caller until the file exists.
            while (true)
            {
                if (File.Exists(path))
                {
                    break;
                }
                Thread.Sleep(100);
                FSLogger.Info("Waiting for " + path);
            }
            FSLogger.Error("Waiting for " + path + " Done");
        }

        public static ResourcePidInfo GetPID()
        {
            // Only the Id is read from the Process before it is disposed; the number is stored in
            // the shared pidInfo.
            using (var process = Process.GetCurrentProcess())
            {
                pidInfo.Pid = process.Id;
                FSLogger.Info($"pid : {pidInfo.Pid}");
                return pidInfo;
            }
        }

    }
}
