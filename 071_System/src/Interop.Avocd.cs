/*
 * Declares the static entry points into the native libavoc library, all using the Cdecl
 * convention, plus a helper that copies an int array into a newly allocated unmanaged block.
 * Callers invoke each binding directly. Values go in by value, by in reference or as int arrays,
 * and come back through out parameters. The return is either a raw int status or an error enum.
 * Many calls take a save type from one of two enum families. Native code keeps only a function
 * pointer to a callback delegate, so the caller must keep the delegate reachable until it is
 * unregistered.
 */
using System;
using System.Runtime.InteropServices;

using Tizen.TV.System.Avoc;

internal static partial class Interop
{
    /// <summary>
    /// Allocates sizeof(int) * Length bytes with Marshal.AllocHGlobal and copies every element into
    /// them, so {7, 8, 9} becomes a 12-byte block holding 7, 8 and 9 in order. The caller owns the
    /// block and must release it with Marshal.FreeHGlobal. An empty array requests zero bytes, and
    /// a null array throws on Length before anything is allocated.
    /// </summary>
    internal static IntPtr IntArrayToIntPtr(int[] unmanagedArray)
    {
        IntPtr buffer = Marshal.AllocHGlobal(sizeof(int) * unmanagedArray.Length);
        // Copies Length elements starting at index 0, which fills the block exactly with no spare
        // bytes.
        Marshal.Copy(unmanagedArray, 0, buffer, unmanagedArray.Length);
        return buffer;
    }

    internal static partial class Avocd
    {
        /// <summary>
        /// No save type is passed here, unlike most setters in this class. The on/off value uses
        /// the LibavocOriginEnum type, and failure comes back as avoc_error_e.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_welcome_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_welcome_mode(LibavocOriginEnum.avoc_setting_on_off_e on_off);

        /// <summary>
        /// Returns a raw int status rather than an error enum. The mode for desktop_id under the
        /// chosen save_type is written into the out parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_picture_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_picture_mode(int desktop_id, out LibavocEnum.AvocPictureModee mode, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Uses the getter's argument order with the mode passed by value, so a mode read there can
        /// be written back unchanged with the same desktop_id and save_type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_picture_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_picture_mode(int desktop_id, LibavocEnum.AvocPictureModee mode, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Here save_type comes before the out mode, the reverse of the picture-mode getter. The
        /// mode is reported as LibavocEnum.AvocGameModee.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_game_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_game_mode(int desktop_id, LibavocOriginEnum.avoc_save_type_e save_type, out LibavocEnum.AvocGameModee mode);

        /// <summary>
        /// The mode has the LibavocOriginEnum.avoc_game_mode_e type, not the LibavocEnum type the
        /// getter fills, so a value read back needs a cast before it can be passed here.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_game_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_game_mode(int desktop_id, LibavocOriginEnum.avoc_save_type_e save_type, LibavocOriginEnum.avoc_game_mode_e mode);

        /// <summary>
        /// Takes a save type, although the matching getter below takes none.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_game_boost", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_game_boost(LibavocOriginEnum.avoc_setting_on_off_e on_off, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Fills the LibavocEnum on/off type while the setter takes the LibavocOriginEnum one, so
        /// moving a value between them needs a cast. No save type is chosen on read.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_game_boost", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_game_boost(out LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Takes an origin-enum on/off value and a save type, and reports failure as avoc_error_e.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_game_surround_sound", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_game_surround_sound(LibavocOriginEnum.avoc_setting_on_off_e on_off, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Unlike the game-boost getter, this one does take a save type, placed after the out
        /// value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_game_surround_sound", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_game_surround_sound(out LibavocEnum.AvocSettingOnOffe on_off, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Returns int rather than avoc_error_e, and takes the LibavocOriginEnum sound mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_sound_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_sound_mode(LibavocOriginEnum.avoc_audio_sound_mode_e mode, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Reports the mode as LibavocEnum.AvocAudioSoundModee, a different type from the setter's
        /// argument, with save_type after the out value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_sound_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_sound_mode(out LibavocEnum.AvocAudioSoundModee mode, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// A setter without a save type; the on/off argument is the LibavocOriginEnum type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_senior_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_senior_mode(LibavocOriginEnum.avoc_setting_on_off_e on_off);

        /// <summary>
        /// Reads into the LibavocEnum on/off type, again without a save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_senior_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_senior_mode(out LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Only a getter is bound for this state; the on/off value arrives through the out
        /// parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_hdr_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_hdr_status(out LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Returns a long id, the type the long overload of avoc_unregister_callback_id accepts.
        /// signalName is marshalled as a zero-terminated string. The callback delegate must stay
        /// referenced by the caller while it is registered, because native code keeps only the
        /// function pointer built from it.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_register_callback_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long avoc_register_callback_id(string signalName, Tizen.TV.System.Avoc.Avocd.AvocCallback callback, IntPtr data);

        /// <summary>
        /// Has the same parameters and long return as the _id variant above, but is bound to a
        /// different entry point.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_register_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern long avoc_register_callback(string signalName, Tizen.TV.System.Avoc.Avocd.AvocCallback callback, IntPtr data);

        /// <summary>
        /// Returns void, so this overload gives no way to learn whether the id was removed.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unregister_callback_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void avoc_unregister_callback_id(long id);

        /// <summary>
        /// Takes no arguments; the whole answer is the returned error code.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_senior_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_senior_mode();

        /// <summary>
        /// Checks one desktop_id; the result is only the avoc_error_e value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_picture_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_picture_mode(int desktop_id);

        /// <summary>
        /// Adds a specific mode to the desktop check. avoc_check_picture_mode_by_group checks
        /// several modes in one call.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_picture_mode_by_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_picture_mode_by_mode(int desktop_id, LibavocEnum.AvocPictureModee mode);

        /// <summary>
        /// Returns int, unlike the picture-mode checks above, so callers compare the result as a
        /// number rather than an enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_game_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_game_mode(int desktop_id);

        /// <summary>
        /// No desktop id is passed, so this check is not per desktop the way the game-mode check
        /// is.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_game_boost", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_game_boost();

        /// <summary>
        /// Has the same argument-free shape as avoc_check_game_boost and also returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_game_surround_sound", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_game_surround_sound();

        /// <summary>
        /// Returns avoc_error_e, unlike the game checks just above.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_sound_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_sound_mode();

        /// <summary>
        /// Takes the LibavocOriginEnum sound mode, the same type avoc_set_sound_mode accepts.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_sound_mode_by_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_sound_mode_by_mode(LibavocOriginEnum.avoc_audio_sound_mode_e mode);

        /// <summary>
        /// Binds the same native entry point as the long overload above. C# picks this one when an
        /// IntPtr is passed, and the result is read as LibavocEnum.AvocErrore instead of being
        /// discarded.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unregister_callback_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocEnum.AvocErrore avoc_unregister_callback_id(System.IntPtr data);


        /// <summary>
        /// Native code writes the whole AvocColorSensorInfos struct into the out argument; the
        /// return is an int status.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_sensor_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_sensor_info(out LibavocEnum.AvocColorSensorInfos colorSensor);

        /// <summary>
        /// Both condition and val are plain ints with no enum typing, so callers supply the numeric
        /// codes themselves.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_art_mode_condition", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_art_mode_condition(int condition, int val);

        /// <summary>
        /// info selects which reading is wanted, and the value comes back in val.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_sensor_data", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_sensor_data(int info, out int val);

        /// <summary>
        /// A per-desktop availability check that returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_color_tone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_color_tone(int desktop_id);

        /// <summary>
        /// Narrows the check to one color tone mode for the desktop.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_color_tone_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_color_tone_mode(int desktop_id, LibavocEnum.AvocColorToneModee mode);

        /// <summary>
        /// Mixes the LibavocEnum mode type with the LibavocOriginEnum save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_color_tone_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_tone_mode(int desktop_id, LibavocEnum.AvocColorToneModee mode, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Mirrors the setter with the mode as an out parameter, so a value read here can be
        /// written back without conversion.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_tone_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_tone_mode(int desktop_id, out LibavocEnum.AvocColorToneModee mode, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// A per-desktop check for the auto motion setting that returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_auto_motion_plus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_auto_motion_plus(int desktop_id);

        /// <summary>
        /// Follows the same desktop, value, save type order as the color tone setter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_auto_motion_plus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_auto_motion_plus(int desktop_id, LibavocEnum.AvocAutoMotionPluse motion, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Reads the value for desktop_id under save_type into the out parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_auto_motion_plus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_auto_motion_plus(int desktop_id, out LibavocEnum.AvocAutoMotionPluse motion, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Checks one specific format. None of the three format calls take a desktop id or a save
        /// type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_audio_format", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_audio_format(LibavocEnum.AvocAudioFormate audio_format);

        /// <summary>
        /// Reports the current format through the out parameter, using the same enum the setter
        /// accepts.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_audio_format", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_audio_format(out LibavocEnum.AvocAudioFormate audio_format);

        /// <summary>
        /// Takes the format by value with no save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_audio_format", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_audio_format(LibavocEnum.AvocAudioFormate audio_format);

        /// <summary>
        /// status is a plain int, while save_type is the LibavocOriginEnum type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_ai_illumination", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_ai_illumination(int status, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Unlike the setter, this getter takes no save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_ai_illumination", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_ai_illumination(out int status);

        /// <summary>
        /// An argument-free check that returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_ai_illumination", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_ai_illumination();

        /// <summary>
        /// onOff is a plain int; the save type is the LibavocOriginEnum type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_ai_audio_scene_based", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_ai_audio_scene_based(int onOff, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// As with AI illumination, the getter takes no save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_ai_audio_scene_based", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_ai_audio_scene_based(out int onOff);

        /// <summary>
        /// An argument-free check for the same setting.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_ai_audio_scene_based", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_ai_audio_scene_based();

        /// <summary>
        /// Only a getter is bound; the type arrives in the out LibavocEnum.AvocHDRTypee.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_hdr_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_hdr_type(out LibavocEnum.AvocHDRTypee hdrType);

        /// <summary>
        /// A per-desktop check that returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_dynamic_contrast", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_dynamic_contrast(int desktop_id);

        /// <summary>
        /// From here on, the save type is LibavocEnum.AvocSaveTypee, the other save-type family, so
        /// origin-enum values cannot be passed without a cast.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_dynamic_contrast", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_dynamic_contrast(int desktop_id, LibavocEnum.AvocDynamicContrastTypee value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Uses the same argument order as the setter, with the value as an out parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_dynamic_contrast", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_dynamic_contrast(int desktop_id, out LibavocEnum.AvocDynamicContrastTypee value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// A per-desktop check that returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_color_space", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_color_space(int desktop_id);

        /// <summary>
        /// Uses the LibavocEnum save-type family, like dynamic contrast.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_color_space", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_space(int desktop_id, LibavocEnum.AvocColorSpaceTypee space, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Reads the color space for desktop_id under save_type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_space", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_space(int desktop_id, out LibavocEnum.AvocColorSpaceTypee space, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Takes no desktop id; the mode and the save type are both LibavocEnum types.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_auto_volume", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_auto_volume(LibavocEnum.AvocAutoVolumeTypee mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Mirrors the setter with the mode as an out parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_auto_volume", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_auto_volume(out LibavocEnum.AvocAutoVolumeTypee mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The status comes back as a plain int with no enum typing.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_fmm_signal_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_fmm_signal_status(out int status);

        /// <summary>
        /// vsinfo is passed as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_mlv_pre_focus_init", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_mlv_pre_focus_init(int vsinfo);

        /// <summary>
        /// Int32 and int are the same type, so onoff is a 32-bit value; the mix type comes first.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_audio_dedicated_mixing", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_audio_dedicated_mixing(LibavocEnum.AvocDedicatedMixTypee type,Int32 onoff);

        /// <summary>
        /// Both the mix type and its on/off value come back through out parameters in one call.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_audio_dedicated_mixing", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_audio_dedicated_mixing(out LibavocEnum.AvocDedicatedMixTypee type,out int onoff);

        /// <summary>
        /// An argument-free check that returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_eye_saver_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_check_eye_saver_mode();

        /// <summary>
        /// Takes no save type; avoc_set_eye_saver_mode_with_save_type is the variant that takes
        /// one.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eye_saver_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eye_saver_mode(LibavocEnum.AvocEyeSaverModeTypee type);

        /// <summary>
        /// Reads into the out enum without a save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eye_saver_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eye_saver_mode(out LibavocEnum.AvocEyeSaverModeTypee type);

        /// <summary>
        /// An argument-free check that returns int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_wide_gaming", CallingConvention = CallingConvention.Cdecl)]
        internal static extern  int avoc_check_wide_gaming();

        /// <summary>
        /// The setting is held per input source; onoff is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_wide_gaming", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_wide_gaming(LibavocEnum.AvocInputSourcee source, int onoff);

        /// <summary>
        /// Reads the on/off value for one input source into the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_wide_gaming", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_wide_gaming(LibavocEnum.AvocInputSourcee source, out int onoff);

        /// <summary>
        /// Same as avoc_set_eye_saver_mode, with a LibavocEnum save type added after the mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eye_saver_mode_with_save_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eye_saver_mode_with_save_type(LibavocEnum.AvocEyeSaverModeTypee type, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The save-typed counterpart of avoc_get_eye_saver_mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eye_saver_mode_with_save_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eye_saver_mode_with_save_type(out LibavocEnum.AvocEyeSaverModeTypee type, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Reads one on/off state with no mode argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_ezcal_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_ezcal_status(out LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Asks about one picture mode; the group variant below answers for several at once.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_ezcal_status_by_pmode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_ezcal_status_by_pmode(LibavocEnum.AvocPictureModee mode, out LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Unlike avoc_set_game_mode, this uses LibavocEnum types throughout, is keyed by input
        /// source instead of desktop id, and returns avoc_error_e.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_game_mode_by_source", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_game_mode_by_source(LibavocEnum.AvocInputSourcee source, LibavocEnum.AvocGameModee game_mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Uses the same argument order as avoc_get_game_mode, with save type before mode, but with
        /// LibavocEnum types and an int return.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_game_mode_without_edid", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_game_mode_without_edid(int desktop_id, LibavocEnum.AvocSaveTypee save_type, LibavocEnum.AvocGameModee mode);
	
        /// <summary>
        /// The value is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_new_home", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_new_home(int value);

        /// <summary>
        /// The on/off value is a plain int rather than an on/off enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_video_gray_onoff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_video_gray_onoff(out int on_off);

        /// <summary>
        /// The setter counterpart, also taking a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_video_gray_onoff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_video_gray_onoff(int on_off);

        /// <summary>
        /// Arrays reach native code as bare pointers, so picture_mode_number carries the count and
        /// must not exceed the Length of either array. An int[] is blittable and is pinned for the
        /// call, so values that native code writes into picture_mode_visibility show up in the
        /// caller's array.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_picture_mode_by_group", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_picture_mode_by_group(int desktop_id, int[] picture_modes, int[] picture_mode_visibility, int picture_mode_number);

        /// <summary>
        /// Follows the same array rules as the group check above: picture_mode_number is the count
        /// for both arrays, and results written into ezcal_mode_visibility appear in the managed
        /// array.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_ezcal_status_by_pmode_group", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_ezcal_status_by_pmode_group(int[] picture_modes, int[] ezcal_mode_visibility, int picture_mode_number);
        
        /// <summary>
        /// This getter and the two below share one shape: an out on/off enum followed by a
        /// LibavocEnum save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_dicom_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_dicom_mode(out LibavocEnum.AvocSettingOnOffe mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Same shape as avoc_get_dicom_mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_director_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_director_mode(out LibavocEnum.AvocSettingOnOffe mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Same shape again; only getters are bound for these three settings.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_adaptive_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_adaptive_mode(out LibavocEnum.AvocSettingOnOffe mode, LibavocEnum.AvocSaveTypee save_type);
        
        /// <summary>
        /// Takes only the picture mode, with no desktop id or save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_base_picture_mode_for_common_picture_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_base_picture_mode_for_common_picture_mode(LibavocEnum.AvocPictureModee mode);

        /// <summary>
        /// on_off is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_common_picture_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_common_picture_mode(int on_off);

        /// <summary>
        /// Reads the same plain-int on/off value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_common_picture_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_common_picture_mode(out int on_off);

        /// <summary>
        /// Takes desktop id and save type like the other per-desktop getters, with the value as a
        /// plain int and an int return.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_backlight", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_backlight(int desktop_id, out int value, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The setter counterpart, taking the value by value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_backlight", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_backlight(int desktop_id, int value, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Takes an origin-enum on/off value and no save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_panel_mute", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_panel_mute(LibavocOriginEnum.avoc_setting_on_off_e on_off);

        /// <summary>
        /// Bound to a case-status entry point rather than a plain getter for avoc_set_panel_mute;
        /// the result goes into the LibavocEnum on/off type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_panel_mute_case_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_panel_mute_case_status(out LibavocEnum.AvocSettingOnOffe on_off);

        /// <summary>
        /// Here save_type comes before the value, as in avoc_get_game_mode, rather than after it.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_energy_saving", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_energy_saving(int desktop_id, LibavocEnum.AvocSaveTypee save_type, LibavocEnum.AvocEnergySavinge value);

        /// <summary>
        /// A getter with the same order: desktop_id, save_type, then the out value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_energy_saving", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_energy_saving(int desktop_id, LibavocEnum.AvocSaveTypee save_type, out LibavocEnum.AvocEnergySavinge value);

        /// <summary>
        /// The value is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_multipbp_onoff_in_multiview", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_multipbp_onoff_in_multiview(int value);

        /// <summary>
        /// Reports one int through the out parameter and takes no selector argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_focus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_focus(out int limit);

        /// <summary>
        /// direction is a plain int code.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_focus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_focus(int direction);

        /// <summary>
        /// Mode values are plain ints on both get and set.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_focus_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_focus_mode(out int mode);

        /// <summary>
        /// The setter counterpart of avoc_get_focus_mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_focus_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_focus_mode(int mode);

        /// <summary>
        /// Takes no save type; avoc_get_projection_mode_with_save_type is the variant that takes
        /// one.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_projection_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_projection_mode(out int mode);

        /// <summary>
        /// A setter without a save type; see the _with_save_type variant further down.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_projection_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_projection_mode(int mode);

        /// <summary>
        /// Uses the LibavocEnum on/off type, with no save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_high_altitude_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_high_altitude_mode(out LibavocEnum.AvocSettingOnOffe mode);

        /// <summary>
        /// Takes the LibavocEnum on/off type, unlike the other enum-typed on/off setters in this
        /// class, which take the LibavocOriginEnum one.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_high_altitude_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_high_altitude_mode(LibavocEnum.AvocSettingOnOffe mode);

        /// <summary>
        /// Read-only; the type comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_graphic_card_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_graphic_card_type(out int getGraphicCard);

        /// <summary>
        /// type and direction are plain int codes; avoc_get_rotation_limit takes the same type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_rotation", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_rotation(int type, int direction);

        /// <summary>
        /// Pass the same type value used with avoc_set_rotation; the limit comes back in the out
        /// int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_rotation_limit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_rotation_limit(int type, out int limit);

        /// <summary>
        /// An argument-free call that returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_restart_auto_keystone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_restart_auto_keystone();

        /// <summary>
        /// Also argument-free, returning the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_reset_manual_keystone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_reset_manual_keystone();

        /// <summary>
        /// The mode is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_keystone_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_keystone_mode(int mode);

        /// <summary>
        /// The getter counterpart, writing the mode into the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_keystone_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_keystone_mode(out int mode);

        /// <summary>
        /// Its read counterpart is avoc_get_auto_keystone_mode_after_movement, further down.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_auto_keystone_after_movement", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_auto_keystone_after_movement(int mode);

        /// <summary>
        /// An argument-free call that returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_reset_focus", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_reset_focus();

        /// <summary>
        /// Its read counterpart is avoc_get_auto_focus_mode_after_movement, further down.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_auto_focus_after_movement", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_auto_focus_after_movement(int mode);

        /// <summary>
        /// size is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_scale", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_scale(int size);

        /// <summary>
        /// The getter counterpart, writing the size into the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_scale", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_scale(out int size);

        /// <summary>
        /// Fills two out values in one call, limit first and value second.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_scale_limit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_scale_limit(out int limit, out int value);

        /// <summary>
        /// direction is a plain int code.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_move", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_move(int direction);

        /// <summary>
        /// Horizontal and vertical limits come back together in two out ints.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_move_limit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_move_limit(out int hlimit, out int vlimit);

        /// <summary>
        /// onoff is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_auto_flip_screen", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_auto_flip_screen(int onoff);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_auto_flip_screen", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_auto_flip_screen(out int onoff);

        /// <summary>
        /// onoff is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eye_protection_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eye_protection_mode(int onoff);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eye_protection_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eye_protection_mode(out int onoff);

        /// <summary>
        /// status is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_keystone_control", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_keystone_control(int status);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_keystone_control", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_keystone_control(out int status);

        /// <summary>
        /// The in modifier passes the struct by reference, so native code reads the caller's copy
        /// through a pointer while the managed side cannot change it during the call.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_keystone_coord", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_keystone_coord(int mode, in LibavocEnum.AvocKeystoneCoordInfos status);

        /// <summary>
        /// mode is passed alongside, as in the setter; the struct is filled through the out
        /// argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_keystone_coord", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_keystone_coord(int mode, out LibavocEnum.AvocKeystoneCoordInfos status);

        /// <summary>
        /// Returns int, unlike most of the keystone calls here, which return the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_inteligent_custom_config_start_end", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_inteligent_custom_config_start_end(int value);

        /// <summary>
        /// The info struct for one genre is passed by in reference.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_inteligent_custom_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_inteligent_custom_info(LibavocEnum.AvocIntelligentCustomGenree genre, in LibavocEnum.AvocIntelligentCustomInfos info);

        /// <summary>
        /// Fills the struct for one genre through the out argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_inteligent_custom_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_inteligent_custom_info(LibavocEnum.AvocIntelligentCustomGenree genre, out LibavocEnum.AvocIntelligentCustomInfos info);

        /// <summary>
        /// Native code keeps only the function pointer marshalled from cb, so the caller must hold
        /// the delegate until it is unsubscribed. Pass that same instance to the unsubscribe, which
        /// then yields the same pointer.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_focus_pop_up_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_focus_pop_up_callback(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Takes only the delegate and no data, so the subscription is identified by its function
        /// pointer.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_focus_pop_up_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_focus_pop_up_callback(KeystoneCb cb);

        /// <summary>
        /// Uses Cdecl so native code can call it directly; it receives two opaque pointers and
        /// returns int. It is shared by every subscribe and unsubscribe pair in this class.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        public delegate int KeystoneCb(IntPtr arg, IntPtr data);

        /// <summary>
        /// source reaches native code as a bare pointer, so source_number gives its element count
        /// and must not exceed source.Length.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_multiview_edid_by_group_async", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_multiview_edid_by_group_async(Int32[] source, Int32 source_number, Int32 multiview_mode);

        /// <summary>
        /// Takes the same arguments as the _async variant but is bound to the other entry point.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_multiview_edid_by_group", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_multiview_edid_by_group(Int32[] source, Int32 source_number, Int32 multiview_mode);

        /// <summary>
        /// mode is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_edge_blending", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_edge_blending(int mode);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_edge_blending", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_edge_blending(out int mode);

        /// <summary>
        /// onoff is a plain int; only a setter is bound.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eb_calibration", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eb_calibration(int onoff);

        /// <summary>
        /// The points struct is passed by in reference. avoc_get_projection_points uses the same
        /// AvocKeystoneScreenDoublePtss type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_extern_warping_points", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_extern_warping_points(in LibavocEnum.AvocKeystoneScreenDoublePtss points);

        /// <summary>
        /// Fills the same points struct through the out argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_extern_warping_points", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_extern_warping_points(out LibavocEnum.AvocKeystoneScreenDoublePtss points);

        /// <summary>
        /// The gain struct is passed by in reference.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eb_gain", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eb_gain(in LibavocEnum.AvocKeystoneEBGains value);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eb_gain", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eb_gain(out LibavocEnum.AvocKeystoneEBGains value);

        /// <summary>
        /// Only a setter is bound for gamma.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eb_gamma", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eb_gamma(in LibavocEnum.AvocKeystoneEBGammas value);

        /// <summary>
        /// The done flag comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eb_warping_done", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eb_warping_done(out int value);

        /// <summary>
        /// Uses the same struct type as the warping points, filled through the out argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_projection_points", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_projection_points(out LibavocEnum.AvocKeystoneScreenDoublePtss points);

        /// <summary>
        /// onoff is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eb_bias", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eb_bias(int onoff);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eb_bias", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eb_bias(out int onoff);

        /// <summary>
        /// The bias area struct is passed by in reference.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eb_bias_area", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eb_bias_area(in LibavocEnum.AvocKeystoneEBBiass value);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eb_bias_area", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eb_bias_area(out LibavocEnum.AvocKeystoneEBBiass value);

        /// <summary>
        /// The status comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_3d_tof_malfunction_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_3d_tof_malfunction_status(out int status);

        /// <summary>
        /// Follows the same delegate rules as avoc_subscribe_focus_pop_up_callback.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_3d_tof_malfunction_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_3d_tof_malfunction_callback(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Pass the same instance that was given to the subscribe.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_3d_tof_malfunction_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_3d_tof_malfunction_callback(KeystoneCb cb);

        /// <summary>
        /// A per-desktop call that returns an int status.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_reset_picture", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_reset_picture(int desktop_id);

        /// <summary>
        /// Follows the same delegate rules as the other keystone subscriptions.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_level_adjustment_keystone_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_level_adjustment_keystone_cb(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Unsubscribe with the subscribed instance.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_level_adjustment_keystone_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_level_adjustment_keystone_cb(KeystoneCb cb);

        /// <summary>
        /// Follows the same delegate rules as the other keystone subscriptions.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_horizontal_keystone_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_horizontal_keystone_cb(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Unsubscribe with the subscribed instance.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_horizontal_keystone_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_horizontal_keystone_cb(KeystoneCb cb);

        /// <summary>
        /// Follows the same delegate rules as the other keystone subscriptions.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_vertical_keystone_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_vertical_keystone_cb(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Unsubscribe with the subscribed instance.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_vertical_keystone_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_vertical_keystone_cb(KeystoneCb cb);

        /// <summary>
        /// Although it is a setter, it reports a result through res.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_angle_for_calibration", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_angle_for_calibration(int pos_id, out int res);

        /// <summary>
        /// pos_id selects the point, and the status comes back in res.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_calibration_status_for_each_point", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_calibration_status_for_each_point(int pos_id, out int res);

        /// <summary>
        /// The overall status comes back in the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_angle_calibration_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_angle_calibration_status(out int res);

        /// <summary>
        /// data_id selects the item, and the value comes back as a float.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_angle_calibration_data", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_angle_calibration_data(int data_id, out float val);

        /// <summary>
        /// The temperature comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_calibration_temperature", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_calibration_temperature(out int val);

        /// <summary>
        /// The marshaller builds the managed string from the char pointer that native code writes
        /// into the out argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_tof_values", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_tof_values(int dist_id, out string val);

        /// <summary>
        /// data_id selects the item, and the angle comes back as a float.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_projector_angle", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_projector_angle(int data_id, out float value);

        /// <summary>
        /// The value comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_current_soc_temperature", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_current_soc_temperature(out int value);

        /// <summary>
        /// Fills two out values in one call, minutes then seconds.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_monotonic_time", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_monotonic_time(out int min, out int sec);

        /// <summary>
        /// The result comes back in the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_validation_angle_calibration", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_validation_angle_calibration(out int res);

        /// <summary>
        /// The status comes back in the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_accelerometer_monitor_save_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_accelerometer_monitor_save_status(out int status);

        /// <summary>
        /// The status comes back in the out int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_detailed_data_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_detailed_data_status(out int status);

        /// <summary>
        /// An argument-free call that returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_save_accelerometer_monitor_data", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_save_accelerometer_monitor_data();

        /// <summary>
        /// id selects the record, and the text is marshalled from a native char pointer into the
        /// out string.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_accelerometer_monitor_data", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_accelerometer_monitor_data(int id, out string res);

        /// <summary>
        /// The read counterpart of avoc_set_auto_keystone_after_movement.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_auto_keystone_mode_after_movement", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_auto_keystone_mode_after_movement(out int mode);

        /// <summary>
        /// The read counterpart of avoc_set_auto_focus_after_movement.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_auto_focus_mode_after_movement", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_auto_focus_mode_after_movement(out int mode);

        /// <summary>
        /// onoff is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_mobile_keystone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_mobile_keystone(int onoff);

        /// <summary>
        /// Takes AvocKeystoneScreenPtss by in reference, not the double points struct used for
        /// warping.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_mobile_keystone_points", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_mobile_keystone_points(in LibavocEnum.AvocKeystoneScreenPtss points);

        /// <summary>
        /// direction and step are plain ints.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_mk_scale", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_mk_scale(int direction, int step);

        /// <summary>
        /// Two int arrays with no count argument: only their start addresses reach native code, so
        /// their sizes must match what the native function reads.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_mk_move", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_mk_move(int[] dir, int[] steps);

        /// <summary>
        /// The current-points and previous-points getters use the same struct, filled through the
        /// out argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_current_screen_points", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_current_screen_points(out LibavocEnum.AvocKeystoneScreenPtss points);

        /// <summary>
        /// Uses the same struct as the current-points getter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_previous_screen_points", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_previous_screen_points(out LibavocEnum.AvocKeystoneScreenPtss points);

        /// <summary>
        /// Reports one limit for the mobile keystone scale.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_mk_scale_limit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_mk_scale_limit(out int limit);

        /// <summary>
        /// Returns horizontal and vertical limits together, as avoc_get_move_limit does.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_mk_move_limit", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_mk_move_limit(out int hlimit, out int vlimit);

        /// <summary>
        /// Follows the same delegate rules as the other subscriptions.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_screen_scale_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_screen_scale_callback(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Unsubscribe with the subscribed instance.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_screen_scale_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_screen_scale_callback(KeystoneCb cb);

        /// <summary>
        /// Follows the same delegate rules as the other subscriptions.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_subscribe_1D_ToF_Malfunction_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_subscribe_1D_ToF_Malfunction_callback(KeystoneCb cb, IntPtr data);

        /// <summary>
        /// Unsubscribe with the subscribed instance.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_unsubscribe_1D_ToF_Malfunction_callback", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_unsubscribe_1D_ToF_Malfunction_callback(KeystoneCb cb);

        /// <summary>
        /// The status comes back as a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_1D_ToF_Malfunction_status", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_1D_ToF_Malfunction_status(out int status);

        /// <summary>
        /// value is a byte, so its type alone limits it to 0 through 255. The save type comes from
        /// the LibavocEnum family, and the return is an int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_contrast", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_contrast(int desktop_id, byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Reads the byte into the out argument.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_contrast", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_contrast(int desktop_id, out byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// A byte value limited to 0 through 255, with the same argument order as contrast.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_sharpness", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_sharpness(int desktop_id, byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_sharpness", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_sharpness(int desktop_id, out byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// A byte value limited to 0 through 255.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_color_strength", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_strength(int desktop_id, byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_strength", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_strength(int desktop_id, out byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// A byte value limited to 0 through 255.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_color_tint", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_color_tint(int desktop_id, byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_tint", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_color_tint(int desktop_id, out byte value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// An argument-free call that returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_restart_mobile_keystone", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_restart_mobile_keystone();

        /// <summary>
        /// input_file is marshalled as a zero-terminated path string.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_restore_all_settings", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_restore_all_settings(string input_file);

        /// <summary>
        /// output_file is marshalled the same way.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_backup_all_settings", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_backup_all_settings(string output_file);

        /// <summary>
        /// Takes a LibavocEnum value and save type and returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_color_temperature_expert_monitor", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_color_temperature_expert_monitor(LibavocEnum.AvocColorTemperatureExpertMonitore value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The getter counterpart, with the value as an out parameter.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_color_temperature_expert_monitor", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_color_temperature_expert_monitor(out LibavocEnum.AvocColorTemperatureExpertMonitore value, LibavocEnum.AvocSaveTypee save_type);
		
        /// <summary>
        /// mode is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_throw_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_throw_mode(int mode);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_throw_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_throw_mode(out int mode);

        /// <summary>
        /// onOff is a plain int; the getter is avoc_get_led_onoff, further down.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_led_onoff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_led_onoff(int onOff);

        /// <summary>
        /// The save-typed form of avoc_get_projection_mode, with save_type after the out mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_projection_mode_with_save_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_projection_mode_with_save_type(out int mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The save-typed form of avoc_set_projection_mode.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_projection_mode_with_save_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_projection_mode_with_save_type(int mode, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Balance is an unsigned 32-bit value, so negative numbers cannot be passed.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_balance", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_balance(out UInt32 value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The setter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_balance", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_balance(UInt32 value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// band selects the equalizer band, and the value is unsigned.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_equalizer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_equalizer(LibavocEnum.AvocAudioEqualizerBande band, out UInt32 value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The setter counterpart for one band.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_equalizer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_equalizer(LibavocEnum.AvocAudioEqualizerBande band, UInt32 value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// Uses the separate 7-band enum, so a band from the other equalizer enum cannot be passed
        /// without a cast.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_7band_equalizer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_get_7band_equalizer(LibavocEnum.AvocAudioEqualizer7Bande band, out UInt32 value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The setter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_7band_equalizer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int avoc_set_7band_equalizer(LibavocEnum.AvocAudioEqualizer7Bande band, UInt32 value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// An argument-free call that returns the error enum.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_exit_osd", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_exit_osd();

        /// <summary>
        /// The read counterpart of avoc_set_led_onoff.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_led_onoff", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_led_onoff(out int onOff);

        /// <summary>
        /// The value is a plain int, with a LibavocEnum save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_blue_light_reduction", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_blue_light_reduction(out int value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// The setter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_blue_light_reduction", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_blue_light_reduction(int value, LibavocEnum.AvocSaveTypee save_type);

        /// <summary>
        /// An argument-free check.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_blue_light_reduction", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_blue_light_reduction();

        /// <summary>
        /// status is a plain int; the save type comes from the LibavocOriginEnum family.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_comfort_mode_picture_level", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_comfort_mode_picture_level(int status, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The getter counterpart, with the save type after the out value.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_comfort_mode_picture_level", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_comfort_mode_picture_level(out int status, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// status is a plain int with an origin-enum save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_comfort_mode_setting", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_comfort_mode_setting(int status, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_comfort_mode_setting", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_comfort_mode_setting(out int status, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// Takes two plain ints and no save type.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_comfort_mode_sunrise_sunset_auto", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_comfort_mode_sunrise_sunset_auto(int sunrise, int sunset);

        /// <summary>
        /// Both values come back together.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_comfort_mode_sunrise_sunset_auto", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_comfort_mode_sunrise_sunset_auto(out int sunrise, out int sunset);

        /// <summary>
        /// The custom pair takes a save type, unlike the auto pair.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_comfort_mode_sunrise_sunset_custom", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_comfort_mode_sunrise_sunset_custom(int sunrise, int sunset, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_comfort_mode_sunrise_sunset_custom", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_comfort_mode_sunrise_sunset_custom(out int sunrise, out int sunset, LibavocOriginEnum.avoc_save_type_e save_type);

        /// <summary>
        /// An argument-free check.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_check_comfort_mode_setting", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_check_comfort_mode_setting();

        /// <summary>
        /// value is a plain int.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_set_eyecomfort_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_set_eyecomfort_mode(int value);

        /// <summary>
        /// The getter counterpart.
        /// </summary>
        [DllImport(Libraries.libavoc, EntryPoint = "avoc_get_eyecomfort_mode", CallingConvention = CallingConvention.Cdecl)]
        internal static extern LibavocOriginEnum.avoc_error_e avoc_get_eyecomfort_mode(out int value);
    }
}
