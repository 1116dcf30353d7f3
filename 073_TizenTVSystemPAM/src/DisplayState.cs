/*
 * Enumerates three display states, none, video and graphics, numbered from zero by default.
 */
namespace Tizen.TV.System.PAM
{
    public enum DisplayState
    {
        DisplayNone,

        DisplayVideo,

        DisplayGraphics
    }
}
