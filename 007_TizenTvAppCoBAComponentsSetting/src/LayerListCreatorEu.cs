/*
 * Builds the European settings list. It is the only regional list that puts the energy saving
 * solution straight after the prefix, ahead of Bluetooth and network, and it also adds the plain
 * Energy Saving tile.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListCreatorEu : LayerListCreator
  {
    public override List<string> ComponentList()
    {
      FSLogger.DebugC("LayerListCreatorEu start");
      var componentList = new List<string>();
      AddPrefixComponent(componentList);
      componentList.Add(CompSettingEnergySavingSolution.CLASS_ID);
      AddBTNetwork(componentList, false);
      componentList.Add(MULTIVIEW_CLASS_ID);        // Multi View
      componentList.Add(CompSettingAIInterpreter.CLASS_ID);
      componentList.Add(CompSettingSleepTimer.CLASS_ID);
      AddGameMode(componentList);                   // Game Mode
      AddEnergySaving(componentList);               // EnergySaving
      componentList.Add(CompSettingSubtitle.CLASS_ID);
      // Auto Motion is added only when the config key reports support.
      AddAutoMotion(componentList);

      componentList.Add(CompSettingAudioLang.CLASS_ID);
      componentList.Add(CompSettingAudioFormat.CLASS_ID);
      // Contrast Enhancer, like Game Mode above and Color Space below, depends on the cached
      // Quavilor manufacturer check.
      AddContrastEnhancer(componentList);            // Contrast Enhancer
      componentList.Add(CompSettingColorTone.CLASS_ID);   // Color Tone
      componentList.Add(CompSettingPictureSize.CLASS_ID); // Picture Size
      AddPip(componentList);
      // The color space tile is shown only on Quavilor TVs.
      AddColorSpace(componentList);
      componentList.Add(CompSettingAuraCast.CLASS_ID);    // AURACAST #AudioBroadcasting
      AddSupport(componentList); // support
      componentList.Add(CompSettingStoreDemo.CLASS_ID);   // Store Demo setting
      return componentList;
    }
  }
}
