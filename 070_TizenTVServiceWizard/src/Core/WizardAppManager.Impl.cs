using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Wizard.Core.Utils;

namespace Tizen.TV.Service.Wizard.Core
{
    ///<summary>
    /// App manager class.
    /// This class is responsible for the application-related task.
    ///<summary>
    internal sealed partial class WizardAppManager
    {
        /// <summary>
        /// Moves to a specific page with skip function
        /// </summary>
        public void GotoSpecificPageWithSkip(string prevPageName, string targetPageName, PageMovingDirections direction)
        {
            // Moves to a target page, then skips onward or backward from it until a page does not
            // skip itself. Running past the end exits the wizard.
            FSLogger.Info("target : " + targetPageName + ", preve :" + prevPageName);
            if (!IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }
            // Cancels a pending native transition timer so its delayed Hide and notify do not fire
            // after this move.
            if (waitDifferStylePageProc)
            {
                waitDifferStylePageProc.Stop();
                waitDifferStylePageProc.Tick -= WaitDifferStyleFinishMotion;
                waitDifferStylePageProc.Dispose();
                waitDifferStylePageProc = null;
            }
            Singleton<WizardContext>.GetInstance().EnableToMove = false;

            // Sets the field, so OnFadeOutAniFinished and WaitDifferStyleFinishMotion hide the
            // page this move leaves; an unknown name keeps the tracked index.
            prevPageindex = ValidPageList.Contains(prevPageName) ? ValidPageList.IndexOf(prevPageName) : currentPageindex;
            int targetIndex = ValidPageList.IndexOf(targetPageName);
            FSLogger.Info($"prev index: {prevPageindex} targetIndex: {targetIndex}");
            if (targetIndex < 0 || targetIndex >= ValidPageList.Count)
            {
                FSLogger.Error("invalid page...ignore");
                Singleton<WizardContext>.GetInstance().EnableToMove = true;
                return;
            }
            currentPageindex = targetIndex;

            if (direction == PageMovingDirections.Next)
            {
                while (currentPageindex < ValidPageList.Count)
                {
                    FSLogger.Info($"currentinext: {currentPageindex}");
                    if (!Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex], direction))
                    {
                        FSLogger.Info($"Skip false case done. current page index : {currentPageindex}");
                        SetCurrentInfo(prevPageindex, currentPageindex);
                        if (WizardMessageConnectionStub.GetInstance().pageMoveFromNative)
                        {
                            FSLogger.Info("a page conversion request has been received from the native.");
                            this.NotifyForDifferStylePageMove(currentPageindex, direction);
                        }
                        // Always set here, so the native timer sends a page-change notification
                        // afterwards, with the shorter 500 ms wait.
                        skippedDotnetFromNative = true;
                        this.PrepareMotion();
                        this.ProcessPage(direction);
                        this.StartMotion();
                        this.FinishMotion();
                        break;
                    }
                    else
                    {
                        FSLogger.Info("skipped :" + ValidPageList[currentPageindex]);
                    }
                    currentPageindex++;
                }
            }
            else if (direction == PageMovingDirections.Previous)
            {
                while (currentPageindex >= 0)
                {
                    FSLogger.Info($"currentinext: {currentPageindex}");
                    if (!Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex], direction))
                    {
                        FSLogger.Info($"Skip false case done. current page index: {currentPageindex}");
                        SetCurrentInfo(prevPageindex, currentPageindex);
                        if (WizardMessageConnectionStub.GetInstance().pageMoveFromNative)
                        {
                            FSLogger.Info("a page conversion request has been received from the native.");
                            this.NotifyForDifferStylePageMove(currentPageindex, direction);
                        }
                        skippedDotnetFromNative = true;
                        this.PrepareMotion();
                        this.ProcessPage(direction);
                        this.StartMotion();
                        this.FinishMotion();
                        break;
                    }
                    else
                    {
                        FSLogger.Info("skipped :" + ValidPageList[currentPageindex]);
                    }
                    currentPageindex--;
                }
            }
            // Backward skipping to below 0 does not exit: the page being left stays current and
            // moves are enabled again.
            if (currentPageindex >= ValidPageList.Count)
            {
                FSLogger.Error("Last page....ExitApp");
                ExitApp();
            }
            else
            {
                if (currentPageindex < 0)
                {
                    currentPageindex = prevPageindex;
                    Singleton<WizardContext>.GetInstance().EnableToMove = true;
                }
                Singleton<WizardViewManager>.GetInstance().UpdateLayout();
            }
        }

        /// <summary>
        /// Moves to the next page.
        /// </summary>
        public void GotoNextPage()
        {
            FSLogger.Info("GotoNextPage");

            if (!IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }
            Singleton<WizardContext>.GetInstance().EnableToMove = false;
            // When native drove the move, the "before" page is the one native reported, when it is
            // in the list, not the index this class last tracked.
            if (WizardMessageConnectionStub.GetInstance().pageMoveFromNative && ValidPageList.Contains(Singleton<WizardContext>.GetInstance().BeforePageName))
            {
                prevPageindex = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().BeforePageName);
                FSLogger.Info($"Before page name: {Singleton<WizardContext>.GetInstance().BeforePageName}, index {prevPageindex}, currentPageIndex {currentPageindex}");
            }
            else
            {
                prevPageindex = currentPageindex;
            }
            FSLogger.Info($"prev page index : {prevPageindex}");

            // A context page name that differs from the tracked index, for example after native
            // moved on its own, means the search starts at that page itself rather than the next
            // one.
            int idx = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().CurrentPageName);
            // Throws if currentPageindex is -1 or beyond the end.
            if (Singleton<WizardContext>.GetInstance().CurrentPageName != ValidPageList[currentPageindex] && idx != -1)
            {
                FSLogger.Info("current page name: " + Singleton<WizardContext>.GetInstance().CurrentPageName);
                currentPageindex = idx;
            }
            else
            {
                currentPageindex++;
            }
            for (; currentPageindex < ValidPageList.Count; currentPageindex++)
            {
                FSLogger.Info($"current inext: {currentPageindex}");
                FSLogger.Info("current page: " + ValidPageList[currentPageindex]);
                if (!Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex], PageMovingDirections.Next))
                {
                    FSLogger.Info($"Skip false case done. current page index : {currentPageindex}");
                    if (this.ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        this.skippedDotnetFromNative = false;
                    }
                    SetCurrentInfo(prevPageindex, currentPageindex);
                    this.NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Next);
                    this.PrepareMotion();
                    this.ProcessPage(PageMovingDirections.Next);
                    this.StartMotion();
                    this.FinishMotion();
                    break;
                }
                else
                {
                    // A dotnet page skipped while leaving a native page makes the native timer
                    // notify native afterwards, with a 500 ms wait.
                    if (Singleton<WizardContext>.GetInstance().CurrentPageStyle == WIZARD_STYLE_NATIVE && this.ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        FSLogger.Error("skippedDotnetFromNative is true");
                        skippedDotnetFromNative = true;
                    }
                    FSLogger.Info($"skipped. :{currentPageindex}");
                }
            }
            // Passing the last page finishes the wizard.
            if (currentPageindex >= ValidPageList.Count)
            {
                FSLogger.Error("Last page....ExitApp");
                ExitApp();
            }
            else
            {
                Singleton<WizardViewManager>.GetInstance().UpdateLayout();
            }
        }

        /// <summary>
        /// Goes to the previous page.
        /// </summary>
        public void GotoPrevPage()
        {
            FSLogger.Info("GotoPrevPage");

            if (!IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }
            Singleton<WizardContext>.GetInstance().EnableToMove = false;

            if (WizardMessageConnectionStub.GetInstance().pageMoveFromNative && ValidPageList.Contains(Singleton<WizardContext>.GetInstance().BeforePageName))
            {
                prevPageindex = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().BeforePageName);
                FSLogger.Info($"Before page name: {Singleton<WizardContext>.GetInstance().BeforePageName}, index {prevPageindex}, currentPageIndex {currentPageindex}");
            }
            else
            {
                prevPageindex = currentPageindex;
            }

            int idx = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().CurrentPageName);
            // As in GotoNextPage, an unknown current name keeps the tracked index and steps back
            // from it.
            if (Singleton<WizardContext>.GetInstance().CurrentPageName != ValidPageList[currentPageindex] && idx != -1)
            {
                FSLogger.Info("current page name: " + Singleton<WizardContext>.GetInstance().CurrentPageName);
                currentPageindex = idx;
            }
            else
            {
                currentPageindex--;
            }
            while (currentPageindex >= 0)
            {
                FSLogger.Info($"current inext: {currentPageindex}");
                FSLogger.Info("current page: " + ValidPageList[currentPageindex]);
                if (!Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex], PageMovingDirections.Previous))
                {
                    FSLogger.Info($"Skip false case done. current page index: {currentPageindex}");
                    if (this.ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        this.skippedDotnetFromNative = false;
                    }
                    SetCurrentInfo(prevPageindex, currentPageindex);
                    this.NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Previous);
                    this.PrepareMotion();
                    this.ProcessPage(PageMovingDirections.Previous);
                    this.StartMotion();
                    this.FinishMotion();
                    break;
                }
                else
                {
                    if (Singleton<WizardContext>.GetInstance().CurrentPageStyle == WIZARD_STYLE_NATIVE && this.ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        this.skippedDotnetFromNative = true;
                    }
                    FSLogger.Info("skipped.");
                }
                currentPageindex--;
            }

            // In OOBE, going back past the first page does not exit: the page being left stays
            // current and moves are enabled again.
            if (currentPageindex < 0 && Singleton<WizardContext>.GetInstance().WizardType != SetupTypes.OOBE)
            {
                FSLogger.Error("frist page....ExitApp");
                ExitApp();
            }
            else
            {
                if (currentPageindex < 0)
                {
                    currentPageindex = prevPageindex;
                    Singleton<WizardContext>.GetInstance().EnableToMove = true;
                }
                Singleton<WizardViewManager>.GetInstance().UpdateLayout();
            }
        }

        /// <summary>
        /// Goes to the specific page.
        /// </summary>
        public void GotoSpecificPage(string targetPageName)
        {
            FSLogger.Info("GotoSpecificPage : " + targetPageName);
            if (!IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }

            Singleton<WizardContext>.GetInstance().EnableToMove = false;
            if (WizardMessageConnectionStub.GetInstance().pageMoveFromNative && ValidPageList.Contains(Singleton<WizardContext>.GetInstance().BeforePageName))
            {
                prevPageindex = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().BeforePageName);
                FSLogger.Info($"Before page name: {Singleton<WizardContext>.GetInstance().BeforePageName}, index {prevPageindex}, currentPageIndex {currentPageindex}");
            }
            else
            {
                prevPageindex = currentPageindex;
            }

            int targetIdx = ValidPageList.IndexOf(targetPageName);
            FSLogger.Info($"prev index: {prevPageindex}, currentPageindex : {currentPageindex} targetIndex: {targetIdx}");
            if (targetIdx < 0 || targetIdx >= ValidPageList.Count)
            {
                FSLogger.Error("invalid page...ignore");
                Singleton<WizardContext>.GetInstance().EnableToMove = true;
                return;
            }
            // A jump applies no skip rules; the target is shown even if it would skip itself.
            currentPageindex = targetIdx;
            FSLogger.Info($"currentinext: {currentPageindex}");
            SetCurrentInfo(prevPageindex, currentPageindex);
            this.NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Jump);
            this.PrepareMotion();
            this.ProcessPage(PageMovingDirections.Jump);
            this.StartMotion();
            this.FinishMotion();
            Singleton<WizardViewManager>.GetInstance().UpdateLayout();
        }

        public void GotoStartPage()
        {
            FSLogger.Info("GotoStartPage");
            if (!IsEnableToMove())
            {
                FSLogger.Error("Doing Page motion.");
                return;
            }
            // Returning to start drops the mobile connection from the TV side first.
            Singleton<WizardMobileConnectManager>.GetInstance().SetUnConnectedByTV();

            Singleton<WizardContext>.GetInstance().EnableToMove = false;
            if (WizardMessageConnectionStub.GetInstance().pageMoveFromNative && ValidPageList.Contains(Singleton<WizardContext>.GetInstance().BeforePageName))
            {
                prevPageindex = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().BeforePageName);
                FSLogger.Info($"Before page name: {Singleton<WizardContext>.GetInstance().BeforePageName}, index {prevPageindex}, currentPageIndex {currentPageindex}");
            }
            else
            {
                prevPageindex = currentPageindex;
            }
            FSLogger.Info($"prev page index : {prevPageindex}");

            int idx = ValidPageList.IndexOf(Singleton<WizardContext>.GetInstance().CurrentPageName);
            if (Singleton<WizardContext>.GetInstance().CurrentPageName != ValidPageList[currentPageindex] && idx != -1)
            {
                FSLogger.Info("current page name: " + Singleton<WizardContext>.GetInstance().CurrentPageName);
                currentPageindex = idx;
            }
            else
            {
                currentPageindex++;
            }
            for (; currentPageindex < ValidPageList.Count; currentPageindex++)
            {
                FSLogger.Info($"current index: {currentPageindex}");
                FSLogger.Info("current page: " + ValidPageList[currentPageindex]);
                // Like GotoNextPage, but skip decisions use the Start direction and the chosen
                // page becomes the new StartPageName.
                if (!Singleton<WizardPageManager>.GetInstance().Skip(ValidPageList[currentPageindex], PageMovingDirections.Start))
                {
                    FSLogger.Info($"Skip false case done. current page index : {currentPageindex}");
                    if (this.ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        this.skippedDotnetFromNative = false;
                    }
                    SetCurrentInfo(prevPageindex, currentPageindex);
                    Singleton<WizardContext>.GetInstance().StartPageName = ValidPageList[currentPageindex];

                    this.NotifyForDifferStylePageMove(currentPageindex, PageMovingDirections.Start);
                    this.PrepareMotion();
                    this.ProcessPage(PageMovingDirections.Start);
                    this.StartMotion();
                    this.FinishMotion();
                    break;
                }
                else
                {
                    if (Singleton<WizardContext>.GetInstance().CurrentPageStyle == WIZARD_STYLE_NATIVE && this.ValidPageStyleList[ValidPageList[currentPageindex]] == WIZARD_STYLE_DOTNET)
                    {
                        FSLogger.Error("skippedDotnetFromNative is true");
                        skippedDotnetFromNative = true;
                    }
                    FSLogger.Info($"skipped. :{currentPageindex}");
                }
            }
            if (currentPageindex >= ValidPageList.Count)
            {
                FSLogger.Error("Last page....ExitApp");
                ExitApp();
            }
            else
            {
                Singleton<WizardViewManager>.GetInstance().UpdateLayout();
            }
        }

        /// <summary>
        /// Exits the wizard App.
        /// </summary>
        public void ExitApp()
        {
            FSLogger.Info("ExitApp");
            Singleton<WizardInteractionManager>.GetInstance().RequestExit();
            WizardWindowUtil.Lower();
            // Native is told to exit and the window is lowered before the service terminates the
            // wizard.
            Singleton<ServiceManager>.GetInstance().InvokeService("terminate_wizard");
        }

        /// <summary>
        /// Restructs ordered list.
        /// </summary>
        public void RestructOrderedPage()
        {
            // Rebuilds the valid list from parsed data and Activity checks alone. Native then gets
            // the result through RequestRestructList.
            FSLogger.Info("RestructOrderedPage");

            this.ValidPageList.Clear();
            this.ValidPageStepNumberList.Clear();
            this.ValidPageStyleList.Clear();
            List<PageData> pageList = Singleton<WizardDataParser>.GetInstance().GetPageDataList();
            FSLogger.Info($"GetPageDataList count {pageList.Count}");
            int stepcount = 0;
            int prev_group = 0;
            int cur_group = 0;
            foreach (PageData page in pageList)
            {
                FSLogger.Info("page name : " + page.page_name);
                if (Singleton<WizardPageManager>.GetInstance().Activity(page.page_name))
                {
                    FSLogger.Info(page.page_name + " is activity");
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
                    FSLogger.Info(page.page_name + " is ignored");
                }
            }
            Singleton<WizardContext>.GetInstance().TotalStepCount = stepcount;
            Singleton<WizardViewManager>.GetInstance().SetTotalStepCount(stepcount);

            if (hasNative)
            {
                string pageListR = "[";
                foreach (string pageName in ValidPageList)
                {
                    pageListR = pageListR + "\"" + pageName + "\"";
                    if (pageName != ValidPageList[ValidPageList.Count - 1])
                    {
                        pageListR = pageListR + ",";
                    }
                }
                pageListR = pageListR + "]";
                Singleton<WizardInteractionManager>.GetInstance().RequestRestructList(pageListR);
            }
        }

        /// <summary>
        /// Controls wizard objects.
        /// </summary>
        public void ControlObject(Components obj, ComponentControls control, string custom = "")
        {
            FSLogger.Info($"ControlObject...obj:{obj}, contro:{control}, custom:{custom}");
            Singleton<WizardViewManager>.GetInstance().ControlObject(obj, control, custom);
        }

        /// <summary>
        /// Controls the BGM.
        /// </summary>
        public void ControlBGM(BGMControls control)
        {
            FSLogger.Info($"ControlBGM : {control}");
            if (control == BGMControls.Stop)
            {
                Singleton<WizardBackgroundMusic>.GetInstance().Destroy();
            }
        }

        /// <summary>
        /// Sends KPI log.
        /// </summary>
        public void SendKPILog(string message)
        {
            FSLogger.Info("SendKPILog :" + message);
            // Malformed JSON throws from DeserializeObject. Only the JSON literal null comes back
            // as null here.
            KpiData kpiData = Newtonsoft.Json.JsonConvert.DeserializeObject<KpiData>(message);
            if (kpiData == null)
            {
                FSLogger.Error("kpiData is null");
                return;
            }
            Singleton<WizardLogManager>.GetInstance().SendKPILog(kpiData);
        }

        /// <summary>
        /// Send message to page or activity.
        /// </summary>
        public void SendPageMessage(string from, string dest, string message, ServiceManager.ReplyCallback callback = null)
        {
            // Only logs; the message is not delivered and the callback is never called.
            FSLogger.Info($"SendPageMessage..from:{from}, dest:{dest}, message:{message}");
        }

        /// <summary>
        /// Sends message to mobile.
        /// </summary>
        public void SendMessageToMobile(string message)
        {
            FSLogger.Info("SendMessageToMobile :" + message);
            Singleton<WizardMobileConnectManager>.GetInstance().SendMessageToMobile(message);
        }

        /// <summary>
        /// Sets pause exit status.
        /// </summary>
        public void SetPauseExitStatus(PauseTerminationTypes status)
        {
            FSLogger.Info($"SetPauseExitStatus :{status}");
        }

        /// <summary>
        /// Reloads the wizard activity.
        /// </summary>
        public void ReloadActivity(string pacakgeid = "")
        {
            // Queues a downloaded package and reloads every queued one whose library is not in use
            // by the current page. Busy packages stay queued until a later fade-in calls this
            // again.
            FSLogger.Info("ReloadActivity :" + pacakgeid);
            if (!string.IsNullOrEmpty(pacakgeid))
            {
                FSLogger.Info("add package id in list :" + pacakgeid);
                this.DownlodablePackagelist.Add(pacakgeid);
            }

            // ToList takes a copy so that Remove below does not break the enumeration.
            foreach (string package in DownlodablePackagelist.ToList())
            {
                FSLogger.Info("package : " + package);
                // Throws if CurrentPageName is not a known page, for example before any page has
                // been set.
                string currentpackage = this.AllPageList[Singleton<WizardContext>.GetInstance().CurrentPageName].lib_name;
                if (currentpackage != package)
                {
                    foreach (KeyValuePair<string, string> dic in this.AllActivityLibList)
                    {
                        FSLogger.Info("activity name: " + dic.Key);
                        if (dic.Value == package)
                        {
                            WizardActivity activity = Singleton<WizardActivityManager>.GetInstance().Instance(dic.Key);
                            if (activity != null)
                            {
                                // Unregisters before Destroy, so the page manager never holds
                                // pages of a destroyed activity.
                                Singleton<WizardPageManager>.GetInstance().UnRegister(activity.ProdPageList);
                                Singleton<WizardMobileConnectManager>.GetInstance().UnRegisterPageForMobile(activity.MobilePageList);
                            }
                            Singleton<WizardActivityManager>.GetInstance().Destroy(dic.Key);
                        }
                    }

                    // The new package is loaded only after every old activity from it has been
                    // destroyed, and before the activities are created again.
                    Singleton<WizardActivityManager>.GetInstance().LoadActivity(package);


                    foreach (KeyValuePair<string, string> dic in this.AllActivityLibList)
                    {
                        FSLogger.Info("activity name: " + dic.Key);
                        if (dic.Value == package)
                        {
                            WizardActivity activity = Singleton<WizardActivityManager>.GetInstance().Create(dic.Key, Singleton<WizardViewManager>.GetInstance().ContentLayer);
                            if (activity != null)
                            {
                                Dictionary<string, IWizardProdPage> registeredPageList = activity.ProdPageList;
                                // Same removal during enumeration of the same dictionary as in
                                // Initialize.
                                foreach (KeyValuePair<string, IWizardProdPage> pair in activity.ProdPageList)
                                {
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

                    this.DownlodablePackagelist.Remove(package);
                }
            }
        }
        /// <summary>
        /// Called when the fadein animation finished.
        /// </summary>
        private void OnFadeInAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeInEnd");

            // Fade-in end is where dotnet transitions give navigation back. Native targets do this
            // in FinishMotion instead.
            Singleton<WizardContext>.GetInstance().EnableToMove = true;
            this.NotifyPageChangedAll();

            // Runs after the fade-in finishes, so queued package reloads happen between moves,
            // never during a transition.
            ReloadActivity();
        }

        /// <summary>
        /// Called when the fadeout animation finished.
        /// </summary>
        private void OnFadeOutAniFinished(object sender, EventArgs e)
        {
            FSLogger.Info("OnFadeOutEnd");
            // Hides the outgoing page only when it is a different, valid index.
            if (prevPageindex != currentPageindex && prevPageindex >= 0 && prevPageindex < ValidPageList.Count)
            {
                Singleton<WizardPageManager>.GetInstance().Hide(ValidPageList[prevPageindex], Singleton<WizardContext>.GetInstance().LastDirection);
            }
            if (currentPageindex >= 0 && currentPageindex < ValidPageList.Count)
            {
                Singleton<WizardViewManager>.GetInstance().UpdateStepIndicator(Singleton<WizardContext>.GetInstance().BeforeStepNum, Singleton<WizardContext>.GetInstance().BeforePageName, Singleton<WizardContext>.GetInstance().CurrentStepNum, Singleton<WizardContext>.GetInstance().CurrentPageName);
                Singleton<WizardPageManager>.GetInstance().Show(ValidPageList[currentPageindex], Singleton<WizardContext>.GetInstance().LastDirection);
            }
        }
        /// <summary>
        /// Notifies page page changed for all pages.
        /// </summary>
        private void NotifyPageChangedAll()
        {
            FSLogger.Info("NotifyPageChangedAll");
            string curPage = "";
            string prePage = "";
            if (prevPageindex >= 0 && prevPageindex < ValidPageList.Count)
            {
                prePage = ValidPageList[prevPageindex];
            }
            if (currentPageindex >= 0 && currentPageindex < ValidPageList.Count)
            {
                curPage = ValidPageList[currentPageindex];
            }
            // With no valid current page, curPage is "" and this lookup throws
            // KeyNotFoundException.
            FSLogger.Info("current style = " + ValidPageStyleList[curPage]);
            FSLogger.Info("curPage:" + curPage + ", prePage" + prePage);
            Singleton<WizardPageManager>.GetInstance().PageChangedAll(curPage, prePage);
        }

        /// <summary>
        /// Publishes both pages' names, styles and step numbers to the context and saves the
        /// current name for resume. Both indexes must be valid or indexing throws.
        /// </summary>
        private void SetCurrentInfo(int prevPageindex, int currentPageindex)
        {
            FSLogger.Info("SetCurrentInfo");
            Singleton<WizardContext>.GetInstance().CurrentPageName = ValidPageList[currentPageindex];
            Singleton<WizardContext>.GetInstance().BeforePageName = ValidPageList[prevPageindex];
            Singleton<WizardContext>.GetInstance().CurrentPageIndex = currentPageindex;
            Singleton<WizardContext>.GetInstance().CurrentPageStyle = ValidPageStyleList[ValidPageList[currentPageindex]];
            Singleton<WizardContext>.GetInstance().BeforePageStyle = ValidPageStyleList[ValidPageList[prevPageindex]];
            Singleton<WizardContext>.GetInstance().CurrentStepNum = ValidPageStepNumberList[ValidPageList[currentPageindex]];
            Singleton<WizardContext>.GetInstance().BeforeStepNum = ValidPageStepNumberList[ValidPageList[prevPageindex]];
            // The saved name is what GetLastIdx and Resume read after a restart.
            WizardConfigUtil.SetCurrentPageNameVconf(ValidPageList[currentPageindex]);
        }

        private void NotifyForDifferStylePageMove(int currentPageindex, PageMovingDirections dir)
        {
            FSLogger.Info("NotifyForDifferStylePageMove CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("NotifyForDifferStylePageMove BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            // Native only needs telling when it is leaving a dotnet page. Native-to-native moves
            // are not reported through this path.
            if (WIZARD_STYLE_DOTNET == Singleton<WizardContext>.GetInstance().BeforePageStyle)
            {
                FSLogger.Info($"Notify page change start for direction:{dir}, page name: {ValidPageList[currentPageindex]}");
                Singleton<WizardInteractionManager>.GetInstance().NotifyPageChange(ValidPageList[currentPageindex], Singleton<WizardContext>.GetInstance().BeforePageName, dir);
                FSLogger.Info($"Notify page change done for WizardType:{Singleton<WizardContext>.GetInstance().WizardType}");
            }
            else
            {
                FSLogger.Info("From the not dotnet page, no need notify move event");
            }
        }
        private void PrepareMotion()
        {
            // The motion callbacks are reset first. For native targets they are not added again,
            // so fade callbacks do not fire and FinishMotion does their work.
            Singleton<WizardViewManager>.GetInstance().InitMotionEvent(OnFadeInAniFinished, OnFadeOutAniFinished);
            FSLogger.Info("PrepareMotion CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("PrepareMotion BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            if (WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().CurrentPageStyle)
            {
                FSLogger.Info("From the any page to native page, no register motion event");
            }
            else
            {
                Singleton<WizardViewManager>.GetInstance().AddMotionEvent(OnFadeInAniFinished, OnFadeOutAniFinished);
                FSLogger.Info("AddMotionEvent");
            }
        }
        private void StartMotion()
        {
            FSLogger.Info("StartMotion CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("StartMotion BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);

            // Between two native pages only the top content view switches, with no fade animation.
            if (WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().CurrentPageStyle && WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().BeforePageStyle)
            {
                FSLogger.Info("From the native page to native page, no need page motion");
                Singleton<WizardViewManager>.GetInstance().SwitchTopContentView();
            }
            else
            {
                FSLogger.Info("StartPageMotion start");
                Singleton<WizardViewManager>.GetInstance().StartPageMotion(true);
                FSLogger.Info("StartPageMotion done");
            }
        }
        private void FinishMotion()
        {
            FSLogger.Info("FinishMotion CurrentPageStyle: " + Singleton<WizardContext>.GetInstance().CurrentPageStyle);
            FSLogger.Info("FinishMotion BeforePageStyle: " + Singleton<WizardContext>.GetInstance().BeforePageStyle);
            // Native targets get no fade-in callback, so navigation is re-enabled here. The timer
            // then hides the old page and unblocks different-style moves.
            if (WIZARD_STYLE_NATIVE == Singleton<WizardContext>.GetInstance().CurrentPageStyle)
            {
                Singleton<WizardContext>.GetInstance().EnableToMove = true;
                this.NotifyPageChangedAll();
                FSLogger.Info("Need Wait time to hide motion for dotnet page hiding");
                this.FinishMotionStartTimer();
            }
            else
            {
                FSLogger.Info("From the any page to dotnot page, already processed with ani finished callback");
            }
        }
        private void ProcessPage(PageMovingDirections dir)
        {
            FSLogger.Info("ProcessPage CurrentPageName: " + Singleton<WizardContext>.GetInstance().CurrentPageName);
            FSLogger.Info("ProcessPage BeforePageName: " + Singleton<WizardContext>.GetInstance().BeforePageName);
            Singleton<WizardPageManager>.GetInstance().Prepare(Singleton<WizardContext>.GetInstance().CurrentPageName, dir);
            Singleton<WizardContext>.GetInstance().LastDirection = dir;
            FSLogger.Info($"LastDirection : {Singleton<WizardContext>.GetInstance().LastDirection}");
            // A dotnet page's layout must be set up before ChangeContentView swaps it in.
            if (Singleton<WizardContext>.GetInstance().CurrentPageStyle == WIZARD_STYLE_DOTNET)
            {
                //for dotnet
                FSLogger.Info("in case of dotnet, InitContentView is needed before ChangeContentView");
                Singleton<WizardViewManager>.GetInstance().InitContentView(Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().CurrentPageName));
            }
            Singleton<WizardViewManager>.GetInstance().ChangeContentView(Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().BeforePageName), Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().CurrentPageName));
            FSLogger.Info("currentView opacity init");
            Layout currentView = Singleton<WizardPageManager>.GetInstance().GetPageLayout(Singleton<WizardContext>.GetInstance().CurrentPageName);
            if (currentView != null)
            {
                // Starts transparent so the fade-in animation brings it up.
                currentView.Opacity = 0.0f;
            }
        }
        private void FinishMotionStartTimer()
        {
            FSLogger.Info("FinishMotionStartTimer");
            // Blocks all moves, through IsEnableToMove, until the timer tick.
            Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage = false;
            if (waitDifferStylePageProc)
            {
                waitDifferStylePageProc.Stop();
                waitDifferStylePageProc.Tick -= WaitDifferStyleFinishMotion;
                waitDifferStylePageProc.Dispose();
                waitDifferStylePageProc = null;
            }
            // Delay in milliseconds: 500 when a dotnet page was skipped in favour of native, 1000
            // otherwise.
            if (skippedDotnetFromNative)
            {
                waitDifferStylePageProc = new Timer(500);
            }
            else
            {
                waitDifferStylePageProc = new Timer(1000);
            }
            waitDifferStylePageProc.Tick += WaitDifferStyleFinishMotion;
            waitDifferStylePageProc.Start();
            FSLogger.Info("waitDifferStylePageProc start");
        }

        private bool WaitDifferStyleFinishMotion(object o, EventArgs args)
        {
            FSLogger.Info("WaitDifferStyleFinishMotion");
            if (prevPageindex >= 0 && prevPageindex < ValidPageList.Count)
            {
                FSLogger.Info("prevPage : " + ValidPageList[prevPageindex]);
                Singleton<WizardPageManager>.GetInstance().Hide(ValidPageList[prevPageindex], Singleton<WizardContext>.GetInstance().LastDirection);
            }
            if (skippedDotnetFromNative)
            {
                FSLogger.Info("skippedDotnetFromNative = true");
                // Tells native about the move that skipped dotnet pages, since
                // NotifyForDifferStylePageMove only fires when leaving a dotnet page.
                Singleton<WizardInteractionManager>.GetInstance().NotifyPageChange(ValidPageList[currentPageindex], Singleton<WizardContext>.GetInstance().BeforePageName, Singleton<WizardContext>.GetInstance().LastDirection);
                skippedDotnetFromNative = false;
            }
            Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage = true;
            // Returning false makes the NUI timer fire only once.
            return false;
        }
        /// <summary>
        /// Both flags must be true. One is cleared during any transition and the other during the
        /// native hide delay.
        /// </summary>
        private bool IsEnableToMove()
        {
            FSLogger.Info($"EnableToMove {Singleton<WizardContext>.GetInstance().EnableToMove}");
            FSLogger.Info($"EnableToMoveForDifferStylePage {Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage}");
            return Singleton<WizardContext>.GetInstance().EnableToMove && Singleton<WizardContext>.GetInstance().EnableToMoveForDifferStylePage;
        }
    }
}
