using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Tizen.TV.Network.Curl;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// The request engine shared by every HttpRequest. The server is the TV's info-link server
    /// (a platform setting read through CurlManager); a request that carries a client id goes to
    /// the API address of its access token instead and sends that token.
    /// A cache key makes the request conditional on the cached eTag: 304 answers the cached body
    /// (NotUpdated), 200 stores the new body and eTag (Updated).
    /// </summary>
    internal class HttpRequestST
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        private readonly string serverHost;
        private readonly string firmwareCode;

        public HttpRequestST()
        {
            CurlManager.GetInfoLinkFirmcodeout(out StringBuilder infoLink, out StringBuilder firmware);
            serverHost = infoLink?.ToString() ?? "";
            firmwareCode = firmware?.ToString() ?? "";
        }

        /// <summary>Throws when the request cannot be sent: no API, or terms not agreed when the request needs them.</summary>
        internal void CheckRequestStatus(RequestDataPackage requestDataPackage)
        {
            if (requestDataPackage == null || string.IsNullOrEmpty(requestDataPackage.API))
            {
                throw new ArgumentException("API is empty");
            }
            if (requestDataPackage.tncRequired)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, out int agreed);
                if (agreed != 1)
                {
                    throw new InvalidOperationException("Terms and conditions are not agreed");
                }
            }
        }

        /// <summary>Adds the headers every request carries (model, OS version, package, firmware) and, with a client id, the access token.</summary>
        internal void SetMandatoryHeader(RequestDataPackage requestDataPackage)
        {
            var header = requestDataPackage.Header ?? new SortedDictionary<string, string>();
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ModelId, out string modelId);
            string appId = Tizen.Applications.Application.Current?.ApplicationInfo?.ApplicationId ?? FSLogger.PackageName();
            TryAdd(header, "Client-Model", modelId);
            TryAdd(header, "Client-OS-Version", Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.TizenVersion));
            TryAdd(header, "Package-Name", appId);
            TryAdd(header, "Firmware-Code", firmwareCode);
            if (string.IsNullOrEmpty(requestDataPackage.clientID) == false)
            {
                var token = Singleton<SATManager>.GetInstance().GetSAccessToken(requestDataPackage.clientID, CancellationToken.None);
                if (token != null)
                {
                    header["Authorization"] = "Bearer " + token.SAccessToken;
                    apiUrl = token.SApiUrl;
                }
            }
            requestDataPackage.Header = header;
        }

        [ThreadStatic]
        private static string apiUrl;

        private static void TryAdd(SortedDictionary<string, string> header, string key, string value)
        {
            if (string.IsNullOrEmpty(value) == false && header.ContainsKey(key) == false)
            {
                header[key] = value;
            }
        }

        /// <summary>Server + API + query of the parameters. False when no server is set.</summary>
        internal bool MakeUri(RequestDataPackage requestDataPackage, out UriBuilder uri)
        {
            uri = null;
            string host = string.IsNullOrEmpty(apiUrl) ? serverHost : apiUrl;
            apiUrl = null;
            if (string.IsNullOrEmpty(host))
            {
                FSLogger.ErrorC("No server is set");
                return false;
            }
            if (host.Contains("://") == false)
            {
                host = "https://" + host;
            }
            try
            {
                uri = new UriBuilder(host);
                uri.Path = uri.Path.TrimEnd('/') + "/" + requestDataPackage.API.TrimStart('/');
                if (requestDataPackage.Parameter != null && requestDataPackage.Parameter.Count > 0)
                {
                    uri.Query = string.Join("&", requestDataPackage.Parameter.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
                }
                return true;
            }
            catch (UriFormatException e)
            {
                FSLogger.ErrorC("Bad server address: %s1", s1: e.Message);
                uri = null;
                return false;
            }
        }

        /// <summary>Sends the request and answers the body (the cached one on 304). An error status throws HttpRequestException.</summary>
        internal string RequestData(string uri, RequestDataPackage requestDataPackage, RequestMethodType method, string cacheKey, CancellationToken ct, IHttpRequestResultListener listener, object userData)
        {
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct))
            using (var request = new HttpRequestMessage(ToHttpMethod(method), uri))
            {
                timeout.CancelAfter(requestDataPackage.TimeOut > 0 ? requestDataPackage.TimeOut : Timeout.Infinite);
                string contentType = "application/json";
                foreach (var kv in requestDataPackage.Header ?? new SortedDictionary<string, string>())
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = kv.Value;
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    }
                }
                if (string.IsNullOrEmpty(cacheKey) == false && Singleton<ETagManager>.GetInstance().GetETag(cacheKey, out string eTag))
                {
                    request.Headers.TryAddWithoutValidation("If-None-Match", eTag);
                }
                if (requestDataPackage.Body != null && method != RequestMethodType.GET)
                {
                    request.Content = new StringContent(requestDataPackage.Body, Encoding.UTF8);
                    request.Content.Headers.Remove("Content-Type");
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }

                using (HttpResponseMessage response = client.Send(request, timeout.Token))
                {
                    string body = response.Content.ReadAsStringAsync(timeout.Token).GetAwaiter().GetResult();
                    if (response.StatusCode == HttpStatusCode.NotModified && string.IsNullOrEmpty(cacheKey) == false)
                    {
                        Singleton<ETagManager>.GetInstance().GetResponseBody(cacheKey, out string cached);
                        SendResponse(listener, requestDataPackage, cached, RequestResultType.NotUpdated, userData);
                        return cached;
                    }
                    if (response.IsSuccessStatusCode == false)
                    {
                        FSLogger.ErrorC("Request failed: %d1 %s1", d1: (int)response.StatusCode, s1: uri);
                        if ((response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.BadRequest) && string.IsNullOrEmpty(requestDataPackage.clientID) == false)
                        {
                            Singleton<SATManager>.GetInstance().ResetByClientID(requestDataPackage.clientID);
                        }
                        SendResponse(listener, requestDataPackage, body, RequestResultType.Error, userData);
                        throw new HttpRequestException("HTTP " + (int)response.StatusCode, null, response.StatusCode);
                    }
                    if (string.IsNullOrEmpty(cacheKey) == false)
                    {
                        string newTag = response.Headers.ETag?.Tag ?? "";
                        Singleton<ETagManager>.GetInstance().UpdateResponseCache(cacheKey, newTag, body);
                    }
                    SendResponse(listener, requestDataPackage, body, RequestResultType.Updated, userData);
                    return body;
                }
            }
        }

        internal void SendResponse(IHttpRequestResultListener listener, RequestDataPackage requestDataPackage, string responseData, RequestResultType resultType, object userData)
        {
            listener?.OnRequestComplete(userData, resultType, new HttpRequestResult { RequestDataPackage = requestDataPackage, ResponseData = responseData });
        }

        private static HttpMethod ToHttpMethod(RequestMethodType method)
        {
            switch (method)
            {
                case RequestMethodType.POST: return HttpMethod.Post;
                case RequestMethodType.DELETE: return HttpMethod.Delete;
                case RequestMethodType.PUT: return HttpMethod.Put;
                default: return HttpMethod.Get;
            }
        }
    }
}
