/*
 * Describes the native data node that change callbacks receive, along with helpers that read it.
 * Each value getter checks the node's type tag and throws on a mismatch, so only the union member
 * that matches the tag is read.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Connectivity.Datamgr
{
    /// <summary>
    /// These numeric values must match the native type codes, because the type field is read
    /// directly from native memory.
    /// </summary>
    internal enum DataType
    {
        None = 0,
        String = 40,
        Int = 41,
        Double = 42,
        Bool = 43,
        Dir = 44
    }

    /// <summary>
    /// Explicit offsets of the native node on a 64-bit build: an 8-byte keyname at 0 and type at 8.
    /// The value union starts at 16, and the 8-byte double or pointer makes the size 24.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    struct DataNode
    {
        [FieldOffset(0)] public IntPtr keyname;
        [FieldOffset(8)] public DataType type;
        /// <summary>
        /// All four value fields overlay the same bytes at offset 16. Only the field that matches
        /// the type tag holds a meaningful value.
        /// </summary>
        [FieldOffset(16)] public int intValue;
        [FieldOffset(16)] public int boolValue;
        [FieldOffset(16)] public double dblValue;
        [FieldOffset(16)] public IntPtr strValue;
    }

    static class DataNodeHelper
    {
        /// <summary>
        /// Copies the key name out of native memory as an ANSI string on every call.
        /// </summary>
        internal static string KeynodeGetName(DataNode keynode)
        {
            return Marshal.PtrToStringAnsi(keynode.keyname);
        }

        internal static DataType KeynodeGetType(DataNode keynode)
        {
            return keynode.type;
        }


        internal static int KeynodeGetInt(DataNode keynode)
        {
            if (keynode.type != DataType.Int)
            {
                throw new Exception("Data type is not Int");
            }

            return keynode.intValue;
        }

        internal static string KeynodeGetStr(DataNode keynode)
        {
            if (keynode.type != DataType.String)
            {
                throw new Exception("Data type is not String");
            }
            return Marshal.PtrToStringAnsi(keynode.strValue);
        }


        internal static double KeynodeGetDbl(DataNode keynode)
        {
            if (keynode.type != DataType.Double)
            {
                throw new Exception("Data type is not Double");
            }

            return keynode.dblValue;
        }

        internal static int KeynodeGetBool(DataNode keynode)
        {
            if (keynode.type != DataType.Bool)
            {
                throw new Exception("Data type is not Bool");
            }

            return keynode.boolValue;
        }
    }
}
