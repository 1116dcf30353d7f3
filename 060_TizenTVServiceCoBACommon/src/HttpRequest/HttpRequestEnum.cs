/*
 * HTTP request method and outcome codes, a completion callback that receives userdata, result type
 * and result, and numeric service and error codes.
 */
namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public enum RequestMethodType
    {
        GET = 0,
        POST,
        DELETE,
        PUT,
        /// <summary>The name callers use for GET.</summary>
        RM_GET = GET
    }

    /// <summary>
    /// Error is 99, set apart from NotUpdated 0 and Updated 1.
    /// </summary>
    public enum RequestResultType
    {
        NotUpdated = 0,
        Updated = 1,
        Error = 99
    }

    public interface IHttpRequestResultListener
    {
        void OnRequestComplete(object userdata, RequestResultType resultType, HttpRequestResult result);
    }

    public enum ServiceCode
    {
        Apps = 114,
        Store = 154,
        Auth = 178,
        Health = 232
    }

    /// <summary>
    /// InvalidSAccessToken and InvalidToken share 4011, so turning 4011 back into a name can give
    /// either one.
    /// </summary>
    public enum ErrorCode
    {
        MissingRequiredHeader = 4001,
        InvalidSAccessToken = 4011,
        InvalidAToken = 4103,
        ATokenExpired = 4104,
        SAccessValidationCallFailure = 4107,
        InternalServerError = 5001,
        InvalidToken = 4011,
        InvalidClientID = 4012,
        InvalidCodeVerification = 4013,
        UnregisteredClientID = 4014,
        InvalidCode = 4015,
        InvalidURL = 4016
    }
}
