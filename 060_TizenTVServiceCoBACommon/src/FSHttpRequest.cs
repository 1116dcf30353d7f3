using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common.HttpRequest;



namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Provides methods related to Http Request.
    /// </summary>
    /// <since_tv_5.5>5.0</since_tv_5.5>
#pragma warning disable 0618
    [Obsolete("FSHttpRequest is deprecated, please use HttpRequest (Tizen.TV.Service.CoBA.Common.HttpRequest) instead.")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FSHttpRequest
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <since_tv_5.5>5.0</since_tv_5.5>
        public FSHttpRequest()
        {
            FSPrivilegeUtil.PrivilegeChecker();
        }

        /// <summary>
        /// Intialize FSHttpRequest
        /// </summary>
        /// <param name="dataPath">The data path to be saved</param>
        /// <since_tv_5.5>5.0</since_tv_5.5>
        public static void Initialize(string dataPath)
        {
            FSLogger.DebugC("dataPath: %s1", dataPath);
        }

        /// <summary>
        /// HTTP status code informaton
        /// </summary>
        /// <since_tv_5.5>5.0</since_tv_5.5>
        public enum CoBAHttpStatusCode
        {
            /// <summary>
            /// The request could not be understood by the server due to malformed syntax. The client SHOULD NOT repeat the request without modifications.
            /// </summary>
            /// <since_tv_5.5>5.0</since_tv_5.5>
            BadRequest = 0
        }

        /// <summary>
        /// The RequestData type
        /// </summary>
        /// <since_tv_5.5>5.0</since_tv_5.5>
        public class RequestData
        {
            /// <summary>
            /// Query string paramtere.
            /// The strings will go through the process of 'Uri Encoding' and the resource will have encoded version of the string.
            /// </summary>
            /// <since_tv_5.5>5.0</since_tv_5.5>
            public Dictionary<string, string> Parameter { get; set; } = null;

            /// <summary>
            /// Header.
            /// The strings will not go through the process of 'Uri Encoding'.
            /// </summary>
            /// <since_tv_5.5>5.0</since_tv_5.5>
            public Dictionary<string, string> Header { get; set; } = null;

            /// <summary>
            /// The body data for POST method.
            /// </summary>
            /// <since_tv_5.5>5.0</since_tv_5.5>
            public string Body { get; set; } = null;
        }

        /// <summary>
        /// Request HTTP URL with Http GET.
        /// </summary>
        /// <param name="api">Request API URI</param>
        /// <param name="data">The data for request.</param>
        /// <returns>The response string from the request.
        /// If http connection is failed, return null.
        /// If there is response error, return value is like 'BadRequest'.
        /// </returns>
        /// <since_tv_5.5>5.0</since_tv_5.5>
        [Obsolete("GetHttpWebRequestData is deprecated, please use RequestData API of HttpRequest (Tizen.TV.Service.CoBA.Common.HttpRequest) instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public async Task<string> GetHttpWebRequestData(string api, RequestData data = null)
        {
            // Stays empty unless the request returns a value or a 4xx protocol error maps to
            // "BadRequest", so most failures return an empty string, not null.
            string responseData = "";
#pragma warning disable 0168
            try
            {
                // The caller's dictionaries are copied into sorted ones, so keys reach HttpRequest
                // in ordinal key order, not in insertion order.
                RequestDataPackage inputData = new RequestDataPackage();
                inputData.API = api;
                RequestMethodType type = RequestMethodType.GET;

                if (data != null)
                {
                    // Parameter
                    if (data.Parameter != null)
                    {
                        inputData.Parameter = new SortedDictionary<string, string>();
                        foreach (KeyValuePair<string, string> param in data.Parameter)
                        {
                            // Add throws on a duplicate key; that cannot happen when copying from
                            // a Dictionary, but it would if the source type were changed.
                            inputData.Parameter.Add(param.Key, param.Value);
                        }
                    }

                    // Header
                    if (data.Header != null)
                    {
                        inputData.Header = new SortedDictionary<string, string>();
                        foreach (KeyValuePair<string, string> header in data.Header)
                        {
                            inputData.Header.Add(header.Key, header.Value);
                        }
                    }

                    // Body
                    if (string.IsNullOrEmpty(data.Body) == false)
                    {
                        inputData.Body = data.Body;
                        type = RequestMethodType.POST;
                    }
                }

                HttpRequest.HttpRequest httpRequest = new HttpRequest.HttpRequest();
                // Any exception thrown here falls into the catch chain below, and the method
                // itself never rethrows, so callers only ever see a string.
                responseData = await httpRequest.RequestData(inputData, type);
            }
            catch (WebException webException)
            {
                FSLogger.DebugC("Message: %s1", webException.Message);
                FSLogger.DebugC("Status: %s1", FSLogger.GetEnumName(webException.Status));
                if (webException.Data.Contains("uri"))
                {
                    FSLogger.ErrorC("Uri: %s1", webException.Data["uri"].ToString());
                }

                // Without a response there is no status code to inspect and nothing to close, so
                // the empty default is returned at once.
                if (webException.Response == null)
                {
                    FSLogger.DebugC("Response is null.");
                    FSLogger.Error(webException);
                    return responseData;
                }

                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpStatusCode statusCode = ((HttpWebResponse)(webException.Response)).StatusCode;
                    FSLogger.DebugC("%s1", FSLogger.GetEnumName(((HttpWebResponse)(webException.Response)).StatusCode));
                    // Only 400 to 409 are mapped to "BadRequest"; other protocol errors, such as
                    // 410 or 5xx, still return the empty string.
                    if (400 <= (int)statusCode && (int)statusCode <= 409)
                        responseData = CoBAHttpStatusCode.BadRequest.ToString();
                }

                FSLogger.DebugC("HttpWebResponse -> Close()");
                // The error response is closed here because it is not used after this point; this
                // runs for every status, mapped or not.
                webException.Response.Close();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.ErrorC("InvalidOperationException MESSAGE : %s1", e.Message);
            }
            catch (UriFormatException e)
            {
                FSLogger.ErrorC("UriFormatException MESSAGE : %s1",e.Message);
            }
            catch (TaskCanceledException e)
            {
                FSLogger.DebugC("TaskCanceledException MESSAGE : %s1",e.Message);
            }
            catch (OperationCanceledException e)
            {
                FSLogger.DebugC("OperationCanceledException MESSAGE : %s1",e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return responseData;
        }
    }
#pragma warning restore 0618
}
