/*
 * Reports a reference count for the profile and sub id in the handle, using a shared IPC cache
 * before falling back to a remote call. The constructor stores the handle and connection and calls
 * WaitForCreateInterface for this interface before any method can run. A remote call pushes the
 * status slot, the handle, then an output slot, and returns -1 if Run fails.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ReferenceCount : TVSDisposable, IReferenceCount
    {
        internal enum FunctionCode
        {
            IncreaseCount,
            DecreaseCount,
            ClearReferenceCount,
            AddReferenceCount,
            ReleaseReferenceCount,
            AddReferenceCountReady,
            ReleaseReferenceCountReady,
            GetReferenceCount,
            GetReferenceCountReady,
            GetReferenceCountHelp,
            /// <summary>
            /// The explicit 16 leaves codes 10 to 15 unassigned, so GetReferenceCountHelp is 9 and
            /// ReleaseReferenceCountReady2 is 17.
            /// </summary>
            AddReferenceCountReady2 = 16,
            ReleaseReferenceCountReady2
        }

        private TVServiceAPIConnection tvsConnection = null;

        private string interfaceName = "com.quavilor.IReferenceCount";

        private TVSHandle tvsHandle = new TVSHandle();

        internal ReferenceCount(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug(nameof(ReferenceCount) + " -> interface ready");
        }

        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        public unsafe int GetReferenceCount(ref int value)
        {
            bool refCount = false;
            // On a cache hit the stored flag is turned into 0 or 1 and the method returns 1
            // without any IPC. For example, a cached true gives value 1 and a return of 1.
            if (IPCCacheUtil.Instance().GetData(tvsHandle, EIPCCacheRequestId.IPCCACHE_REFERENCE_COUNT, ref refCount))
            {
                value = (refCount == true) ? 1 : 0;
                Logger.Info(String.Format("IPCCacheUtil returned: value={0}", value));
                return 1;
            }
            else
            {
                // On a cache miss, the remote call's status is returned as is, or -1 if Run
                // failed.
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
                _AddInterfaceProfiling(helper);
                int tempValue = 0;
                helper.PushOut(new ValueWrapper((void*)&tempValue, typeof(int)));

                if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetReferenceCount.ToString(), (int)FunctionCode.GetReferenceCount, false))
                {
                    Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                    ret = -1;
                }
                else
                {
                    value = tempValue;
                    Logger.Info(String.Format("Run() returned: value={0}, rtn={1}", value, ret));
                }
                helper.Destroy();

                return ret;
            }
        }
    }
}
