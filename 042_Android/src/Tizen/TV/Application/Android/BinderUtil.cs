/*
 * Keeps one native binder handle for a single Android service, created by the first BinderInit and
 * reused until BinderDestroy releases it; the finalizer releases it too.
 */
using System;

using System.IO;

namespace Tizen.TV.Application.Android
{
    internal class BinderUtil
    {
        private readonly Interop.Android.AndroidService AndroidService;
        private IntPtr Handle = IntPtr.Zero;

        /// <summary>
        /// True only between a successful BinderInit and the next BinderDestroy, so the handle is
        /// neither created nor destroyed twice.
        /// </summary>
        private bool isReady = false;

        static string LogTag = "CSAPI_ANDROID_APPFW";

        internal BinderUtil(Interop.Android.AndroidService service)
        {
            AndroidService = service;
            isReady = false;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~BinderUtil()
        {
            BinderDestroy();
        }

        private static void CheckSupported()
        {
            if (!File.Exists("/usr/lib/libcapi-android-appfw.so"))
            {
                throw new NotImplementedException("Not supported");
            }
        }

        internal IntPtr BinderInit()
        {
            // Runs before the cached-handle check, so every call throws NotImplementedException
            // when the native library file is absent.
            CheckSupported();

            if (isReady)
            {
                return Handle;
            }

            Handle = Interop.Android.BinderInit(AndroidService);
            if (Handle == IntPtr.Zero)
            {
                Log.Error(LogTag, "Failed to init binder");
                // isReady stays false here, so the next call tries again.
                throw new InvalidOperationException("Failed to init binder");
            }

            isReady = true;
            Log.Info(LogTag, "Binder is ready: " + AndroidService.ToString());
            return Handle;
        }

        internal void BinderDestroy()
        {
            if (!isReady)
            {
                return;
            }

            Interop.Android.BinderDestroy(Handle);
            // Clearing the flag lets a later BinderInit create a fresh handle.
            isReady = false;
        }
    }
}
