internal static partial class Interop
{
    /// <summary>
    /// Class to define native libraries of Device Tracker Manager
    /// </summary>
    ///<since_tizen> 6 </since_tizen>
    internal static partial class Libraries
    {
        /// <summary>
        /// Shared library name of Device Tracker Operation API
        /// </summary>
        ///<since_tizen> 6 </since_tizen>
        public const string STAPI_SO = "/usr/lib/libdt-api.so";

        /// <summary>
        /// Shared library name of Self Diagnosis Operation API
        /// </summary>
        ///<since_tizen> 6 </since_tizen>
        public const string SelfDiagnosisResultSetAPI_SO = "/usr/lib/libtdm-sditemresultprovider.so";

        /// <summary>
        /// Shared library name of Self Diagnosis Frame Work Operation API
        /// </summary>
        ///<since_tizen> 6 </since_tizen>
        public const string SelfDiagnosisFrameworkAPI = "/usr/lib/libcapi-selfdiagframework-tv.so";

        /// <summary>
        /// Shared library name of PHM Operation API
        /// </summary>
        ///<since_tizen> 6 </since_tizen>
        public const string PHMAPI_SO = "/usr/lib/libcapi-phm-tv.so";
    }
}
