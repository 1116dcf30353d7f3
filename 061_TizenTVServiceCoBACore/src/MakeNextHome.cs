/*
 * Limits the SmartHub setup so the base request runs only when the disclaimer default is agreed
 * and the network is connected, and reads a custom boolean setting once and caches it for later
 * reads. GetCategoryCache returns a new empty list on each call.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using Tizen.TV.System.Config;
using Tizen.TV.Service.CoBA.Core.Util;


namespace Tizen.TV.Service.CoBA.Core
{
    public class MakeNextHome : MakeYourSmarthub
    {
        
        private bool? isEdenForceDisableUG = null;

        public List<string> GetCategoryCache()
        {
            return new List<string>();
        }

        public override void RequestMakeYourSmartHub(ISmartHubListener listener)
        {
            // If either check fails, the base request is skipped and the method returns without
            // further action.
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && FSNetworkUtil.FlagNetworkConnected())
            {
                FSLogger.DebugC("");
                base.RequestMakeYourSmartHub(listener);
            }
        }

        private bool IsEdenForceDisableUG
        {
            get
            {
                try
                {
                    // The nullable field acts as a cache; if GetCustomBoolean throws, false is
                    // returned but the field stays null, so the next read tries again.
                    if (isEdenForceDisableUG == null)
                    {
                        isEdenForceDisableUG = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.force_disable_ug");
                        FSLogger.InfoC("IsEdenForceDisableUG: %s1", isEdenForceDisableUG == true ? "T" : "F");
                    }
                    return isEdenForceDisableUG.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    return false;
                }
            }
        }
    }
}
