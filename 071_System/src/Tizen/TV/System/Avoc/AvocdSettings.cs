using System;
using System.Collections.Generic;

namespace Tizen.TV.System.Avoc
{
    /// <summary>
    /// The rest of the picture and sound settings of the AV output control, and the library's
    /// signals as .NET events: the first handler of an event registers for the signal, the last one
    /// removed unregisters it.
    /// </summary>
    public static partial class Avocd
    {
        private static LibavocEnum.AvocErrore Err(LibavocOriginEnum.avoc_error_e e) => (LibavocEnum.AvocErrore)(int)e;
        private static LibavocEnum.AvocErrore Err(int e) => (LibavocEnum.AvocErrore)e;
        private static LibavocOriginEnum.avoc_save_type_e Origin(LibavocEnum.AvocSaveTypee s) => (LibavocOriginEnum.avoc_save_type_e)(int)s;

        public static int AvocGetGameMode(LibavocEnum.AvocSaveTypee saveType, out LibavocEnum.AvocGameModee mode)
        {
            return Interop.Avocd.avoc_get_game_mode(MainDesktop, Origin(saveType), out mode);
        }

        public static int AvocSetGameMode(LibavocEnum.AvocSaveTypee saveType, LibavocEnum.AvocGameModee mode)
        {
            return Interop.Avocd.avoc_set_game_mode(MainDesktop, Origin(saveType), (LibavocOriginEnum.avoc_game_mode_e)(int)mode);
        }

        /// <summary>The game mode in the caller's own enum; its number is the library's value.</summary>
        public static int AvocSetGameMode(LibavocEnum.AvocSaveTypee saveType, Enum mode)
        {
            return AvocSetGameMode(saveType, (LibavocEnum.AvocGameModee)Convert.ToInt32(mode));
        }

        public static LibavocEnum.AvocErrore AvocGetGameBoost(out LibavocEnum.AvocSettingOnOffe onOff)
        {
            return Err(Interop.Avocd.avoc_get_game_boost(out onOff));
        }

        public static LibavocEnum.AvocErrore AvocGetSoundMode(out LibavocEnum.AvocAudioSoundModee mode, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_get_sound_mode(out mode, Origin(saveType)));
        }

        public static LibavocEnum.AvocErrore AvocSetSoundMode(LibavocEnum.AvocAudioSoundModee mode, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_set_sound_mode((LibavocOriginEnum.avoc_audio_sound_mode_e)(int)mode, Origin(saveType)));
        }

        public static LibavocEnum.AvocErrore AvocCheckSoundModeByMode(LibavocEnum.AvocAudioSoundModee mode)
        {
            return Err(Interop.Avocd.avoc_check_sound_mode_by_mode((LibavocOriginEnum.avoc_audio_sound_mode_e)(int)mode));
        }

        public static LibavocEnum.AvocErrore AvocCheckPictureModeByMode(LibavocEnum.AvocPictureModee mode)
        {
            return Err(Interop.Avocd.avoc_check_picture_mode_by_mode(MainDesktop, mode));
        }

        /// <summary>The keys are picture modes; each value is set to that mode's visibility (1 shown, 0 hidden).</summary>
        public static LibavocEnum.AvocErrore AvocCheckPictureModeByGroup(ref Dictionary<int, int> pictureModes)
        {
            return ByGroup(pictureModes, (modes, result) => Interop.Avocd.avoc_check_picture_mode_by_group(MainDesktop, modes, result, modes.Length));
        }

        /// <summary>The keys are picture modes; each value is set to that mode's calibration state (1 on, 0 off).</summary>
        public static LibavocEnum.AvocErrore AvocGetEzcalStatusByPmodeGroup(ref Dictionary<int, int> pictureModes)
        {
            return ByGroup(pictureModes, (modes, result) => Interop.Avocd.avoc_get_ezcal_status_by_pmode_group(modes, result, modes.Length));
        }

        private static LibavocEnum.AvocErrore ByGroup(Dictionary<int, int> pictureModes, Func<int[], int[], LibavocOriginEnum.avoc_error_e> call)
        {
            int[] modes = new int[pictureModes.Count];
            pictureModes.Keys.CopyTo(modes, 0);
            int[] result = new int[modes.Length];
            LibavocEnum.AvocErrore ret = Err(call(modes, result));
            if (ret == LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
            {
                for (int i = 0; i < modes.Length; i++)
                {
                    pictureModes[modes[i]] = result[i];
                }
            }
            return ret;
        }

        public static LibavocEnum.AvocErrore AvocCheckColorToneMode(Enum mode)
        {
            return Err(Interop.Avocd.avoc_check_color_tone_mode(MainDesktop, (LibavocEnum.AvocColorToneModee)Convert.ToInt32(mode)));
        }

        /// <summary>The setting's value in the caller's own enum; its number is the library's value.</summary>
        public static LibavocEnum.AvocErrore AvocSetColorToneMode(Enum mode, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_set_color_tone_mode(MainDesktop, (LibavocEnum.AvocColorToneModee)Convert.ToInt32(mode), Origin(saveType)));
        }

        public static LibavocEnum.AvocErrore AvocSetColorSpace(Enum space, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_set_color_space(MainDesktop, (LibavocEnum.AvocColorSpaceTypee)Convert.ToInt32(space), saveType));
        }

        public static LibavocEnum.AvocErrore AvocSetDynamicContrast(Enum value, AvocSaveType saveType)
        {
            return Err(Interop.Avocd.avoc_set_dynamic_contrast(MainDesktop, (LibavocEnum.AvocDynamicContrastTypee)Convert.ToInt32(value), (LibavocEnum.AvocSaveTypee)(int)saveType));
        }

        public static SCC_ERR_T AvocSetAutoMotionPlus(Enum motion, AvocSaveType saveType)
        {
            return (SCC_ERR_T)Interop.Avocd.avoc_set_auto_motion_plus(MainDesktop, (LibavocEnum.AvocAutoMotionPluse)Convert.ToInt32(motion), (LibavocOriginEnum.avoc_save_type_e)(int)saveType);
        }

        // The readings of the current colour tone, colour space, contrast enhancer, picture clarity and AI sound, each
        // as the library's number.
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

        public static LibavocEnum.AvocErrore AvocSetEnergySaving(Enum value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_set_energy_saving(MainDesktop, saveType, (LibavocEnum.AvocEnergySavinge)Convert.ToInt32(value)));
        }

        public static LibavocEnum.AvocErrore AvocGetEnergySaving(out LibavocEnum.AvocEnergySavinge value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_get_energy_saving(MainDesktop, saveType, out value));
        }

        public static int AvocGetSharpness(out byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_sharpness(MainDesktop, out value, saveType);
        }

        public static int AvocSetSharpness(byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_sharpness(MainDesktop, value, saveType);
        }

        public static int AvocGetColorStrength(out byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_color_strength(MainDesktop, out value, saveType);
        }

        public static int AvocSetColorStrength(byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_color_strength(MainDesktop, value, saveType);
        }

        public static int AvocGetColorTint(out byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_color_tint(MainDesktop, out value, saveType);
        }

        public static int AvocSetColorTint(byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_color_tint(MainDesktop, value, saveType);
        }

        public static int AvocGetBalance(out uint value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_balance(out value, saveType);
        }

        public static int AvocSetBalance(uint value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_balance(value, saveType);
        }

        public static int AvocGet7BandEqualizer(LibavocEnum.AvocAudioEqualizer7Bande band, out uint value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_7band_equalizer(band, out value, saveType);
        }

        public static int AvocSet7BandEqualizer(LibavocEnum.AvocAudioEqualizer7Bande band, uint value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_7band_equalizer(band, value, saveType);
        }

        public static LibavocEnum.AvocErrore AvocSetAiIllumination(int status, LibavocEnum.AvocSaveTypee saveType)
        {
            return Err(Interop.Avocd.avoc_set_ai_illumination(status, Origin(saveType)));
        }

        public static LibavocEnum.AvocErrore AvocGetHdrStatus(out LibavocEnum.AvocSettingOnOffe onOff)
        {
            return Err(Interop.Avocd.avoc_get_hdr_status(out onOff));
        }

        public static LibavocEnum.AvocErrore AvocGetHdrType(out LibavocEnum.AvocHDRTypee hdrType)
        {
            return Err(Interop.Avocd.avoc_get_hdr_type(out hdrType));
        }

        public static LibavocEnum.AvocErrore AvocGetGraphicCardType(out int type)
        {
            return Err(Interop.Avocd.avoc_get_graphic_card_type(out type));
        }

        public static LibavocEnum.AvocErrore AvocSetPanelMute(LibavocEnum.AvocSettingOnOffe onOff)
        {
            return Err(Interop.Avocd.avoc_set_panel_mute((LibavocOriginEnum.avoc_setting_on_off_e)(int)onOff));
        }

        public static LibavocEnum.AvocErrore AvocGetPanelMuteCaseStatus(out LibavocEnum.AvocSettingOnOffe onOff)
        {
            return Err(Interop.Avocd.avoc_get_panel_mute_case_status(out onOff));
        }

        public static LibavocEnum.AvocErrore AvocSetNewHome(int value)
        {
            return Err(Interop.Avocd.avoc_set_new_home(value));
        }

        public static LibavocEnum.AvocErrore AvocSetFocusMode(int mode)
        {
            return Err(Interop.Avocd.avoc_set_focus_mode(mode));
        }

        public static LibavocEnum.AvocErrore AvocGetScale(out int size)
        {
            return Err(Interop.Avocd.avoc_get_scale(out size));
        }

        public static LibavocEnum.AvocErrore AvocExitOsd()
        {
            return Err(Interop.Avocd.avoc_exit_osd());
        }

        public static event EventHandler<AvocPictureModeChangedEventArgs> PictureModeChanged
        {
            add { Signal<AvocPictureModeChangedEventArgs>.Add("picture-mode-changed", value); }
            remove { Signal<AvocPictureModeChangedEventArgs>.Remove("picture-mode-changed", value); }
        }

        public static event EventHandler<AvocSoundModeChangedEventArgs> SoundModeChanged
        {
            add { Signal<AvocSoundModeChangedEventArgs>.Add("sound-mode-changed", value); }
            remove { Signal<AvocSoundModeChangedEventArgs>.Remove("sound-mode-changed", value); }
        }

        public static event EventHandler<AvocHdrModeChangedEventArgs> HdrModeChanged
        {
            add { Signal<AvocHdrModeChangedEventArgs>.Add("hdr-mode-changed", value); }
            remove { Signal<AvocHdrModeChangedEventArgs>.Remove("hdr-mode-changed", value); }
        }

        public static event EventHandler<AvocGameItemChangedEventArgs> GameItemChanged
        {
            add { Signal<AvocGameItemChangedEventArgs>.Add("game-item-changed", value); }
            remove { Signal<AvocGameItemChangedEventArgs>.Remove("game-item-changed", value); }
        }

        public static event EventHandler<AvocPictureSettingPeriodEventArgs> PictureSettingPeriod
        {
            add { Signal<AvocPictureSettingPeriodEventArgs>.Add("picture-setting-period", value); }
            remove { Signal<AvocPictureSettingPeriodEventArgs>.Remove("picture-setting-period", value); }
        }

        public static event EventHandler<AvocAiTechIlluminationStatusEventArgs> AiTechIlluminationStatus
        {
            add { Signal<AvocAiTechIlluminationStatusEventArgs>.Add("ai-illumination-changed", value); }
            remove { Signal<AvocAiTechIlluminationStatusEventArgs>.Remove("ai-illumination-changed", value); }
        }

        public static event EventHandler<AvocFmmSignalStatusEventArgs> FmmSignalStatus
        {
            add { Signal<AvocFmmSignalStatusEventArgs>.Add("fmm-signal-status", value); }
            remove { Signal<AvocFmmSignalStatusEventArgs>.Remove("fmm-signal-status", value); }
        }

        public static event EventHandler<AvocAiAudioSceneBasedEventArgs> AiAudioSceneBased
        {
            add { Signal<AvocAiAudioSceneBasedEventArgs>.Add("ai-audio-scene-based-changed", value); }
            remove { Signal<AvocAiAudioSceneBasedEventArgs>.Remove("ai-audio-scene-based-changed", value); }
        }

        public static event EventHandler<AvocScreenScaleChangedEventArgs> screenScaleChanged
        {
            add { Signal<AvocScreenScaleChangedEventArgs>.Add("screen-scale-changed", value); }
            remove { Signal<AvocScreenScaleChangedEventArgs>.Remove("screen-scale-changed", value); }
        }

        /// <summary>
        /// The handlers of one signal, registered with the library while there is one. The library's signals come
        /// through the main loop, after the call that raised them has returned: a signal is posted to the
        /// synchronization context of the thread that registered the first handler (handled at once without one).
        /// </summary>
        private static class Signal<T> where T : AvocOptionEventArgs, new()
        {
            private static EventHandler<T> handlers;
            private static long id;
            private static global::System.Threading.SynchronizationContext loop;
            private static readonly AvocCallback callback = (element, value, data) =>
            {
                global::System.Threading.SendOrPostCallback raise = _ => handlers?.Invoke(null, new T { Option = value });
                if (loop != null)
                {
                    loop.Post(raise, null);
                }
                else
                {
                    raise(null);
                }
            };

            internal static void Add(string signal, EventHandler<T> handler)
            {
                lock (callback)
                {
                    if (handlers == null)
                    {
                        loop = global::System.Threading.SynchronizationContext.Current;
                        id = AvocRegisterCallbackId(signal, callback, IntPtr.Zero);
                    }
                    handlers += handler;
                }
            }

            internal static void Remove(string signal, EventHandler<T> handler)
            {
                lock (callback)
                {
                    handlers -= handler;
                    if (handlers == null && id > 0)
                    {
                        AvocUnregisterCallbackId(id);
                        id = 0;
                    }
                }
            }
        }
    }

    /// <summary>A signal of the library with its value.</summary>
    public class AvocOptionEventArgs : EventArgs
    {
        public int Option { get; internal set; }
    }

    public class AvocPictureModeChangedEventArgs : AvocOptionEventArgs { }
    public class AvocSoundModeChangedEventArgs : AvocOptionEventArgs { }
    public class AvocHdrModeChangedEventArgs : AvocOptionEventArgs { }
    public class AvocGameItemChangedEventArgs : AvocOptionEventArgs { }
    public class AvocAiTechIlluminationStatusEventArgs : AvocOptionEventArgs { }
    public class AvocFmmSignalStatusEventArgs : AvocOptionEventArgs { }
    public class AvocAiAudioSceneBasedEventArgs : AvocOptionEventArgs { }
    public class AvocScreenScaleChangedEventArgs : AvocOptionEventArgs { }

    /// <summary>The picture-setting period signal: its value is the period (0 when it ended).</summary>
    public class AvocPictureSettingPeriodEventArgs : AvocOptionEventArgs
    {
        public int period => Option;
    }

    /// <summary>The save type under the names the contrast and motion settings use.</summary>
    public enum AvocSaveType
    {
        Normal = 0,
        AVOC_SAVE_TYPE_ALL = 0,
    }

    /// <summary>Result of the motion setting.</summary>
    public enum SCC_ERR_T
    {
        SCC_ERR_OK = 0,
        SCC_ERR_FAIL = -1,
    }
}
