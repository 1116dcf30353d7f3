/*
 * Public entry point for HTTP requests. All instances share one static HttpRequestST and one
 * static cancellation source. The first constructor creates the HttpRequestST after a privilege
 * check, and the finalizer releases it once the reference count reaches zero; Finish cancels the
 * source for every instance. Each request copies the instance's client ID and terms flag into the
 * package, then has the shared object check status, add mandatory headers and build the URI before
 * sending. RequestData awaits the response, while RequestCacheAndData returns a cached body at
 * once and reports the fresh response to a listener.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public class HttpRequest
    {
        static private HttpRequestST singleton = null;
        static private readonly object singletonLock = new object();
        static private int referenceCount = 0;
        /// <summary>
        /// Once Finish has disposed the source, reading Token throws ObjectDisposedException, which
        /// IsHandledException passes on to the caller.
        /// </summary>
        static private CancellationTokenSource cancellation = new CancellationTokenSource();
        /// <summary>
        /// Copied into each package as tncRequired at request time, so a change applies to later
        /// requests.
        /// </summary>
        public bool TermsAgreementRequired = true;
        public string ClientIDForSAccessToken = "";

        public HttpRequest()
        {
            lock (singletonLock)
            {
                // Only the first live reference creates the shared object; later instances reuse
                // it.
                if (referenceCount == 0)
                {
                    FSPrivilegeUtil.PrivilegeChecker();
                    singleton = new HttpRequestST();
                }
                referenceCount++;
            }
        }

        ~HttpRequest()
        {
            lock (singletonLock)
            {
                referenceCount--;
                if (referenceCount == 0)
                {
                    singleton = null;
                }
            }
        }
        internal static void Finish()
        {
            FSLogger.DebugC("Finish");
            cancellation.Cancel();
            cancellation.Dispose();
        }

        public bool ClearSAccessTokenCache(string clientID)
        {
            return Singleton<SATManager>.GetInstance().ResetByClientID(clientID);
        }

        public async Task<string> RequestData(RequestDataPackage requestDataPackage, RequestMethodType method = RequestMethodType.GET, string cacheKey = null)
        {
            string responseData = "";
            UriBuilder uri = null;
            try
            {
                cancellation.Token.ThrowIfCancellationRequested();
                // The preparation and the blocking request run on the thread pool.
                // ConfigureAwait(false) resumes off the caller's context.
                responseData = await Task.Run<string>(() =>
                 {
                     requestDataPackage.clientID = ClientIDForSAccessToken;
                     requestDataPackage.tncRequired = TermsAgreementRequired;
                     singleton.CheckRequestStatus(requestDataPackage);
                     singleton.SetMandatoryHeader(requestDataPackage);
                     if (!singleton.MakeUri(requestDataPackage, out uri))
                     {
                         FSLogger.ErrorC("Failed to Make Uri");
                         // A failed URI build returns the still-empty string instead of throwing.
                         return responseData;
                     }

                     // Checked again after preparation, so a Finish during preparation stops the
                     // request before it is sent.
                     cancellation.Token.ThrowIfCancellationRequested();
                     return singleton.RequestData(uri.Uri.ToString(), requestDataPackage, method, cacheKey, cancellation.Token, null, null);
                 }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Listed exception types propagate to the caller with the URI attached; any other
                // type is logged, and the method returns an empty string.
                if (IsHandledException(ex, uri))
                {
                    throw;
                }
                FSLogger.Exception(ex);
            }
            return responseData;
        }

        public string RequestCacheAndData(RequestDataPackage requestDataPackage, IHttpRequestResultListener listener, object userData = null, string cacheKey = null)
        {
            string responseCache = "";
            UriBuilder uri = null;
            try
            {
                requestDataPackage.clientID = ClientIDForSAccessToken;
                requestDataPackage.tncRequired = TermsAgreementRequired;
                singleton.CheckRequestStatus(requestDataPackage);
                singleton.SetMandatoryHeader(requestDataPackage);
                // A cache key is required. Without one, or if the URI cannot be built, the
                // listener gets an Error result with an empty body and the method returns an empty
                // string.
                if (singleton.MakeUri(requestDataPackage, out uri) && !string.IsNullOrEmpty(cacheKey))
                {
                    // A cache miss leaves responseCache empty, but the network request below still
                    // starts.
                    Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out responseCache);
                }
                else
                {
                    FSLogger.ErrorC("Failed to make uri. Return empty string as cache data");
                    singleton.SendResponse(listener, requestDataPackage, "", RequestResultType.Error, userData);
                    return responseCache;
                }
                cancellation.Token.ThrowIfCancellationRequested();
                // Not awaited: the fresh response goes to the listener, and exceptions thrown
                // inside the task never reach the catch below.
                Task.Run<string>(() => singleton.RequestData(uri.Uri.ToString(), requestDataPackage, RequestMethodType.GET, cacheKey, cancellation.Token, listener, userData));
            }
            catch (Exception ex)
            {
                if (IsHandledException(ex, uri))
                {
                    throw;
                }
                FSLogger.Exception(ex);
            }
            return responseCache;
        }

        /// <summary>
        /// Returns true for the listed network, I/O, argument, cancellation, disposal and
        /// data-format exceptions, and for these stores the URI, or an empty string, under the
        /// "uri" key of ex.Data.
        /// </summary>
        bool IsHandledException(Exception ex, UriBuilder uri)
        {
            FSLogger.ErrorC("uri: %s1", uri?.Uri?.ToString());
            if (ex is global::System.Net.WebException ||
                ex is InvalidOperationException ||
                ex is ArgumentException ||
                ex is TaskCanceledException ||
                ex is OperationCanceledException ||
                ex is UriFormatException ||
                ex is global::System.IO.IOException ||
                ex is ObjectDisposedException ||
                ex is global::System.IO.InvalidDataException ||
                ex is global::System.Net.Http.HttpRequestException)
            {
                FSLogger.Error(ex);
                ex.Data.Add("uri", uri?.Uri?.ToString() ?? "");
                return true;
            }
            return false;
        }
    }
}
