using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Security.VDKeyManager
{
    /// <summary>
    /// Pins an object so native code sees it at a fixed address until Dispose or the finalizer
    /// frees the handle.
    /// </summary>
    internal class PinnedObject : IDisposable
    {
        private GCHandle _pinnedObj;

        private bool _disposed = false;

        public PinnedObject(object obj)
        {
            _pinnedObj = GCHandle.Alloc(obj, GCHandleType.Pinned);
        }

        ~PinnedObject()
        {
            Dispose(false);
        }

        public static implicit operator IntPtr(PinnedObject pinned)
        {
            return pinned._pinnedObj.AddrOfPinnedObject();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This prevents the handle from being freed twice; later calls do nothing.
            if (_disposed)
            {
                return;
            }
            _pinnedObj.Free();
            _disposed = true;
        }
    }
}
