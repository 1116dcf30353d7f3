using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Ambient
{
    /// <summary>The font colour a content app draws its text in.</summary>
    internal enum EFontStyle
    {
        E_INVALID_FONT = -1,
        E_BLACK_FONT = 0,
        E_WHITE_FONT = 1,
    }

    /// <summary>How the ambient browser asked the content app to start.</summary>
    internal enum ELaunchStyle
    {
        E_LAUNCH_NORMAL = 0,
        E_LAUNCH_FIRST_RENDER_PAUSE = 1,
    }

    /// <summary>The messages a content app sends to the ambient browser.</summary>
    internal enum EMessageToAmbientApp
    {
        E_MESSAGE_PREPARED_LAUNCH,
        E_MESSAGE_MUSIC_STATUS_PLAY,
        E_MESSAGE_MUSIC_STATUS_STOP,
        E_MESSAGE_CONFIG_CHANGED,
    }

    /// <summary>Events raised to the content app.</summary>
    internal enum EContentAppEvent
    {
        E_EVENT_FONT_COLOR_CHANGED,
        E_EVENT_BG_MUSIC_START,
        E_EVENT_BG_MUSIC_END,
    }

    internal class ContentAppEventArgs : EventArgs
    {
        public EContentAppEvent eventType { get; set; }
    }

    internal static class Definitions
    {
        /// <summary>The bundle item (key, value) that names each message to the ambient browser.</summary>
        internal static readonly Dictionary<EMessageToAmbientApp, KeyValuePair<string, string>> MessageMap = new Dictionary<EMessageToAmbientApp, KeyValuePair<string, string>>
        {
            { EMessageToAmbientApp.E_MESSAGE_PREPARED_LAUNCH, new KeyValuePair<string, string>("Message", "PREPARED_LAUNCH") },
            { EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_PLAY, new KeyValuePair<string, string>("Message", "MUSIC_STATUS_PLAY") },
            { EMessageToAmbientApp.E_MESSAGE_MUSIC_STATUS_STOP, new KeyValuePair<string, string>("Message", "MUSIC_STATUS_STOP") },
            { EMessageToAmbientApp.E_MESSAGE_CONFIG_CHANGED, new KeyValuePair<string, string>("Message", "CONFIG_CHANGED") },
        };
    }
}
