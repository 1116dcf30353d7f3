/*
 * Reports the multiview-selected event to the device tracker, logging failures instead of
 * propagating them.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class ScenarioTracker
    {
        public static void MultiViewLaunchStartCall()
        {
            try
            {
                int result = Tizen.TV.System.DeviceTracker.STApi.StartCall("MULTI_VIEW_SELECTED");
                // Any nonzero return counts as failure and is only logged, as are exceptions.
                if (result != 0)
                {
                    FSLogger.ErrorC($"Fail to call MVLaunchStart operation. ret:[{result}]");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC($"Fail to call MVLaunchStart operation. error:[{e.Message}]");
            }
        }
    }
}
