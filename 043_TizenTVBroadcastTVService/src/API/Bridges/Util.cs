/*
 * Bridges calls to the remote IUtil interface. Every call follows the same sequence: create a
 * MarshalHelperProxy, push the return slot first, then inputs, then output slots, run by name and
 * FunctionCode, log, and destroy the helper. A failed Run forces the returned value to -1;
 * otherwise the remote return value is passed through. Unlike TunerControl, it carries no profile
 * handle and keeps its connection per instance. Output values go through typed locals whose
 * addresses are wrapped, and are copied to the caller's ref or out parameters afterwards.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Security;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class Util : TVSDisposable, IUtil
    {
        /// <summary>
        /// A member's ToString text is sent as the function name and its number as the function
        /// code. For example, SelectMasterAudio sends the text "SelectMasterAudio" with code 1.
        /// </summary>
        internal enum FunctionCode : int
        {
            SetDualTVAVOff = 0,
            SelectMasterAudio = 1,
            GetMasterAudio = 2,
            SetTVSystemTime = 3,
            GetTimeZoneOffSet = 4,
            GetAutoClockType = 5,
            CheckRCNEditable = 6,
            SetRCNEditable = 7,
            GetPreferredLanguage = 8,
            GetServiceDB = 9,
            ReplaceServiceDB = 10,
            Backup = 11,
            Restore = 12,
            SaveHistoryTrace = 13,
            ClearHistoryTrace = 14,
            CheckServiceDeleteSupport = 15,
            BackupISSDB = 16,
            RestoreISSDB = 17,
            GetSOVersion = 18,
            ResetSOVersion = 19,
            SetSOMode = 20,
            GetSOMode = 21,
            GetSOServiceList = 22,
            GetSOUserTransponders = 23,
            SetSOUserTransponders = 24,
            IsServiceOperatorInCertificationMode = 25,
            UpdateTVSConfigurationFile = 26,
            GetSOMessage = 27,
            IsSOVersionChanged = 28,
            SetMultiHdmiMode = 29,
            GetMultiHdmiMode = 30,
        }

        /// <summary>
        /// Per-instance field, set once in the constructor. The constructor blocks until the
        /// interface named below has been created on this connection.
        /// </summary>
        private TVServiceAPIConnection tvsConnection = null;
        private string interfaceName = "com.quavilor.IUtil";

        internal Util(TVServiceAPIConnection pTVSConnection)
        {
            tvsConnection = pTVSConnection;
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("Util -> interface ready");
        }

        /// <summary>
        /// Sends the literal name "SetDualTvAvOff", which differs in letter case from
        /// FunctionCode.SetDualTVAVOff.ToString(), together with code 0.
        /// </summary>
        public int SetDualTvAvOff(bool onOff)
        {
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                // ret starts at -1 and is overwritten by the remote result on success. The failure
                // branch sets it back to -1 whatever Run left there.
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                helper.PushIn(onOff);

                if (false == helper.Run(tvsConnection, interfaceName,
                                        "SetDualTvAvOff", (uint)FunctionCode.SetDualTVAVOff))
                {
                    Logger.Error("Fail: Run(onOff=" + onOff + ") rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(onOff=" + onOff + ") returned: rtn=" + ret);
                }

                helper.Destroy();
                return ret;
            }
        }

        /// <summary>
        /// Pushes the profile and screen pair as plain inputs in that order. There is no output
        /// slot besides ret.
        /// </summary>
        public int SelectMasterAudio(Profile profileId, int screenId)
        {
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                helper.PushIn(profileId);
                helper.PushIn(screenId);

                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.SelectMasterAudio.ToString(), (uint)FunctionCode.SelectMasterAudio))
                {
                    Logger.Error("Fail: Run(profileId=" + profileId + ", screenId=" + screenId + ") rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(profileId=" + profileId + ", screenId=" + screenId + ") returned: rtn=" + ret);
                }

                helper.Destroy();
                return ret;
            }
        }

        public int GetMasterAudio(ref Profile profileId, ref int screenId)
        {
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                // Seeds the out slots with Profile.Main and 0. The caller's ref arguments are
                // overwritten only when Run succeeds, so after a failure they keep the values they
                // came in with.
                Profile tmpProfileId = Profile.Main;
                int tmpScreenId = 0;

                helper.PushOut(new ValueWrapper(&tmpProfileId, tmpProfileId.GetType()));
                helper.PushOut(new ValueWrapper(&tmpScreenId, tmpScreenId.GetType()));


                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.GetMasterAudio.ToString(), (uint)FunctionCode.GetMasterAudio))
                {
                    Logger.Error("Fail: Run() rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    profileId = tmpProfileId;
                    screenId = tmpScreenId;
                    Logger.Info("Run() returned: profileId=" + profileId + ", screenId=" + screenId + ", ret=" + ret);
                }

                helper.Destroy();
                return ret;
            }
        }

        /// <summary>
        /// Built like SetDualTvAvOff, but uses the enum's text, so it sends "SetMultiHdmiMode" with
        /// code 30 even though the public method is spelled SetMultiHDMIMode.
        /// </summary>
        public int SetMultiHDMIMode(bool flag)
        {
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                helper.PushIn(flag);

                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.SetMultiHdmiMode.ToString(), (uint)FunctionCode.SetMultiHdmiMode))
                {
                    Logger.Error("Fail: Run(MultiHDMIMode=" + flag + ") rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(MultiHDMIMode=" + flag + ") returned: rtn=" + ret);
                }

                helper.Destroy();
                return ret;
            }
        }

        public int CheckRCNEditable(TvMode tvMode, out bool editable)
        {
            Logger.Debug("tvMode=" + tvMode);
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                // tvMode is pushed before the editable slot, keeping the return, inputs, outputs
                // order.
                helper.PushIn(tvMode);

                bool tmpEditable = false;
                helper.PushOut(new ValueWrapper(&tmpEditable, tmpEditable.GetType()));

                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.CheckRCNEditable.ToString(), (uint)FunctionCode.CheckRCNEditable))
                {
                    Logger.Error("Fail: Run(tvMode=" + tvMode + ") rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(tvMode=" + tvMode + ") rtn=" + ret + ", tmpEditable=" + tmpEditable);
                }

                // Assigned on both branches because an out parameter must always be set. After a
                // failed Run the caller gets -1 and whatever tmpEditable holds, which is false
                // unless the helper wrote to it first.
                editable = tmpEditable;

                helper.Destroy();
                return ret;
            }
        }

        /// <summary>
        /// Same shape as CheckRCNEditable, using code 15 and a deletable flag instead.
        /// </summary>
        public int CheckServiceDeleteSupport(TvMode tvMode, out bool deletable)
        {
            Logger.Debug("tvMode=" + tvMode);
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                helper.PushIn(tvMode);

                bool tmpDeletable = false;
                helper.PushOut(new ValueWrapper(&tmpDeletable, tmpDeletable.GetType()));

                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.CheckServiceDeleteSupport.ToString(), (uint)FunctionCode.CheckServiceDeleteSupport))
                {
                    Logger.Error("Fail: Run(tvMode=" + tvMode + ") rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(tvMode=" + tvMode + ") rtn=" + ret + ", tmpDeletable=" + tmpDeletable);
                }

                // Set even after failure, so on a -1 return deletable is false unless the helper
                // wrote to it.
                deletable = tmpDeletable;

                helper.Destroy();
                return ret;
            }
        }

        public int GetPreferredLanguage(Profile profileId, int screenId, out LanguageCode language)
        {
            Logger.Debug("profileId=" + profileId + ", screenId=" + screenId);
            unsafe
            {
                int ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, ret.GetType()));

                helper.PushIn(profileId);
                helper.PushIn(screenId);

                // Starts as LanguageCode.Undefined, so when Run fails without writing it, the
                // caller sees Undefined together with a -1 return.
                LanguageCode tmpLangCode = LanguageCode.Undefined;
                helper.PushOut(new ValueWrapper(&tmpLangCode, tmpLangCode.GetType()));

                if (false == helper.Run(tvsConnection, interfaceName,
                                        FunctionCode.GetPreferredLanguage.ToString(), (uint)FunctionCode.GetPreferredLanguage))
                {
                    Logger.Error("Fail: Run(profileId=" + profileId + ", screenId=" + screenId + ") rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    Logger.Info("Run(profileId=" + profileId + ", screenId=" + screenId + ") rtn=" + ret + ", tmpLanguageCode=" + tmpLangCode);
                }

                language = tmpLangCode;

                helper.Destroy();
                return ret;
            }
        }
    }
}
