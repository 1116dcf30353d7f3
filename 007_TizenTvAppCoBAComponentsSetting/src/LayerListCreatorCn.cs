/*
 * Builds the China settings list in this order: the shared prefix, Bluetooth and network, Multi
 * View, Sleep Timer, Game Mode on Quavilor TVs, the energy saving solution, AuraCast, Support and
 * Store Demo.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListCreatorCn : LayerListCreator
  {
    public override List<string> ComponentList()
    {
      FSLogger.DebugC("LayerListCreatorCn start");
      var componentList = new List<string>();
      AddPrefixComponent(componentList);
      // Passing false adds Bluetooth and network here only when the prefix did not already add
      // them.
      AddBTNetwork(componentList, false);
      componentList.Add(MULTIVIEW_CLASS_ID);        // Multi View
      componentList.Add(CompSettingSleepTimer.CLASS_ID);
      AddGameMode(componentList);                   // Game Mode
      componentList.Add(CompSettingEnergySavingSolution.CLASS_ID);
      // do not add CompSettingEnergySaving.CLASS_ID for China
      componentList.Add(CompSettingAuraCast.CLASS_ID);    // AURACAST #AudioBroadcasting
      AddSupport(componentList);
      componentList.Add(CompSettingStoreDemo.CLASS_ID);   // Store Demo setting
      return componentList;
    }
  }
}
