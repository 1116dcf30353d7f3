using System;

namespace Tizen.TV.System.Avoc
{
    /// <summary>The readings of the AV output control the quick settings (007) show: the current colour tone, colour
    /// space, contrast enhancer, picture clarity and AI sound, each as the library's number.</summary>
    public static partial class Avocd
    {
        public static LibavocEnum.AvocErrore AvocGetColorToneMode(out int mode, LibavocEnum.AvocSaveTypee saveType)
        {
            LibavocEnum.AvocErrore ret = Err(Interop.Avocd.avoc_get_color_tone_mode(MainDesktop, out LibavocEnum.AvocColorToneModee value, Origin(saveType)));
            mode = (int)value;
            return ret;
        }

        public static LibavocEnum.AvocErrore AvocGetColorSpace(out int space, LibavocEnum.AvocSaveTypee saveType)
        {
            LibavocEnum.AvocErrore ret = Err(Interop.Avocd.avoc_get_color_space(MainDesktop, out LibavocEnum.AvocColorSpaceTypee value, saveType));
            space = (int)value;
            return ret;
        }

        public static LibavocEnum.AvocErrore AvocGetDynamicContrast(out int contrast, LibavocEnum.AvocSaveTypee saveType)
        {
            LibavocEnum.AvocErrore ret = Err(Interop.Avocd.avoc_get_dynamic_contrast(MainDesktop, out LibavocEnum.AvocDynamicContrastTypee value, saveType));
            contrast = (int)value;
            return ret;
        }

        public static LibavocEnum.AvocErrore AvocGetAutoMotionPlus(out int motion, LibavocEnum.AvocSaveTypee saveType)
        {
            LibavocEnum.AvocErrore ret = Err(Interop.Avocd.avoc_get_auto_motion_plus(MainDesktop, out LibavocEnum.AvocAutoMotionPluse value, Origin(saveType)));
            motion = (int)value;
            return ret;
        }

        /// <summary>1 when the AI sound (scene-based audio) is on.</summary>
        public static LibavocEnum.AvocErrore AvocGetAiAudioSceneBased(out int onOff)
        {
            return Err(Interop.Avocd.avoc_get_ai_audio_scene_based(out onOff));
        }
    }

    /// <summary>The digital audio output format of the AV output control (the caller's own enum; its number is the library's value).</summary>
    public static class LibavocAuto
    {
        public static LibavocEnum.AvocErrore AvocCheckAudioFormat(Enum format)
        {
            return (LibavocEnum.AvocErrore)Interop.Avocd.avoc_check_audio_format((LibavocEnum.AvocAudioFormate)Convert.ToInt32(format));
        }

        public static LibavocEnum.AvocErrore AvocSetAudioFormat(Enum format)
        {
            return (LibavocEnum.AvocErrore)Interop.Avocd.avoc_set_audio_format((LibavocEnum.AvocAudioFormate)Convert.ToInt32(format));
        }

        public static LibavocEnum.AvocErrore AvocGetAudioFormat(out int format)
        {
            LibavocEnum.AvocErrore ret = (LibavocEnum.AvocErrore)Interop.Avocd.avoc_get_audio_format(out LibavocEnum.AvocAudioFormate value);
            format = (int)value;
            return ret;
        }
    }
}

namespace Tizen.TV.System.Avoc
{
    public static partial class Avocd
    {
        /// <summary>The game mode in the caller's own enum; its number is the library's value.</summary>
        public static int AvocSetGameMode(LibavocEnum.AvocSaveTypee saveType, Enum mode)
        {
            return AvocSetGameMode(saveType, (LibavocEnum.AvocGameModee)Convert.ToInt32(mode));
        }
    }
}
