/*
 * Owns or borrows a native message buffer from libtvs-api.so and exposes byte-level append, write
 * and read on it. The parameterless constructor creates a buffer and destroys it on Dispose, Close
 * or finalization. The IntPtr constructor wraps an existing handle and never destroys it.
 */
using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.TVService.Core
{
    internal class MessageBuffer : IDisposable
    {
        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static private IntPtr TCMessageBuffer_Create();

        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static private void TCMessageBuffer_Destroy(IntPtr handle);

        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static public bool TCMessageBuffer_PushConcatenated(IntPtr handle, UInt32 sizeOfData, byte[] pData);

        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static public bool TCMessageBuffer_WriteConcatenated(IntPtr handle, UInt32 sizeOfData, byte[] pData, Int32 offset);

        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static public void TCMessageBuffer_ReadConcatenated(IntPtr handle, UInt32 sizeOfData, byte[] pData, UInt32 offset);

        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static public UInt32 TCMessageBuffer_GetFullBufferSize(IntPtr handle);

        [DllImport("libtvs-api.so", CallingConvention = CallingConvention.Cdecl)]
        extern static public UInt32 TCMessageBuffer_Print(IntPtr handle);

        private IntPtr handle;
        public IntPtr Handle { get { return handle; } }

        public MessageBuffer()
        {
            handle = TCMessageBuffer_Create();
        }

        /// <summary>
        /// Field initializers run before this body, so setting disposed to true here sticks and
        /// Dispose(bool) skips TCMessageBuffer_Destroy. The handle stays with whoever created it.
        /// </summary>
        public MessageBuffer(IntPtr InputHandle)
        {
            this.handle = InputHandle;
            disposed = true;
        }

        private bool disposed = false;

        /// <summary>
        /// Suppresses finalization after the first cleanup; repeated calls do nothing because
        /// disposed is already true.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        public void Close()
        {
            Dispose();
        }

        ~MessageBuffer()
        {
            Dispose(false);
        }

        /// <summary>
        /// The disposing flag does not change the work. Both paths destroy the native handle once
        /// and then zero it, so Handle reads IntPtr.Zero afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (IntPtr.Zero != handle)
                {
                    TCMessageBuffer_Destroy(handle);
                    handle = IntPtr.Zero;
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Appends the whole array, passing buffer.Length as the size; a null array throws at
        /// buffer.Length before the native call.
        /// </summary>
        public void PushConcatenated(byte[] buffer)
        {
            TCMessageBuffer_PushConcatenated(this.handle, (uint)buffer.Length, buffer);
        }

        /// <summary>
        /// The caller supplies both size and offset here, while the push and write helpers take
        /// their size from buffer.Length.
        /// </summary>
        public void ReadConcatenated(byte[] buffer, uint size, uint offset)
        {
            TCMessageBuffer_ReadConcatenated(this.handle, size, buffer, offset);
        }

        public void WriteConcatenated(byte[] buffer, Int32 offset)
        {
            TCMessageBuffer_WriteConcatenated(this.handle, (uint)buffer.Length, buffer, offset);
        }

        public uint GetFullBufferSize()
        {
            return TCMessageBuffer_GetFullBufferSize(this.handle);
        }
    }
}
