using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>Where the multi-view puts the app views (the multiview.apps_support_position feature value).</summary>
    public enum AppsSupportPosition
    {
        LEFT = 1,
    }

    public static partial class CompSourceMultiviewCommon
    {
        /// <summary>
        /// Whether the multi-view is showing now: its state ("ON") in the multi-view info setting. Always false
        /// where the multi-view is not supported, or when the setting can't be read.
        /// </summary>
        public static bool IsMultiViewOn
        {
            get
            {
                if (!IsSupportMultiView)
                {
                    return false;
                }
                try
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MULTIVIEW_INFO, out string multiViewInfo);
                    return !string.IsNullOrEmpty(multiViewInfo) && multiViewInfo.Equals("ON");
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Exception: {e.Message}");
                    return false;
                }
            }
        }
    }
}
