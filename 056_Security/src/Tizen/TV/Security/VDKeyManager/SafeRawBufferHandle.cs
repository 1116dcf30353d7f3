using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.VDKeyManager
{
    /// <summary>
    /// Copies the bytes of a native raw buffer structure into a managed array.
    /// </summary>
    internal class SafeRawBufferHandle
    {
        public SafeRawBufferHandle(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
                throw new System.ArgumentNullException("Returned ptr from CAPI cannot be null");
            InterOp.CkmcRawBuffer buffer = Marshal.PtrToStructure<InterOp.CkmcRawBuffer>(ptr);
            // A size of zero gives an empty array.
            byte[] imgBytes = new byte[(int)buffer.size];
            Marshal.Copy(buffer.data, imgBytes, 0, imgBytes.Length);
            Data = imgBytes;
        }

        public byte[] Data { get; set; }
    }
}
