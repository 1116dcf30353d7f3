/*
 * Public entry points of the downloader: a caller queues a URL with a result handler, the work
 * runs through the limited task factory, and the outcome is delivered to the handler.
 * DownloadAsync picks a target path when none is set, calls DownloadOnce until it returns a result
 * or RETRY_COUNT attempts have thrown, and returns that result. failList gates requests: a URL
 * with a recorded failure is refused at once, unless it failed for size and the new request allows
 * at least the recorded size.
 */
using System;  
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Security.Principal;
using System.Net.Http;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Multimedia.Aifw.Api;
using OpenCvSharp;
using System.Collections.Concurrent;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class FSFileDownloader
    {
        /// <summary>
        /// Callback base for results; subclasses override OnFSResult, and the default does nothing.
        /// </summary>
        public class FSResult
        {
            public virtual void OnFSResult(FSDLResult result, FSDownloadManager.FSUrl url) 
            { 
            }
        }

        /// <summary>
        /// True when any failure of any kind is recorded for url.srcUrl.
        /// </summary>
        internal bool CheckFailcase(FSDownloadManager.FSUrl url)
        {
            if (failList.Count == 0)
                return false;
            
            FailInfo fi = failList.Find(f => f.url.Equals(url.srcUrl));
            
            if (fi == null)
                return false;

            return true;
        }

        internal void DownloadInBackground(FSDownloadManager.FSUrl url, FSFileDownloader.FSResult handler, int height, int pixelPerUnit)
        {
            // Only the first entry matching srcUrl is considered.
            FailInfo fi = failList.Find(f => f.url.Equals(url.srcUrl));

            if (fi != null)
            {
                // Example: an entry recorded at 400000 bytes is removed for a request with
                // maxFileSize 500000, and the download goes ahead; with 300000 the handler gets
                // Fail at once.
                if (fi.failcase == FailCase.OverSize && url.maxFileSize >= fi.maxSize)
                {
                    failList.Remove(fi);
                    FSLogger.DebugC("Remove failure list. url : %s1", s1: url.srcUrl);
                }
                else
                {
                    handler?.OnFSResult(FSDLResult.Fail, url);
                    FSLogger.ErrorC("Already in failure list : %s1", s1: url.srcUrl);
                    return;
                }
            }

            using (new CheckTime("taskFactory.StartNew"))
            {
                // Returns as soon as the work is queued; the result reaches the handler from
                // DownloadAsync on the scheduler's thread.
                taskFactory.StartNew(async () =>
                {
                    await DownloadAsync(url, handler, height, pixelPerUnit);
                });
            }
        }

        /// <summary>
        /// Passing 0 for height and pixelPerUnit turns resizing off.
        /// </summary>
        public void DownloadInBackground(FSDownloadManager.FSUrl url, FSFileDownloader.FSResult handler)
        {
            this.DownloadInBackground(url, handler, 0, 0);
        }
        
        internal async Task<FSDLResult> DownloadAsync(FSDownloadManager.FSUrl url, int height, int pixelPerUnit)
        {
            // A target path is derived only when none is given; url.category serves as both the
            // drive to measure and the directory prefix.
            if(string.IsNullOrEmpty(url.fullfilename))
            {
                try
                {
                    DriveInfo drv = new DriveInfo(url.category);
                    double per = (double) drv.AvailableFreeSpace / (double) drv.TotalSize;
                    
                    FSLogger.DebugC("Total:%d1, Free:%d2, availableFree:%d3 / per:%f1", drv.TotalSize, drv.TotalFreeSpace, drv.AvailableFreeSpace, f1: per);

                    // Below 5% free, e.g. 3 GB available of 100 GB, the file goes under
                    // IMAGE_SUB_PATH instead of the category path.
                    if(per < 0.05)
                    {
                        FSLogger.ErrorC("The storage capacity is not enough. Total:%d1, Free:%d2, availableFree:%d3", drv.TotalSize, drv.TotalFreeSpace, drv.AvailableFreeSpace);
                        url.fullfilename = FSDownloadManagerST.IMAGE_SUB_PATH + url.filename;
                    }
                    else
                    {
                        url.fullfilename = url.category + url.filename;
                    }
                }
                catch(Exception e)
                {
                    // If the drive cannot be queried, nothing is downloaded.
                    FSLogger.Error(e);
                    return FSDLResult.Fail; 
                }
            }

            FSLogger.DebugC("DOWNBEGIN : %s1, URI:%s2", s1: url.fullfilename, s2: url.srcUrl);
            FSDLResult ret = FSDLResult.Unknown;

            // Only a thrown attempt is repeated; any returned result, including Fail, ends the
            // loop through the break.
            for (int i = 0; i < RETRY_COUNT; i++)
            {
                try
                {
                    ret = await DownloadOnce(url, height, pixelPerUnit);
                }
                catch (Exception e)
                {
                    if (i == RETRY_COUNT - 1) /* last retry */
                    {
                        FSLogger.ErrorC("Download fail for %s1, %s2", s1: url.srcUrl, s2: url.fullfilename);
                        FSLogger.ErrorC("Exception: %s1, %s2", s1: e.GetType().FullName, s2: e.Message);

                        if (e.InnerException != null)
                        {
                            FSLogger.ErrorC(e.InnerException.Message);
                        }

                        return FSDLResult.Fail;
                    }
                    else
                    {
                        FSLogger.DebugC("Doing trial %d1 for %s1 , %s2", i+1, s1: url.fullfilename, s2: url.srcUrl);
                    }

                    continue;
                }

                break;
            }
            
            // A download skipped as Equal gets no completion log.
            if(ret != FSDLResult.Equal)
            {
                FSLogger.DebugC("Download Complete :%s1 URI:%s2   done %s3", s1: url.fullfilename, s2: url.srcUrl, s3: FSLogger.GetEnumName(ret));
            }

            FSLogger.DebugC("DOWNEND   : %s1, URI:%s2", s1: url.fullfilename, s2: url.srcUrl);

            return ret;
        }
        
        /// <summary>
        /// Runs the download and then hands its result and the updated url to the handler, if one
        /// is given.
        /// </summary>
        internal async Task DownloadAsync(FSDownloadManager.FSUrl url, FSFileDownloader.FSResult handler, int height, int pixelPerUnit)
        {
            FSDLResult ret = await DownloadAsync(url, height, pixelPerUnit);

            handler?.OnFSResult(ret, url);
        }
    }
}
