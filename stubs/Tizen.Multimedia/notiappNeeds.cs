// Stand-in for the TV player's video-window control: the player's display settings hand out the control of the
// window the video is shown in (Tizen.TV.NUI.VideoWindowControl.IVideoWindowControl, part 055). Nothing is drawn.
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.Multimedia
{
    public partial class PlayerDisplaySettings
    {
        private IVideoWindowControl videoWindowControl;

        /// <summary>The control of this player's video window (one per player).</summary>
        public IVideoWindowControl GetVideoWindowControl() => videoWindowControl ??= new VideoWindow();

        private sealed class VideoWindow : IVideoWindowControl
        {
        }
    }
}
