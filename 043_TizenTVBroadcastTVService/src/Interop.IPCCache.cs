/*
 * Reads values that the TV service publishes in a shared IPC cache, through one native reader
 * opened on the cache named "TVS" when the object is built and destroyed by the finalizer. Each
 * public GetData overload logs the request and calls cacheGetData to fetch a native buffer and its
 * size for one request id and handle. It then converts the bytes into the caller's value and frees
 * the buffer with TCFreeMemory. The bool result tells whether the out or ref value was filled.
 * Instance() hands every caller the same reader object.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    internal class IPCCacheUtil
    {
        /// <summary>
        /// Native reader handle. It is set by the constructor and reset to zero after the finalizer
        /// destroys it, so the destroy call runs at most once per object.
        /// </summary>
        private IntPtr m_ipcCache = IntPtr.Zero;

        [DllImport("libtvs-api-lite.so", EntryPoint = "IPCCache_CreateReader")]
        private static extern IntPtr IPCCache_CreateReader(string cacheName);

        [DllImport("libtvs-api-lite.so", EntryPoint = "IPCCache_Destroy")]
        private static extern bool IPCCache_Destroy(IntPtr instance);

        [DllImport("libtvs-api-lite.so", EntryPoint = "IPCCache_GetData")]
        private static extern bool IPCCache_GetData(IntPtr instance, string name, uint tvsHandle,
                                                    out IntPtr dataPtr, ref uint size);

        [DllImport("libtvs-api-lite.so", EntryPoint = "TCFreeMemory")]
        private static extern bool TCFreeMemory(IntPtr dataPtr);

        /// <summary>
        /// The shared instance sits in a nested class. It is created no later than the first
        /// Instance() call, and every later call returns that same object.
        /// </summary>
        private class Nested
        {
            internal static readonly IPCCacheUtil instance = new IPCCacheUtil();
        }

        internal IPCCacheUtil()
        {
            m_ipcCache = IPCCache_CreateReader("TVS");
            Logger.Verbose("IPCCache reader ready");
       }

        internal static IPCCacheUtil Instance()
        {
            return Nested.instance;
        }

        ~IPCCacheUtil()
        {
            if (m_ipcCache != IntPtr.Zero)
            {
                IPCCache_Destroy(m_ipcCache);
                m_ipcCache = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads the TV mode entry for the handle and deserializes it into tvMode. Both fields are
        /// reset to Undefined and Unknown first. A payload that leaves either field untouched is
        /// then reported as a failure instead of returning stale values the caller passed in.
        /// </summary>
        internal bool GetData<T>(TVSHandle tvsHandle, T tvMode) where T : TvMode
        {
            uint reqDataSize = 0;
            IntPtr reqData;
            bool isSuccess = true;

            Logger.Debug("called, tvsHandle=["+tvsHandle.profileId+":"+tvsHandle.subId+"], reqId="+EIPCCacheRequestId.IPCCACHE_TV_MODE);

            tvMode.antennaMode = AntennaMode.Undefined;
            tvMode.serviceMode = ServiceMode.Unknown;

            if (cacheGetData(tvsHandle, EIPCCacheRequestId.IPCCACHE_TV_MODE, out reqData, ref reqDataSize))
            {
                if (reqData != IntPtr.Zero && reqDataSize != 0)
                {
                    // The whole native buffer is copied into managed memory before deserializing.
                    // For example, a 12-byte payload becomes a 12-element array, which the
                    // Formatter receives with length 12.
                    byte[] bytes = new byte[reqDataSize];
                    Marshal.Copy(reqData, bytes, 0, (int)reqDataSize);
                    using (Formatter formatter = new Formatter())
                    {
                        formatter.SerializeOutputStream(bytes, 0, reqDataSize);
                        formatter.Deserialize(tvMode);
                        Logger.Debug("received tvMode["+tvMode.antennaMode+"-"+tvMode.serviceMode+"]");
                    }

                    // Either field still holding its reset value means the Formatter did not fill
                    // it, so the call fails even though data was found.
                    if ((tvMode.antennaMode == AntennaMode.Undefined) || (tvMode.serviceMode == ServiceMode.Unknown))
                    {
                        Logger.Error("request "+EIPCCacheRequestId.IPCCACHE_TV_MODE+", marshaling problem: tvMode["+tvMode.antennaMode+"-"+tvMode.serviceMode+"]");
                        isSuccess = false;
                    }
                }
                else
                {
                    Logger.Error("request "+EIPCCacheRequestId.IPCCACHE_TV_MODE+", data or size invalid!");
                    isSuccess = false;
                }
            }
            else
            {
                Logger.Error("request "+EIPCCacheRequestId.IPCCACHE_TV_MODE+", cache data not found!");
                isSuccess = false;
            }

            TCFreeMemory(reqData);
            return isSuccess;
        }

        /// <summary>
        /// Reads a single flag. Only the first byte of the buffer is used, and any nonzero byte
        /// gives true. When the method returns false, data keeps whatever value the caller passed
        /// in.
        /// </summary>
        internal bool GetData(TVSHandle tvsHandle, EIPCCacheRequestId reqId, ref bool data)
        {
            uint reqDataSize = 0;
            IntPtr reqData;
            bool isSuccess = true;

            Logger.Debug("called, tvsHandle=["+tvsHandle.profileId+":"+tvsHandle.subId+"], reqId="+reqId);

            if (cacheGetData(tvsHandle, reqId, out reqData, ref reqDataSize))
            {
                if (reqData != IntPtr.Zero && reqDataSize != 0)
                {
                    byte[] bytes = new byte[1];
                    Marshal.Copy(reqData, bytes, 0, 1);
                    data = BitConverter.ToBoolean(bytes, 0);
                    Logger.Debug("received data="+data);
                }
                else
                {
                    Logger.Error("request "+reqId+", data or size invalid!");
                    isSuccess = false;
                }
            }
            else
            {
                Logger.Error("request "+reqId+", cache data not found!");
                isSuccess = false;
            }            

            TCFreeMemory(reqData);
            return isSuccess;
        }

        /// <summary>
        /// Variant without a handle: it builds a TVSHandle with Profile.Max and subId 0xFFFF and
        /// delegates to the overload above.
        /// </summary>
        internal bool GetData(EIPCCacheRequestId reqId, ref bool data)
        {
            TVSHandle tvsHandle = new TVSHandle(Profile.Max, 0xFFFF);

            return GetData(tvsHandle, reqId, ref data);
        }

        internal bool GetData(TVSHandle tvsHandle, EIPCCacheRequestId reqId, ref int data)
        {
            uint reqDataSize = 0;
            IntPtr reqData;
            bool isSuccess = true;

            Logger.Debug("called, tvsHandle=["+tvsHandle.profileId+":"+tvsHandle.subId+"], reqId="+reqId);

            if (cacheGetData(tvsHandle, reqId, out reqData, ref reqDataSize))
            {
                if (reqData != IntPtr.Zero && reqDataSize != 0)
                {
                    // Copies exactly one Int32, the first four bytes of the buffer, in native byte
                    // order. data is written only on success.
                    int[] bytes = new int[1];
                    Marshal.Copy(reqData, bytes, 0, 1);
                    data = bytes[0];
                    Logger.Debug("received data="+data);
                }
                else
                {
                    Logger.Error("request "+reqId+", data or size invalid!");
                    isSuccess = false;
                }
            }
            else
            {
                Logger.Error("request "+reqId+", cache data not found!");
                isSuccess = false;
            }
            TCFreeMemory(reqData);
            return isSuccess;
        }

        /// <summary>
        /// Shared by every overload. The cache entry name comes from the numeric request id, and
        /// the key comes from the handle's hash code; both go to the native reader. For a request
        /// id whose value is 7, the name is TVSIPCCache_7.
        /// </summary>
        private bool cacheGetData(TVSHandle tvsHandle, EIPCCacheRequestId reqId, out IntPtr reqData, ref uint reqDataSize)
        {
            Logger.Debug("called, tvsHandle=["+tvsHandle.profileId+":"+tvsHandle.subId+"] reqId="+reqId);

            string cacheName = "TVSIPCCache_" + ((int)reqId).ToString("D");
            // In the default unchecked context the cast keeps the bits, so a hash code of -1
            // becomes 4294967295 instead of throwing.
            uint hashedHandle = (uint)tvsHandle.GetHashCode();

            bool isSuccess = true;

            if (!IPCCache_GetData(m_ipcCache, cacheName, hashedHandle, out reqData, ref reqDataSize))
            {
                Logger.Error("reqId "+reqId+" IPCCache_GetData() failed!");
                isSuccess = false;
            }

            return isSuccess;
        }
    }
}
