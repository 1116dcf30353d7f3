using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.CA.Interop
{
    /// <summary>
    /// Operator application info as the CA library returns it; released with
    /// ca_op_app_release_info_mem.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct OperatorApplicationsInfo
    {
        internal byte* applicationURL;
        [MarshalAs(UnmanagedType.U1)]
        internal bool mustBeConnected;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct operator_tv_mode
    {
        internal int antennaMode;
        internal int serviceMode;
    }

    /// <summary>
    /// One installed operator profile, as laid out in the array of
    /// ca_op_profile_get_installed_operator_profiles_v2. The name is UTF-16BE, name_length code units.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct operator_profile_data
    {
        internal byte profileId;
        internal int profileType;
        internal byte* name;
        internal int name_length;
        internal fixed int supportedAntennaModes[8];
        internal int numberOfSupportedAntennaModes;
        internal int antennaMode;
        internal int serviceMode;
        internal byte slotId;
        internal operator_tv_mode tvMode;
        internal int launcher_position;
        internal byte* launcher_logo_path;
        internal byte* guide_logo_path;
        internal byte* source_logo_path;
        internal int active;
        internal byte* UUID;
    }

    /// <summary>
    /// The conditional-access (operator) library. Functions returning bool return a C int (nonzero
    /// for success).
    /// </summary>
    internal static unsafe class Internal
    {
        private const string Library = "libsecurity-ca.so";

        [DllImport(Library)]
        internal static extern bool ca_general_send_ask_release();

        [DllImport(Library)]
        internal static extern void ca_op_app_try_launch(int type);

        [DllImport(Library)]
        internal static extern bool ca_op_app_get_info(int type, out OperatorApplicationsInfo info);

        [DllImport(Library)]
        internal static extern void ca_op_app_release_info_mem(OperatorApplicationsInfo info);

        [DllImport(Library)]
        internal static extern bool ca_op_profile_get_logo(int type, out char* path, out char* name);

        [DllImport(Library)]
        internal static extern void ca_op_profile_release_logo_mem(char* path, char* name);

        [DllImport(Library)]
        internal static extern bool ca_op_profile_select_next_source(out char* path, out char* name);

        [DllImport(Library)]
        internal static extern void ca_op_profile_release_next_source_mem(char* path, char* name);

        [DllImport(Library)]
        internal static extern bool ca_op_profile_remove_profile(int antennaMode, int serviceMode);

        [DllImport(Library)]
        internal static extern bool ca_op_profile_get_installed_operator_profiles_v2(out operator_profile_data* profiles, out int count);

        [DllImport(Library)]
        internal static extern void ca_op_profile_release_installed_operator_profiles_mem_v2(operator_profile_data* profiles, int count);

        /// <summary>Native signal callback: signal type, profile, screen, value, user data.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int ca_signal_cb(int type, int profile, ushort screen, long value, IntPtr userData);

        [DllImport(Library)]
        internal static extern bool ca_signal_subscribe(int type, int profile, ushort screen, ca_signal_cb callback, IntPtr userData);

        [DllImport(Library)]
        internal static extern void ca_signal_unsubscribe_all(ca_signal_cb callback);
    }
}
