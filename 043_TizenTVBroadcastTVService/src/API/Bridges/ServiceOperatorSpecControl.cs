/*
 * Finds the broadcaster for a given TV mode over a remote interface. The constructor binds the
 * connection to the interface name before any call. GetBroadcaster pushes an int status slot, the
 * mode and a broadcaster output slot through a per-call MarshalHelperProxy, runs it, copies the
 * broadcaster back on success and then destroys the helper.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ServiceOperatorSpecControl : TVSDisposable, IServiceOperatorSpecControl
    {
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.ISOSpecControl";

        /// <summary>
        /// Codes come from member position, so GetBroadcaster is 5, the value Run receives;
        /// inserting a member before it would shift that code.
        /// </summary>
        internal enum FunctionCode
        {
            ChangeDigitalServiceOperatorSpec,
            ChangeDigitalServiceOperatorSpec2,
            ChangeDigitalServiceOperatorSpec3,
            ChangeAnalogServiceOperatorSpec,
            ChangeAnalogServiceOperatorSpec_2,
            GetBroadcaster,
            GetDefaultBroadcaster,
            CheckBroadcasterSupported,
            SetDefalutUserSettings
        }

        internal ServiceOperatorSpecControl(TVServiceAPIConnection pTVSConnection)
        {
            this.tvsConnection = pTVSConnection;
            this.tvsConnection.WaitForCreateInterface(this.interfaceName);

            Logger.Debug("ServiceOperatorSpecControl -> interface ready");
        }

        public unsafe int GetBroadcaster(TvMode tvMode, ref BroadCaster broadcaster)
        {
            // -1 is the status returned when Run fails; on success rtn is returned as it stands
            // after Run.
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            helper.PushIn(tvMode);
            // Starts as BroadCaster.Unknown, so a successful run that stores nothing hands back
            // Unknown rather than the caller's old value.
            BroadCaster _broadcaster = BroadCaster.Unknown;
            helper.PushOut(new ValueWrapper(&_broadcaster, _broadcaster.GetType()));

            bool runRet = helper.Run(this.tvsConnection, this.interfaceName, "GetBroadcaster", (int)FunctionCode.GetBroadcaster, false);
            if (runRet != true)
            {
                Logger.Error("Fail: Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + ")) rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                broadcaster = _broadcaster;
                Logger.Info("Run(tvMode=(" + tvMode.antennaMode + "," + tvMode.serviceMode + ")) returned: broadcaster=" + broadcaster + ", rtn=" + rtn);
            }

            helper.Destroy();

            return rtn;
        }
    };
}
