// Stands in for the TV window control of the platform (Tizen.TV.Broadcast.TVWindowControl): the control of the TV
// video window that a video canvas view shows (the channel list's portrait preview). No video here: the control only
// keeps the window it was given.
namespace Tizen.TV.Broadcast.TVWindowControl
{
    /// <summary>Controls the TV video window shown in a view.</summary>
    public class TVWindowControlAPI
    {
        /// <summary>The view showing the TV video window (null when none).</summary>
        public object Canvas { get; set; }
    }
}
