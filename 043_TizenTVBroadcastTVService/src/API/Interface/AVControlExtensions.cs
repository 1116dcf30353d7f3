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
