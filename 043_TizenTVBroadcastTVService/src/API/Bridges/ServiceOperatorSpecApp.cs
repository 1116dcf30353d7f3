/*
 * Runs a spec query on a remote interface for one profile and sub id that are fixed at
 * construction. Each Get builds its own MarshalHelperProxy, pushes a return slot, the two ids, the
 * tag and an int output slot, runs the call synchronously, copies the result back and destroys the
 * helper.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceOperatorSpecApp : TVSDisposable, IServiceOperatorSpecApp
    {
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.ISOSpecApp";
        private TVSHandle tvsHandle = new TVSHandle();

        /// <summary>
        /// Run receives the member cast to int, so each code comes from its position (Get 0, Set 1
        /// through Clear 5), and reordering the members changes the code sent.
        /// </summary>
        internal enum FunctionCode
        {
            Get,
            Set,
            SetPrimarySpec,
            UnsetPrimarySpec,
            GetCurrentDataServiceType,
            Clear
        }

        internal ServiceOperatorSpecApp(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            this.tvsHandle.profileId = profileId;
            this.tvsHandle.subId = subId;

            this.tvsConnection = pTVSConnection;
            this.tvsConnection.WaitForCreateInterface(this.interfaceName);

            Logger.Debug("ServiceOperatorSpecApp -> interface ready");
        }

        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            // subId is a ushort widened to int; both ids are pushed after the return slot and
            // before the call's own arguments.
            helper.PushIn((int)tvsHandle.subId);
        }

        public unsafe bool Get(ServiceOperatorSpecTag tag, ref int value)
        {
            bool rtn = false;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            // ValueWrapper holds the address of the local rtn, so the helper must run and be
            // destroyed before this method returns.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            this._AddInterfaceProfiling(helper);

            helper.PushIn(tag);
            int _value = -1;
            helper.PushOut(new ValueWrapper(&_value, _value.GetType()));

            bool runRet = helper.Run(this.tvsConnection, this.interfaceName, "Get", (int)FunctionCode.Get, false);
            // On failure rtn is forced to false and value keeps what the caller passed; on success
            // value takes _value, which is still -1 if nothing was stored in it.
            if (runRet != true)
            {
                Logger.Error("Fail: Run(tag=(" + tag + ")) rtn=" + rtn);
                rtn = false;
            }
            else
            {
                value = _value;
                Logger.Info("Run(tag=(" + tag + ")) returned: value=" + value + ", rtn=" + rtn);
            }

            helper.Destroy();

            return rtn;
        }
    };
}
