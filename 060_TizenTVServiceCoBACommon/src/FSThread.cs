using System;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This class defines Thread
    /// </summary>
    public class FSThread
    {
        /// <summary>
        /// This function sets the name of the thread.
        /// </summary>
        /// <param name="name"> A string containing the name of the thread.</param>
        /// <since_tizen> 4 </since_tizen>
        static public void SetName(string name)
        {
            // A failure to name the thread is logged and swallowed, so callers never see an
            // exception from this method.
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                Tizen.TV.Application.ThreadUtil.SetName(name);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("failed to SetName %s1 : %s2", name, e.Message);
            }

        }
    }
}
