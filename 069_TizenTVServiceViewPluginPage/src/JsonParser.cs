/*
 * Turns an element's UI JSON into tile properties and finds local files for the tile's icons.
 * Parse deserializes the JSON into a private record of snake_case fields and copies them onto the
 * tile, filling in defaults. It then passes each icon reference to GetFullLocalPath. Remote
 * http/https references are resolved through the registered path handler, with the PathHandler
 * delegate taking precedence over the GetPathHandler one. References that cannot be resolved to an
 * existing file are collected into the tile's UnloadedUrls. The handlers are static shared state,
 * so they must be registered before Parse needs remote paths.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    static class JsonParser
    {
        /// <summary>
        /// Property names must match the JSON keys exactly because no naming policy or attributes
        /// are applied. Keys that are absent keep these initializers, so a missing focusable stays
        /// true and a missing group_gap stays -1.
        /// </summary>
        private class UIData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string subtitle2 { get; set; }
            public string description { get; set; }
            public string title_icon { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string focused_bg_icon { get; set; }
            public string unfocused_bg_icon { get; set; }
            public string type { get; set; }
            public bool item_separator { get; set; }
            public int group_gap { get; set; } = -1;
            public string select_loading_mode { get; set; }
            public int priority { get; set; } = 0;
            public int select_loading_time { get; set; } = 0;
            public bool keep_view { get; set; } = false;
            public bool hides_expired_item { get; set; } = false;
            public string expire_time { get; set; }
            public bool focusable { get; set; } = true;
            public bool fixed_position { get; set; } = false;
            public bool default_focus { get; set; } = false;
            public bool playable { get; set; } = false;
            public string bg_color { get; set; }
        }

        internal delegate string PathHandler(string url, bool requestNotify, bool isLarge);
        private static PathHandler pathHandler;
        private static GetPathHandler bpiPathHandler;
        internal static void SetPathHandler(PathHandler handler)
        {
            pathHandler = handler;
        }

        internal static void SetPathHandler(GetPathHandler handler)
        {
            bpiPathHandler = handler;
        }

        /// <summary>
        /// Returns an empty string when no handler is registered, which GetFullLocalPath treats as
        /// "not yet loaded". The GetPathHandler overload receives no isLarge flag.
        /// </summary>
        static string InvokePathHandler(string url, bool requestNotify, bool isLarge = false)
        {
            if (pathHandler != null)
            {
                return pathHandler(url, requestNotify, isLarge);
            }
            else if (bpiPathHandler != null)
            {
                return bpiPathHandler(url, requestNotify);
            }
            return "";
        }
        public static bool Parse(Element element, TileElement tile)
        {
            using var ct = new CheckTime();
            // Returns false before touching the tile when the element is null or its UIJson is
            // blank.
            if (element == null || string.IsNullOrWhiteSpace(element?.UIJson))
            {
                FSLogger.Error($"Null uijson for {element?.ElementID}");
                return false;
            }
            FSLogger.Debug($"element.ID = {element.ElementID}");
            UIData uiData = null;
            try
            {
                // Malformed JSON throws here, and the catch returns false with the tile unchanged.
                uiData = JsonSerializer.Deserialize<UIData>(element.UIJson);
            }
            catch (Exception e)
            {
                FSLogger.Error($"[{element?.ElementID}] Deserialize is Fail. {e?.Message}");
                return false;
            }
            // The JSON literal null deserializes to a null object rather than throwing.
            if (uiData == null)
            {
                FSLogger.Error($"[{element.ElementID}] NULL Json Object");
                return false;
            }
            tile.Title = uiData.title ?? string.Empty;
            tile.Subtitle = uiData.subtitle ?? string.Empty;
            tile.Subtitle2 = uiData.subtitle2 ?? string.Empty;
            tile.Description = uiData.description ?? string.Empty;
            tile.Type = uiData.type;
            tile.SupportVP = Singleton<ViewPluginManager>.GetInstance().Verification(tile.Type);
            tile.ItemSeparator = uiData.item_separator;
            tile.GroupGap = uiData.group_gap;
            tile.KeepView = uiData.keep_view;
            tile.FixedPosition = uiData.fixed_position;
            tile.TileFocusable = uiData.focusable;
            tile.DefaultFocus = uiData.default_focus;
            tile.BgColor = uiData.bg_color;
            tile.ExpireTime = uiData.expire_time;
            tile.HidesExpiredItem = uiData.hides_expired_item;
            // A tile is playable when the JSON flag is set or when its type appears in
            // GetPlayable's list.
            tile.Playable = uiData.playable || GetPlayable(tile.Type);
            FSLogger.Debug($"UIJson type for {tile.Title}: {tile.Type}");
            ct.Check(104);

            // Resolve path
            var unloadedUrls = new List<string>();
            // Only unresolved references are appended, in this order: unfocused, focused,
            // unfocused background, focused background, title icon. Parse ignores the returned
            // paths and keeps only this list.
            GetFullLocalPath(uiData.unfocused_icon, unloadedUrls.Add); // list 별로 타이틀 최초 path는 unfocused로
            GetFullLocalPath(uiData.focused_icon, unloadedUrls.Add);
            GetFullLocalPath(uiData.unfocused_bg_icon, unloadedUrls.Add);

            // Only the focused background is requested as large. The check is a case-sensitive
            // substring match, so a type of "MainLayerView" gives true and a null type gives
            // false.
            bool isLarge = tile.Type?.Contains("Layer") ?? false;
            GetFullLocalPath(uiData.focused_bg_icon, unloadedUrls.Add, isLarge);
            GetFullLocalPath(uiData.title_icon, unloadedUrls.Add);
            ct.Check(113);

            // Replaces any list from an earlier parse, so the list holds only this JSON's
            // unresolved references.
            tile.UnloadedUrls = unloadedUrls;

            tile.Priority = uiData.priority;
            tile.OnSelectLoadingTime = uiData.select_loading_time;
            tile.OnSelectLoadingVisible = false;
            uiData = null;
            return true;
        }

        /// <summary>
        /// Exact, case-sensitive match on the type name. A null type falls to default and returns
        /// false.
        /// </summary>
        private static bool GetPlayable(string type)
        {
            switch (type)
            {
                case "AdsLauncher":
                case "HomeVideoPreview":
                case "VirtualScreenView":
                case "AdGameHomePreview":
                case "AdTopBannerView":
                case "VPContentVideoView":
                case "VPLifestyleFrameDynamicTumbsCommonCard":
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Returns a usable local path or an empty string. An empty input returns empty without
        /// calling pathErrorHandler, so absent icons are never reported as unloaded.
        /// </summary>
        public static string GetFullLocalPath(string rawPath, Action<string> pathErrorHandler, bool isLarge = false)
        {
            if (string.IsNullOrEmpty(rawPath))
            {
                FSLogger.Debug($"Path is empty");
                return string.Empty;
            }

            string path = rawPath;
            if (rawPath.StartsWith("http:", StringComparison.InvariantCulture) || rawPath.StartsWith("https:", StringComparison.InvariantCulture))
            {
                FSLogger.Debug($"Resolve Remote URL to Local Path");
                string fullPath = InvokePathHandler(rawPath, true, isLarge);
                if (string.IsNullOrWhiteSpace(fullPath))
                {
                    // The original URL is reported rather than the resolved path, so the error
                    // handler can retry or track the download.
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.Debug($"Image from {rawPath} not yet loaded");
                    path = string.Empty;
                }
                else
                {
                    path = fullPath;
                    // Covers a handler that returns a path before the file is present on disk.
                    if (!File.Exists(path))
                    {
                        pathErrorHandler?.Invoke(rawPath);
                        FSLogger.Error($"Path {path} does not exist (originally provided {rawPath})");
                        path = string.Empty;
                    }
                }
            }
            else
            {
                // A relative path here is resolved against the process's current directory by
                // File.Exists.
                if (!File.Exists(path))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.Error($"Path {path} does not exist.");
                    path = string.Empty;
                }
            }

            return path;
        }
    }
}
