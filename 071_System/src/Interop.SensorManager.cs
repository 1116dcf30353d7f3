/*
 * Binds sensor support checks, default-sensor lookup and sensor-list retrieval, and converts a
 * native pointer array into a managed one.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.System.Sensor;

internal static partial class Interop
{
    /// <summary>
    /// Copies size pointer-sized entries; a count of 3 gives three handles, 24 bytes in a 64-bit
    /// process, and a size of 0 gives an empty array.
    /// </summary>
    internal static IntPtr[] IntPtrToIntPtrArray(IntPtr unmanagedArray, int size)
    {
        IntPtr[] result = new IntPtr[size];
        Marshal.Copy(unmanagedArray, result, 0, size);
        return result;
    }

    internal static partial class SensorManager
    {
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_is_supported")]
        internal static extern int SensorIsSupported(SensorType type, out bool supported);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_default_sensor")]
        internal static extern int GetDefaultSensor(SensorType type, out IntPtr sensor);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_sensor_list")]
        internal static extern int GetSensorList(SensorType type, out IntPtr list, out int sensor_count);
    }
}
