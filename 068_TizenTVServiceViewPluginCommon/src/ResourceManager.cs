/*
 * Turns image references for view entities into local file paths. Plain local paths pass through
 * unchanged. http and https URLs are resolved through a handler that is set from outside: either a
 * plain one, or one that also takes a requested height and a pixel-to-unit value. Each public
 * lookup collects the URLs that could not yet be resolved to an existing file. It passes them,
 * with the entity, to an ImageUpdateManager when one has been set. The handlers and manager must
 * be set on the single shared instance before lookups; otherwise remote URLs resolve to empty
 * strings.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using UseDoneImageHandler = Tizen.TV.Service.CoBA.BPI.UseDoneImageHandler;
using GetPathHandler = Tizen.TV.Service.CoBA.BPI.GetPathHandler;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ResourceManager
    {
        private ResourceManager() {}

        public void SetPathHandler(GetPathHandler handler)
        {
            pathHandler = handler;
        }

        private ImageUpdateManager imageUpdateManager = null;

        public void SetResizedPathHandler(GetResizedPathHandler handler)
        {
            resizedPathHandler = handler;
        }
        private UseDoneImageHandler useDoneHandler = null;
        public void SetImageUpdateManager(ImageUpdateManager imageUpdateManager)
        {
            this.imageUpdateManager = imageUpdateManager;
        }
        /// <summary>
        /// The setter keeps the first non-null handler it receives, and later assignments are
        /// ignored while one is stored.
        /// </summary>
        public UseDoneImageHandler UseDoneHandler { get => useDoneHandler ; set => useDoneHandler = useDoneHandler == null ? value : useDoneHandler; }

        /// <summary>
        /// Resolver used by the resized lookups; this class always calls it with requestNotify
        /// true, passing on the caller's height and pixelToUnit.
        /// </summary>
        public delegate string GetResizedPathHandler(string url, bool requestNotify, int height = 0, int pixelToUnit = 8 );

        private static ResourceManager Instance;
        private GetPathHandler pathHandler;
        private GetResizedPathHandler resizedPathHandler;

        /// <summary>
        /// Created on the first call, so every caller shares the same handlers and update manager.
        /// </summary>
        public static ResourceManager GetInstance()
        {
            if (Instance == null)
            {
                Instance = new ResourceManager();
            }
            return Instance;
        }

        public void SetResourcePath(string resourcePath)
        {
        }

        public string GetResourcePath()
        {
            return null;
        }

        public void GetImageSize(string path, out int width, out int height)
        {
            ImageInfo.GetImageSize(path, out width, out height);
        }

        public void GetLocalPath(Tizen.TV.Service.CoBA.BPI.Entity entity, string focusedIcon, string unfocusedIcon, out string focusedLocalUrl, out string unfocusedLocalUrl)
        {
            FSLogger.DebugC("GetLocalPath");
            // Both icon lookups append their unresolved URLs to this one list, so they are
            // registered together in a single call.
            var resultList = new List<string>();

            string unfocused = GetFullLocalPath(unfocusedIcon, this.pathHandler,(s)=>resultList.Add(s));
            string focused = GetFullLocalPath(focusedIcon, this.pathHandler,(s)=>resultList.Add(s));

            // Each side falls back to the other when blank: an unfocused blank and a focused
            // "/img/a.png" both end up as "/img/a.png". When both are blank, both outputs stay
            // empty.
            unfocusedLocalUrl = GetReplacementIfBetter (unfocused, focused);
            focusedLocalUrl = GetReplacementIfBetter(focused, unfocused);

            // Registration happens only when something failed to resolve and a manager has been
            // set; otherwise the failures are dropped.
            if (resultList.Count > 0 && imageUpdateManager != null)
            {
                imageUpdateManager.RegisterUrls(entity, resultList);
            }
        }


        /// <summary>
        /// Same flow as the two-icon GetLocalPath, but remote URLs go through the resized handler,
        /// with requestHeight and pixelToUnit passed through unchanged.
        /// </summary>
        public void GetResizedLocalPath(Tizen.TV.Service.CoBA.BPI.Entity entity, string focusedIcon, string unfocusedIcon, out string focusedLocalUrl, out string unfocusedLocalUrl,
            int requestHeight = 0, int pixelToUnit = 8)
        {
            FSLogger.DebugC("GetLocalPath");
            var resultList = new List<string>();

            string unfocused = GetResizedLocalPath(unfocusedIcon, this.resizedPathHandler, (s) => resultList.Add(s),  requestHeight, pixelToUnit);
            string focused = GetResizedLocalPath(focusedIcon, this.resizedPathHandler, (s) => resultList.Add(s), requestHeight, pixelToUnit);

            unfocusedLocalUrl = GetReplacementIfBetter(unfocused, focused);
            focusedLocalUrl = GetReplacementIfBetter(focused, unfocused);

            if (resultList.Count > 0 && imageUpdateManager != null)
            {
                imageUpdateManager.RegisterUrls(entity, resultList);
            }

        }


        /// <summary>
        /// Single-URL form with no fallback, so LocalUrl is empty whenever a remote URL cannot be
        /// resolved to an existing file.
        /// </summary>
        public void GetLocalPath(Tizen.TV.Service.CoBA.BPI.Entity entity, string url, out string LocalUrl)
        {
            FSLogger.DebugC("GetLocalPath");
            var resultList = new List<string>();
            LocalUrl = GetFullLocalPath(url, this.pathHandler, (s) => resultList.Add(s));

            if (resultList.Count > 0 && imageUpdateManager != null)
            {
                imageUpdateManager.RegisterUrls(entity, resultList);
            }

        }

        public void GetResizedLocalPath(Tizen.TV.Service.CoBA.BPI.Entity entity, string url, out string LocalUrl, int requestHeight = 0,
            int pixelToUnit = 8)
        {
            FSLogger.DebugC("GetResizedLocalPath");
            var resultList = new List<string>();
            LocalUrl = GetResizedLocalPath(url, this.resizedPathHandler, (s) => resultList.Add(s), requestHeight, pixelToUnit);

            if (resultList.Count > 0 && imageUpdateManager != null)
            {
                imageUpdateManager.RegisterUrls(entity, resultList);
            }
        }


        /// <summary>
        /// Non-http paths are returned unchanged, with no check on disk. For http or https URLs,
        /// the handler's answer is kept only if it is non-blank and names an existing file.
        /// Otherwise the URL goes to pathErrorHandler and an empty string is returned.
        /// </summary>
        private string GetResizedLocalPath(string rawPath, GetResizedPathHandler pathHandler, Action<string> pathErrorHandler,
            int requesetHeight = 0, int pixelToUnit = 8)
        {
            if (string.IsNullOrEmpty(rawPath)) { FSLogger.DebugC("Path is empty"); return String.Empty; }

            string result = rawPath;
            if (rawPath.StartsWith("http:", StringComparison.InvariantCulture) || rawPath.StartsWith("https:", StringComparison.InvariantCulture))
            {
                FSLogger.DebugC("Resolve Remote URL to Local Path");
                var image = pathHandler?.Invoke(rawPath, true, requesetHeight, pixelToUnit);

                if (string.IsNullOrWhiteSpace(image))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.DebugC("Image from %s1 not yet loaded", rawPath);
                    result = string.Empty;
                }
                else
                {
                    result = image;
                }

                // This check also runs when the handler returned nothing, because File.Exists on
                // an empty string is false.
                if (!global::System.IO.File.Exists(result))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.ErrorC("Path %s1 does not exist (originally provided %s2)", result, rawPath);
                    result = string.Empty;
                }
            }

            return result;
        }


        /// <summary>
        /// Same resolution as the resized helper, but through the plain GetPathHandler, called with
        /// requestNotify true.
        /// </summary>
        private string GetFullLocalPath(string rawPath, GetPathHandler pathHandler,  Action<string> pathErrorHandler)
        {
            if (string.IsNullOrEmpty(rawPath)) { FSLogger.DebugC("Path is empty"); return String.Empty; }

            string result = rawPath;
            if (rawPath.StartsWith("http:", StringComparison.InvariantCulture) || rawPath.StartsWith("https:", StringComparison.InvariantCulture))
            {
                FSLogger.DebugC("Resolve Remote URL to Local Path");
                var image = pathHandler?.Invoke(rawPath, true);

                if (string.IsNullOrWhiteSpace(image))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.DebugC("Image from %s1 not yet loaded", rawPath);
                    result = string.Empty;
                }
                else
                {
                    result = image;
                }

                if (!global::System.IO.File.Exists(result))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.ErrorC("Path %s1 does not exist (originally provided %s2)", result, rawPath);
                    result = string.Empty;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns path unless it is null, empty or whitespace, in which case replacement is
        /// returned as it is.
        /// </summary>
        string GetReplacementIfBetter(string path, string replacement)
        {
            if (string.IsNullOrWhiteSpace(path)) { return replacement; }
            return path;
        }
    }
}
