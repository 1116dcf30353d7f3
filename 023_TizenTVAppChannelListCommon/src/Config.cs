using System.Globalization;
using Tizen.NUI;

namespace Tizen.TV.App.ChannelList
{
    /// <summary>Screen settings the channel apps ask for: the window's orientation and the text direction.</summary>
    public static class Config
    {
        public static Window.WindowOrientation GetWindowOrientation() => Window.Instance.GetCurrentOrientation();

        public static bool IsPortrait(Window.WindowOrientation orientation) =>
            orientation == Window.WindowOrientation.Portrait || orientation == Window.WindowOrientation.PortraitInverse;

        public static bool IsPortrait() => IsPortrait(GetWindowOrientation());

        /// <summary>True when the UI language is written right to left.</summary>
        public static bool IsRTL() => CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft;
    }
}
