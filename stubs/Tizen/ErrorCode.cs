// Stand-in for the platform's common error codes (Tizen.Internals.Errors): the values of errno-based
// platform results, as the repo's callers compare them.
namespace Tizen.Internals.Errors
{
    public enum ErrorCode
    {
        None = 0,
        NotPermitted = -1,
        NoSuchFile = -2,
        IoError = -5,
        OutOfMemory = -12,
        PermissionDenied = -13,
        ResourceBusy = -16,
        InvalidParameter = -22,
        NotSupported = -0x01000000 | 0x8000 | 0x0002,
        Unknown = -0x40000000,
    }
}
