using System;
using System.Runtime.InteropServices;
namespace Tizen.TV.AIInterpreter
{
    internal static class Interop
    {
        internal static class Libraries
        {
            /// <summary>
            /// The library is loaded by absolute path, so it must sit at exactly this location on
            /// the device.
            /// </summary>
            public const string Bridge = "/usr/lib/libcapi-ai-interpreter-tv.so";
        }

        /// <summary>
        /// Default marshalling applies throughout. A bool travels as a 4-byte int, strings as UTF-8
        /// char pointers on Tizen, delegates as function pointers, and enums as their int values,
        /// so the enum numbering must match the native side. The string returned by AIS_Interpret
        /// is copied into a managed string, and the marshaller then frees the native buffer, so the
        /// native side must return memory that can be freed that way.
        /// </summary>
        internal static class BridgeAPI
        {
            /**
             * Brief Entry point for Function
             * @brief To initialize Service 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_Initialize")]
            internal static extern bool AIS_Initialize();
            /**
             * Brief Entry point for Function
             * @brief To finalize Service 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_Finalize")]
            internal static extern bool AIS_Finalize();
            /**
             * Brief Entry point for Function
             * @brief To register event & data CB in native file 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_RegisterEventCallback")]
            internal static extern bool AIS_RegisterEventCallback(AIS_OnEventCallback callback, IntPtr userData);
            /**
             * Brief Entry point for Function
             * @brief To register event & data CB in native file 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_RegisterUIControlEventCallback")]
            internal static extern bool AIS_RegisterUIControlEventCallback(AIS_OnUIControlEventCallback callback, IntPtr userData);
            /**
             * Brief Entry point for Function
             * @brief To register event & data CB in native file 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_RegisterUIDataEventCallback")]
            internal static extern bool AIS_RegisterUIDataEventCallback(AIS_OnUIDataCallback callback, IntPtr userData);
            /**
             * Brief Entry point for Function
             * @brief To prepare mode type, language, country and if necessary download the interpret model 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_Prepare")]
            internal static extern bool AIS_Prepare(AIS_MODE_TYPE eModeType, AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage);
            /**
             * Brief Entry point for Function
             * @brief To unprepare mode type, language and country
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_Unprepare")]
            internal static extern bool AIS_Unprepare();
            /**
             * Brief Entry point for Function
             * @brief To set interpreter source Data type
             * Application have to use this API before used feed api  
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_SetSource")]
            internal static extern bool AIS_SetSource(AIS_DATA_SOURCE_TYPE eSource);
            /**
             * Brief Entry point for Function
             * @brief To feed data which should changed text 
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_DataFeed")]
            internal static extern bool AIS_DataFeed(AISDataStream inputData);
            /**
             * Brief Entry point for Function
             * @brief To feed test data which should translated 
             * @since_tizen 4.0
             * @return string The result returned by the service
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_Interpret")]
            internal static extern string AIS_Interpret(string inputData);
            /**
             * Brief Entry point for Function
             * @brief To set translated language, later model & training data change
             * @since_tizen 4.0
             * @return bool If success, return true,
             *              false otherwise
            */
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_SetLanguage")]
            internal static extern bool AIS_SetLanguage(AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage);
            /// <summary>
            /// The native side receives the address of a char pointer holding the current value.
            /// Any pointer it writes back becomes the new managed string.
            /// </summary>
            [DllImport(Libraries.Bridge, EntryPoint = "AIS_GetServiceInfo")]
            internal static extern bool AIS_GetServiceInfo(ref string sServiceInfo);
        }
    }
}
