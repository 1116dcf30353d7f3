using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.App.DemoPlayer
{
    /// <summary>
    /// Content kinds, menu slots, folder kinds, playback states, file extensions and config keys of
    /// the demo player.
    /// </summary>
    static class DemoCommon
    {
        public enum ENDEMO_CONTENT_TYPE
        {
            DEMO_CONTENT_LANDSCAPE_VIDEO,
            DEMO_CONTENT_PORTRAIT_VIDEO,
            DEMO_CONTENT_LANDSCAPE_PHOTO,
            DEMO_CONTENT_PORTRAIT_PHOTO,
        }

        public enum ENDEMO_MENU_MODE
        {
            DEMO_MENU_DEFAULT,
            DEMO_MENU_PORTRAIT,
            DEMO_MENU_LANDSCAPE,
            DEMO_MENU_ROTATION_REQUEST,
        }

        public enum ENDEMO_FOLDER_TYPE
        {
            DEMO_CONTENTS_IN_INTERNAL,
            DEMO_CONTENTS_IN_USB,
        }

        public enum ENDEMO_PLAYBACK_STATUS
        {
            DEMO_PLAYBACK_STOPPED,
            DEMO_PLAYBACK_PLAYING,
            DEMO_PLAYBACK_NO_FILES,
        }

        public static readonly string[] DEMO_VIDEO_EXTENSION = { ".mp4", ".mkv", ".avi", ".mov", ".ts", ".webm" };
        public static readonly string[] DEMO_PHOTO_EXTENSION = { ".jpg", ".jpeg", ".png", ".bmp" };
        public static readonly string[] DEMO_SUBTITLE_EXTENSION = { ".srt", ".smi", ".ass", ".vtt" };

        /// <summary>Lower-case name prefix of portrait content.</summary>
        public const string DEMO_PORTRAIT_CONTENT = "portrait_";

        /// <summary>How long a photo stays on screen, in milliseconds.</summary>
        public const uint DEMO_PHOTO_DURATION = 3000;

        // Config keys (settings store).
        public const string INTERNAL_DEMO_MENU_TYPE = "db/demo_player/internal_demo_menu_type";
        public const string DEMO_RELAUNCH_TIMER = "db/demo_player/relaunch_timer";
        public const string DEMO_MENU_INDEX_DEFAULT = "db/demo_player/menu_index";
        public const string DEMO_MENU_INDEX_PORTRAIT = "db/demo_player/menu_index_portrait";
        public const string DEMO_MENU_INDEX_LANDSCAPE = "db/demo_player/menu_index_landscape";
        public const string DEMO_MENU_ROTATION_REQUEST = "db/demo_player/rotation_request";
        public const string DEMO_MENU_ITEMS = "memory/demo_player/menu_items_set";
        public const string DEMO_PLAYBACK_STATUS = "memory/demo_player/playback_status";
        public const string DEMO_APP_CONTEXT = "memory/demo_player/app_context";
    }

    static class DemoLog
    {
        private const string Tag = "DEMO_PLAYER";

        public static void Info(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Info(Tag, message, file, func, line);

        public static void Debug(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Debug(Tag, message, file, func, line);

        public static void Error(string message, [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0)
            => Tizen.Log.Error(Tag, message, file, func, line);
    }
}
