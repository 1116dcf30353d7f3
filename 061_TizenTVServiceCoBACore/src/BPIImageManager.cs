/*
 * Maps remote image URLs to local files for the BPI layer and gathers preview icon URLs. Create
 * builds an FSDownloadManager on a background task and installs GetPath as BPIFactory's URL
 * handler. When a caller that wants notice finds no local file, GetPath requests the download
 * again and queues the URL. The success callback dequeues it and calls NotifyDownloadDone. Begin
 * fills hashUrl from the preview tree and End drops it.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Threading.Tasks;
using Path = System.IO.Path;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class BPIImageManager : IFSGlobalHandler
    {
        static readonly int CHECK_REFCOUNT_THREAD_SLEEP = 1000;
        static readonly int MAX_WAITING_TIME = 10000;

        FSDownloadManager dm = null;
        /// <summary>
        /// URLs whose callers asked to be told when a download finishes; entries may repeat, and
        /// each success or removal drops one occurrence.
        /// </summary>
        List<string> reqDownloadNotify = new List<string>();

        Dictionary<string, string> hashUrl = null;

        /// <summary>
        /// Per-URL record of a path request; a new record counts one call and one reference, with
        /// no callbacks yet and flag cleared.
        /// </summary>
        class GetPathCallInfo
        {
            public GetPathCallInfo(string srcUrl, long timeStamp)
            {
                this.srcUrl = srcUrl;
                this.timeStamp = timeStamp;
                refCount = 1;
                callTimes = 1;
                callbackTimes = 0;
                flag = false;
            }
            public string srcUrl;
            public long timeStamp;
            public int refCount;
            public int callTimes;
            public int callbackTimes;

            public bool flag;
        }

        public void Create()
        {
            // dm is assigned on the worker task, so GetPath can run while it is still null; it
            // then logs an error and returns null.
            FSParallelThread.Task(o =>
            {
                dm = new FSDownloadManager();
                dm.SubscribeHandler(this);

                return null;
            }, null, false, 5000);

            BPIFactory.GetInstance().SetGetURLHandler(new GetPathHandler(GetPath));
        }

        public void Destroy()
        {
            BPIFactory.GetInstance().SetGetURLHandler(null);

            dm.UnsubscribeHandler(this);
            dm = null;
        }

        private string GetPath(string srcUrl, bool requestNotify)
        {
            if (dm == null)
            {
                FSLogger.ErrorC("FSDownloadManager is not ready");
                return null;
            }

            string localUrl = dm.GetPath(srcUrl, requestNotify);

            FSLogger.DebugC("GetPath: srcUrl:%s1, localUrl:%s2, requestNotify:%s3", srcUrl, localUrl, requestNotify ? "T" : "F");

            // A null path also takes this branch, since File.Exists returns false for null;
            // without requestNotify a missing file is returned as is, with no new download.
            if ((("" == localUrl) || (false == File.Exists(localUrl))) && (true == requestNotify))
            {
                FSLogger.DebugC("Request Again");
                dm.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, "", srcUrl), (FSListener)null, null);
                reqDownloadNotify.Add(srcUrl);
            }

            return localUrl;
        }

        public void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult result)
        {
            if (FSDLResult.SUCCESS != result)
            {
                return;
            }

            // Failed downloads return above and leave the URL queued, so a later success for the
            // same URL still sends the notification.
            if (reqDownloadNotify.Contains(url.srcUrl))
            {
                reqDownloadNotify.Remove(url.srcUrl);
                BPIFactory.GetInstance().NotifyDownloadDone(url.srcUrl);
            }
        }

        public void OnRemove(string url)
        {
            if (reqDownloadNotify.Contains(url) == true)
                reqDownloadNotify.Remove(url);

            return;
        }



        public void Begin()
        {
            hashUrl = new Dictionary<string, string>();

            PreviewManager factory = new PreviewManager();

            // Walks the preview tree level by level. For keys [A, B] where only A has child C, the
            // second pass covers [C]; C has no children, so the next list is empty and the loop
            // stops.
            List<string> lists = factory.Keys();
            using (CheckTime time = new CheckTime("Check Preview"))
            {
                while (lists != null)
                {
                    if (lists.Count == 0)
                    {
                        break;
                    }

                    List<string> list = new List<string>();
                    foreach (string key in lists)
                    {
                        string jsonString = factory.Data(key);

                        try
                        {
                            JsonData data = JsonMap.Deserialize<JsonData>(jsonString);
                            if (data != null)
                            {
                                if (!string.IsNullOrEmpty(data.focused_icon))
                                {
                                    // A repeated icon URL makes Dictionary.Add throw; the catch
                                    // below logs it, and the walk goes on to this key's children.
                                    hashUrl.Add(data.focused_icon, null);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.DebugC("MESSAGE : %s1", ex.Message);
                        }

                        string[] childs = factory.Childs(key);
                        if (childs != null && childs.Length > 0)
                        {
                            foreach (string child in childs)
                            {
                                list.Add(child);
                            }
                        }
                    }

                    lists = list;
                }
            }
        }

        public void End()
        {
            hashUrl = null;
        }

        private class JsonData
        {
            public string focused_icon { get; set; } = null;
        }
    }
}
