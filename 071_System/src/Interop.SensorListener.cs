/*
 * Binds the sensor listener lifecycle. A listener is created from a sensor handle, configured with
 * event and accuracy callbacks, interval, batch latency and attributes, started and stopped, and
 * finally destroyed. Callbacks are Cdecl delegates that receive the sensor handle and a data
 * pointer, and they must stay referenced for as long as they are set.
 */
using System;
using System.Runtime.InteropServices;
using Tizen;
using Tizen.TV.System.Sensor;

internal static partial class Interop
{
    internal static partial class SensorListener
    {
        /// <summary>
        /// Returns nothing, so native code gets no result back from the handler.
        /// </summary>
        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void SensorEventCallback(IntPtr sensorHandle, IntPtr eventData, IntPtr data);

        [UnmanagedFunctionPointerAttribute(CallingConvention.Cdecl)]
        internal delegate void SensorAccuracyCallback(IntPtr sensorHandle, ulong timestamp, SensorDataAccuracy accuracy, IntPtr data);

        /// <summary>
        /// On success, listenerHandle holds the handle that every other call here uses until
        /// DestroyListener.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_create_listener")]
        internal static extern int CreateListener(IntPtr sensorHandle, out IntPtr listenerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_destroy_listener")]
        internal static extern int DestroyListener(IntPtr listenerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_start")]
        internal static extern int StartListener(IntPtr listenerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_stop")]
        internal static extern int StopListener(IntPtr listenerHandle);

        /// <summary>
        /// Sets the interval together with the callback; SetInterval can change it later.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_event_cb")]
        internal static extern int SetEventCallback(IntPtr listenerHandle, uint intervalMs, SensorEventCallback callback, IntPtr data);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_unset_event_cb")]
        internal static extern int UnsetEventCallback(IntPtr listernerHandle);

        /// <summary>
        /// Uses the same delegate lifetime rule as the event callback.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_accuracy_cb")]
        internal static extern int SetAccuracyCallback(IntPtr listenerHandle, SensorAccuracyCallback callback, IntPtr data);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_unset_accuracy_cb")]
        internal static extern int UnsetAccuracyCallback(IntPtr listernerHandle);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_interval")]
        internal static extern int SetInterval(IntPtr listenerHandle, uint intervalMs);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_max_batch_latency")]
        internal static extern int SetMaxBatchLatency(IntPtr listenerHandle, uint maxBatchLatency);

        /// <summary>
        /// Attributes are int-valued; GetAttribute reads the current value back into status.
        /// </summary>
        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_set_attribute_int")]
        internal static extern int SetAttribute(IntPtr listenerHandle, SensorAttribute sensorAttribute, int option);

        [DllImport(Libraries.Sensor, EntryPoint = "sensor_listener_get_attribute_int")]
        internal static extern int GetAttribute(IntPtr listenerHandle, SensorAttribute sensorAttribute, out int status);
    }
}
