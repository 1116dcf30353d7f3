namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// MotionTypes of what motion is.
    /// </summary>
    public enum MotionTypes
    {
        /// <summary>
        /// BVH
        /// </summary>
        Bvh,
        /// <summary>
        /// JSON-based Animation Format (lottie).
        /// </summary>
        Json
    }

    /// <summary>
    /// MotionLoopModes for repetitive playback
    /// </summary>
    public enum MotionLoopModes : uint
    {
        /// <summary>
        /// Play once.
        /// </summary>
        Once = 0,
        /// <summary>
        /// Play repeatedly.
        /// </summary>
        Loop = 1
    }
}
