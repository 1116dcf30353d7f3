/*
 * Forwards TV source-control requests from managed callers to a remote service interface, one
 * remote call per public method. Each method builds a fresh MarshalHelperProxy and pushes values
 * in a set order: an int slot for the remote return code, then the handle's profile and sub ID,
 * then the call's inputs and output slots. It runs the call by interface name and a FunctionCode
 * number, then destroys the helper. The connection and handle set in the constructor are shared by
 * every call. GetCurrentSourceInfo is the only method that first tries a local IPC cache and skips
 * the remote call on a hit.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    // Class SourceControl
    internal class SourceControl : TVSDisposable, ISourceControl
    {
        /// <summary>
        /// Numbers that select the remote function in each Run call. No member has an explicit
        /// value except the first, so members count up from 0 in declaration order: SetSource is 0,
        /// SetSource2 1, GetCurrentSourceInfo 4, IsActive 13, GetPBPLayout 27 and
        /// GetMultiScreenOrder 47. Inserting, removing or reordering a member therefore shifts the
        /// code of every member after it.
        /// </summary>
        internal enum FunctionCode
        {
            SetSource = 0,
            SetSource2,
            SetSHMSingAttribute,
            DeactivateSource,
            GetCurrentSourceInfo,
            GetPreviousSourceInfo,
            TVServiceStop,
            GetSourceState,
            CheckEXTSourcePlugged,
            SourceLockStatus,
            ResetCurrentSourceInfo,
            LiveTVShowReady,
            LiveTVShowClose,
            IsActive,
            GetAvailablSources,
            CheckSourceStatus,
            StartSourceMonitoring,
            StopSourceMonitoring,
            StartHDMIAnalysis,
            StopHDMIAnalysis,
            PrepareLFDSoundOnVideoCall,
            SetAVMode,
            EnableSignLanguageZoom,
            DisableSignLanguageZoom,
            GetWeakSignalHistory,
            GetHDMIInfoPacket,
            SetPBPLayout,
            GetPBPLayout,
            SetPBPSourceCount,
            GetPBPSourceCount,
            SetPBPSourceOrder,
            GetPBPSourceOrder,
            SetPBPFocus,
            GetPBPFocus,
            SetSourceAndsize,
            SetSourceAnd_2,
            SetSourceAndTemporarySize,
            SetSourceAndTemporarySize_2,
            SetSourceWithDefaultSize,
            SetSourceWithDefaultSize_2,
            SetSourceWithoutChangingSourceInfo,
            SetSourceWithoutChangingSourceInfo_2,
            SetPreviewSource,
            SetPreviewSource_2,
            GetCurrentSourceInfoBeforePreview,
            StopPreviewSource,
            SetMultiScreenOrder,
            GetMultiScreenOrder,
            GetResourceUserAppId,
        }

        /// <summary>
        /// Connection given to the constructor and passed to every helper.Run call; the class only
        /// uses it and never replaces it.
        /// </summary>
        private TVServiceAPIConnection tvsConnection = null;
        /// <summary>
        /// Interface name used both when waiting for the interface in the constructor and as the
        /// target of every Run call.
        /// </summary>
        private string interfaceName = "com.quavilor.ISourceControl";
        /// <summary>
        /// Holds the profile and sub ID that identify this instance to the remote side;
        /// AddInterfaceProfiling pushes them and the cache lookup keys on them.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();

        /// <summary>
        /// Stores the connection and handle values, then calls WaitForCreateInterface for this
        /// interface. Every method below can only be called once this call has returned and the
        /// constructor is done.
        /// </summary>
        internal SourceControl(TVServiceAPIConnection pTVSConnection, Profile profileId, UInt16 subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;

            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Verbose("SourceControl -> interface ready");
        }

        /// <summary>
        /// Pushes the handle fields right after the return slot in every method, so the remote side
        /// always gets profile then sub ID ahead of the call's own arguments. The UInt16 sub ID is
        /// widened to int before pushing, so it goes out as an int.
        /// </summary>
        private void AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Requests a change to the given source, tagged with an app ID. Returns -1 if the remote
        /// call fails; otherwise it returns whatever code the remote side wrote into ret.
        /// </summary>
        unsafe public int SetSource(Source sourceType, string appID = "NoAppId")
        {
            Logger.Info("SetSource(Source sourceType, string appID)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            // ValueWrapper holds the address of the local ret, which is valid only while this
            // method runs. For that reason Destroy is called before return and the helper must not
            // be kept past this method.
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            helper.PushIn(sourceType);
            // Both branches push the app ID as one UTF-8 string in the slot after the source type;
            // the default argument ends up sending the text "NoAppId".
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(mstr);
            }
            else
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8(appID);
                helper.PushIn(mstr);
            }

            // The last argument to Run is false in every method here. If Run fails, ret is forced
            // to -1 whatever the remote side may have written, so callers cannot tell a transport
            // failure apart from a remote -1.
            if (!helper.Run(tvsConnection, interfaceName, "SetSource", (int)FunctionCode.SetSource, false))
            {
                Logger.Error("Fail: Run(sourceType=" + sourceType + ", appId=" + appID + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(sourceType=" + sourceType + ", appId=" + appID + ") rtn=" + ret);
            }
            // Releases the helper on both the success and failure paths; an exception thrown
            // earlier in the method would skip this call.
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Overload that also sends a 64-bit service ID between the source type and the app ID. It
        /// uses function code SetSource2 (1) but the same remote name as the simpler overload.
        /// </summary>
        unsafe public int SetSource(Source sourceType, UInt64 serviceId, string appID = "NoAppId")
        {
            Logger.Info("SetSource(Source sourceType, ulong serviceId, string appID)");
            int ret = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);

            helper.PushIn(sourceType);
            helper.PushIn(serviceId);
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(mstr);
            }
            else
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8(appID);
                helper.PushIn(mstr);
            }

            if (!helper.Run(tvsConnection, interfaceName, "SetSource", (int)FunctionCode.SetSource2, false))
            {
                Logger.Error("Fail: Run(sourceType=" + sourceType + ", serviceId=" + serviceId + ", appID=" + appID + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(sourceType=" + sourceType + ", serviceId=" + serviceId + ", appID=" + appID + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Returns the current source from the IPC cache when it has one, and otherwise asks the
        /// remote side. The two paths give different return values: a cache hit always returns 1,
        /// while a remote call returns the remote code or -1.
        /// </summary>
        unsafe public int GetCurrentSourceInfo(ref Source source)
        {
            int ret = -1;
            // ret is passed by ref to receive the cached value as an int, which is then cast to
            // Source. For example, a cached 5 becomes (Source)5 and the method returns 1.
            if (IPCCacheUtil.Instance().GetData(tvsHandle, EIPCCacheRequestId.IPCCACHE_CURRENT_APP_SOURCE_INFO, ref ret))
            {
                source = (Source)ret;
                Logger.Info("IPCCacheUtil returned: source=" + source);
                return 1;
            }
            else
            {
                // ret is reset here because GetData took it by ref and may have changed it even on
                // a miss. Without the reset, a stale value could be reported if the remote side
                // writes nothing.
                ret = -1;
                MarshalHelperProxy helper = new MarshalHelperProxy();
                helper.PushOut(new ValueWrapper(&ret, typeof(int)));
                AddInterfaceProfiling(helper);
                // src starts as Undefined and is copied into the caller's source only after a
                // successful Run, so on failure the caller's value is left unchanged.
                Source src = Source.Undefined;
                helper.PushOut(new ValueWrapper(&src, typeof(Source)));
                if (!helper.Run(tvsConnection, interfaceName, "GetCurrentSourceInfo", (int)FunctionCode.GetCurrentSourceInfo, false))
                {
                    Logger.Error("Fail: Run() rtn=" + ret);
                    ret = -1;
                }
                else
                {
                    source = src;
                    Logger.Info("Run() returned: source=" + source + ", rtn=" + ret);
                }
                helper.Destroy();

                return ret;
            }
        }

        /// <summary>
        /// Reads the source state through a local that starts at None. The caller's sourceState is
        /// overwritten only when Run succeeds.
        /// </summary>
        unsafe public int GetSourceState(ref SourceState sourceState)
        {

            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            SourceState src = SourceState.None;
            helper.PushOut(new ValueWrapper(&src, typeof(SourceState)));
            if (!helper.Run(tvsConnection, interfaceName, "GetSourceState", (int)FunctionCode.GetSourceState, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                sourceState = src;
                Logger.Info("Run() returned: sourceState=" + sourceState + ", rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Fetches a flag into the local var, which starts false, and copies it to result only on
        /// success. The int return code, not result, tells whether the call worked.
        /// </summary>
        unsafe public int IsActive(ref bool result)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            bool var = false;
            helper.PushOut(new ValueWrapper(&var, typeof(bool)));
            if (!helper.Run(tvsConnection, interfaceName, "IsActive", (int)FunctionCode.IsActive, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                result = var;
                Logger.Info("Run() returned: result=" + result + ", rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// The sources list is pushed as input and the caller's existing dictionary is pushed as
        /// the output slot; status is never reassigned, so any results land in that same instance.
        /// A null sources throws at the first log line, before any helper is created.
        /// </summary>
        unsafe public int CheckSourceStatus(List<Source> sources, ref SortedDictionary<Source, SourceStatus> status)
        {
            Logger.Info("sources.Count=" + sources.Count);
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            helper.PushIn(sources);
            helper.PushOut(status);

            if (!helper.Run(tvsConnection, interfaceName, "CheckSourceStatus", (int)FunctionCode.CheckSourceStatus, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Takes no arguments beyond the handle fields and returns the remote code, or -1 on
        /// failure.
        /// </summary>
        unsafe public int DeactivateSource()
        {
            Logger.Info("SetSource(Source sourceType, string appID)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            if (!helper.Run(tvsConnection, interfaceName, "DeactivateSource", (int)FunctionCode.DeactivateSource, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Sends the layout as a UTF-8 string after the handle fields.
        /// </summary>
        unsafe public int SetPBPLayout(string layout)
        {
            Logger.Info("SetPBPLayout(string layout)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            MarshalableStringUTF8 mstr = new MarshalableStringUTF8(layout);
            helper.PushIn(mstr);
            if (!helper.Run(tvsConnection, interfaceName, "SetPBPLayout", (int)FunctionCode.SetPBPLayout, false))
            {
                Logger.Error("Fail: Run(layout=" + layout + ") returned: rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(layout=" + layout + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Receives the layout into an empty UTF-8 wrapper and copies its text to layout only after
        /// a successful Run. On failure the error log prints the caller's unchanged layout.
        /// </summary>
        unsafe public int GetPBPLayout(ref string layout)
        {
            Logger.Info("GetPBPLayout(string layout)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            // Created empty so the helper has an output buffer to fill; mstr.Str is read only
            // after Run reports success.
            MarshalableStringUTF8 mstr = new MarshalableStringUTF8();
            helper.PushOut(mstr);
            if (!helper.Run(tvsConnection, interfaceName, "GetPBPLayout", (int)FunctionCode.GetPBPLayout, false))
            {
                Logger.Error("Fail: Run() returned: layout=" + layout + ", rtn=" + ret);
                ret = -1;
            }
            else
            {
                layout = mstr.Str;
                Logger.Info("Run() returned: layout=" + layout + ", rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Sends the count as a uint after the handle fields; the value is not range-checked here.
        /// </summary>
        unsafe public int SetPBPSourceCount(uint sourceCount)
        {
            Logger.Info("SetPBPSourceCount(uint sourceCount)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            helper.PushIn(sourceCount);
            if (!helper.Run(tvsConnection, interfaceName, "SetPBPSourceCount", (int)FunctionCode.SetPBPSourceCount, false))
            {
                Logger.Error("Fail: Run(sourceCount=" + sourceCount + ") returned: rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(sourceCount=" + sourceCount + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Result goes to the local res, which starts at 0, and is copied to sourceCount on
        /// success. The failure log shows the caller's old sourceCount, not res.
        /// </summary>
        unsafe public int GetPBPSourceCount(ref uint sourceCount)
        {
            Logger.Info("GetPBPSourceCount(ref uint sourceCount)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            uint res = 0;
            helper.PushOut(new ValueWrapper(&res, typeof(uint)));
            if (!helper.Run(tvsConnection, interfaceName, "GetPBPSourceCount", (int)FunctionCode.GetPBPSourceCount, false))
            {
                Logger.Error("Fail: Run() returned: sourceCount=" + sourceCount + ", rtn=" + ret);
                ret = -1;
            }
            else
            {
                sourceCount = res;
                Logger.Info("Run() returned: sourceCount=" + sourceCount + ", rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Sends the order as a single uint; no validation is done here.
        /// </summary>
        unsafe public int SetPBPSourceOrder(uint sourceOrder)
        {
            Logger.Info("SetPBPSourceOrder(uint  sourceOrder)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            helper.PushIn(sourceOrder);
            if (!helper.Run(tvsConnection, interfaceName, "SetPBPSourceOrder", (int)FunctionCode.SetPBPSourceOrder, false))
            {
                Logger.Error("Fail: Run(sourceOrder=" + sourceOrder + ") returned: rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(sourceOrder=" + sourceOrder + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Same output pattern as GetPBPSourceCount: the remote value lands in res and reaches
        /// sourceOrder only when Run succeeds.
        /// </summary>
        unsafe public int GetPBPSourceOrder(ref uint sourceOrder)
        {
            Logger.Info("GetPBPSourceOrder(ref uint sourceOrder)");

            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            uint res = 0;
            helper.PushOut(new ValueWrapper(&res, typeof(uint)));
            if (!helper.Run(tvsConnection, interfaceName, "GetPBPSourceOrder", (int)FunctionCode.GetPBPSourceOrder, false))
            {
                Logger.Error("Run() returned: sourceOrder=" + sourceOrder + ", rtn=" + ret);
                ret = -1;
            }
            else
            {
                sourceOrder = res;
                Logger.Info("Run() returned: sourceOrder=" + sourceOrder + ", rtn=" + ret);
            }
            helper.Destroy();

            return ret;
        }

        /// <summary>
        /// Sends focus followed by focusType, in that order, after the handle fields.
        /// </summary>
        unsafe public int SetPBPFocus(uint focus, FocusType focusType)
        {
            Logger.Info("SetPBPFocus(uint focus)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            helper.PushIn(focus);
            helper.PushIn(focusType);
            if (!helper.Run(tvsConnection, interfaceName, "SetPBPFocus", (int)FunctionCode.SetPBPFocus, false))
            {
                Logger.Error("Run(focus=" + focus + ", focusType=" + focusType + ") returned: rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(focus=" + focus + ", focusType=" + focusType + ") returned: rtn=" + ret);
            }
            helper.Destroy();

            return ret;
        }

        /// <summary>
        /// Pushes the uint output slot before the focusType input, so the order of slots matches
        /// the order of the Push calls. Only focus is written back to the caller, and only after
        /// success.
        /// </summary>
        unsafe public int GetPBPFocus(ref uint focus, FocusType focusType)
        {
            Logger.Info("GetPBPFocus(ref uint focus)");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            uint res = 0;
            helper.PushOut(new ValueWrapper(&res, typeof(uint)));
            helper.PushIn(focusType);
            if (!helper.Run(tvsConnection, interfaceName, "GetPBPFocus", (int)FunctionCode.GetPBPFocus, false))
            {
                Logger.Error("Fail: Run(focusType=" + focusType + ") returned: focus=" + focus + ", rtn=" + ret);
                ret = -1;
            }
            else
            {
                focus = res;
                Logger.Info("Run(focusType=" + focusType + ") returned: focus=" + focus + ", rtn=" + ret);
            }
            helper.Destroy();

            return ret;
        }

        /// <summary>
        /// Same argument layout as the first SetSource (source type, then UTF-8 app ID) but under
        /// function code SetPreviewSource (42).
        /// </summary>
        unsafe public int SetPreviewSource(Source sourceType, string appID = "NoAppId")
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            helper.PushIn(sourceType);
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(mstr);
            }
            else
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8(appID);
                helper.PushIn(mstr);
            }

            if (!helper.Run(tvsConnection, interfaceName, "SetPreviewSource", (int)FunctionCode.SetPreviewSource, false))
            {
                Logger.Error("Fail: Run(sourceType=" + sourceType + ", appID=" + appID + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(sourceType=" + sourceType + ", appID=" + appID + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Sends source type, 64-bit service ID and app ID in that order under function code
        /// SetPreviewSource_2 (43).
        /// </summary>
        unsafe public int SetPreviewSource(Source sourceType, UInt64 serviceId, string appID = "NoAppId")
        {
            Logger.Info("SetSource(Source sourceType, ulong serviceId, string appID)");
            int ret = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);

            helper.PushIn(sourceType);
            helper.PushIn(serviceId);
            if (appID == "NoAppId")
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8("NoAppId");
                helper.PushIn(mstr);
            }
            else
            {
                MarshalableStringUTF8 mstr = new MarshalableStringUTF8(appID);
                helper.PushIn(mstr);
            }

            if (!helper.Run(tvsConnection, interfaceName, "SetPreviewSource_2", (int)FunctionCode.SetPreviewSource_2, false))
            {
                Logger.Error("Fail: Run(sourceType=" + sourceType + ", serviceId=" + serviceId + ", appID=" + appID + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(sourceType=" + sourceType + ", serviceId=" + serviceId + ", appID=" + appID + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Reads one Source into a local that starts at Undefined. Unlike GetCurrentSourceInfo it
        /// never checks the IPC cache and always makes the remote call.
        /// </summary>
        unsafe public int GetCurrentSourceInfoBeforePreview(ref Source source)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            Source src = Source.Undefined;
            helper.PushOut(new ValueWrapper(&src, typeof(Source)));
            if (!helper.Run(tvsConnection, interfaceName, "GetCurrentSourceInfoBeforePreview", (int)FunctionCode.GetCurrentSourceInfoBeforePreview, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                source = src;
                Logger.Info("Run() returned: source=" + source + ", rtn=" + ret);
            }
            helper.Destroy();

            return ret;
        }

        /// <summary>
        /// Sends only the handle fields and returns the remote code, or -1 when Run fails.
        /// </summary>
        unsafe public int StopPreviewSource()
        {
            Logger.Info("StopPreviewSource()");
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            if (!helper.Run(tvsConnection, interfaceName, "StopPreviewSource", (int)FunctionCode.StopPreviewSource, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run() returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Sends the order string as UTF-8; a null or empty string is passed to the wrapper as
        /// given.
        /// </summary>
        unsafe public int SetMultiScreenOrder(string order)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            MarshalableStringUTF8 mstr = new MarshalableStringUTF8(order);
            helper.PushIn(mstr);
            if (!helper.Run(tvsConnection, interfaceName, "SetMultiScreenOrder", (int)FunctionCode.SetMultiScreenOrder, false))
            {
                Logger.Error("Fail: Run(order=" + order + ") rtn=" + ret);
                ret = -1;
            }
            else
            {
                Logger.Info("Run(order=" + order + ") returned: rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Fills an empty UTF-8 wrapper and assigns its text to order only after success, so on
        /// failure order keeps its earlier value.
        /// </summary>
        unsafe public int GetMultiScreenOrder(ref string order)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            MarshalableStringUTF8 mstr = new MarshalableStringUTF8();
            helper.PushOut(mstr);

            if (!helper.Run(tvsConnection, interfaceName, "GetMultiScreenOrder", (int)FunctionCode.GetMultiScreenOrder, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                order = mstr.Str;
                Logger.Info("Run() returned: order=" + order + ", rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }

        /// <summary>
        /// Replaces the caller's list reference with the one filled by the helper, but only on
        /// success. On failure the caller's original list, which may be null, stays in place.
        /// </summary>
        unsafe public int GetWeakSignalHistory(ref List<string> signalHistory)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&ret, typeof(int)));
            AddInterfaceProfiling(helper);
            // A fresh list is handed to the helper as the output slot, so the caller's list is
            // never filled in place. The Count logged after success comes from this new list.
            List<string> strHist = new List<string>();
            helper.PushOut(strHist);
            if (!helper.Run(tvsConnection, interfaceName, "GetWeakSignalHistory", (int)FunctionCode.GetWeakSignalHistory, false))
            {
                Logger.Error("Fail: Run() rtn=" + ret);
                ret = -1;
            }
            else
            {
                signalHistory = strHist;
                Logger.Info("Run() returned: signalHistory.Count=" + signalHistory.Count + ", rtn=" + ret);
            }
            helper.Destroy();
            return ret;
        }
    }
}
