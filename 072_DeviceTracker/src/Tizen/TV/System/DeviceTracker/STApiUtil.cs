namespace Tizen.TV.System.DeviceTracker
{
    ///<summary>
    /// Class to provide log tag 
    ///</summary>
    ///<since_tizen> 6 </since_tizen>
    public class STApiUtil
    {
        ///<summary>
        /// Log tag
        ///</summary>
        ///<since_tizen> 6 </since_tizen>
        public static string LogTag = "csapi-tv-system-devicetracker";
    }
}
