/*
 * Builds the US settings list in a fixed order: prefix, Bluetooth and network, Multi View, AI
 * Interpreter, Sleep Timer, optional Game Mode, Caption, Audio Format, optional Auto Motion, Color
 * Tone, both energy saving tiles, AuraCast, Support and Store Demo.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListCreatorUs : LayerListCreator
  {
    public override List<string> ComponentList()
    {
      FSLogger.DebugC("LayerListCreatorUs start");
      var componentList = new List<string>();
      AddPrefixComponent(componentList);
      AddBTNetwork(componentList, false);
      componentList.Add(MULTIVIEW_CLASS_ID);        // Multi View
      componentList.Add(CompSettingAIInterpreter.CLASS_ID);
      componentList.Add(CompSettingSleepTimer.CLASS_ID);
      AddGameMode(componentList);                   // Game Mode
      // Unlike the European list, this one adds Caption instead of Subtitle and has no PIP,
      // Picture Size or Color Space tiles.
      componentList.Add(CompSettingCaption.CLASS_ID);
      componentList.Add(CompSettingAudioFormat.CLASS_ID);
      AddAutoMotion(componentList);
      componentList.Add(CompSettingColorTone.CLASS_ID); // Color Tone
      componentList.Add(CompSettingEnergySavingSolution.CLASS_ID);  // Energy Saving/Eco SmartThings
      AddEnergySaving(componentList);           // Energy Saving
      componentList.Add(CompSettingAuraCast.CLASS_ID);    // AURACAST #AudioBroadcasting
      AddSupport(componentList); // support
      componentList.Add(CompSettingStoreDemo.CLASS_ID);   // Store Demo setting
      return componentList;
    }
  }
}
