/*
 * Extends the generated layout class so that its app-logic setup step points one image box at the
 * popup background resource.
 */
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Application = Tizen.Applications.Application;

namespace Tizen.TV.Prism.CH_Manager
{
    public class Info_Area2_L_FlexH_61D87E63Ex : Info_Area2_L_FlexH_61D87E63
    {
        protected override void InitializeAppLogic()
        {
            // The path is looked up through the channel list resource utility rather than written
            // here.
            _componentC_ImageBox_01_F73C3C4A.ResourceUrl = Tizen.TV.App.ChannelList.Common.CLResourceUtility.GetResourcePath(Tizen.TV.App.ChannelList.Common.CLResourceUtility.Resources.ePopupBackground);
        }
    }
}
