/*
 * Analog form of the spec-query bridge: Get pushes a return slot, the tag and an int output slot,
 * with no profile or sub id, runs the remote Get through a per-call helper and copies the int back
 * only when Run reports success.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceOperatorSpecAppAnalog : TVSDisposable, IServiceOperatorSpecAppAnalog
    {
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.ISOSpecAppAnalog";
        private TVSHandle tvsHandle = new TVSHandle();

        internal enum FunctionCode
        {
            /// <summary>
            /// Only Get exists here, so the function code passed to Run is 0.
            /// </summary>
            Get
        }

        internal ServiceOperatorSpecAppAnalog(TVServiceAPIConnection pTVSConnection)
        {
            this.tvsConnection = pTVSConnection;
            this.tvsConnection.WaitForCreateInterface(this.interfaceName);

            Logger.Debug("ServiceOperatorSpecAppAnalog -> interface ready");
        }

        public unsafe bool Get(ServiceOperatorSpecAnalogTag tag, ref int value)
        {
            bool rtn = false;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(tag);
            int _value = -1;
            helper.PushOut(new ValueWrapper(&_value, _value.GetType()));

            bool runRet = helper.Run(this.tvsConnection, this.interfaceName, "Get", (int)FunctionCode.Get, false);
            // A failed run gives false and leaves value untouched; on success _value is copied
            // out, and it keeps its starting -1 if nothing was stored in it.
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
