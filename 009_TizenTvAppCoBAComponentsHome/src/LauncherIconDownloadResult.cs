using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSDownloadManager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Result class for Icon download trigered by Launcher
    /// </summary>
    class LauncherIconDownloadResult : FSFileDownloader.FSResult
    {
        private int flag = 0;
        private object key = null;
        private string focused = "";
        private string unfocused = "";
        ILauncherIconResult notifier = null;

        /// <summary>
        /// Constructor of LauncherIconDownloadResult
        /// </summary>
        /// <param name="key">Retry number uniquekey</param>
        /// <param name="notifier">Callback for all download complete</param>
        public LauncherIconDownloadResult(object key, ILauncherIconResult notifier)
        {
            this.key = key; //Retry number uniquekey
            this.notifier = notifier; //Callback for all download complete
        }

        /// <summary>
        /// Check flag & trigger notifier
        /// </summary>
        /// <param name="result">FSDLResult.4 values Success / failure / duplicate / fcurlcode.invalidcertificate</param>
        /// <param name="url">The path for image received from CDN</param>
        public override void OnFSResult(FSDLResult result, FSUrl url)
        {
            _ = FSLogger.ErrorC("OnFSResult %s1, %d1, %s2", flag, FSLogger.GetEnumName(result), url.fullfilename);
            // Duplicate counts as done because the file is already there. Any other result leaves
            // flag unchanged, so if one icon fails the notifier never fires for this key.
            if (result != FSDLResult.Success && result != FSDLResult.Duplicate) //Required even while duplicate
            {
                return;
            }

            flag++;
            //Once focused and unfocused for 2 item usually
            if (url.fullfilename.Contains("104X104.png") || url.fullfilename.Contains("304X304.png")) //Now unfocused
            {
                unfocused = url.fullfilename;
            }
            else //Now focused
            {
                focused = url.fullfilename;
            }

            // Fires once, on the second accepted result. If both results are the same kind, the
            // other path stays "".
            if (flag == 2)
            {
                notifier.OnIconDownloadComplete(key, focused, unfocused);
            }
            base.OnFSResult(result, url);
        }
    }
}
