/*
 * Binds the runtime-info library: typed value reads by key, per-key change callbacks, system and
 * per-process memory and CPU usage, and processor count and frequency. Every entry returns an int
 * status and delivers data through out parameters or native buffers.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Information;

internal static partial class Interop
{
    internal static partial class RuntimeInfo
    {
        /// <summary>
        /// The four typed getters differ only in their out type and share the same key enum.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_value_int", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_int_0(RuntimeInfoKeyE key, out int value);

        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_value_bool", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_bool_0(RuntimeInfoKeyE key, out bool value);

        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_value_double", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_double_0(RuntimeInfoKeyE key, out double value);

        /// <summary>
        /// The marshaller builds the managed string from the native char pointer written into the
        /// out argument.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_value_string", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_value_string_0(RuntimeInfoKeyE key, out string value);

        /// <summary>
        /// callback is a raw function pointer whose delegate must stay referenced. The unset takes
        /// only the key, so a registration is identified by key alone.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_set_changed_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_set_changed_cb_0(RuntimeInfoKeyE key, IntPtr callback, IntPtr user_data);

        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_unset_changed_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_unset_changed_cb_0(RuntimeInfoKeyE key);
		 
        /// <summary>
        /// info points to caller memory that receives the system memory figures.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_system_memory_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_system_memory_info_0(IntPtr info);

        /// <summary>
        /// pid arrives as a bare pointer, so size must equal the number of process ids in it. info
        /// returns a native pointer to the results, which the caller reads with Marshal.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_process_memory_info", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_process_memory_info_0(int[] pid, int size, out IntPtr info);

        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_cpu_usage", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_cpu_usage_0(IntPtr usage);

        /// <summary>
        /// Same array-and-count shape as the process memory call.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_process_cpu_usage", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_process_cpu_usage_0(int[] pid, int size, out IntPtr usage);

        /// <summary>
        /// The core count comes back in num_core.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_processor_count", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_processor_count_0(out int num_core);

        /// <summary>
        /// core_idx selects a core, within the count that runtime_info_get_processor_count reports.
        /// </summary>
        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_processor_current_frequency", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_processor_current_frequency_0(Int32 core_idx, out int cpu_freq);

        [DllImport(Libraries.RuntimeInfo, EntryPoint = "runtime_info_get_processor_max_frequency", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int runtime_info_get_processor_max_frequency_0(Int32 core_idx, out int cpu_freq);
    }
}
