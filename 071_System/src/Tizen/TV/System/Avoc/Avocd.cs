using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Avoc
{
    /// <summary>
    /// Picture and sound control of the AV output (the avoc library): each setting is read and written
    /// for the main display, with the save type saying where the value is kept; the native result is
    /// returned (0 on success). Signals of the library (picture mode changed...) reach registered
    /// callbacks.
    /// </summary>
    public static partial class Avocd
    {
        /// <summary>Called with the signal's element, its value and the data given at registration.</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AvocCallback(IntPtr element, int value, IntPtr data);

        private const int MainDesktop = 0;

        private static readonly Dictionary<long, AvocCallback> callbacks = new Dictionary<long, AvocCallback>();

        /// <summary>
        /// Calls the callback on each signal of that name; returns the registration's id (0 on
        /// failure). The callback is kept until AvocUnregisterCallbackId with that id.
        /// </summary>
        public static long AvocRegisterCallbackId(string signalName, AvocCallback callback, IntPtr data)
        {
            long id = Interop.Avocd.avoc_register_callback_id(signalName, callback, data);
            if (id > 0)
            {
                lock (callbacks) callbacks[id] = callback;
            }
            return id;
        }

        public static void AvocUnregisterCallbackId(long id)
        {
            Interop.Avocd.avoc_unregister_callback_id(id);
            lock (callbacks) callbacks.Remove(id);
        }

        public static int AvocGetPictureMode(out LibavocEnum.AvocPictureModee mode, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_picture_mode(MainDesktop, out mode, (LibavocOriginEnum.avoc_save_type_e)saveType);
        }

        public static int AvocSetPictureMode(LibavocEnum.AvocPictureModee mode, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_picture_mode(MainDesktop, mode, (LibavocOriginEnum.avoc_save_type_e)saveType);
        }

        public static int AvocGetBacklight(out int value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_backlight(MainDesktop, out value, (LibavocOriginEnum.avoc_save_type_e)saveType);
        }

        public static int AvocSetBacklight(int value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_backlight(MainDesktop, value, (LibavocOriginEnum.avoc_save_type_e)saveType);
        }

        public static int AvocGetContrast(out byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_get_contrast(MainDesktop, out value, saveType);
        }

        public static int AvocSetContrast(byte value, LibavocEnum.AvocSaveTypee saveType)
        {
            return Interop.Avocd.avoc_set_contrast(MainDesktop, value, saveType);
        }
    }
}
