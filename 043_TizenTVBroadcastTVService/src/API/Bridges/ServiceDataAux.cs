/*
 * Forwards queries about a broadcast service's audio, hybrid subtitle, teletext, hard-of-hearing
 * and audio-description data to a remote interface over a shared TVServiceAPIConnection. Each
 * method builds a fresh MarshalHelperProxy and pushes an out slot for the integer result first. It
 * then pushes the handle's profile id and sub id, then the call's own inputs and out slots, and
 * calls Run with the method name and its FunctionCode. On success the received values reach the
 * caller; on a failed Run the result is forced to -1 and the caller's ref arguments are not
 * assigned. The proxy is destroyed on both paths before returning.
 */
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;
using System;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    /// <summary>
    /// One instance is bound to the profile id and sub id given at construction, and every call it
    /// makes carries that pair.
    /// </summary>
    internal class ServiceDataAux : TVSDisposable, IServiceDataAux
    {
        /// <summary>
        /// Set once in the constructor and passed to every Run call.
        /// </summary>
        TVServiceAPIConnection tvsConnection = null;

        /// <summary>
        /// The same name is used both to wait for the interface and in every Run call, so the two
        /// must stay in step.
        /// </summary>
        string interfaceName = "com.quavilor.IServiceDataAux";

        /// <summary>
        /// Holds the profile and sub id that _AddInterfaceProfiling sends with each call.
        /// </summary>
        TVSHandle tvsHandle = new TVSHandle();

        internal ServiceDataAux(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsConnection = pTVSConnection;

            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;

            // Waits for the remote interface before the object is handed out; the methods do not
            // check for it again.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ServiceDataAux -> interface ready");
        }

        /// <summary>
        /// Each method passes its value here to Run together with the matching method-name string;
        /// for example GetHybridSBT sends 7.
        /// </summary>
        internal enum FunctionCode
        {
            SizeOfAudio = 0,
            GetAudio = 1,
            SizeOfAudioDescription = 2,
            GetAudioDescription = 3,
            SizeOfTTX = 4,
            GetTTX = 5,
            SizeOfHybridSBT = 6,
            GetHybridSBT = 7,
            GetComponentByPID = 8,
            GetComponentByTag = 9,
            GetAllComponents = 10,
            CheckHardOfHearingSBT = 11,
            GetPreferredAudio = 12,
            SizeOfISDBText = 13,
            GetISDBText = 14,
            GetPreferredHybridSBT = 15,
            ReturnChannelAccessAllowed = 16,
            InteractiveServiceAllowed = 17,
            CheckAudioDescription = 18,
            SizeOfCaption = 19,
            GetPreferredCaption = 20,
            GetCaption = 21,
            CheckSpokenSubtitles = 22,
            SizeOfSpokenSubtitles = 23,
            GetSpokenSubtitles = 24,
        }

        /// <summary>
        /// Called right after the result slot is pushed, so these two values are the first inputs
        /// of every remote call made by this class.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            // The ushort sub id is widened to int, so it is pushed as a 32-bit value.
            helper.PushIn((int)tvsHandle.subId);
        }

        #region IServiceDataAux implementation
        /// <summary>
        /// Returns the remote result code; size is assigned only when Run succeeds, otherwise it
        /// keeps the caller's value.
        /// </summary>
        public unsafe int SizeOfAudio(ulong serviceId, ref uint size)
        {
            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            // The wrapper gets the address of the local rtn, so Run can write the remote result
            // code straight into it.
            proxyHelper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);

            UInt32 _size = 0;
            // A local is wrapped instead of the ref parameter, since taking the address of a ref
            // parameter would need fixed; it also keeps size untouched until success is known.
            proxyHelper.PushOut(new ValueWrapper(&_size, _size.GetType()));

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "SizeOfAudio", (int)FunctionCode.SizeOfAudio);

            // The error log shows rtn as Run left it, and only then is it reset to -1, so callers
            // see one failure code whatever came back.
            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received data
                size = _size;
                Logger.Info(string.Format("Run(serviceId={0}) returned: size={1}, rtn={2}", serviceId, size, rtn));
            }

            // Destroy is called on both the success and failure paths, after the received values
            // have been copied out.
            proxyHelper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Unlike the size methods, audio is pushed as an out object itself, so the caller's
        /// instance is filled in place and there is no copy step after Run.
        /// </summary>
        public unsafe int GetAudio (ulong serviceId, UInt32 index, AudioInformation audio)
        {
            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            proxyHelper.PushOut(new ValueWrapper (&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);
            proxyHelper.PushIn(index);
            proxyHelper.PushOut(audio);

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "GetAudio", (int)FunctionCode.GetAudio);


            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}, index={1}) rtn={2}", serviceId, index, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received data
                Logger.Info(string.Format("Run(serviceId={0} index={1}) returned: audio={2}, rtn={3}", serviceId, index, audio, rtn));
            }
            proxyHelper.Destroy();
            return rtn;
        }
        
        /// <summary>
        /// Same sequence as SizeOfAudio, sent with FunctionCode 6; size changes only on success.
        /// </summary>
        public unsafe int SizeOfHybridSBT(ulong serviceId, ref UInt32 size)
        {
            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            proxyHelper.PushOut(new ValueWrapper (&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);

            UInt32 _size = 0;
            proxyHelper.PushOut(new ValueWrapper (&_size, _size.GetType()));

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "SizeOfHybridSBT", (int)FunctionCode.SizeOfHybridSBT);

            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received data
                size = _size;
                Logger.Info(string.Format("Run(serviceId={0}) returned: size={1}, rtn={2}", serviceId, size, rtn));
            }

            proxyHelper.Destroy();

            return rtn;
        }


        /// <summary>
        /// Returns two outputs in push order: language through a local wrapper, copied back only on
        /// success, and hybridSbt filled in place.
        /// </summary>
        public unsafe int GetHybridSBT (ulong serviceId, UInt32 index, ref LanguageCode language, HybridSBT hybridSbt)
        {
            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            proxyHelper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);
            proxyHelper.PushIn(index);

            // Starts as Undefined, but the caller only sees the value Run writes, because the copy
            // happens in the success branch.
            LanguageCode _language = LanguageCode.Undefined;
            proxyHelper.PushOut(new ValueWrapper (&_language, _language.GetType()));

            proxyHelper.PushOut(hybridSbt);

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "GetHybridSBT", (int)FunctionCode.GetHybridSBT);

            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}, index={1}) rtn={2}", serviceId, index, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received datas
                language = _language;

                Logger.Info(string.Format("Run(serviceId={0}, index={1}) returned: language={2}, rtn={3}", serviceId, index, language, rtn));
            }

            proxyHelper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Pushes a new TTX instead of the caller's, and on success replaces the caller's reference
        /// with it; on failure ttx still refers to what the caller passed.
        /// </summary>
        public unsafe int GetTTX(ulong serviceId, UInt32 index, ref TTX ttx)
        {
            Logger.Error(string.Format("serviceId={0} index={1}", serviceId, index));
            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            proxyHelper.PushOut(new ValueWrapper (&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);
            proxyHelper.PushIn(index);

            TTX _ttx = new TTX ();

            proxyHelper.PushOut(_ttx);
            Logger.Debug("run");
            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "GetTTX", (int)FunctionCode.GetTTX);

            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}, index={1}) rtn={2}", serviceId, index, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received datas
                ttx = _ttx;

                Logger.Info(string.Format("Run(serviceId={0}, index={1}) returned: rtn={2}", serviceId, index, rtn));
            }

            proxyHelper.Destroy();

            return rtn;
        }

        /// <summary>
        /// The bool answer and the int status travel separately: exist is copied from the local
        /// only on success, and the return value is the remote code or -1.
        /// </summary>
        public unsafe int CheckHardOfHearingSBT(ulong serviceId, ref bool exist)
        {
            Logger.Debug(string.Format("serviceId={0}", serviceId));

            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();

            proxyHelper.PushOut(new ValueWrapper (&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);

            bool _exist = false;
            proxyHelper.PushOut(new ValueWrapper (&_exist, _exist.GetType()));

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "CheckHardOfHearingSBT", (int)FunctionCode.CheckHardOfHearingSBT);

            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received datas
                exist = _exist;


                Logger.Info(string.Format("Run(serviceId={0}) returned: rtn={1}", serviceId, rtn));
            }

            proxyHelper.Destroy();

            return rtn;
        }

        /// <summary>
        /// Same sequence as CheckHardOfHearingSBT but sent with FunctionCode 18.
        /// </summary>
        public unsafe int CheckAudioDescription(ulong serviceId, ref bool exist)
        {
            Logger.Debug(string.Format("serviceId={0}", serviceId));

            int rtn = -1;

            MarshalHelperProxy proxyHelper = new MarshalHelperProxy();
           
            proxyHelper.PushOut(new ValueWrapper (&rtn, rtn.GetType()));
            _AddInterfaceProfiling(proxyHelper);
            proxyHelper.PushIn(serviceId);

            bool _exist = false;
            proxyHelper.PushOut(new ValueWrapper (&_exist, _exist.GetType()));

            bool runRtn = proxyHelper.Run(tvsConnection, interfaceName, "CheckAudioDescription", (int)FunctionCode.CheckAudioDescription);

            if (false == runRtn)
            {
                Logger.Error(string.Format("Fail: Run(serviceId={0}) rtn={1}", serviceId, rtn));
                rtn = -1;
            }
            else
            {
                //Retrieve received datas
                exist = _exist;

                Logger.Info(string.Format("Run(serviceId={0}) returned: rtn={1}", serviceId, rtn));
            }

            proxyHelper.Destroy();

            return rtn;
        }
        #endregion
    }
}
