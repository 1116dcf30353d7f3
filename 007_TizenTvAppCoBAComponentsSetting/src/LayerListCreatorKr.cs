using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListCreatorKr : LayerListCreator
  {
    public override List<string> ComponentList()
    {
      FSLogger.DebugC("LayerListCreatorKr start");
      var componentList = new List<string>();
      // The prefix sets the first tiles; the KR tiles are added after it in this order.
      AddPrefixComponent(componentList);
      AddBTNetwork(componentList, false);
      componentList.Add(MULTIVIEW_CLASS_ID);        // Multi View
      componentList.Add(CompSettingAIInterpreter.CLASS_ID);
      componentList.Add(CompSettingSleepTimer.CLASS_ID);
      AddGameMode(componentList);                   // Game Mode

      // Energy saving is deliberately left out for KR, so only the solution tile follows picture
      // size.
      componentList.Add(CompSettingPictureSize.CLASS_ID);   // Picture Size
      // do not add CompSettingEnergySaving.CLASS_ID for KR
      componentList.Add(CompSettingEnergySavingSolution.CLASS_ID);  // Energy Saving/Eco SmartThings
      componentList.Add(CompSettingAuraCast.CLASS_ID);    // AURACAST #AudioBroadcasting
      AddSupport(componentList); // support
      componentList.Add(CompSettingStoreDemo.CLASS_ID);   // Store Demo setting
      return componentList;
    }
  }
}
