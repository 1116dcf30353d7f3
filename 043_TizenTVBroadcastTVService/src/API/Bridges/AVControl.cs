/*
 * Forwards audio and video control and query calls to a remote interface over a
 * TVServiceAPIConnection. The constructor stores the connection and the profile and sub id, then
 * waits on the interface name before it returns. Each public method builds a new
 * MarshalHelperProxy and pushes a pointer to its int result first, then the profile and sub id
 * through _AddInterfaceProfiling, then its own inputs or out slots. It then calls Run with a
 * method name and a FunctionCode value, copies out values to the caller only when Run succeeds,
 * and destroys the helper. A failed Run always makes the method return -1.
 */
#define TRACE

using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// Implements IAVControl with no per-call state of its own. In the shown code, the connection,
    /// interface name and handle are set only at construction, so every method on one instance
    /// talks to the same interface with the same profile and sub id.
    /// </summary>
    internal class AVControl : TVSDisposable, Interface.IAVControl
    {
        #region  Fields

        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Used twice: by WaitForCreateInterface in the constructor and as the interface argument
        /// of every Run call. The wait and the calls therefore refer to the same interface.
        /// </summary>
        private string interfaceName = "com.quavilor.IAVControl";

        /// <summary>
        /// Filled in by the constructor and read by _AddInterfaceProfiling on every call. Changing
        /// either value after construction would change the target of all later calls.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle(); // Contains 'Profile Id' and 'Sub Id'

        #endregion

        #region Methods

        internal AVControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;

            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            // Construction does not finish until this call returns, so no method of the instance
            // can run before the interface wait is over.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Verbose("AVControl -> interface ready");
        }

        /// <summary>
        /// Pushes the profile id and then the sub id, widening the ushort sub id to int. For
        /// example, a sub id of 7 goes as int 7. Every method calls this right after its result
        /// slot and before its own arguments, which keeps one argument layout across all calls.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Fetches the current audio language and index in one call. The results land in locals
        /// through pointers and are copied to the caller's refs only on success. On failure,
        /// langCode and index keep the values the caller passed in, and -1 is returned.
        /// </summary>
        public unsafe int GetCurrentAudioInfo(ref LanguageCode langCode, ref int index /*out ref int index*/)
        {
            int ret = -1;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            // The result slot points at the stack local ret, which is why these methods are
            // unsafe. The helper is destroyed before the method returns, while the local still
            // exists.
            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            // These locals receive the results instead of the caller's refs, so the caller's
            // variables change only in the success branch.
            LanguageCode _langCode = LanguageCode.Unknown;
            int _index = 0; //out int 

            marshalHelper.PushOut(new ValueWrapper(&_langCode, typeof(LanguageCode)));
            marshalHelper.PushOut(new ValueWrapper(&_index, typeof(int)));

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetCurrentAudioInfo",
                (int)FunctionCode.GetCurrentAudioInfo) == false)
            {
                // ret is logged as Run left it, then forced to -1. A failure is therefore reported
                // the same way whatever the slot holds.
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                langCode = _langCode;
                index = _index;
                Logger.Info("Run() returned: langCode=" + langCode + ", index=" + index + ", rtn=" + ret);
            }
            marshalHelper.Destroy();
            return ret;
        }

        /// <summary>
        /// Returns the preferred audio index through a local and fills the caller-owned
        /// AudioInformation, which is pushed directly as an out slot after the index.
        /// </summary>
        public unsafe int GetPreferredAudio(ref uint index, AudioInformation audio)
        {
            int ret = -1;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            uint _value = 0;
            marshalHelper.PushOut(new ValueWrapper(&_value, typeof(uint)));
            marshalHelper.PushOut(audio); // out value will be pushed in 'audio' object

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetPreferredAudio",
                (int)FunctionCode.GetPreferredAudio) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                // Only the index is copied back here. audio was handed to the helper itself, so
                // there is no local for it.
                index = _value;
                Logger.Info("Run() returned: index=" + index + ", rtn=" + ret);
            }
            marshalHelper.Destroy();
            return ret;
        }

        /// <summary>
        /// Same shape as GetPreferredAudio: one value travels through a local, and a caller-owned
        /// ResolutionInformation is pushed as a second out slot. ret starts at 0 here rather than
        /// -1.
        /// </summary>
        public unsafe int GetResolution(ref Resolution resolution /*out ref Resolution resolution info */, ResolutionInformation resolutionInformation)
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            // Resolution.Min is only the local's starting value. The caller's resolution is
            // assigned only when Run succeeds.
            Resolution _value = Resolution.Min;
            marshalHelper.PushOut(new ValueWrapper(&_value, typeof(Resolution)));
            marshalHelper.PushOut(resolutionInformation);

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetResolution",
                (int)FunctionCode.GetResolution) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                resolution = _value;
                Logger.Info("Run() returned: resolution=" + resolution + ", rtn=" + ret);
            }
            marshalHelper.Destroy();
            return ret;
        }

        /// <summary>
        /// After the handle, this pushes onoff, the calling process id and the process name, in
        /// that order, under FunctionCode.MuteVideo (10). The two-argument overload uses the same
        /// method name string with MuteVideo2 (12), so only the function code tells the two
        /// requests apart.
        /// </summary>
        public unsafe int MuteVideo(int onoff)
        {
            int ret = -1;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();
            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));

            _AddInterfaceProfiling(marshalHelper);
            marshalHelper.PushIn(onoff);
            marshalHelper.PushIn(TVServiceAPI.ProcessId);
            // The process name is wrapped so it can be pushed as a UTF-8 string. A new wrapper is
            // built on each call.
            var pName = new MarshalableStringUTF8(TVServiceAPI.ProcessName);
            marshalHelper.PushIn(pName);

            if (marshalHelper.Run(tvsConnection, interfaceName, "MuteVideo",
                (int)FunctionCode.MuteVideo) == false)
            {
                Logger.Error("Fail: Run(onoff=" + onoff + ", pid=" + TVServiceAPI.ProcessId + ", processName=" + TVServiceAPI.ProcessName + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(onoff=" + onoff + ", pid=" + TVServiceAPI.ProcessId + ", processName=" + TVServiceAPI.ProcessName + ") returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Pushes the same inputs as the one-argument MuteVideo (onoff, process id, process name)
        /// under FunctionCode.MuteAudio (11). Its log lines include the pid but not the process
        /// name.
        /// </summary>
        public unsafe int MuteAudio(int onoff)
        {
            int ret = -1;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();
            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));

            _AddInterfaceProfiling(marshalHelper);
            marshalHelper.PushIn(onoff);
            marshalHelper.PushIn(TVServiceAPI.ProcessId);
            var pName = new MarshalableStringUTF8(TVServiceAPI.ProcessName);
            marshalHelper.PushIn(pName);

            if (marshalHelper.Run(tvsConnection, interfaceName, "MuteAudio",
                (int)FunctionCode.MuteAudio) == false)
            {
                Logger.Error("Fail: Run(onoff=" + onoff + ", pid=" + TVServiceAPI.ProcessId
                    + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(onoff=" + onoff + ", pid=" + TVServiceAPI.ProcessId + ") returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Sends a MuteMode in place of the process id and name, under FunctionCode.MuteVideo2
        /// (12).
        /// </summary>
        public unsafe int MuteVideo(int onoff, MuteMode muteMode)
        {
            int ret = -1;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();
            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));

            _AddInterfaceProfiling(marshalHelper);
            marshalHelper.PushIn(onoff);
            marshalHelper.PushIn(muteMode);

            if (marshalHelper.Run(tvsConnection, interfaceName, "MuteVideo",
                (int)FunctionCode.MuteVideo2) == false)
            {
                Logger.Error("Fail: Run(onoff=" + onoff + ", muteMode=" + muteMode + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(onoff=" + onoff + ", muteMode=" + muteMode + ") returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// The audio counterpart of the MuteMode overload, sent under FunctionCode.MuteAudio2 (13)
        /// with the name string "MuteAudio".
        /// </summary>
        public unsafe int MuteAudio(int onoff, MuteMode muteMode)
        {
            int ret = -1;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();
            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));

            _AddInterfaceProfiling(marshalHelper);
            marshalHelper.PushIn(onoff);
            marshalHelper.PushIn(muteMode);

            if (marshalHelper.Run(tvsConnection, interfaceName, "MuteAudio",
                (int)FunctionCode.MuteAudio2) == false)
            {
                Logger.Error("Fail: Run(onoff=" + onoff + ", muteMode=" + muteMode + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(onoff=" + onoff + ", muteMode=" + muteMode + ") returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Sends only the index after the handle, under FunctionCode 1. The index is passed through
        /// without any range check in this class, and the outcome is read from the result slot.
        /// </summary>
        public unsafe int SetCurrentAudioByIndex(int index)
        {
            int ret = -1;
            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();
            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));

            _AddInterfaceProfiling(marshalHelper);
            marshalHelper.PushIn(index);

            if (marshalHelper.Run(tvsConnection, interfaceName, "SetCurrentAudioByIndex",
                (int)FunctionCode.SetCurrentAudioByIndex) == false)
            {
                Logger.Error("Fail: Run(index=" + index + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(index=" + index + ") returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// lockState is assigned only on success. On failure the caller's value is left as it was
        /// and -1 is returned.
        /// </summary>
        public unsafe int GetRatingLockState(ref bool lockState)
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            bool _value = false;
            marshalHelper.PushOut(new ValueWrapper(&_value, typeof(bool)));

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetRatingLockState",
                (int)FunctionCode.GetRatingLockState) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                lockState = _value;
                Logger.Info("Run() returned: lockState=" + lockState + ", rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Checks IPCCacheUtil first. If GetData returns true, it has already written isLocked
        /// through the ref, and the method returns 1 without building a helper or calling Run. Only
        /// on a cache miss does it make the remote call, and that path returns ret instead.
        /// </summary>
        public unsafe int GetATSC3ServiceCertWatchStatus(ref bool isLocked)
        {
            if (IPCCacheUtil.Instance().GetData(EIPCCacheRequestId.IPCCACHE_ATSC3_SERVICE_CERT_WATCH_STATUS, ref isLocked))
            {
                Logger.Info("IPCCacheUtil returned: isLocked=" + isLocked);
                return 1;
            }

            int ret = 0;
            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            bool _value = false;
            marshalHelper.PushOut(new ValueWrapper(&_value, typeof(bool)));

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetATSC3ServiceCertWatchStatus",
                (int)FunctionCode.GetATSC3ServiceCertWatchStatus) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                isLocked = _value;
                Logger.Info("Run() returned: isLocked=" + isLocked + ", rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Unlike GetATSC3ServiceCertWatchStatus, this makes no cache lookup, so every call goes
        /// through Run.
        /// </summary>
        public unsafe int GetATSC3CertificateIgnoreFlag(ref bool isIgnored)
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            bool _value = false;
            marshalHelper.PushOut(new ValueWrapper(&_value, typeof(bool)));

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetATSC3CertificateIgnoreFlag",
                (int)FunctionCode.GetATSC3CertificateIgnoreFlag) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                isIgnored = _value;
                Logger.Info("Run() returned: isIgnored=" + isIgnored + ", rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// _value starts as NotAvailableService. avStatus is assigned only on success, so on
        /// failure the caller's value stays.
        /// </summary>
        public unsafe int GetAVStatus(ref AVStatus avStatus)
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            AVStatus _value = AVStatus.NotAvailableService;

            marshalHelper.PushOut(new ValueWrapper(&_value, typeof(AVStatus)));

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetAVStatus",
                (int)FunctionCode.GetAVStatus) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                avStatus = _value;
                Logger.Info("Run() returned: avStatus=" + avStatus + ", rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// A command with no arguments beyond the handle. Only the result slot comes back.
        /// </summary>
        public unsafe int ReapplyResolution()
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            if (marshalHelper.Run(tvsConnection, interfaceName, "ReapplyResolution",
                (int)FunctionCode.ReapplyResolution) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Start and End are separate calls, and this class keeps no record of whether a session is
        /// open. Pairing them is left to the caller.
        /// </summary>
        public unsafe int StartExclusiveAVSession()
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            if (marshalHelper.Run(tvsConnection, interfaceName, "StartExclusiveAVSession",
                (int)FunctionCode.StartExclusiveAVSession) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// Mirrors StartExclusiveAVSession, differing only in the name string and FunctionCode
        /// (67).
        /// </summary>
        public unsafe int EndExclusiveAVSession()
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            if (marshalHelper.Run(tvsConnection, interfaceName, "EndExclusiveAVSession",
                (int)FunctionCode.EndExclusiveAVSession) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        /// <summary>
        /// encodeType is assigned only on success. _encodeType starts as Unknown and is read back
        /// from the out slot.
        /// </summary>
        public unsafe int GetAudioFormat(ref AudioEncodeType encodeType)
        {
            int ret = 0;

            MarshalHelperProxy marshalHelper = new MarshalHelperProxy();

            marshalHelper.PushOut(new ValueWrapper(&ret, typeof(int)));
            _AddInterfaceProfiling(marshalHelper);

            AudioEncodeType _encodeType = AudioEncodeType.Unknown;

            marshalHelper.PushOut(new ValueWrapper(&_encodeType, typeof(AudioEncodeType)));

            if (marshalHelper.Run(tvsConnection, interfaceName, "GetAudioFormat",
                (int)FunctionCode.GetAudioFormat) == false)
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                encodeType = _encodeType;
                Logger.Info("Run() returned: encodeType=" + encodeType + " rtn=" + ret);
            }
            marshalHelper.Destroy();

            return ret;
        }

        #endregion

        #region Enum
        /// <summary>
        /// Values count up from 0 in declaration order, and each is cast to int for Run. The
        /// trailing comments mark positions: for example, MuteVideo is 10 and MuteVideo2 is 12.
        /// Inserting or removing a member shifts every later value, which would change the code
        /// sent for methods such as GetATSC3ServiceCertWatchStatus (61) or StartExclusiveAVSession
        /// (66).
        /// </summary>
        internal enum FunctionCode
        {
            GetCurrentAudioInfo = 0,
            SetCurrentAudioByIndex,
            SetAudioFormat,
            GetAudioFormat,
            GetPreferredAudio,
            GetAVStatus,
            FlagAudioLock,
            GetResolution,
            SetResolution,
            SetServiceLock,

            MuteVideo,  // 10
            MuteAudio,
            MuteVideo2,
            MuteAudio2,
            SetColorSystem,
            GetColorSystem,
            SetSoundSystem,
            GetSoundSystem,
            CheckAnalogmts,
            ChangeAudio,

            ChangeVideo,        // 20
            ReleaseComponent,
            ReserveComponent,
            SetAudioDescriptionOnOff,
            SetAnalogMTS,
            GetAnalogMTS,
            UnmuteByRatingPIN,
            SetAudiodescriptionVolume,
            GetRatingLockState,
            GetDigitalDualSound,

            GetDigitalDualSound2,  // 30
            GetDigitalDualSound3,
            SetDigitalDualSound,
            SetDigitalDualSound2,
            GetAnalogDualSound,
            SetAnalogDualSound,
            ControlDualview,
            GetDualTVProperty,
            SetDualTVProperty,
            SetDualViewType,

            GetAnalogMTSBySignal,  // 40
            ReapplyResolution, // 41
            SetAnalogCleanView, // 42
            GetDirect2TVProperty, // 43
            SetStandByVideoMute, // 44
            GetTVStreamProperty, // 45
            IsPipelineTypedTV, // 46
            IsPipelineInPlayingState, // 47
            GetRecommendedResolution, // 48
            MuteVideoForCI,   // 49
            MuteAudioForCI,   // 50

            CheckAudioLanguageChangeAvailable, // 51
            GetAudioDecoderMetadataFormPEGH, // 52
            SetAudioDecoderMetadataFormPEGH, // 53
            /// <summary>
            /// The position comments stop here. Counting on from 53, RestartVideoDecoder is 54 and
            /// SetSpokenSubtitlesOff is 55.
            /// </summary>
            RestartVideoDecoder,
            SetSpokenSubtitlesOff,

            SetDialogueEnhancementOff,
            GetSpokenSubtitlesOnOff,
            GetHDMIAudioFormat,
            CheckDolbyAtmosSupport,
            UnlockATSC3ServiceWithInvalidCert,

            /// <summary>
            /// Position 61. It is used by the method of the same name when the cache has no entry.
            /// </summary>
            GetATSC3ServiceCertWatchStatus,
            ReconnectAudioSource,
            GetATSC3CertificateIgnoreFlag,
            SetATSC3CertificateIgnoreFlag,
            GetMuteState,

            /// <summary>
            /// Positions 66 and 67 belong to the two exclusive session calls. The Relumino members
            /// after them run from 68 to 70.
            /// </summary>
            StartExclusiveAVSession,
            EndExclusiveAVSession,
            SetReluminoMode,
            GetCurrentReluminoStatus,
            GetReluminoMode,
        }
        #endregion
    }
}
