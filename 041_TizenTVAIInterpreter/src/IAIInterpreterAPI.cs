using System;

namespace Tizen.TV.AIInterpreter
{
    /// <summary>
    /// The member comments give the expected order: InitializeService first, and SetSource before
    /// DataFeed. Callback delegates must stay reachable for as long as the native service may call
    /// them.
    /// </summary>
    public interface IAIInterpreterAPI
    {
        /**
         * Brief Public API for Initialize Service
         * @brief To initialize Service. This function should be called first of all 
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool InitializeService();
        /**
         * Brief Public API for Finalize Service
         * @brief To finalize Service. 
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool FinalizeService();
        /**
         * Brief Public API for Register EventCallback 
         * @brief To register event & data CB in native file 
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool RegisterEventCallback(AIS_OnEventCallback callback, IntPtr pUserData);
        /// <summary>
        /// Registers the handler that receives an AIS_UI_CONTROL_EVENT_TYPE with a message string.
        /// The delegate must stay reachable while the service may still call it.
        /// </summary>
        bool RegisterUIControlEventCallback(AIS_OnUIControlEventCallback callback, IntPtr pUserData);
        /// <summary>
        /// Registers the handler that receives AISUIDataStream values. Its data field is a raw
        /// pointer, so the bytes are not copied into managed memory.
        /// </summary>
        bool RegisterUIDataEventCallback(AIS_OnUIDataCallback callback, IntPtr pUserData);
        /**
         * Brief Public API for prepare
         * @brief To prepare mode type, language, country and if necessary download the interpret model 
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool Prepare(AIS_MODE_TYPE eModeType, AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage);
        /**
         * Brief Public API for unprepare
         * @brief To unprepare mode type, language and country
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool Unprepare();
        /**
         * Brief Public API for Set Source Type
         * @brief To set interpreter source Data type
         * Application have to use this API before used feed api  
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool SetSource(AIS_DATA_SOURCE_TYPE eSource);
        /**
         * Brief Public API for feed data 
         * @brief To feed data which should changed text 
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool DataFeed(AISDataStream inputData);
        /**
         * Brief Public API for  interpret
         * @brief To interpret test data which should translated 
         * @since_tizen 4.0
         * @return string The result returned by the service
        */
        string Interpret(string inputData);
        /**
         * Brief Public API for Change Setting
         * @brief To change language and country, later model & training data change
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool SetLanguage(AIS_LANGUAGE_TYPE eFromLanguage, AIS_LANGUAGE_TYPE eToLanguage);
        /**
         * Brief Public API for  Get model information
         * @brief To get model information (supported English, supported Korean) 
         * @since_tizen 4.0
         * @return bool If success, return true,
         *              false otherwise
        */
        bool GetServiceInfo(ref string sServiceInfo);
    }
}
