/*
 * Declares types shared with native code: a handle struct with sequential layout, ids for cached
 * IPC requests, IPC message kinds, and the delegates for IPC and signal callbacks.
 */
using System;
using System.Runtime.InteropServices;
using ValueType = System.Int32;
using Ioctl_Value_Type = System.Byte;
using Integer_Type = System.UInt32;

namespace Tizen.TV.Broadcast.TVService 
{
    /// <summary>
    /// Sequential layout keeps profileId first; with default packing the struct marshals to 8
    /// bytes, 4 + 2 plus 2 bytes of padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TVSHandleNative 
    {
        public Integer_Type profileId;
        public UInt16 subId;
    }

    internal enum EIPCCacheRequestId 
    {
        IPCCACHE_TV_MODE = 100,
        IPCCACHE_ATSC3_SERVICE_CERT_WATCH_STATUS = 101,
        IPCCACHE_REFERENCE_COUNT = 102,
        IPCCACHE_CURRENT_APP_SOURCE_INFO = 103,
        ICCPACHE_MAX
    }
    internal enum EIPCMessageType 
    {
        IPC_MESSAGE_SIGNAL,
        IPC_MESSAGE_PIPELINE_EVENT,
        IPC_MESSAGE_DATA,
        IPC_MESSAGE_PROGRAM,
        IPC_MESSAGE_SECTION,
        IPC_MESSAGE_TEXTDATA,
        IPC_MESSAGE_DSM,
        IPC_MESSAGE_COPY_PROTECTION,
        IPC_MESSAGE_PESDATA,
        IPC_MESSAGE_EXPESDATA,
        IPC_MESSAGE_HT,
        IPC_MESSAGE_ATSC3SIGNALLING,
        IPC_MESSAGE_ATSC3MPD,
        IPC_MESSAGE_ATSC3LINKAGE,
        IPC_MESSAGE_MAX
    }
    internal delegate void IPCCallbackFunction(ValueType messageid, IntPtr data);

    public delegate ValueType SignalCallbackObject(Types.SignalType type, Types.Profile profile, UInt16 screenid, Types.SignalData signaldata, object userdata);    
}
