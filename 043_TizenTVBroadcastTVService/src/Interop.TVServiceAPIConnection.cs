/*
 * Wraps one native IPC connection handle, created in the constructor from the interface name,
 * object name and main-loop flag. Call passes both input and output buffers to native code, while
 * CallAsync passes only an input buffer. AddMatchRule and RemoveMatchRule select messages by type,
 * message id, and the handle's profile and sub id. Callbacks are registered with native code and
 * kept in a per-connection dictionary. Destroy releases the handle and sets it to zero; only
 * WaitForCreateInterface checks for a zero handle, and the other methods pass it to native code as
 * it is.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    internal class TVServiceAPIConnection
    {
        /// <summary>
        /// Static, so one lock is shared by every connection. Destroy, SetCallbackFunction and
        /// UnsetCallbackFunction therefore run one at a time across all instances.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Held per connection: registering a type on one connection does not replace that
        /// type's delegate on another connection. The dictionary keeps each delegate
        /// reachable while native code holds a pointer to it.
        /// </summary>
        private Dictionary<EIPCMessageType, IPCCallbackFunction> registeredCallbacks = new Dictionary<EIPCMessageType, IPCCallbackFunction>();
        private IntPtr handle;
        private string interfaceName;
        private string objectName;
        private bool setupWithMainLoop;
        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_Create")]
        private static extern IntPtr TCIPCConnection_Create(string signalInterfaceName, string signalObjectName, bool setupWithMainLoop);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_Destroy")]
        private static extern void TCIPCConnection_Destroy(IntPtr handle);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_AddMatchRule")]
        private static extern bool TCIPCConnection_AddMatchRule(IntPtr handle, EIPCMessageType type, int messageId, Profile profileId, ushort screenId);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_RemoveMatchRule")]
        private static extern bool TCIPCConnection_RemoveMatchRule(IntPtr handle, EIPCMessageType type, int messageId, Profile profileId, ushort screenId);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_Call")]
        private static extern bool TCIPCConnection_Call(IntPtr handle, string interfaceName, short functionCode, IntPtr inputDataHandle, IntPtr outputDataHandle);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_CallAsync")]
        private static extern bool TCIPCConnection_CallAsync(IntPtr handle, string interfaceName, short functionCode, IntPtr inputDataHandle);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCIPCConnection_WaitForCreateInterface")]
        private static extern bool TCIPCConnection_WaitForCreateInterface(IntPtr handle, string interfaceName);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCPIConnection_SetCallbackFunction")]
        private static extern void TCPIConnection_SetCallbackFunction(IntPtr handle, EIPCMessageType type, IPCCallbackFunction functionCB);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCPIConnection_UnsetCallbackFunction")]
        private static extern void TCPIConnection_UnsetCallbackFunction(IntPtr handle, EIPCMessageType type, IPCCallbackFunction functionCB);

        /// <summary>
        /// The native handle is created at once. Its value is not checked here, so a zero handle is
        /// only noticed by Destroy and WaitForCreateInterface.
        /// </summary>
        public TVServiceAPIConnection(string interfaceName, string objectName, bool setupWithMainLoop)
        {
            this.interfaceName = interfaceName;
            this.objectName = objectName;
            this.setupWithMainLoop = setupWithMainLoop;
            handle = TCIPCConnection_Create(interfaceName, objectName, setupWithMainLoop);
        }

        /// <summary>
        /// A second call returns early because the handle was zeroed after the first native
        /// destroy.
        /// </summary>
        public void Destroy()
        {
            if (handle == IntPtr.Zero)
            {
                return;
            }

            lock (locker)
            {
                TCIPCConnection_Destroy(handle);
                handle = IntPtr.Zero;
            }
        }

        public bool AddMatchRule(EIPCMessageType type, int messageId, TVSHandle tvsHandle)
        {
            return TCIPCConnection_AddMatchRule(handle, type, messageId, tvsHandle.profileId, tvsHandle.subId);
        }

        public bool RemoveMatchRule(EIPCMessageType type, int messageId, TVSHandle tvsHandle)
        {
            return TCIPCConnection_RemoveMatchRule(handle, type, messageId, tvsHandle.profileId, tvsHandle.subId);
        }

        /// <summary>
        /// The interfaceName argument is sent as given and need not match the name passed to the
        /// constructor. Only the native handles of the two MessageBuffer objects cross the
        /// boundary.
        /// </summary>
        public bool Call(string interfaceName, short functionCode, MessageBuffer inputData,
                          MessageBuffer outputData)
        {
            return TCIPCConnection_Call(handle, interfaceName, functionCode,
                                        inputData.Handle, outputData.Handle);
        }

        public bool CallAsync(string interfaceName, short functionCode, MessageBuffer inputData)
        {
            return TCIPCConnection_CallAsync(handle, interfaceName, functionCode,
                                        inputData.Handle);
        }

        public bool WaitForCreateInterface(string interfaceName)
        {
            if (handle == IntPtr.Zero)
            {
                throw new Exception("TVServiceConnection's handle can not be null.");
            }
            return TCIPCConnection_WaitForCreateInterface(handle, interfaceName);
        }

        /// <summary>
        /// The delegate is stored in the dictionary before native registration, so a managed
        /// reference holds it by the time native code receives it. A second call for the same type
        /// replaces the stored delegate.
        /// </summary>
        public void SetCallbackFunction(EIPCMessageType type, IPCCallbackFunction functionCB)
        {
            lock (locker)
            {
                registeredCallbacks[type] = functionCB;
                TCPIConnection_SetCallbackFunction(handle, type, functionCB);
            }
        }

        public void UnsetCallbackFunction(EIPCMessageType type, IPCCallbackFunction functionCB)
        {
            lock (locker)
            {
                // Removal is by type only, so whatever delegate is stored for that type is
                // dropped. Native code is then asked to unset the functionCB passed here.
                registeredCallbacks.Remove(type);
                TCPIConnection_UnsetCallbackFunction(handle, type, functionCB);
            }
        }
    }
}
