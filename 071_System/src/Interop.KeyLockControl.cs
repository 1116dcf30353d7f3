/*
 * Binds the key-lock library's get and set calls for a given key-lock type.
 */
using System.Runtime.InteropServices;
using Tizen.TV.System;


internal static partial class Interop
{
    internal static partial class KeyLockControl
    {
        /// <summary>
        /// onoff is a C# char, marshalled as a single byte under the default ANSI character set.
        /// </summary>
        [DllImport(Libraries.KeyLockControl, EntryPoint = "KeyLock_setControl", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int KeyLock_setControl(Tizen.TV.System.KeyLockControlMan.KeyLockType_k type, char onoff);

        [DllImport(Libraries.KeyLockControl, EntryPoint = "KeyLock_getControl", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int KeyLock_getControl(Tizen.TV.System.KeyLockControlMan.KeyLockType_k type, out string onoff);
    }
}
