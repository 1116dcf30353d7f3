namespace Tizen.TV.NUI.VideoWindowControl
{
    /// <summary>
    /// The control of a player's video window, as the player's display settings hand it out
    /// (031 MMVideoPlayer.GetVideoWindowControl). Its callers use no member yet.
    /// </summary>
    public interface IVideoWindowControl
    {
        /// <summary>The colour scheme of the video window (imported by 031 under the alias EColorScheme).</summary>
        public enum EColorScheme
        {
        }
    }
}
