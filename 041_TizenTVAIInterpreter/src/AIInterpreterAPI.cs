/*
 * Exposes the interpreter service as a process-wide singleton whose instance methods each forward
 * to the internal implementation singleton and return its result unchanged. Callback registration
 * also stores each delegate in a static field before passing it on. Each forwarded call can throw
 * NotImplementedException when the device's feature flag for the service is off.
 */
using System;

namespace Tizen.TV.AIInterpreter
{
    public class AIInterpreterAPI : IAIInterpreterAPI
    {
        private const string LOG_TAG = "AIS_CSAPI";
        /// <summary>
        /// Created eagerly by the static initializer, so GetInstance returns the same object on
        /// every call.
        /// </summary>
        private static readonly AIInterpreterAPI _Instance = new AIInterpreterAPI();
        /// <summary>
        /// These static fields keep the registered delegates reachable. The marshaler gives native
        /// code a function pointer, and without a live managed reference the delegate could be
        /// garbage-collected while native code still calls it.
        /// </summary>
        private static AIS_OnEventCallback my_AIS_OnEventCallback;
        private static AIS_OnUIControlEventCallback my_AIS_OnUIControlEventCallback;
        private static AIS_OnUIDataCallback my_AIS_OnUIDataCallback;

        public static AIInterpreterAPI GetInstance()
        {
            return _Instance;
        }

        public bool InitializeService()
        {
            return AIInterpreterImpl.Instance.InitService();
        }

        public bool FinalizeService()
        {
            return AIInterpreterImpl.Instance.FiniService();
        }

        public bool RegisterEventCallback(AIS_OnEventCallback callback, IntPtr pUserData)
        {
            // Overwriting the stored delegate before registering drops the reference to any
            // earlier callback of this kind, so only the latest one stays reachable from here.
            my_AIS_OnEventCallback = callback;
            return AIInterpreterImpl.Instance.RegisterEventCallback(my_AIS_OnEventCallback, pUserData);
        }

        public bool RegisterUIControlEventCallback(AIS_OnUIControlEventCallback callback, IntPtr pUserData)
        {
            my_AIS_OnUIControlEventCallback = callback;
            return AIInterpreterImpl.Instance.RegisterUIControlEventCallback(my_AIS_OnUIControlEventCallback, pUserData);
        }

        public bool RegisterUIDataEventCallback(AIS_OnUIDataCallback callback, IntPtr pUserData)
        {
            my_AIS_OnUIDataCallback = callback;
            return AIInterpreterImpl.Instance.RegisterUIDataEventCallback(my_AIS_OnUIDataCallback, pUserData);
        }

        public bool Prepare(AIS_MODE_TYPE eModeType, AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage)
        {
            return AIInterpreterImpl.Instance.Prepare(eModeType, eFromLanguage, eToLanguage);
        }

        public bool SetSource(AIS_DATA_SOURCE_TYPE eSource)
        {
            return AIInterpreterImpl.Instance.SetSource(eSource);
        }

        public bool Unprepare()
        {
            return AIInterpreterImpl.Instance.Unprepare();
        }

        public bool DataFeed(AISDataStream inputData)
        {
            return AIInterpreterImpl.Instance.DataFeed(inputData);
        }

        /// <summary>
        /// Failure is not reported as a bool here, so callers can only judge the outcome from the
        /// returned string.
        /// </summary>
        public string Interpret(string inputData)
        {
            return AIInterpreterImpl.Instance.Interpret(inputData);
        }

        public bool SetLanguage(AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage)
        {
            return AIInterpreterImpl.Instance.SetLanguage(eFromLanguage, eToLanguage);
        }

        /// <summary>
        /// The string is passed by reference all the way down to the native call, so its value
        /// after the call comes from there, and the bool reports success.
        /// </summary>
        public bool GetServiceInfo(ref string sServiceInfo)
        {
            return AIInterpreterImpl.Instance.GetServiceInfo(ref sServiceInfo);
        }
    }
}
