/*
 * Extends the generated info-area layout so its first image box shows a background image resolved
 * from the channel-list resources.
 */
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.Prism;
using Tizen.TV.Prism.CH_Manager;

namespace Tizen.TV.Prism.CH_Manager
{
    public class Info_Area2_P_L_FlexH_D722B7FAEx : Info_Area2_P_L_FlexH_D722B7FA
    {
        protected override void InitializeAppLogic()
        {
            // The path comes from a lookup keyed by a resource enum value rather than from a
            // hard-coded file path.
            _componentC_ImageBox_01_7DBAF164.ResourceUrl = CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.CM_Remove_BG_1920);
        }
    }
}
