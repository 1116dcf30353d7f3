/*
 * Wraps a remote caption and subtitle data interface behind plain methods that return an int
 * status and fill ref outputs. Each method builds a MarshalHelperProxy, pushes a slot for the
 * status, then the stored profile and sub id, then its own arguments and output slots, calls Run
 * with the function's name and enum code, and destroys the helper. The constructor must finish
 * first: it stores the connection and handle fields that every call reads, and calls
 * WaitForCreateInterface for this interface name. On a failed Run the status is forced to -1 and
 * the caller's ref arguments are left as they were.
 */
using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class DataControl : TVSDisposable, IDataControl
    {
        /// <summary>
        /// Each member's name is sent as a string and its implicit ordinal as the numeric code,
        /// counting from zero: GetCaptionDataMode is 0 and CheckCaptionExists is 17. Reordering or
        /// inserting members changes the codes that are sent.
        /// </summary>
        internal enum FunctionCode
        {
            GetCaptionDataMode,
            GetDefaultCaptionService,
            GetCaptionLanguage,
            SetCurrentTTX,
            GetCurrentTTX,
            SetCurrentHybridSBT,
            GetCurrentHybridSBT,
            GetPreferredTTXSubtitle,
            GetPreferredHybridSBT,
            SetCurrentISDBText,
            SetCurrentISDBTextService,
            GetSTCCount,
            GetCurrentISDBText,
            SetCurrentCaption,
            GetCurrentCaption,
            GetPreferredCaption,
            SetSubtitleSystem,
            CheckCaptionExists
        }

        private TVServiceAPIConnection tvsConnection = null;

        /// <summary>
        /// The same name is passed to WaitForCreateInterface and to every Run call, so both must
        /// refer to the same remote interface.
        /// </summary>
        private string interfaceName = "com.quavilor.IDataControl";

        /// <summary>
        /// The profile and sub id are set once in the constructor and then pushed into every
        /// request by _AddInterfaceProfiling.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();

        internal DataControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;
            // The constructor does not return until WaitForCreateInterface returns, so the methods
            // below are only reachable afterwards.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug(nameof(DataControl) + " -> interface ready");
        }

        /// <summary>
        /// Pushes the profile id and then the sub id widened from ushort to int. Every method calls
        /// this right after pushing the status slot, so the handle always comes before the method's
        /// own arguments.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        public unsafe int GetCaptionDataMode(ref CaptionDataMode mode)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            // The wrapper holds the address of the local ret, so Run can write the status into it.
            // The helper is destroyed before the method returns, while that stack slot is still
            // valid. If nothing is written, ret keeps -1.
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            _AddInterfaceProfiling(helper);
            // temp starts as Invalid and is copied into mode only on success, so a failed call
            // leaves the caller's value unchanged.
            CaptionDataMode temp = CaptionDataMode.Invalid;
            helper.PushOut(new ValueWrapper((void*)&temp, typeof(CaptionDataMode)));

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetCaptionDataMode.ToString(), (int)FunctionCode.GetCaptionDataMode, false))
            {
                Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                // Whatever ret held after a failed Run, the caller always receives -1.
                ret = -1;
            }
            else
            {
                mode = temp;
                Logger.Info(String.Format("Run() returned: mode={0}, rtn={1}", mode, ret));
            }
            helper.Destroy();

            return ret;
        }


        public unsafe int SetCurrentHybridSBT(uint index)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            _AddInterfaceProfiling(helper);
            // index is pushed as an input after the handle, and the only output is the status.
            helper.PushIn(index);

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.SetCurrentHybridSBT.ToString(), (int)FunctionCode.SetCurrentHybridSBT, false))
            {
                Logger.Error(String.Format("Fail: Run(index={0}) rtn={1}", index, ret));
                ret = -1;
            }
            else
            {
                Logger.Info(String.Format("Run(index={0}) returned: rtn={1}", index, ret));
            }
            helper.Destroy();

            return ret;
        }


        public unsafe int GetCurrentHybridSBT(ref LanguageCode language, ref uint index)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            _AddInterfaceProfiling(helper);
            // Two outputs are pushed, the language first and then the index. Both are copied back
            // only when Run succeeds.
            LanguageCode tempLanguage = LanguageCode.Unknown;
            helper.PushOut(new ValueWrapper((void*)&tempLanguage, typeof(LanguageCode)));
            uint tempSBT = 0;
            helper.PushOut(new ValueWrapper((void*)&tempSBT, typeof(uint)));

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.GetCurrentHybridSBT.ToString(), (int)FunctionCode.GetCurrentHybridSBT, false))
            {
                Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                ret = -1;
            }
            else
            {
                language = tempLanguage;
                index = tempSBT;
                Logger.Info(String.Format("Run() returned: language={0}, index={1}, rtn={2}", language, index, ret));
            }
            helper.Destroy();

            return ret;
        }
        
        /// <summary>
        /// The method name differs from the enum member, but the request uses CheckCaptionExists,
        /// whose code is 17.
        /// </summary>
        public unsafe int CheckCaptionExist(ref bool exist)
        {
            int ret = -1;
            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper((void*)&ret, typeof(int)));
            _AddInterfaceProfiling(helper);
            bool tmpExist = false;
            helper.PushOut(new ValueWrapper((void*)&tmpExist, typeof(bool)));

            if (!helper.Run(tvsConnection, interfaceName, FunctionCode.CheckCaptionExists.ToString(), (int)FunctionCode.CheckCaptionExists, false))
            {
                Logger.Error(String.Format("Fail: Run() rtn={0}", ret));
                ret = -1;
            }
            else
            {
                exist = tmpExist;
                Logger.Info(String.Format("Run() returned: exist={0}, rtn={1}", exist, ret));
            }
            helper.Destroy();

            return ret;
        }

    }
}
