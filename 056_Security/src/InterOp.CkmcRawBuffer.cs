using System;
using System.Runtime.InteropServices;

/// <summary>
/// The key manager's raw buffer (ckmc_raw_buffer_s): a data pointer and its size in bytes.
/// </summary>
internal static class InterOp
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct CkmcRawBuffer
    {
        public IntPtr data;
        public UIntPtr size;

        public CkmcRawBuffer(IntPtr data, int size)
        {
            this.data = data;
            this.size = (UIntPtr)size;
        }
    }
}
