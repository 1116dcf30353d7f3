/*
 * Provides a wizard page that supplies only an empty root layout on the shared content layer and
 * otherwise accepts every callback without acting on it. The constructor only stores the ids and
 * the layer. OnPrepare builds the layout on first use and OnHide disposes it, so each prepare
 * after a hide builds a new layout. The page reports itself as always active and never skipped, on
 * both the product and the mobile flow.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;

namespace Tizen.TV.Service.Wizard.Core.Legacy
{
    /// <summary>
    /// Serves both the product and the mobile page interfaces, so one instance answers both sets of
    /// callbacks.
    /// </summary>
    internal class WizardLegacyPage : IWizardProdPage, IWizardMobilePage
    {
        public string ActivityId
        {
            get { return activityid; }
        }

        public string PageName
        {
            get { return pagename; }
        }

        public bool CallNative { get; set; } = false;

        private string activityid;
        private string pagename;

        public Layout PageLayout { get { return pagelayout; } }

        /// <summary>
        /// Stays null until the first OnPrepare and is assigned only there.
        /// </summary>
        private Layout pagelayout = null;
        private Layer contentLayer = null;
        /// <summary>
        /// Null means no layout is currently built; OnPrepare tests it and OnHide clears it.
        /// </summary>
        private RootLayout root = null;

        /// <param name="activityId"></param>
        /// <param name="pageName"></param>
        /// <param name="contentlayer"></param>
        public WizardLegacyPage(string activityId, string pageName, Layer contentlayer)
        {
            // The layer is only kept here; nothing is attached to it until OnPrepare builds the
            // root layout on it.
            contentLayer = contentlayer;
            activityid = activityId;
            pagename = pageName;
        }

        public void OnCreate()
        {

        }

        public void OnDestroy()
        {

        }

        /// <param name="direction"></param>
        public void OnPrepare(PageMovingDirections direction)
        {
            // Repeated OnPrepare calls without an OnHide between them reuse the existing layout
            // instead of building a second one on the same layer.
            if (root == null)
            {
                FSLogger.Info($"content view = {contentLayer}");
                root = new RootLayout(contentLayer);

                // No gap between items and no background, so the page adds nothing visible of its
                // own.
                root.LayoutParam.ItemGap = 0;
                root.BackgroundEnabled = false;
                root.Name = "LegacyPage";
                // Exposes the new root through PageLayout.
                pagelayout = root;
            }

            FSLogger.Info("OnPrepare");
        }

        /// <param name="direction"></param>
        public void OnShow(PageMovingDirections direction)
        {
            FSLogger.Info("OnShow");
        }

        /// <param name="direction"></param>
        public void OnHide(PageMovingDirections direction)
        {
            FSLogger.Info();
            // An OnHide before any OnPrepare, or a second OnHide in a row, finds root null and
            // does nothing.
            if (root != null)
            {
                root.Dispose();
                // Clearing root makes the next OnPrepare build a fresh layout instead of reusing
                // the disposed one.
                root = null;
            }
        }

        /// <returns></returns>
        public bool WhetherActivity()
        {
            // The page counts as active in every case.
            return true;
        }

        /// <param name="direction"></param>
        /// <returns></returns>
        public bool WhetherSkip(PageMovingDirections direction)
        {
            // The page is never skipped, whatever the direction.
            return false;
        }

        /// <param name="obj"></param>
        public void OnWizardObjectClick(Components obj)
        {

        }

        /// <param name="curPage"></param>
        /// <param name="prePage"></param>
        public void OnPageChanged(string curPage, string prePage)
        {

        }

        /// <param name="passedpage"></param>
        /// <param name="direction"></param>
        public void OnPagePassed(List<string> passedpage, PageMovingDirections direction)
        {

        }

        /// <param name="info"></param>
        public void DeveloperInfo(ref DeveloperInfos info)
        {

        }

        /// <param name="from"></param>
        /// <param name="message"></param>
        /// <param name="reply"></param>
        public void OnPageMessage(string from, string message, ref string reply)
        {

        }

        /// <param name="curStep"></param>
        /// <param name="preStep"></param>
        /// <param name="direction"></param>
        public void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction)

        {

        }

        /// <param name="status"></param>
        public void OnMobileConnected(MobileConnectionStatuses status)

        {

        }

        /// <param name="mobileName"></param>
        /// <param name="reason"></param>
        public void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.None)

        {

        }

        /// <param name="mobileName"></param>
        public void OnMobileDelaying(string mobileName)

        {

        }

        /// <returns></returns>
        public bool WhetherActivityForMobile()
        {
            // Matches WhetherActivity for the mobile flow: always active.
            return true;
        }

        /// <param name="direction"></param>
        /// <returns></returns>
        public bool WhetherSkipForMobile(PageMovingDirections direction)
        {
            // Matches WhetherSkip for the mobile flow: never skipped, whatever the direction.
            return false;
        }

        /// <param name="message"></param>
        public void OnMessageFromMobile(string message)
        {

        }
    }
}
