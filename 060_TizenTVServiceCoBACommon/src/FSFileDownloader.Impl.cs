/*
 * Downloads one image URL over HTTP into a local file, streaming the body to disk in fixed-size
 * chunks, then optionally resizes it with OpenCV and optionally passes it through a picture
 * enhancer that writes the final file. DownloadOnce drives the whole path. It can skip the
 * transfer when a local file or a recorded size matches the server length. It records server
 * errors and oversize responses in failList, and it throws on timeouts, I/O errors and invalid
 * images so its caller can retry. ResizeImage overwrites the downloaded file in place, and the
 * enhancer is created lazily under autolock and released in the finalizer.
 */
using System;  
using System.Runtime.CompilerServices;
using System.Threading;  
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
        /// Caps how many pieces of work queued through taskFactory the scheduler executes at the
        /// same time.
        /// </summary>
        private static readonly int MAX_CONCURRENT_THREADS = 2;
        /// <summary>
        /// Number of DownloadOnce attempts DownloadAsync makes when attempts throw; a returned
        /// result never triggers another attempt.
        /// </summary>
        private static readonly int RETRY_COUNT = 3;
        /// <summary>
        /// Chunk size of the copy loop, so a large body is never held in memory at once.
        /// </summary>
        private static readonly int NETWORK_READ_BUFFER_SIZE = 4096;
        /// <summary>
        /// Applies to the whole request through HttpClient.Timeout; when it expires, the
        /// TaskCanceledException is turned into a TimeoutException below.
        /// </summary>
        private static readonly int REQUEST_TIMEOUT_MS = 30 * 1000;
        /// <summary>
        /// Static and shared by every instance; it only numbers DownloadOnce calls so their log
        /// lines can be told apart.
        /// </summary>
        private static int nIndex = 0;

        private HttpClient httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromMilliseconds(REQUEST_TIMEOUT_MS)
        };

        /// <summary>
        /// Work started through this factory runs on the concurrent side of the scheduler pair,
        /// which executes at most MAX_CONCURRENT_THREADS items at once on the default pool.
        /// </summary>
        private TaskFactory taskFactory = new TaskFactory(new ConcurrentExclusiveSchedulerPair(TaskScheduler.Default, MAX_CONCURRENT_THREADS).ConcurrentScheduler);

        /// <summary>
        /// When true, raw bytes go to a side file and the enhancer writes the file at
        /// url.fullfilename.
        /// </summary>
        internal bool useEnhance = false;
        /// <summary>
        /// When false, an existing local file for a URL that is not new counts as current, and no
        /// request is sent.
        /// </summary>
        internal bool updateCheck = true;
        /// <summary>
        /// When true, a download that ImageChecker reports as invalid is deleted and an exception
        /// is thrown, which makes DownloadAsync retry.
        /// </summary>
        internal bool checkValidation = false;
        /// <summary>
        /// Guards enhancement and isAIReady in InitPictureEnhancer and the finalizer.
        /// </summary>
        private object autolock = new object();
        private bool isAIReady = false;
        private PictureEnhancer enhancement = null;
        /// <summary>
        /// Source URLs that failed with a server error or an oversize body; DownloadInBackground
        /// and CheckFailcase consult it before any new download.
        /// </summary>
        private List<FailInfo> failList = new List<FailInfo>();
        /// <summary>
        /// Byte limit used when url.maxFileSize is zero or negative.
        /// </summary>
        public int MaxFileSize {get;set;}

        /// <summary>
        /// The default limit is 8192 * 45 = 368,640 bytes.
        /// </summary>
        public FSFileDownloader(int max = 8192*45)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Max file size : %d1", max);
            MaxFileSize = max;
        }
        
        /// <summary>
        /// A call with no arguments binds to this constructor rather than to the one with the
        /// optional parameter; both set the same 368,640-byte limit.
        /// </summary>
        public FSFileDownloader()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            MaxFileSize = 8192*45;
        }

        /// <summary>
        /// Releases the enhancer under the same lock InitPictureEnhancer uses; any exception is
        /// logged and not rethrown.
        /// </summary>
        ~FSFileDownloader()
        {
            FSLogger.DebugC("Destroy");

            try
            {
                lock (autolock)
                {
                    if (enhancement != null)
                    {
                        enhancement.Deinit();
                        enhancement = null;
                    }
                }  
            }
            catch(Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Returns Equal when the local copy is judged current, Success after a download, and Fail
        /// for server errors, oversize bodies, other non-success statuses or an unrecoverable
        /// enhancement; timeouts, stream errors and invalid images are thrown instead.
        /// </summary>
        private async Task<FSDLResult> DownloadOnce(FSDownloadManager.FSUrl url, int height, int pixelPerUnit)
        {
            int idx = FSFileDownloader.nIndex++;
            FSLogger.DebugC("IDX[%d1] DownloadOnce: %s1 / %s2, %d3", idx, s1: url.srcUrl, s2: useEnhance ? "T" : "F");
            FSLogger.DebugC("IDX[%d1] DownloadOnce, height:%d2, pixelPerUnit:%d3", idx, height, pixelPerUnit);

            // A per-URL limit wins when positive: url.maxFileSize 100000 gives 100000, and 0 falls
            // back to MaxFileSize, by default 368640.
            int maxFileSize = (url.maxFileSize > 0) ? url.maxFileSize : MaxFileSize;

            FSLogger.DebugC("IDX[%d1] MaxFileSize = %d2 bytes (%d3 vs %d4))", idx, maxFileSize, url.maxFileSize, MaxFileSize);

            FileInfo finfo = new FileInfo(url.fullfilename);
            String saveFilename = url.fullfilename;

            if(updateCheck == false && url.newUrl == false)
            {
                if(finfo.Exists)
                {
                    FSLogger.DebugC("IDX[%d1] file Equal", idx);
                    return FSDLResult.Equal;
                }
            }

            if(useEnhance)
            {
                // The enhancer needs the raw bytes and the final name to be different files, so
                // the download goes to "<name>.origin.jpg".
                saveFilename = url.fullfilename + ".origin.jpg";
            }

            try
            {
                // optimize: Use HttpCompletionOption.ResponseHeadersRead to avoid internal buffering of a potentionally large response content.
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url.srcUrl))
                {
                    using (HttpResponseMessage response = await httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
                    {
                        // Stays 0 when the server sends no Content-Length, so an unknown length
                        // never counts as oversize.
                        long serverFileSize = 0;

                        if(response.Content?.Headers.ContentLength != null)
                        {
                            serverFileSize = response.Content.Headers.ContentLength.Value;
                        }

                        if (finfo.Exists) 
                        {
                            FSLogger.DebugC("IDX[%d1] ServerFileSize:%d2 LocalFileSize:%d3 url.filesize:%d4", idx, serverFileSize, finfo.Length, url.filesize);
                            // A match with either the local length or the size recorded by an
                            // earlier download skips the transfer; new URLs report Success so they
                            // are handled as fresh downloads.
                            if (finfo.Length == serverFileSize || url.filesize == serverFileSize)
                            {
                                FSLogger.DebugC("IDX[%d1] FileDownloader engine don't download this file because the size of this file is equal to the file size of server. : ", idx);

                                if(url.newUrl)
                                {
                                    return FSDLResult.Success;
                                }
                                else
                                {
                                    return FSDLResult.Equal;
                                }
                            }
                        }
                        
                        FSLogger.DebugC("IDX[%d1] FileExist : %s1 -> %s2", idx, s1: url.srcUrl, s2: finfo.Exists ? "T" : "F");

                        // Any 4xx or 5xx status is recorded as ServerError, so later
                        // DownloadInBackground calls for the same srcUrl fail at once without a
                        // request.
                        if((int)response.StatusCode >=  400 && (int)response.StatusCode < 600)
                        {
                            FSLogger.ErrorC("IDX[%d1] StatusCode : %s1 %s2", idx, s1: FSLogger.GetEnumName(response.StatusCode), s2: url.srcUrl);
                            failList.Add(new FailInfo(url.srcUrl, FailCase.ServerError, url.maxFileSize));
                            return FSDLResult.Fail;
                        }

                        // check filesize with exception 
                        // message is from server 
                        if (url.maxFileSize != FSDownloadManager.UNLIMITED)
                        {
                            if(serverFileSize > maxFileSize)
                            {
                                FSLogger.ErrorC("IDX[%d1] ServerFileSize (%d2) is larger than %d3. %s1", idx, response.Content.Headers.ContentLength ?? -1, maxFileSize, s1: url.srcUrl);
                                failList.Add(new FailInfo(url.srcUrl, FailCase.OverSize, serverFileSize > 0 ? (int)serverFileSize : url.maxFileSize));
                                return FSDLResult.Fail;
                            }
                        }

                        try
                        {
                            // Statuses left after the 4xx/5xx check, such as 3xx, return Fail here
                            // without a failList entry and without a retry.
                            response.EnsureSuccessStatusCode();
                            FSLogger.DebugC("IDX[%d1] DEBUG 2 ContentLength:%d2 -> %s1", idx, response.Content.Headers.ContentLength ?? -1, s1: url.fullfilename);
                        }
                        catch(Exception)
                        {
                            return FSDLResult.Fail;
                        }

                        // Reset so it counts only the bytes of this transfer, which the progress
                        // callback reports.
                        url.filesize = 0;

                        byte[] data = new byte[NETWORK_READ_BUFFER_SIZE];

#pragma warning disable CA1416
                        using (Stream inputStream = await response.Content.ReadAsStreamAsync())
#pragma warning restore CA1416
                        {
                            // FileMode.Create truncates any earlier file at this path.
                            using (FileStream localStream = new FileStream(saveFilename, FileMode.Create))
                            {
                                int nRecvd = 0;
                                do
                                {
                                    // Read returns 0 only at the end of the stream, so the
                                    // callback also fires once more with the final total before
                                    // the loop ends.
                                    nRecvd = inputStream.Read(data, 0, NETWORK_READ_BUFFER_SIZE);
                                    url.filesize += nRecvd;

                                    if(url.callback != null)
                                    {
                                        // The total is serverFileSize, which stays 0 when the
                                        // server sends no length.
                                        url.callback(serverFileSize, url.filesize);
                                    }

                                    if (nRecvd > 0)
                                    {
                                        localStream.Write(data, 0, nRecvd);
                                    }
                                } while (nRecvd > 0);

                                FSLogger.DebugC("IDX[%d1] Download Size : %d2 -> contents Length : %d3", idx, url.filesize, serverFileSize);
                            }
                        }

                        data = null;
                    }
                }
            }
            catch(TaskCanceledException)
            {
                // The partial file is removed so a retry or a later size check never sees a
                // truncated copy.
                File.Delete(saveFilename);
                throw new TimeoutException($"IDX[{idx}] ContentStream timeout: could not read in {REQUEST_TIMEOUT_MS} ms");
            }
            catch(Exception ex)
            {
                // Any other failure also removes the partial file and propagates to the retry loop
                // in DownloadAsync.
                File.Delete(saveFilename);
                throw ex;
            }

            FSLogger.DebugC("IDX[%d1] Download done:%s1", idx, s1: url.srcUrl);

            FSImageInfo imginfo = ImageChecker.GetImageInfo(saveFilename);

            if(checkValidation && imginfo.Validation == false)
            {
                File.Delete(saveFilename);
                throw new Exception($"IDX[{idx}] Invalid image");
            }

            // Both values must be positive; the width keeps the aspect ratio, rounded to a
            // multiple of pixelPerUnit. Example: a 1920x1080 image with height 540 and
            // pixelPerUnit 8 gives ratio 1.7778, 540 * 1.7778 / 8 = 120, width 960, and it is
            // reduced to 960x540.
            if(height > 0 && pixelPerUnit > 0)
            {
                bool isReducing = false;

                if(height < imginfo.Height) //reduce
                {
                     isReducing = true;
                }

                float ratio = (float)imginfo.Width / (float)imginfo.Height;
                int resixe = (int)Math.Round(height * ratio / pixelPerUnit, MidpointRounding.AwayFromZero) * pixelPerUnit;

                FSLogger.DebugC("IDX[%d1] original image : %d2 x %d3, ratio : %f4, required height:%d5", idx, imginfo.Width, imginfo.Height, d5: height, f4: ratio);
                FSLogger.DebugC("IDX[%d1] resize image : %d2 x %d3, pixelPerUnit:%d4", idx, resixe, height, pixelPerUnit);

                // An image that already has exactly the target size is not re-encoded.
                if(!(height == imginfo.Height && resixe == imginfo.Width))
                {
                    FSLogger.DebugC("IDX[%d1] Resize Start", idx);
                    bool res = ResizeImage(saveFilename, resixe, height, isReducing, out long resizedSize);

                    if(res)
                    {
                        imginfo.Width = resixe;
                        imginfo.Height = height;
                        // The reported size becomes the length of the re-encoded file, not the
                        // downloaded byte count.
                        url.filesize = resizedSize;
                    }
                    else
                    {
                        // On a failed save the original dimensions and size stay in url.
                        FSLogger.ErrorC("IDX[%d1] img resize fail", idx);
                    }
                }
            }

            url.width = imginfo.Width;
            url.height = imginfo.Height;

            //Enhance Logic
            if (useEnhance)
            {
                using (var cdd = new CheckDeadlock("AI"))
                {
                    try
                    {
                        // The enhancer is set up on first use; InitPictureEnhancer checks the flag
                        // again under the lock.
                        if(isAIReady == false)
                        {
                            InitPictureEnhancer();
                        }

                        FSLogger.DebugC("Call API : IDX[%d1] %s1", idx, s1: saveFilename);
                        // Reads the side file and writes the final file, after which the side file
                        // is deleted.
                        enhancement.RunFile(saveFilename, url.fullfilename);
                        FSLogger.DebugC("Call API END: IDX[%d1] %s1", idx, s1: saveFilename);
                        File.Delete(saveFilename);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception: %s1", s1: saveFilename);
                        FSLogger.Error(e);

                        // When enhancement throws, the raw download becomes the final file; with
                        // no side file to fall back on, any file at the final path is removed and
                        // Fail is returned.
                        try 
                        {
                            //copie image file from save_origin_path to url.FullPath
                            if (File.Exists(saveFilename))
                            {
                                File.Copy(saveFilename, url.fullfilename, true);
                                File.Delete(saveFilename);
                            }
                            else //save_origin_path not exsist .
                            {
                                if (File.Exists(url.fullfilename))
                                {
                                    File.Delete(url.fullfilename);
                                }
                                return FSDLResult.Fail;
                            }
                        }
                        catch(Exception ex)
                        {
                            // Failures while falling back return Fail instead of throwing, so
                            // DownloadAsync does not retry them.
                            return FSDLResult.Fail;
                        }
                    }
                }
            }

            return FSDLResult.Success;
        }

        /// <summary>
        /// Overwrites the file at path with a resized copy and reports its new length;
        /// ImreadModes.Unchanged keeps the source channels, Area is used for shrinking and Linear
        /// for enlarging. Exceptions are logged and rethrown, so DownloadAsync sees them as a
        /// failed attempt.
        /// </summary>
        private bool ResizeImage(string path, int width, int height, bool isReduce, out long resizedSize)
        {
            try
            {
                var ret = false;

                using(var imgOrg = Cv2.ImRead(path, ImreadModes.Unchanged))
                {
                    if(isReduce) 
                    {
                        // Source and destination are the same Mat, so the image is resized in
                        // place before saving.
                        Cv2.Resize(imgOrg, imgOrg, new OpenCvSharp.Size(width, height), 0, 0, InterpolationFlags.Area);
                    }
                    else //enlarge
                    {
                        Cv2.Resize(imgOrg, imgOrg, new OpenCvSharp.Size(width, height), 0, 0, InterpolationFlags.Linear);
                    }

                    ret = imgOrg.SaveImage(path);
                    FileInfo fileInfo = new FileInfo(path);
                    resizedSize = fileInfo.Length;
                }

                return ret;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                throw e;
            }
        }

        /// <summary>
        /// Creates the enhancer if needed and initialises it in RealCUHD mode under autolock; a
        /// second caller that waited on the lock returns early once isAIReady is set. On failure
        /// the flag stays false, so the next download tries again, and the exception goes to
        /// DownloadOnce, which falls back to the raw file.
        /// </summary>
        private void InitPictureEnhancer()
        {
            lock (autolock)
            {
                if (isAIReady == true)
                {
                    return;
                }

                try
                {
                    using (new CheckTime("InitPictureEnhance"))
                    {
                        if (enhancement == null)
                        {
                            enhancement = new PictureEnhancer();
                        }

                        enhancement.Init(PictureEnhancerType.RealCUHD);
                        isAIReady = true;
                    }
                }
                catch (Exception e)
                {
                    isAIReady = false;
                    throw e;
                }
            }
        }
    }
}
