/*
 * A menu item titled with the localized Move text; selecting it asks the BPI layer for the running
 * CoBA version to start moving the held component.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA2.BPI;
namespace Tizen.TV.Service.CoBA.Core
{
	class LauncherMenuMove : MenuItem
	{
		Component component = null;
		public LauncherMenuMove(Component comp)
		{
			component = comp;
			VoiceType = VoiceMenuType.Full_title_with_marker;
		}
		public override void Update()
		{
			Title = ResourceBaseComponent.Text(ResourceBaseComponent.TextType.MenuMove);
		}
		public override void OnSelected()
		{
			// Version 1 passes the component's node; other versions pass the component itself.
			if(CoBAVersionManager.CoBAVersion == CoBAVersionManager.Version.CoBA_1){
				BPIFactory.GetInstance().RequestMove(component.Node, false);	
			}else
			{
				BPIFactory2.GetInstance().RequestMove(component, false);
			}
			base.OnSelected();
		}
	}
}
