/*
 * Keeps one shared registry of wizard pages keyed by string and forwards page lifecycle and event
 * calls to the page registered under a given key. Register adds pages and runs each new page's
 * OnCreate through Create at once, while UnRegister runs OnDestroy before removing the entry.
 * Every forwarder resolves the page through Instance, so a null, empty or unknown name makes the
 * call do nothing or return false or null. Each call is wrapped in a CheckTime scope that is
 * disposed when the method returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Wizard.Core
{
    internal sealed class WizardPageManager : Singleton<WizardPageManager>
    {
        /// <summary>
        /// Keyed by the dictionary key given to Register, not by the page's PageName, so lookups
        /// must use that key.
        /// </summary>
        private Dictionary<string, IWizardProdPage> pagelist = new Dictionary<string, IWizardProdPage>();

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made by the caller alter the
        /// registry itself.
        /// </summary>
        public Dictionary<string, IWizardProdPage> GetPageList()
        {
            return pagelist;
        }

        public IWizardProdPage Instance(string pagename)
        {
            using var t = new CheckTime("pagename:" + pagename);

            IWizardProdPage page;

            if (String.IsNullOrEmpty(pagename))
            {
                FSLogger.Info("page name is Null");
                return null;
            }

            // TryGetValue leaves page null when the name is not registered, which is what every
            // caller tests for.
            pagelist.TryGetValue(pagename, out page);

            return page;
        }

        public void Register(Dictionary<string, IWizardProdPage> pages)
        {
            if (pages == null)
            {
                FSLogger.Error("list is null");
                return;
            }

            foreach (KeyValuePair<string, IWizardProdPage> item in pages)
            {
                // A duplicate key is logged and skipped; the page already registered is kept.
                if (pagelist.ContainsKey(item.Key))
                {
                    FSLogger.Info("already contained :" + item.Key);
                    continue;
                }

                // Each value must be non-null, since its PageName is read for this log before the
                // page is stored.
                FSLogger.Info("key:" + item.Key + ", PageName:" + item.Value.PageName);
                pagelist.Add(item.Key, item.Value);
                // Create runs after Add because it finds the page through Instance; in the reverse
                // order OnCreate would never be called.
                Create(item.Key);
            }
        }

        public void UnRegister(Dictionary<string, IWizardProdPage> pages)
        {
            if (pages == null)
            {
                FSLogger.Error("list is null");
                return;
            }

            foreach (KeyValuePair<string, IWizardProdPage> item in pages)
            {
                FSLogger.Info($"key:{item.Key}, value:{item.Value}");
                if (pagelist.ContainsKey(item.Key))
                {
                    FSLogger.Info("contained :" + item.Key);
                    // Destroy must come before Remove: once the entry is gone, Instance cannot
                    // find the page and OnDestroy would be skipped. Keys that are not registered
                    // are ignored.
                    Destroy(item.Key);
                    pagelist.Remove(item.Key);
                }
            }
        }

        // Page event function call. Call back function
        public void Create(string pagename)
        {
            using var t = new CheckTime("OnCreate:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            // Create can also be called directly, so calling it after Register runs OnCreate a
            // second time for that page.
            pageInstance?.OnCreate();
        }

        public void Destroy(string pagename)
        {
            using var t = new CheckTime("OnDestroy:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnDestroy();
        }

        public void Prepare(string pagename, PageMovingDirections direction)
        {
            using var t = new CheckTime("OnPrepare:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnPrepare(direction);
        }

        public void Show(string pagename, PageMovingDirections direction)
        {
            using var t = new CheckTime("OnShow:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnShow(direction);
        }

        public void Hide(string pagename, PageMovingDirections direction)
        {
            using var t = new CheckTime("OnHide:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnHide(direction);
        }

        /// <summary>
        /// Returns false both when the page is missing and when the page's own WhetherActivity
        /// returns false.
        /// </summary>
        public bool Activity(string pagename)
        {
            using var t = new CheckTime("WhetherActivity:" + pagename);
            IWizardProdPage pageInstance = Instance(pagename);
            if (pageInstance == null)
            {
                FSLogger.Info("page is null : " + pagename);
                return false;
            }
            return pageInstance.WhetherActivity();
        }

        public bool Skip(string pagename, PageMovingDirections direction)
        {
            using var t = new CheckTime("WhetherSkip:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);

            // A missing page counts as not skippable, and unlike Activity nothing is logged.
            if (pageInstance == null)
            {
                return false;
            }

            return pageInstance.WhetherSkip(direction);
        }

        public void WizardObjectClick(string pagename, Components obj)
        {
            using var t = new CheckTime("OnWizardObjectClick:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnWizardObjectClick(obj);
        }

        public void PageMessage(string pagename, string from, string message, ref string reply)
        {
            using var t = new CheckTime("OnPageMessage:" + pagename);

            // If the page is missing, reply keeps the value the caller passed in.
            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnPageMessage(from, message, ref reply);
        }

        public void DeveloperInfo(string pagename, ref DeveloperInfos info)
        {
            using var t = new CheckTime("DeveloperInfo:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.DeveloperInfo(ref info);
        }

        public void PageChangedAll(string curPage, string prePage)
        {
            using var t = new CheckTime("OnPageChangedAll");

            // Broadcasts to every registered page, not only curPage or prePage; entries with a
            // null value are passed over.
            foreach (KeyValuePair<string, IWizardProdPage> item in pagelist)
            {
                item.Value?.OnPageChanged(curPage, prePage);
            }
        }

        public void PagePassed(string pagename, List<string> passedpage, PageMovingDirections direction)
        {
            using var t = new CheckTime("OnPagePassed:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);
            pageInstance?.OnPagePassed(passedpage, direction);
        }

        public Layout GetPageLayout(string pagename)
        {
            using var t = new CheckTime("GetPageLayout:" + pagename);

            IWizardProdPage pageInstance = Instance(pagename);

            // Unlike the other forwarders, a missing page is logged as an error here.
            if (pageInstance == null)
            {
                FSLogger.Error("page is null : " + pagename);
                return null;
            }

            return pageInstance.PageLayout;
        }
    }
}
