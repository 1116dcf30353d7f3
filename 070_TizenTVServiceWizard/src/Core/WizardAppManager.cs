using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection.Metadata;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Wizard.Core.Utils;


namespace Tizen.TV.Service.Wizard.Core
{
    ///<summary>
    /// App manager class.
    /// This class is responsible for the application-related task.
    ///<summary>
    internal sealed partial class WizardAppManager : Singleton<WizardAppManager>, IWizardPageControlListener
    {
        /// <summary>
        /// Style "native".
        /// </summary>
        public const string WIZARD_STYLE_NATIVE = "native";

        /// <summary>
        /// Style "dotnet".
        /// </summary>
        public const string WIZARD_STYLE_DOTNET = "dotnet";

        /// <summary>
        /// Period in milliseconds, so 60000 is one minute. When native pages exist, the wizard
        /// starts on its own after this delay unless ShowWizard starts it sooner.
        /// </summary>
        private const uint TIMER_PERIOD = 60000;

        /// <summary>
        /// Library name to style ("native" or "dotnet"). Add throws on a duplicate library name, so
        /// names must be unique in the parsed data.
        /// </summary>
        public Dictionary<string, string> AllLibList { get; protected set; } = new Dictionary<string, string>();
        /// <summary>
        /// Page name to its parsed data. Lookups elsewhere use the indexer, so any page name that
        /// comes back from native must be a key here or the lookup throws.
        /// </summary>
        public Dictionary<string, PageData> AllPageList { get; protected set; } = new Dictionary<string, PageData>();
        /// <summary>
        /// Activity name to style. Only the first page seen for an activity sets this, so later
        /// pages of the same activity with another style are not reflected here.
        /// </summary>
        public Dictionary<string, string> AllActivityStyleList { get; protected set; } = new Dictionary<string, string>();
        /// <summary>
        /// Pages that apply in display order. Every navigation index (currentPageindex,
        /// prevPageindex) indexes into this list.
        /// </summary>
        public List<string> ValidPageList { get; protected set; } = new List<string>();
        /// <summary>
        /// Page name to its 1-based step number. Pages in group -1 share the step of the page
        /// before them.
        /// </summary>
        public Dictionary<string, int> ValidPageStepNumberList { get; protected set; } = new Dictionary<string, int>();
        public Dictionary<string, string> ValidPageStyleList { get; protected set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AllActivityLibList { get; protected set; } = new Dictionary<string, string>();
        private bool hasNative = false;
        private Tizen.NUI.Timer timer = null;

        /// <summary>
        /// -1 until StartWizard picks the first page.
        /// </summary>
        private int currentPageindex = -1;
        private int prevPageindex = -1;

        private Tizen.NUI.Timer waitDifferStylePageProc = null;

        private List<string> DownlodablePackagelist { get; set; } = new List<string>();
        private bool skippedDotnetFromNative = false;

        /// <summary>
        /// Initializes the WizardAppManager.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");

            // Registers the fade callbacks before any page is shown, so the first transition
            // already re-enables moving and shows the page.
            Singleton<WizardViewManager>.GetInstance().AddMotionEvent(OnFadeInAniFinished, OnFadeOutAniFinished);
            Singleton<WizardViewManager>.GetInstance().ShowEmptyBG();

            List<LibData> libList = Singleton<WizardDataParser>.GetInstance().GetLibDataList();
            foreach (LibData lib in libList)
            {
                // Dictionary.Add throws on a repeated library name.
                AllLibList.Add(lib.name, lib.style);
                FSLogger.Info("lib.name:" + lib.name + ", activity.style:" + lib.style);
                if (!hasNative && lib.style == WIZARD_STYLE_NATIVE)
                {
                    FSLogger.Info("has native page");
                    hasNative = true;
                }
            }

            // Cleared first so a repeated Initialize does not duplicate names in the shared
            // context list.
            Singleton<WizardContext>.GetInstance().AllPageListFromJson.Clear();
            List<PageData> pageList = Singleton<WizardDataParser>.GetInstance().GetPageDataList();
            foreach (PageData page in pageList)
            {
                Singleton<WizardContext>.GetInstance().AllPageListFromJson.Add(page.page_name);
                // Add throws if two parsed pages share a page_name.
                this.AllPageList.Add(page.page_name, page);

                // Keyed per activity, and the first page of an activity wins for both style and
                // library.
                if (!AllActivityStyleList.ContainsKey(page.activity_name))
                {
                    this.AllActivityStyleList.Add(page.activity_name, page.style);
                    this.AllActivityLibList.Add(page.activity_name, page.lib_name);
                }
            }

            FSLogger.Info($"AllLibList count {AllLibList.Count}");
            FSLogger.Info($"AllPageList count {AllPageList.Count}");
            foreach (KeyValuePair<string, string> dic in AllActivityStyleList)
            {
                FSLogger.Info("activity name: " + dic.Key);
                if (dic.Value == WIZARD_STYLE_DOTNET)
                {
                    WizardActivity activity = Singleton<WizardActivityManager>.GetInstance().Create(dic.Key, Singleton<WizardViewManager>.GetInstance().ContentLayer);
                    if (activity != null)
                    {
                        // This is the same dictionary object as activity.ProdPageList, so removals
                        // also change the activity's own list.
                        Dictionary<string, IWizardProdPage> registeredPageList = activity.ProdPageList;
                        // Removing entries while enumerating the same Dictionary throws
                        // InvalidOperationException once any page is actually removed.
                        foreach (KeyValuePair<string, IWizardProdPage> pair in activity.ProdPageList)
                        {
                            // Only pages declared in the parsed page data get registered. Extra
                            // pages an activity exposes are dropped.
                            if (!AllPageList.ContainsKey(pair.Key))
                            {
                                registeredPageList.Remove(pair.Key);
                            }
                        }
                        Singleton<WizardPageManager>.GetInstance().Register(registeredPageList);
                        Singleton<WizardMobileConnectManager>.GetInstance().RegisterPageForMobile(activity.MobilePageList);
                    }
                }
            }
            FSLogger.Info($"hasNative {hasNative}");
            if (hasNative)
            {
                Dictionary<string, IWizardProdPage> registeredPageList = new Dictionary<string, IWizardProdPage>();
                Dictionary<string, IWizardMobilePage> registeredMobilePageList = new Dictionary<string, IWizardMobilePage>();
                // Each native page gets two separate legacy page objects: one for TV navigation
                // and one for mobile messaging.
                foreach (KeyValuePair<string, PageData> dic in AllPageList)
                {
                    if (AllActivityStyleList[dic.Value.activity_name] == WIZARD_STYLE_NATIVE)
                    {
                        registeredPageList.Add(dic.Value.page_name, new Legacy.WizardLegacyPage(dic.Value.activity_name, dic.Value.page_name, Singleton<WizardViewManager>.GetInstance().ContentLayer));
                        registeredMobilePageList.Add(dic.Value.page_name, new Legacy.WizardLegacyPage(dic.Value.activity_name, dic.Value.page_name, Singleton<WizardViewManager>.GetInstance().ContentLayer));
                    }
                }
                // Registered for mobile only and outside the page data, so it never appears in
                // ValidPageList.
                registeredMobilePageList.Add("mva-selection-page", new Legacy.WizardLegacyPage("mva-selection-page", "mva-selection-page", Singleton<WizardViewManager>.GetInstance().ContentLayer));
                Singleton<WizardMobileConnectManager>.GetInstance().RegisterPageForMobile(registeredMobilePageList);
                // Mobile connect is initialised after its pages are registered. The non-native
                // branch below keeps the same order.
                Singleton<WizardMobileConnectManager>.GetInstance().Initialize();
                Singleton<WizardPageManager>.GetInstance().Register(registeredPageList);
                FSLogger.Info($"Native page count {registeredPageList.Count}");

                // Drops a timer left from an earlier Initialize so that two delayed starts cannot
                // both fire.
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
                timer = new Tizen.NUI.Timer(TIMER_PERIOD);
                // One-shot tick: the timer is torn down here, and returning false also stops NUI
                // from repeating it. ShowWizard checks for null to know the start has not happened
                // yet.
                timer.Tick += (source, e) =>
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                    FSLogger.Info("timer callback");
                    this.StartWizard();
                    return false;
                };
                timer.Start();
            }
            else
            {
                Singleton<WizardMobileConnectManager>.GetInstance().Initialize();
                this.StartWizard();
            }
        }

        /// <summary>
        /// Shows the wizard.
        /// </summary>
        public void ShowWizard()
        {
            // The timer only exists between Initialize and the first StartWizard. Disposing it
            // here means StartWizard runs once, whichever comes first.
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
                this.StartWizard();
            }
        }

        /// <summary>
        /// Rearranges the list from native.
        /// </summary>
        public void RearrangeListFromNative()
        {
            List<PageData> pageList = Singleton<WizardDataParser>.GetInstance().GetPageDataList();
            FSLogger.Info($"GetPageDataList count {pageList.Count}");

            List<string> pageListS = new List<string>();
            string pageListR = "";
            // Native supplies the reordered list as a JSON array string under "restructList".
            // Without it the current valid lists are kept unchanged.
            bool hasRestructListFromNative = Singleton<WizardContext>.GetInstance().MemoryRegistered.TryGetValue("restructList", out pageListR);
            if (!hasRestructListFromNative)
            {
                FSLogger.Error("no list");
                return;
            }
            ValidPageList.Clear();
            ValidPageStepNumberList.Clear();
            ValidPageStyleList.Clear();

            // Any malformed JSON throws here. The valid lists were already cleared above, so they
            // stay empty in that case.
            Newtonsoft.Json.Linq.JArray array = Newtonsoft.Json.Linq.JArray.Parse(pageListR);
            string[] pagename = array.ToObject<string[]>();

            pageListS.AddRange(pagename);
            FSLogger.Info($"Getpagelist : {hasRestructListFromNative}, list : {pageListR}");
            FSLogger.Info($"array count : {array.Count}");
            foreach (var p in array.Children())
            {
                if (p != null)
                {
                    FSLogger.Info("page name : " + p.Value<string>().ToString());
                }
            }
            // Step numbering: a page starts a new step when its group differs from the previous
            // group, unless its group is -1. With groups [1,1,-1,2] the steps are [1,1,1,2] and
            // the total is 2.
            int stepcount = 0;
            int prev_group = 0;
            int cur_group = 0;
            foreach (string pname in pageListS)
            {
                // pageListS comes from the native list itself, so this condition is always true
                // here.
                if (!hasRestructListFromNative || (hasRestructListFromNative && pageListS.Contains(pname)))
                {
                    FSLogger.Info($"page name : {pname}, contains : {pageListS.Contains(pname)}");
                    // A name from native that is missing from AllPageList throws
                    // KeyNotFoundException.
                    string act_style = AllActivityStyleList[AllPageList[pname].activity_name];
                    FSLogger.Info("style :" + pname);
                    // Native pages are always kept. Dotnet pages are kept only when their page
                    // manager reports them as active.
                    if (WIZARD_STYLE_NATIVE == act_style || Singleton<WizardPageManager>.GetInstance().Activity(pname))
                    {
                        FSLogger.Info(pname + " is activate");

                        ValidPageList.Add(pname);
                        ValidPageStyleList.Add(pname, AllActivityStyleList[AllPageList[pname].activity_name]);
                        if ((cur_group = AllPageList[pname].group) != prev_group)
                        {
                            if (cur_group != -1)
                            {
                                stepcount++;
                            }
                            prev_group = cur_group;
                        }
                        ValidPageStepNumberList.Add(pname, stepcount);
                    }
                    else
                    {
                        FSLogger.Info(pname + " is ignored");
                    }
                }
            }
            FSLogger.Info($"hasNative : {hasNative}");
            // Sends the filtered list back to native as a JSON array built by hand. Names are not
            // escaped, so a name with a quote would break the JSON.
            if (hasNative)
            {
                pageListR = "[";
                foreach (string pageName in ValidPageList)
                {
                    pageListR = pageListR + "\"" + pageName + "\"";
                    // Matches by value, so a name that appears twice would leave out a comma
                    // before its earlier occurrence.
                    if (pageName != ValidPageList[ValidPageList.Count - 1])
                    {
                        pageListR = pageListR + ",";
                    }
                }
                pageListR = pageListR + "]";
                FSLogger.Info("list : " + pageListR);
                Singleton<WizardInteractionManager>.GetInstance().NofityFinishRestruct(pageListR);
            }
            Singleton<WizardContext>.GetInstance().TotalStepCount = stepcount;
            Singleton<WizardViewManager>.GetInstance().SetTotalStepCount(stepcount);
        }

        /// <summary>
        /// Rearranges the final list.
        /// </summary>
        public void RearrangeFinalList()
        {
            List<string> pageListS = new List<string>();
            string pageListR = "";
            // Takes the final list from native as is, under "finishRestruct", with no Activity
            // filtering.
            bool response = Singleton<WizardContext>.GetInstance().MemoryRegistered.TryGetValue("finishRestruct", out pageListR);
            if (!response)
            {
                FSLogger.Error("no list");
                return;
            }

            ValidPageList.Clear();
            ValidPageStepNumberList.Clear();
            ValidPageStyleList.Clear();

            Newtonsoft.Json.Linq.JArray array = Newtonsoft.Json.Linq.JArray.Parse(pageListR);
            string[] pagename = array.ToObject<string[]>();

            pageListS.AddRange(pagename);
            FSLogger.Info($"Getpagelist : {response}, list : {pageListR}");
            FSLogger.Info($"array count : {array.Count}");
            foreach (var p in array.Children())
            {
                if (p != null)
                {
                    FSLogger.Info("page name : " + p.Value<string>().ToString());
                }
            }
            int stepcount = 0;
            int prev_group = 0;
            int cur_group = 0;

            // Replaces the list object rather than filling it. Anyone holding the old
            // ValidPageList reference keeps the cleared list.
            this.ValidPageList = pageListS;
            foreach (string pname in ValidPageList)
            {
                FSLogger.Info("page name : " + pname);
                // Add throws if native sends a duplicate page name.
                ValidPageStyleList.Add(pname, AllActivityStyleList[AllPageList[pname].activity_name]);
                if ((cur_group = AllPageList[pname].group) != prev_group)
                {
                    if (cur_group != -1)
                    {
                        stepcount++;
                    }
                    prev_group = cur_group;
                }
                ValidPageStepNumberList.Add(pname, stepcount);
            }
            Singleton<WizardContext>.GetInstance().TotalStepCount = stepcount;
            Singleton<WizardViewManager>.GetInstance().SetTotalStepCount(stepcount);
        }

        /// <summary>
        /// Resumes the wizard.
        /// </summary>
        public void Resume()
        {
            string vconfCurrentPageName = WizardConfigUtil.GetCurrentPageNameVconf();
            string style = WIZARD_STYLE_NATIVE;

            FSLogger.Info("WizardContext.GetInstance().CurrentPageStyle:" + Singleton<WizardContext>.GetInstance().CurrentPageStyle + ", vconf current page name : " + vconfCurrentPageName);

            // Falls back to treating the saved page as native when its name is unknown or empty.
            if (AllPageList.ContainsKey(vconfCurrentPageName))
            {
                style = AllPageList[vconfCurrentPageName].style;
                FSLogger.Info("vconf page's style : " + style);
            }

            // In OOBE, if either the live page or the saved page is native, native is asked to
            // relaunch instead of resuming the dotnet activities.
            if ((Singleton<WizardContext>.GetInstance().CurrentPageStyle == WIZARD_STYLE_NATIVE || style == WIZARD_STYLE_NATIVE) && Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OOBE)
            {
                Singleton<WizardContext>.GetInstance().NativeSupported = true;
                Singleton<WizardInteractionManager>.GetInstance().RequestLaunch();
            }
            else
            {
                foreach (KeyValuePair<string, string> dic in AllActivityStyleList)
                {
                    if (dic.Value == WIZARD_STYLE_DOTNET)
                    {
                        FSLogger.Info("key: " + dic.Key + ", value: " + dic.Value);
                        Singleton<WizardActivityManager>.GetInstance().Resume(dic.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Pauses wizard activities.
        /// </summary>
        public void Pause()
        {
            foreach (KeyValuePair<string, string> dic in AllActivityStyleList)
            {
                if (dic.Value == WIZARD_STYLE_DOTNET)
                {
                    FSLogger.Info("key: " + dic.Key + ", value: " + dic.Value);
                    Singleton<WizardActivityManager>.GetInstance().Pause(dic.Key);
                }
            }
        }


        /// <summary>
        /// Terminates the wizard App.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
            // Native is told to exit before dotnet activities are torn down.
            Singleton<WizardInteractionManager>.GetInstance().RequestExit();
            Singleton<WizardMobileConnectManager>.GetInstance().Destroy();
            foreach (KeyValuePair<string, string> dic in AllActivityStyleList)
            {
                FSLogger.Info("key: " + dic.Key + ", value: " + dic.Value);
                if (dic.Value == WIZARD_STYLE_DOTNET)
                {
                    WizardActivity activity = Singleton<WizardActivityManager>.GetInstance().Instance(dic.Key);
                    // UnRegister receives null when no instance exists for this activity.
                    Singleton<WizardPageManager>.GetInstance().UnRegister(activity?.ProdPageList);
                    Singleton<WizardActivityManager>.GetInstance().Destroy(dic.Key);
                }
            }
        }

        /// <summary>
        /// Called when the AppControl message is received.
        /// </summary>
        public void AppControlReceived(AppControlReceivedEventArgs e)
        {
            foreach (KeyValuePair<string, string> dic in AllActivityStyleList)
            {
                if (dic.Value == WIZARD_STYLE_DOTNET)
                {
                    FSLogger.Info("key: " + dic.Key + ", value: " + dic.Value);
                    Singleton<WizardActivityManager>.GetInstance().AppControlReceived(dic.Key, e);
                }
            }
        }


        /// <summary>
        /// Builds the valid page list, lets native filter it if present, then shows the first page
        /// that is not skipped, starting from the saved resume position.
        /// </summary>
        private void StartWizard()
        {
            List<PageData> pageList = Singleton<WizardDataParser>.GetInstance().GetPageDataList();
            FSLogger.Info($"GetPageDataList count {pageList.Count}");
            int stepcount = 0;
            int prev_group = 0;
            int cur_group = 0;

            bool hasRearrangeListFromNative = false;
            List<string> pageListS = new List<string>();

            string pageListR = "";
            // Loading is finished before native's list is read. The "finishLoading" entry is
            // expected to be in place by the time this runs.
            Singleton<WizardLoadingManager>.GetInstance().FinishLoading();
            if (hasNative)
            {
                // An empty stored value is treated as no list from native, so no page is filtered
                // out by it.
                hasRearrangeListFromNative = Singleton<WizardContext>.GetInstance().MemoryRegistered.TryGetValue("finishLoading", out pageListR);
                if (string.IsNullOrEmpty(pageListR))
                {
                    hasRearrangeListFromNative = false;
                    FSLogger.Error("can't get list from native app.");
                }
                else
                {
                    Newtonsoft.Json.Linq.JArray array = Newtonsoft.Json.Linq.JArray.Parse(pageListR);
                    string[] pagename = array.ToObject<string[]>();
                    pageListS.AddRange(pagename);
                    FSLogger.Info($"hasRearrangeListFromNative : {hasRearrangeListFromNative}, array count : {array.Count}");
                }
            }
            foreach (PageData page in pageList)
            {
                // The parsed order is kept here; native's list only decides which pages remain,
                // not their order.
                if (!hasRearrangeListFromNative || (hasRearrangeListFromNative && pageListS.Contains(page.page_name)))
                {
                    if (Singleton<WizardPageManager>.GetInstance().Activity(page.page_name))
                    {
                        FSLogger.Info("page name : " + page.page_name + ", Activity: True");
                        ValidPageList.Add(page.page_name);
                        ValidPageStyleList.Add(page.page_name, AllActivityStyleList[page.activity_name]);
                        if ((cur_group = AllPageList[page.page_name].group) != prev_group)
                        {
                            if (cur_group != -1)
                            {
                                stepcount++;
                            }
                            prev_group = cur_group;
                        }
                        ValidPageStepNumberList.Add(page.page_name, stepcount);
                    }
                    else
                    {
                        FSLogger.Error(page.page_name + " is ignored");
                    }
                }
                else
                {
                    FSLogger.Error($"hasRearrangeListFromNative : {hasRearrangeListFromNative}, page name : {page.page_name}");
                }
            }
            Singleton<WizardContext>.GetInstance().TotalStepCount = stepcount;
            Singleton<WizardViewManager>.GetInstance().SetTotalStepCount(stepcount);

            // Replies to native with the pages that survived both filters.
            if (hasNative && hasRearrangeListFromNative)
            {
                pageListR = "[";
                foreach (string pageName in ValidPageList)
                {
                    pageListR = pageListR + "\"" + pageName + "\"";
                    if (pageName != ValidPageList[ValidPageList.Count - 1])
                    {
                        pageListR = pageListR + ",";
                    }
                }
                pageListR = pageListR + "]";
                Singleton<WizardInteractionManager>.GetInstance().NofityFinishLoading(pageListR);
            }

            // Blocks navigation until the first fade-in callback or a native FinishMotion turns it
            // back on.
            Singleton<WizardContext>.GetInstance().EnableToMove = false;
            // GetLastIdx returns 0 for an empty list, so the loop below is skipped and the app
            // exits.
            currentPageindex = GetLastIdx();
            for (; currentPageindex < ValidPageList.Count; currentPageindex++)
            {
                if (!Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex], PageMovingDirections.Next))
                {
                    // prev equals current on the first page, so SetCurrentInfo records the same
                    // page as both before and current.
                    prevPageindex = currentPageindex;
                    this.SetCurrentInfo(prevPageindex, currentPageindex);

                    FSLogger.Info("currentPage : " + ValidPageList[currentPageindex] + ", currentStyle: " + ValidPageStyleList[ValidPageList[currentPageindex]]);
                    // The first dotnet page is shown directly, with no change-from motion. Native
                    // first pages go through the full transition sequence.
                    if (ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        Singleton<WizardContext>.GetInstance().FirstPageName = ValidPageList[currentPageindex];
                        Singleton<WizardContext>.GetInstance().StartPageName = ValidPageList[currentPageindex];
                        Singleton<WizardPageManager>.GetInstance().Prepare(ValidPageList[currentPageindex], PageMovingDirections.Next);
                        Singleton<WizardViewManager>.GetInstance().InitContentView(Singleton<WizardPageManager>.GetInstance().GetPageLayout(ValidPageList[currentPageindex]));
                        Singleton<WizardViewManager>.GetInstance().StartPageMotion(false);
                    }
                    else
                    {
                        this.NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Next);
                        this.PrepareMotion();
                        this.SetCurrentInfo(prevPageindex, currentPageindex);
                        this.ProcessPage(PageMovingDirections.Next);
                        this.StartMotion();
                        this.FinishMotion();
                    }
                    break;
                }
                else
                    FSLogger.Info("skipped.");
            }

            string savedStyle = WIZARD_STYLE_DOTNET;
            string savedPage = WizardConfigUtil.GetCurrentPageNameVconf();
            if (this.ValidPageStyleList.ContainsKey(savedPage))
            {
                savedStyle = this.ValidPageStyleList[savedPage];
                FSLogger.Error("vconf style:" + savedStyle);
            }

            // If the first page is native but the saved page was dotnet or unknown, the native
            // transition timer waits 500 ms instead of 1000 ms and then sends an extra page-change
            // notification.
            if (currentPageindex < ValidPageList.Count)
            {
                FSLogger.Error("valid style:" + this.ValidPageStyleList[this.ValidPageList[currentPageindex]] + ", savedStyle:" + savedStyle);
                if (ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_NATIVE && savedStyle == WIZARD_STYLE_DOTNET)
                {
                    FSLogger.Error("skippedDotnetFromNative is true");
                    skippedDotnetFromNative = true;
                }
            }
            if (!(currentPageindex < ValidPageList.Count))
            {
                FSLogger.Info("all pages are skipped.");
                ExitApp();
            }
            else
            {
                FSLogger.Info($"current page name:{ValidPageList[currentPageindex]}, total valid page count :{ValidPageList.Count}");
            }

            Singleton<WizardViewManager>.GetInstance().UpdateLayout();

            // Only a fresh OOBE (saved last index 0) on plain TV types plays music.
            if (IsBGMSupported())
            {
                this.PlayBackgroundMusic();
            }
            FSLogger.Error("end boosting");
            // Ends the startup CPU boost once the first page is in place.
            Tizen.System.Resource.ResourceClearCpuBoosting(WizardAppUtil.GetPID());
        }

        /// <summary>
        /// Returns the list index to resume from. The saved PNP index is 1-based (0 means nothing
        /// saved), so saved 3 becomes index 2. A saved page name found in the list overrides it.
        /// </summary>
        private int GetLastIdx()
        {
            int idx = 0;
            if (Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OOBE || Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.SmartHub)
            {
                // A non-empty ActualLauncher means the wizard was launched from elsewhere, so it
                // always starts from index 0.
                if (string.IsNullOrEmpty(Singleton<WizardContext>.GetInstance().ActualLauncher))
                {
                    idx = WizardConfigUtil.GetPNPLastPageIndex();
                    // Any saved value other than 1, including 0, marks the run as restarted.
                    if (idx != 1)
                        Singleton<WizardContext>.GetInstance().OOBERestarted = true;
                    if (idx > 0)
                        idx--;
                    if (idx >= ValidPageList.Count)
                        idx = 0;
                    FSLogger.Info($"changedIdx:{idx}");
                    if (ValidPageList.Count == 0)
                        return idx;
                    string currentVconfPageName = WizardConfigUtil.GetCurrentPageNameVconf();
                    // A saved index beyond the current valid list falls back to the first page.
                    FSLogger.Info("changedIdxPageName :"+ ValidPageList[idx] +", currentPageNameVconf : "+ currentVconfPageName);
                    if (ValidPageList[idx] != currentVconfPageName)
                    {
                        int changedIdx = ValidPageList.IndexOf(currentVconfPageName);
                        FSLogger.Info($"changedIdx2:{changedIdx}");
                        if(changedIdx != -1)
                        {
                            idx = changedIdx;
                        }
                    }
                }
            }
            return idx;
        }
        /// <summary>
        /// PlayBackgroundMusic the wizard.
        /// </summary>
        private bool PlayBackgroundMusic()
        {
            FSLogger.Info("BGMPath: " + WizardData.GetBGMPath());
            // Creating the music object is what starts playback. The return value only reports
            // whether that worked.
            if (!Singleton<WizardBackgroundMusic>.GetInstance().Create(WizardData.GetBGMPath()))
            {
                FSLogger.Error("BGM Create Failed");
                return false;
            }
            FSLogger.Info("play BGM");
            return true;
        }

        /// <summary>
        /// Check whether wizard supports the BGM.
        /// </summary>
        private bool IsBGMSupported()
        {
            if (Singleton<WizardContext>.GetInstance().WizardType == SetupTypes.OOBE && WizardConfigUtil.GetPNPLastPageIndex() == 0)
            {
                if (!WizardFeatureUtil.IsPenSeeType() && !WizardFeatureUtil.IsKIOSKType() && !WizardFeatureUtil.IsNonSmartMonitorType())
                {
                    FSLogger.Info("BGM supported");
                    return true;
                }
            }
            FSLogger.Info("BGM not supported");
            return false;
        }
    }
}
