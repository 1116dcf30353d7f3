/*
 * Implements the service calls as thin wrappers over P/Invoke functions in the native bridge. Each
 * wrapper first checks a feature flag, then returns the native result unchanged. The flag is read
 * from system configuration once, in the private constructor, which runs on the first access to
 * the lazily created Instance. Because the wrappers are reached through Instance, the flag is set
 * before any check runs, and when it is false every wrapper throws NotImplementedException instead
 * of calling the native library.
 */
using System;
using Tizen;
using static Tizen.TV.AIInterpreter.Interop;

namespace Tizen.TV.AIInterpreter
{
    internal class AIInterpreterImpl
    {
        #region Constants
        private const string LOG_TAG = "AIS_CSAPI";
        #endregion Constants

        private static AIInterpreterImpl _instance;
        /// <summary>
        /// Like every wrapper below, this calls CheckServiceEnabled first, so on an unsupported
        /// device the exception is thrown before any native function is called.
        /// </summary>
        internal bool InitService()
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_Initialize();

            return ret;
        }

        internal bool FiniService()
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_Finalize();

            return ret;
        }

        internal bool RegisterEventCallback(AIS_OnEventCallback callback, IntPtr pUserData)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_RegisterEventCallback(callback, pUserData);

            return ret;
        }

        internal bool RegisterUIControlEventCallback(AIS_OnUIControlEventCallback callback, IntPtr pUserData)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_RegisterUIControlEventCallback(callback, pUserData);

            return ret;
        }

        internal bool RegisterUIDataEventCallback(AIS_OnUIDataCallback callback, IntPtr pUserData)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_RegisterUIDataEventCallback(callback, pUserData);

            return ret;
        }

        internal bool Prepare(AIS_MODE_TYPE eModeType, AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_Prepare(eModeType, eFromLanguage, eToLanguage);

            return ret;
        }

        internal bool Unprepare()
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_Unprepare();

            return ret;
        }

        internal bool SetSource(AIS_DATA_SOURCE_TYPE eSource)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_SetSource(eSource);

            return ret;
        }

        internal bool DataFeed(AISDataStream inputData)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_DataFeed(inputData);

            return ret;
        }

        internal string Interpret(string inputData)
        {
            CheckServiceEnabled();
            string ret = BridgeAPI.AIS_Interpret(inputData);

            return ret;
        }

        internal bool SetLanguage(AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_SetLanguage(eFromLanguage, eToLanguage);

            return ret;
        }

        internal bool GetServiceInfo(ref string sServiceInfo)
        {
            CheckServiceEnabled();
            bool ret = BridgeAPI.AIS_GetServiceInfo(ref sServiceInfo);

            return ret;
        }

        /// <summary>
        /// Created on first access rather than at type load, which defers the configuration lookup
        /// in the constructor until a caller first needs the service.
        /// </summary>
        internal static AIInterpreterImpl Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AIInterpreterImpl();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Reads a custom boolean from the TV system configuration under serviceFmsKey; its result
        /// decides whether the wrappers are allowed to run.
        /// </summary>
        internal bool GetServiceEnabled()
        {
            return Tizen.TV.System.Config.system_info.GetCustomBoolean(serviceFmsKey);
        }

        /// <summary>
        /// This gate is shared by all wrappers. When isSupported is false it throws
        /// NotImplementedException, so callers see an exception rather than a false return on
        /// unsupported devices.
        /// </summary>
        internal void CheckServiceEnabled()
        {
            if (!isSupported)
                throw new NotImplementedException();
        }

        /// <summary>
        /// Private, so instances come only from the Instance property. It stores the configuration
        /// result in the static isSupported field that CheckServiceEnabled reads.
        /// </summary>
        private AIInterpreterImpl()
        {
            isSupported = GetServiceEnabled();
        }

        ~AIInterpreterImpl()
        {
        }

        #region Declarations
        static string serviceFmsKey = "com.quavilor/featureconf/ai_interpreter_service.supported";

        /// <summary>
        /// Starts false, so the gate rejects calls until the constructor has read the
        /// configuration.
        /// </summary>
        static bool isSupported = false;
        #endregion Declarations
    }
}
