/*
 * Forwards rating and child lock queries to a remote rating interface, tagging each request with
 * the profile and sub id held in the handle. A call pushes a status slot, the handle, then its own
 * inputs and outputs, and runs the helper with the function's name and ordinal. After a failure
 * the status is -1 and ref values keep what the caller passed in.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class RatingUtil : TVSDisposable, IRatingUtil
    {
        /// <summary>
        /// Codes are implicit ordinals: SetUnlockedInfo is 0 and FlagTempUnblockedValsalinChildLock
        /// is 11.
        /// </summary>
        internal enum FunctionCode
        {
            SetUnlockedInfo,
            GetTempRatingBlockedFlag,
            SetTempRatingBlockedFlag,
            SetTempUnblockedLevel,
            GetTempUnblockedLevel,
            SetUnblockedFlag18,
            SetRespondToCam,
            FlagRespondToCam,
            SetServiceLocked,
            FlagServiceLocked,
            SetTempUnblockedValsalinChildLock,
            FlagTempUnblockedValsalinChildLock,
            SetTempRatingBlockedByCamFlag,
            GetTempRatingBlockedByCamFlag,
            SetUnlockedInfoWhenFactoryMode,
            SendRatingChangedFromGuide
        }

        private TVServiceAPIConnection tvsConnection = null;

        private string interfaceName = "com.quavilor.IRatingUtil";

        private TVSHandle tvsHandle = new TVSHandle();

        internal RatingUtil(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug(nameof(RatingUtil) + " -> interface ready");
        }

        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// childLocked is both sent and returned: its current value is pushed as an input and a
        /// separate output slot receives the reply.
        /// </summary>
        public unsafe int FlagTempUnblockedValsalinChildLock(ref bool childLocked)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            _AddInterfaceProfiling(helper);
            // A local copy is taken so the input is fixed before the output slot is pushed; input
            // comes before output in the request.
            bool sentChildLocked = childLocked;
            bool receivedChildLocked = false;
            helper.PushIn(sentChildLocked);
            helper.PushOut(new ValueWrapper((void*)&receivedChildLocked, typeof(bool)));

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.FlagTempUnblockedValsalinChildLock.ToString(), (int)FunctionCode.FlagTempUnblockedValsalinChildLock, false))
            {
                Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                ret = -1;
            }
            else
            {
                // Only on success is the caller's value replaced by the received one. On failure
                // it still holds what was sent.
                childLocked = receivedChildLocked;
                Logger.Info(String.Format("Run() returned: childLocked={0}, rtn={1}", childLocked, ret));
            }
            helper.Destroy();

            return ret;
        }

    }
}
