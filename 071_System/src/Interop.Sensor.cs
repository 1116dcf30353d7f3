/*
 * Binds read-only queries on a native sensor handle: name, vendor, type, ranges, resolution,
 * minimum interval, FIFO count and maximum batch count.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.System.Sensor;

internal static partial class Interop
{
    internal static partial class Sensor
    {
        /// <summary>
        /// The strings are built by the marshaller from the native char pointer written into the
        /// out argument.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_name")]
        internal static extern int GetName(IntPtr sensorhandle, out string name);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_vendor")]
        internal static extern int GetVendor(IntPtr sensorHandle, out string vendor);

        /// <summary>
        /// This GetType takes a handle and an out type, so it does not clash with the parameterless
        /// object.GetType.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_type")]
        internal static extern int GetType(IntPtr sensorHandle, out SensorType type);

        /// <summary>
        /// Range and resolution come back as floats; the interval and the counts come back as ints.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_min_range")]
        internal static extern int GetMinRange(IntPtr sensorHandle, out float minRange);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_max_range")]
        internal static extern int GetMaxRange(IntPtr sensorHandle, out float maxRange);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_resolution")]
        internal static extern int GetResolution(IntPtr sensorHandle, out float resolution);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_min_interval")]
        internal static extern int GetMinInterval(IntPtr sensorHandle, out int minInterval);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_fifo_count")]
        internal static extern int GetFifoCount(IntPtr sensorHandle, out int fifoCount);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_get_max_batch_count")]
        internal static extern int GetMaxBatchCount(IntPtr sensorHandle, out int maxBatchCount);
    }
}
