/*
 * Supplies the UI JSON for a web-app launcher row identified by a store ID. Update reads the title
 * and app name cached in PreviewManager, fills any gap from the installed app's info and writes it
 * back, then serializes the title with fixed list styling into UIJson. WebAppTitle returns the
 * title from the last Update.
 */
using Tizen.TV.Service.CoBA.BPI;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.DownloadableApplications;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class WebAppRowElement : Element
    {
        private string storeId;
        private string title;

        public WebAppRowElement(Entity parent, string stored_id, string json = null) : base(parent, json)
        {
            storeId = stored_id;
        }
        ~WebAppRowElement()
        {
            // this is destructor
        }
        public override void Update()
        {
            using (new CheckTime("CT:Update:" + Parent.ID))
            {
                FSLogger.DebugC("UIJson:%s1", UIJson);
                try
                {
                    // A missing title or appName triggers one app-info lookup, and both gaps are
                    // filled from the app's Title, so an absent appName ends up equal to the
                    // title. If no app is found, null is stored and used.
                    PreviewManager preview = new PreviewManager();
                    preview.Get(storeId, "title", ref title);
                    string appName = "";
                    preview.Get(storeId, "appName", ref appName);
                    if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(appName))
                    {
                        DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
                        if (string.IsNullOrEmpty(title))
                        {
                            preview.Set(storeId, "title", app?.Title);
                            title = app?.Title;
                        }
                        if (string.IsNullOrEmpty(appName))
                        {
                            preview.Set(storeId, "appName", app?.Title);
                        }
                    }
                    var uiData = new Dictionary<string, object>
                    {
                        ["title"] = title,
                        ["type"] = "WebAppLauncher",
                    };
                    var extension = new Dictionary<string, object>
                    {
                        ["layer_style"] = "webappline01",
                        ["layer_type"] = "list",
                    };
                    uiData.Add("extension", extension);

                    UIJson = JsonMap.Serialize(uiData);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }
        /// <summary>
        /// Returns null until Update has run at least once.
        /// </summary>
        public string WebAppTitle()
        {
            return title;
        }
    }
}
