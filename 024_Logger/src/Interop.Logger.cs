/*
 * Declares P/Invoke bindings to a native logging library for adding events synchronously or
 * asynchronously, unregistering an asynchronous result callback, and adding or removing
 * verification callbacks. Every import takes its path from Libraries and uses the Cdecl calling
 * convention.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Logger;

internal static class Interop
{
    internal static class Libraries
    {
        public const string Logger = "/usr/lib/libCLogger.so";
    }

    internal static class Logger
    {
        /// <summary>
        /// The returned int is cast to LoggerError by the caller: 1 means None (success), while 0
        /// is NativeCallFailed.
        /// </summary>
        [DllImport(Interop.Libraries.Logger, EntryPoint = "AddEventLogSync", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddEventLogSync(string serviceName, string eventName, string category, string description);

        /// <summary>
        /// userCallback is marshalled as a function pointer that native code may invoke later, so
        /// Logger keeps the delegate in its dictionary until it is unregistered.
        /// </summary>
        [DllImport(Interop.Libraries.Logger, EntryPoint = "AddEventLogAsync", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddEventLogAsync(string serviceName, string eventName, string category, string description, NativeCallback userCallback, IntPtr userData);

        [DllImport(Interop.Libraries.Logger, EntryPoint = "UnregisterClientCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void UnregisterClientCallback(NativeCallback userCallback);

        [DllImport(Interop.Libraries.Logger, EntryPoint = "AddVerificationCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddVerificationCallback(VerificationCallback verificationCallback);

        [DllImport(Interop.Libraries.Logger, EntryPoint = "RemoveVerificationCallback", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RemoveVerificationCallback(VerificationCallback verificationCallback);
    }
}
