// comps10: members the live TV components (010) call.
namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public static class AVControlExtensions
    {
        /// <summary>The rating lock state as an out value (the same call as the ref one).</summary>
        public static int GetRatingLockState(this IAVControl control, out bool lockState)
        {
            lockState = false;
            return control.GetRatingLockState(ref lockState);
        }
    }
}

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>The TV service calls' return code: 1 is success.</summary>
    public enum ResultType
    {
        Success = 1,
    }
}
