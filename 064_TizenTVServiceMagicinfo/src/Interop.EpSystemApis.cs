/*
 * Declares P/Invoke bindings into the native system API library for power timers, sound mute,
 * picture, source, menu orientation and reset calls, all loaded from one absolute path. Every
 * binding returns an int, and values to be read come back through ref parameters or a
 * StringBuilder buffer. Many setters take trailing ints such as nBannerType, nSaveType or
 * nCallerType, which are forwarded to native code unchanged.
 */
using System.Runtime.InteropServices;
using System.Text;

internal static partial class Interop
{
    internal static partial class EPSystemApis
    {

        /// <summary>
        /// No CallingConvention is set here or on any other import in this class, so every call
        /// uses the platform default convention.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_reset_on_off_timer")]
        internal static extern int ep_power_reset_on_off_timer(int nTimerType, int nTimerId);

        /// <summary>
        /// By default the marshaler sends bool as a 4-byte integer, nonzero meaning true, and
        /// copies it in and back out for this ref parameter.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_sound_get_mute")]
        internal static extern int ep_sound_get_mute(ref bool bOnOff);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_sound_set_mute")]
        internal static extern int ep_sound_set_mute(bool bOnOff, int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_set_power_state")]
        internal static extern int ep_power_set_power_state(int nPowerState, int nPowerOffReason);

        /// <summary>
        /// ref int passes a pointer to the caller's variable. The value it holds on entry is
        /// visible to native code and is replaced by whatever native code writes.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_get_pc_module_power_sync")]
        internal static extern int ep_source_get_pc_module_power_sync(int nSyncType, ref int nOnOff);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_set_pc_module_power_sync")]
        internal static extern int ep_source_set_pc_module_power_sync(int nSyncType, int nOnOff, int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_picture_reset_picture")]
        internal static extern int ep_picture_reset_picture(int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_reset_all")]
        internal static extern int ep_system_reset_all(int nBannerType);

        /// <summary>
        /// The marshaler hands native code a buffer of the StringBuilder's capacity and copies text
        /// back up to the first null. No length is passed, so the caller must set the capacity
        /// large enough for the longest address before calling.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_systeminfo_get_mac_address")]
        internal static extern int ep_systeminfo_get_mac_address(StringBuilder strMacAddr, int nConntype);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_get_on_timer_setup")]
        internal static extern int ep_power_get_on_timer_setup(int nTimerID, ref int nTimerSetup);

        /// <summary>
        /// The time is read through an unsigned ref output, separately from the setup and manual
        /// values fetched by the neighbouring calls for the same nTimerID.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_get_on_timer_time")]
        internal static extern int ep_power_get_on_timer_time(int nTimerID, ref uint nTime);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_get_on_timer_manual")]
        internal static extern int ep_power_get_on_timer_manual(int nTimerID, ref int nNumber);

        /// <summary>
        /// Sets a whole timer in one call. All seven values are passed by value, and nTime is
        /// unsigned like the value ep_power_get_on_timer_time returns.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_set_on_off_timer")]
        internal static extern int ep_power_set_on_off_timer(int nOnOff, int nTimerID, int nSetup, uint nTime, int nManual, int nExternal, int nBannerType);

        /// <summary>
        /// isLastUsed is a by-value bool, marshaled as a 4-byte integer by default.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_power_set_on_timer_volume")]
        internal static extern int ep_power_set_on_timer_volume(int nTimerID, uint nVolume, bool isLastUsed);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_reset_onscreen_display")]
        internal static extern int ep_system_reset_onscreen_display(int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_sound_reset_sound")]
        internal static extern int ep_sound_reset_sound(int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_reset_system")]
        internal static extern int ep_system_reset_system(int nBannerType);

        /* system_menu_orientation */
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_get_menu_orientation")]
        internal static extern int ep_system_get_menu_orientation(ref int nMenuOrientation);

        /// <summary>
        /// Pairs with ep_system_get_menu_orientation. The extra nCallerType argument has no
        /// counterpart in the getter and is forwarded as given.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_set_menu_orientation")]
        internal static extern int ep_system_set_menu_orientation(int nOrientation, int nBannerType, int nCallerType);

        /* boxHD_mode */
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_systeminfo_get_boxHD_mode")]
        internal static extern int ep_systeminfo_get_boxHD_mode(ref int nMode);

        /* picSizeForLED */
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_get_led_picture_size_mode")]
        internal static extern int ep_source_get_led_picture_size_mode(ref int nPicSizeScreenFit);

        /// <summary>
        /// Width and height come back through two unsigned ref outputs in a single call, as X and Y
        /// do in ep_source_get_led_picture_position.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_get_led_picture_size_resolution")]
        internal static extern int ep_source_get_led_picture_size_resolution(ref uint nWidth, ref uint nHeight);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_get_led_picture_position")]
        internal static extern int ep_source_get_led_picture_position(ref uint posX, ref uint posY);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_get_led_picture_size_fit_to_screen")]
        internal static extern int ep_source_get_led_picture_size_fit_to_screen(ref int nOnOff);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_systeminfo_set_boxHD_mode")]
        internal static extern int ep_systeminfo_set_boxHD_mode(int nMode, int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_set_led_picture_size_mode")]
        internal static extern int ep_source_set_led_picture_size_mode(int nPicSizeScreenFit, int nSaveType, int nBannerType);

        /// <summary>
        /// Width and height are unsigned here and in the getter, so a negative size cannot be
        /// passed.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_set_led_picture_size_resolution")]
        internal static extern int ep_source_set_led_picture_size_resolution(uint nWidth, uint nHeight, int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_set_led_picture_position")]
        internal static extern int ep_source_set_led_picture_position(uint posX, uint posY, int nBannerType);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_source_set_led_picture_size_fit_to_screen")]
        internal static extern int ep_source_set_led_picture_size_fit_to_screen(int nOnOff, int nBannerType);

        /* BrightnessSensor */
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_set_brightness_sensor_mode")]
        internal static extern int ep_system_set_brightness_sensor_mode(int nBrightnessSensorMode, int nSaveType, int nBannerType);

        /// <summary>
        /// With no MarshalAs or CharSet, the default CharSet.Ansi applies, so the name is sent as a
        /// null-terminated narrow string.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_system_kill_app")]
        internal static extern int ep_system_kill_app(string pAppName);

        [DllImport("/usr/lib/libep-system-api.so", EntryPoint = "ep_picture_set_color_temperature")]
        internal static extern int ep_picture_set_color_temperature(int nColorTemp, int nSaveType, int nBannerType);

        /// <summary>
        /// Without EntryPoint, the native symbol is looked up by the method name, so renaming this
        /// method changes which symbol is bound.
        /// </summary>
        [DllImport("/usr/lib/libep-system-api.so")]
        internal static extern int ep_power_set_panel_mute(int nPanelMute, int nMuteReason);

    }
}
