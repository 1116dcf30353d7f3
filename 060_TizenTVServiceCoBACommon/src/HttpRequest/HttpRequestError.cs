/*
 * Sorts an HTTP error reply into a small local ErrorType from three inputs: the HTTP status, a
 * service code and an error code. Any combination not listed yields None. TargetGroupErrorType
 * only holds two negative integer constants.
 */
using System.Net;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public class TargetGroupErrorType
    {
        public const int GPM_ERROR = -3;
        public const int TARGET_GROUP_TAG_NOT_SUPPORT = -4;
    }

    static class ErrorHandler
    {
        internal enum ErrorType
        {
            None = 0,
            ATokenUnauthorized = 1,
            NeedAccessTokenReset = 2,
        }
        /// <summary>
        /// The result starts as None and is only overwritten on an exact match. For example,
        /// BadRequest with service code 178 and error 4013 gives NeedAccessTokenReset. The same
        /// 4013 under any other service code gives None, because outside 178 only 4011 counts.
        /// </summary>
        internal static ErrorType CheckErrorType(HttpStatusCode httpStatus, int serviceCode, int errorCode)
        {
            ErrorType errorType = ErrorType.None;
            switch (httpStatus)
            {
                case HttpStatusCode.BadRequest:
                    if (serviceCode == 178)
                    {
                        if (errorCode == 4011 ||
                            errorCode == 4013 ||
                            errorCode == 4014 ||
                            errorCode == 4015)
                        {
                            errorType = ErrorType.NeedAccessTokenReset;
                        }
                    }
                    else
                    {
                        if (errorCode == 4011)
                        {
                            errorType = ErrorType.NeedAccessTokenReset;
                        }
                    }

                    break;
                // Unauthorized ignores the service code: 4103 or 4104 give ATokenUnauthorized, and
                // 4107 gives NeedAccessTokenReset.
                case HttpStatusCode.Unauthorized:
                    if (errorCode == 4103 || errorCode == 4104)
                    {
                        errorType = ErrorType.ATokenUnauthorized;
                    }
                    else if (errorCode == 4107)
                    {
                        errorType = ErrorType.NeedAccessTokenReset;
                    }

                    break;
                // An internal server error maps to a reset only for the pair of service code 178
                // and error 5001; every other pair falls through to None.
                case HttpStatusCode.InternalServerError:
                    if (serviceCode == 178)
                    {
                        if (errorCode == 5001)
                        {
                            errorType = ErrorType.NeedAccessTokenReset;
                        }
                    }

                    break;
                // Every other status, success codes included, returns None whatever the two codes
                // are.
                default:
                    break;
            }

            return errorType;
        }
    }
}
