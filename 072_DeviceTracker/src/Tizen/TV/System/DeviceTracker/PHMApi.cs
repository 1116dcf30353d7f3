/*
 * Wraps the native PHM record query behind a privilege gate. The static constructor asks Cynara
 * whether this process holds the internal platform privilege, and only once that passes can
 * GetPHMRecords call the native function. GetPHMRecords maps a positive native status to
 * InvalidOperationException and a missing library to NotImplementedException; otherwise it returns
 * the string the native side wrote.
 */
using Tizen.TV.Security.Privilege;
using System;
using System.IO;

namespace Tizen.TV.System.DeviceTracker
{
    /// <summary>
    /// Provides the functions to call PHM private APIs.
    /// </summary>

    public class PHMApi
    {
        /// <summary>
        /// Runs once, before the first use of PHMApi; an exception here surfaces as
        /// TypeInitializationException on that and every later access.
        /// </summary>
        static PHMApi()
        {
            int retVal;
            string selfContext;
            string selfUid;
            string tag = "";
            string permission = "http://tizen.org/privilege/internal/default/platform";

            retVal = Cynara.CynaraInitialize(false);

            if (retVal != (int)Cynara.CynaraStatus.SUCCESS)
                throw new Exception("Cynara Initialization Fail");
            try
            {
                // The process's own security label is the client identity checked against the
                // privilege.
                selfContext = File.ReadAllText(@"/proc/self/attr/current");
                selfUid = Cynara.GetUid();
                if(Cynara.CynaraCheck(selfContext, tag, selfUid, permission) != (int)Cynara.CynaraResult.ALLOW)
                    throw new MethodAccessException(permission);
            }
            finally
            {
                // Releases Cynara whether the check passed or threw; a failed initialization
                // throws before the try, so nothing is released then.
                Cynara.CynaraFinish();
            }
         }

        ~PHMApi()
        {}

        /// <summary>
        /// Provides the functions to get PHM log by mode.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        /// <param name="mode">specified mode</param>
        /// <param name="extraInfo">extra information</param>
        /// <returns> PHM log compressed by gzip </returns>
        public static string GetPHMRecords(string mode, string extraInfo)
        {
            string value = "";

            Log.Info(STApiUtil.LogTag, "PHMApi::GetPHMRecords()");
            try
            {
                int ret = Interop.PHMAPIs.CS_PHM_GET_RECORDS(mode, extraInfo, out value);

                Log.Error(STApiUtil.LogTag, "ret : " + ret);
                // Only a positive status counts as failure; zero and negative returns both hand
                // back value.
                if (ret > 0)

                {
                    Log.Error(STApiUtil.LogTag, "CS_PHM_GET_RECORDS failed");
                    throw new InvalidOperationException("CS_PHM_GET_RECORDS failed");
                }
                Log.Error(STApiUtil.LogTag, "value : " + value);
                return value;
            }
            catch (DllNotFoundException e)
            {

                Log.Error(STApiUtil.LogTag, "Exception caught : " + e.Message);
                throw new NotImplementedException();
            }
        }
    }
}
