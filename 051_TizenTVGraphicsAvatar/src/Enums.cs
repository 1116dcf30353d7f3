namespace Tizen.TV.Graphics.Avatar
{
    /// <summary>
    /// For zoom in / out avatar
    /// </summary>
    public enum ZoomModes : uint
    {
        /// <summary>
        /// fit to scene's bigger size
        /// </summary>
        FitToParent,
        /// <summary>
        /// fit to scene's width
        /// </summary>
        FitToParentWidth,
        /// <summary>
        /// fit to scene's height
        /// </summary>
        FitToParentHeight
    }

    /// <summary>
    /// To differentiate models by resource
    /// </summary>
    public enum ModelTypes : uint
    {
        /// <summary>
        /// AREmoji
        /// </summary>
        AREmoji,
        /// <summary>
        /// Other characters
        /// </summary>
        Others = 10,
    }

    /// <summary>
    /// For differentiate body's area that the camera will be focused.
    /// </summary>
    /// <since_tizen> 9 </since_tizen>
    public enum FocusAreas : uint
    {
        /// <summary>
        /// camera will focus the face.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        Face,
        /// <summary>
        /// camera will focus upper body.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        UpperBody,
        /// <summary>
        /// camera will focus whole body.
        /// </summary>
        /// <since_tizen> 9 </since_tizen>
        FullBody,
    }
}
