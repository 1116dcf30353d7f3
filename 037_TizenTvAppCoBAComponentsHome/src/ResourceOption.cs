using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Texts and UI JSON of the home option row (009's option row, autoplay-sound switch and parental-lock item);
    /// unknown enum values are logged and return an empty string.
    /// </summary>
    public class ResourceOption
    {
        public enum TextType
        {
            OPTION,
            MuteAutoplaySound,
            ParentalLock,
        }

        /// <summary>The autoplay-sound setting as stored (db/home/mute_autoplay_sound): 0 plays sound, 1 mutes it.</summary>
        public enum AutoplayVieoState
        {
            SoundOn = 0,
            Muted = 1,
        }

        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.OPTION: return ResourceHelper.Text("TV_SID_HOME_OPTION");
                case TextType.MuteAutoplaySound: return ResourceHelper.Text("TV_SID_HOME_MUTE_AUTOPLAY_SOUND");
                case TextType.ParentalLock: return ResourceHelper.Text("TV_SID_HOME_PARENTAL_LOCK");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "";
            }
        }

        /// <summary>The switch item: on while autoplay sound is muted (any value other than SoundOn).</summary>
        public static string AutoPlaySoundUIJson(AutoplayVieoState state)
        {
            var ui = new Dictionary<string, object>
            {
                { "type", "OptionSwitch" },
                { "title", Text(TextType.MuteAutoplaySound) },
                { "extension", new Dictionary<string, object> { { "switch_on", state != AutoplayVieoState.SoundOn } } },
            };
            return JsonMap.Serialize(ui);
        }

        /// <summary>The item that opens the parental-lock settings.</summary>
        public static string ParentalLockUIJson()
        {
            var ui = new Dictionary<string, object>
            {
                { "type", "OptionItem" },
                { "title", Text(TextType.ParentalLock) },
            };
            return JsonMap.Serialize(ui);
        }
    }
}
