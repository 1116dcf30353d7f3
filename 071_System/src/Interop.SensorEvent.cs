/*
 * Maps a native sensor event record onto a managed struct and copies one in from a pointer.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Sensor;

internal static partial class Interop
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct SensorEventStruct
    {
        internal SensorDataAccuracy accuracy;
        internal ulong timestamp;
        internal int value_count;

        /// <summary>
        /// Always copies 16 floats, whatever value_count says.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        internal float[] values;
    }

    internal static SensorEventStruct IntPtrToSensorEventStruct(IntPtr unmanagedVariable)
    {
        return Marshal.PtrToStructure<SensorEventStruct>(unmanagedVariable);
    }
}
