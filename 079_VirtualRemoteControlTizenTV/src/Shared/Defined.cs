/*
 * Holds shared constants: three timeouts and a send interval in milliseconds, size, gap and
 * padding units for the numeric pad layout, and the application IDs of other TV apps.
 */
namespace VirtualRemoteControl.TizenTV.Shared
{
    internal class Defined
    {
        /// <summary>
        /// These are static readonly, not const, so other assemblies read them at run time instead
        /// of copying them at compile time. The first three are uint while SendChannelNumTimeMs is
        /// int, so arithmetic that mixes them needs a cast.
        /// </summary>
        public static readonly uint ExitMSeconds = 10000;
        public static readonly uint DtvInputMSeconds = 3000;
        public static readonly uint ExternalInputMSeconds = 2000;
        public static readonly int SendChannelNumTimeMs = 200;
        public static readonly int PortraitNumItemGap = 0;
        public static readonly int NumPadGap = 2;
        public static readonly int NumPadBottomPadding = 6;
        public static readonly int NumButtonSize = 6;
        public static readonly int HighLightBGSize = 13;
        public static readonly int NumGroupGap = 3;
        public static readonly int NumItemGap = 1;
        // The focused number button is scaled by 1.35: (1.35 - 1) * 6 / 2 rounds up to 2 units on each side.
        public static readonly ushort NumItemExtentSize = 2;
        public static readonly int DoneButtonHeight = 7;
        public static readonly int DoneButtonDefaultWidth = 30;
        public static readonly int NumPadHeight = 13;
        public static readonly int NlistHeight = 7;
        public static readonly int DividerWidth = 1;
        public static readonly int ListPadding = 3;
        public static readonly int DoneButtonPadding = 8;
        public static readonly int DoneIconSize = 3;
        /// <summary>
        /// Static readonly initializers run in the order they appear in the source. This line must
        /// therefore stay below its four inputs, or it would read them as zero. With the current
        /// values it is 13 + 7 + 2 + 6 = 28.
        /// </summary>
        public static readonly int PadHeight = NumPadHeight + DoneButtonHeight + NumPadGap + NumPadBottomPadding;

        /// <summary>
        /// The app IDs are plain strings with no checks on them. Any code that matches them against
        /// real application IDs gets an exact, case-sensitive match.
        /// </summary>
        public static readonly string HomeAppId = "com.quavilor.tv.csfs";
        public static readonly string MenuAppId = "org.tizen.menu";
        public static readonly string ConnectionGuideAppId = "org.tizen.connection-guide-app";
        public static readonly string QsymphonyAppId = "com.quavilor.tv.qsymphony";
        public static readonly string EpgAppId = "org.tizen.epg";
        public static readonly string ChannelManagerAppId = "com.quavilor.tv.channel-manager";
        public static readonly string ChannelListAppId = "com.quavilor.tv.channel-list";
        public static readonly string PvrPlayerAppId = "org.tizen.pvrplayer";
        public static readonly string TvViewerAppId = "org.tizen.tv-viewer";
        public static readonly string TvPlusAppId = "HEPsqFNie0.tvplusstandalone";
        public static readonly string TvViewerSubAppId = "org.tizen.tv-viewer-sub";
        public static readonly string MultiScreenAppId = "com.quavilor.tv.multiscreen";
    }
}
