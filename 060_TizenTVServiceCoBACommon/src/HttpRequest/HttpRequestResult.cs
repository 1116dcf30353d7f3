/*
 * Pairs a request package with the response body returned for it.
 */
namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public class HttpRequestResult
    {
        public RequestDataPackage RequestDataPackage { get; set; }
        public string ResponseData { get; set; }
    }
}
