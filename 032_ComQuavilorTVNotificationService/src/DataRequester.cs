/*
 * Downloads a file over HTTP GET into the shared resource directory and hands back its local path.
 * DownloadImage works as a cache: it returns a file that is already present without using the
 * network, and otherwise calls RequestResource. RequestResource swallows its own errors, so
 * DownloadImage judges success only by whether the file exists afterwards and returns an empty
 * string if it does not. RequestResource makes up to three attempts, retrying only after web
 * errors, and streams the body to disk in fixed-size chunks with a cap on how many chunks it
 * reads.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    internal class DataRequester
    {
        private const int BUFFER_SIZE = 4096;
        /// <summary>
        /// This caps the number of read calls, not bytes. The loop stops only once more than 16200
        /// reads have been made, so at most 16201 × 4096 = 66,359,296 bytes are written, and fewer
        /// if reads return short chunks.
        /// </summary>
        private const int MAX_SIZE = 16200;
        private const int MAX_RETRY = 3;

        public static string DownloadImage(string url, string filePath)
        {
            string output = Resource.Path.SharedRes + "/" + filePath;

            // Any file already at this path is reused as is, so a given filePath is downloaded at
            // most once while the file stays on disk.
            if (File.Exists(output) == true)
            {
                return output;
            }

            RequestResource(url, output);

            // RequestResource returns nothing and logs rather than throws on failure, so the
            // file's existence is the only success signal here.
            if (File.Exists(output))
            {
                return output;
            }
            return "";
        }

        /// <summary>
        /// Request resource via http GET method
        /// </summary>
        public static void RequestResource(string url, string filePath)
        {
            int tryCount = 0;
            // Only the WebException path increments tryCount and continues. Every other outcome,
            // success included, reaches the break at the end of the body, so at most three
            // attempts are made.
            while (tryCount < MAX_RETRY)
            {
                try
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                    webRequest.AllowReadStreamBuffering = false; // don't buffer the response in memory
                    webRequest.Timeout = 30000; // 30 second timeout

                    using (WebResponse webResponse = webRequest.GetResponse())
                    {
                        using (HttpWebResponse httpWebResponse = webResponse as HttpWebResponse)
                        {
                            if (httpWebResponse == null)
                            {
                                ComUtil.LOGE($"webResponse is null");
                                // This returns at once, skipping any remaining retries.
                                return;
                            }

                            using (Stream responseStream = httpWebResponse.GetResponseStream())
                            {
                                // FileMode.Create truncates an existing file at this path, so each
                                // retry starts writing from an empty file.
                                using (FileStream destFileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                                {
                                    byte[] buffer = new byte[BUFFER_SIZE];
                                    int readLength = 0;
                                    int responseCount = 0;
                                    do
                                    {
                                        // The cap is tested before each read, so the write for the
                                        // read that crosses it has already happened.
                                        if (responseCount > MAX_SIZE)
                                        {
                                            ComUtil.LOGE("exceed max size");
                                            // file size is more than 64MB
                                            break;
                                        }
                                        readLength = responseStream.Read(buffer, 0, buffer.Length);
                                        // At end of stream, Read returns 0 and this writes
                                        // nothing; that same 0 ends the loop.
                                        destFileStream.Write(buffer, 0, readLength);
                                        responseCount++;
                                    }
                                    while (readLength != 0);

                                    // readLength is nonzero here only when the size cap broke the
                                    // loop. In that case the flush is skipped, although the using
                                    // block still closes the file.
                                    if (readLength == 0)
                                    {
                                        ComUtil.LOGI("flush stream");
                                        destFileStream.Flush();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (WebException e)
                {
                    // The error response carried by the exception is disposed so its connection is
                    // released.
                    using (HttpWebResponse webResponse = e.Response as HttpWebResponse)
                    {
                        ComUtil.LOGE("web exception:" + e.Message + ", Source:" + e.Source.ToString());
                    }
                    ComUtil.LOGE($"retry...{tryCount}");
                    // The next attempt starts after a one-second pause.
                    Thread.Sleep(1000);
                    tryCount++;
                    continue;
                }
                catch (ArgumentException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch (IOException e)
                {
                    ComUtil.LOGE(e.Message);
                    try
                    {
                        // The partially written file is removed so that DownloadImage's existence
                        // check reports failure instead of returning it.
                        File.Delete(filePath);
                    }
                    catch (IOException ex)
                    {
                        ComUtil.LOGE(ex.Message);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        ComUtil.LOGE(ex.Message);
                    }
                }
                catch (UnauthorizedAccessException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch (NotSupportedException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch (System.Security.SecurityException e)
                {
                    ComUtil.LOGE(e.Message);
                }
                catch (ObjectDisposedException e)
                {
                    ComUtil.LOGE(e.Message);
                }

                // This is reached after a successful download and after any non-web exception,
                // neither of which is retried.
                break;
            }

            return;
        }
    }
}
