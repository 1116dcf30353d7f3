/*
 * Wraps the remote ITunerControl interface. Each public method creates a MarshalHelperProxy and
 * pushes a return slot, then the profile and sub id pair from tvsHandle, then its own output. It
 * runs the call over the connection by function name and code, then destroys the helper. The
 * method returns -1 when Run reports failure; otherwise it returns whatever the remote call wrote
 * into ret. The constructor blocks on WaitForCreateInterface, so the interface is ready once an
 * instance exists.
 */
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class TunerControl : TVSDisposable, ITunerControl
    {

        /// <summary>
        /// Each Run call sends a member's name together with its numeric code. The values are
        /// written out explicitly, so reordering the members does not change the codes sent.
        /// </summary>
        internal enum FunctionCode : int
        {
            GetSignalStrength = 0,
            GetSignalQuality = 1,
            GetSNR = 2,
            ResetMFT = 3,
            TuneForMFT = 4,
            SaveForMFT = 5,
            GetTunerOffsetForMFT = 6,
            GetBER = 7,
            GetSignalKind = 8,
            GetTunerIndex = 9,
            GetTuneSignalState = 10,
            CheckTunerSignalState = 11,
            GetTunerAntennaStatus = 12,
            GetAntennaConnectionStatus = 13,
        }

        /// <summary>
        /// Static, so every TunerControl shares one connection, and each constructor replaces it
        /// with the connection it receives.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection = null;
        private readonly string interfaceName = "com.quavilor.ITunerControl";

        private TVSHandle tvsHandle = new TVSHandle();

        internal TunerControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {

            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;

            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("VideoControl -> interface ready");
        }

        /// <summary>
        /// Adds the profile id and the sub id, widened from ushort to int, as inputs. Callers
        /// invoke this right after pushing the return slot and before pushing their outputs.
        /// </summary>
        void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        public int GetAntennaConnectionStatus(ref HashSet<AntennaConnectionStatus> connectionStatus)
        {
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                // ret is pushed by address so Run can write the remote result into it. A pointer
                // to this local is valid only until the method returns, which is why Destroy runs
                // before the return.
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));
                _AddInterfaceProfiling(helper);
                // The set is pushed as the object itself, not through a pointer wrapper on a local
                // copy as GetSignalQuality does.
                helper.PushOut(connectionStatus);
                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.GetAntennaConnectionStatus.ToString(), (uint)FunctionCode.GetAntennaConnectionStatus, false))
                {
                    Logger.Error("Fail: Run() rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(): connectionStatus=" + connectionStatus + " returned: rtn=" + ret);
                }

                helper.Destroy();
                return ret;
            }
        }

        public int GetSignalQuality(ref byte quality)
        {
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));
                _AddInterfaceProfiling(helper);
                // quality is pushed through a pointer wrapper on a local copy, which is
                // written back to the caller's ref byte after a successful Run.
                byte qualityValue = quality;
                helper.PushOut(new ValueWrapper(&qualityValue, qualityValue.GetType()));
                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.GetSignalQuality.ToString(), (uint)FunctionCode.GetSignalQuality, false))
                {
                    Logger.Error("Fail: Run() rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    quality = qualityValue;
                    Logger.Info("Run(): quality=" + quality + " returned: rtn=" + ret);
                }

                helper.Destroy();
                return ret;
            }
        }
    }
}
