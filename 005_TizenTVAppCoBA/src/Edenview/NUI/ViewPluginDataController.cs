/*
 * Loads the view plugin tile data and page data in parallel on two background threads, then lets
 * callers block until both finish. LoadViewPlugin builds the shared block list first, then starts
 * both threads, each passing that list to its own Initialize call. WaitLoadViewPlugin joins the
 * threads in order and clears them. GetRootID resolves a tile's root ID from its element data,
 * with fallbacks based on the tile ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Data;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ViewPluginDataController : Singleton<ViewPluginDataController>
    {
        /// <summary>
        /// Each thread is null until LoadViewPlugin starts it, and set back to null once
        /// WaitLoadViewPlugin has joined it.
        /// </summary>
        private Thread viewpluginLoadThread = null;
        private Thread viewpluginPageLoadThread = null;
        private List<string> blocklist = null;

        internal void LoadViewPlugin()
        {
            FSLogger.ErrorC("LoadViewPlugin");

            // The list is built before either thread starts, so both threads get the same fully
            // built list.
            CreateBlockList();

            viewpluginLoadThread = new Thread(LoadViewPluginTile);
            viewpluginLoadThread.Start();

            viewpluginPageLoadThread = new Thread(LoadViewPluginPage);
            viewpluginPageLoadThread.Start();
        }

        private void CreateBlockList()
        {
            // Only the first call builds the list, so later calls reuse it even if HOTEL_TV_FLAG
            // has changed since.
            if(blocklist == null) {
                blocklist = new List<string>();
                // The first entry is blocked only when HOTEL_TV_FLAG is false; the second is
                // always blocked.
                if (!DataDef.HOTEL_TV_FLAG) {
                    blocklist.Add("com.quavilor.ep.hotelfs");
                }
                blocklist.Add("org.tizen.ambientapp");
            }
        }

        private void LoadViewPluginTile()
        {
            using (new CheckTime("LoadViewPluginTile"))
            {
                ViewPlugin.Initialize("com.quavilor.tv.csfs", blocklist);
            }
        }

        private void LoadViewPluginPage()
        {
            using (new CheckTime("LoadViewPluginPage"))
            {
                ViewPluginPage.Initialize("com.quavilor.tv.csfs", blocklist);
            }
        }

        /// <summary>
        /// Blocks the caller until both loads finish. If LoadViewPlugin was never called, or the
        /// threads were already joined, both fields are null and this returns at once.
        /// </summary>
        public void WaitLoadViewPlugin()
        {
            FSLogger.ErrorC("Start");
            if(viewpluginLoadThread != null)
            {
                viewpluginLoadThread.Join();
                viewpluginLoadThread = null;
                FSLogger.InfoC("Load Completed - viewplugin");
            }

            if(viewpluginPageLoadThread != null)
            {
                viewpluginPageLoadThread.Join();
                viewpluginPageLoadThread = null;
                FSLogger.InfoC("Load Completed - viewpluginPage");
            }
            FSLogger.ErrorC("End");
        }

        internal bool PreInitialize()
        {
            return false;
        }

        internal void Initialize()
        {
        }

        public string GetSidebarDefaultFocus()
        {
            return DataDef.MEDIA_TILE_ID;
        }

        public void SyncSystemViewModel()
        {
        }

        public bool CheckDBValidity(string appID)
        {
            return false;
        }

        public void UpdateRoot()
        {
        }

        public void DBChanged(string appID, string componentID, int retryCount = 0)
        {
        }

        public string CheckDBPath(string appId)
        {
            return string.Empty;
        }

        public void DestroyPreCateogryItems(Tile preCategoryParent)
        {
        }

        public string GetAppID(Tile tile)
        {
            return string.Empty;
        }

        public string GetRootID(Tile tile)
        {
            string getroot_id = "";

            // The null-conditional chain leaves getroot_id empty when the tile, its element or its
            // extension object is null.
            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                getroot_id = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "root_id");
            }

            if (string.IsNullOrWhiteSpace(getroot_id))
            {
                FSLogger.Error("root_id is null");
                // Substrings are tested in order, so an ID like "gamemedia" maps to the media
                // category; a null tile falls through to return null.
                if (tile?.ID?.Contains("media") == true)
                {
                    return "d/media.zero.category";
                }
                else if (tile?.ID?.Contains("game") == true)
                {
                    return "d/game.category";
                }
                else if (tile?.ID?.Contains("art") == true)
                {
                    return "d/art.category";
                }
                else
                {
                    return tile?.ID;
                }
            }
            else
            {
                return getroot_id;
            }
        }
    }
}
