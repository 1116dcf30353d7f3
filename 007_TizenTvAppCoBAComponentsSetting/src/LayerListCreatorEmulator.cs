/*
 * Returns a fixed five-tile list for the SDK emulator, with no prefix, no device config checks and
 * no Support tile, so it never reads the manufacturer or display settings.
 */
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListCreatorEmulator : LayerListCreator
  {
    public override List<string> ComponentList()
    {
      var componentList = new List<string>();
      componentList.Add(CompSettingSoundOutput.CLASS_ID);
      componentList.Add(CompSettingCaption.CLASS_ID);
      componentList.Add(CompSettingSleepTimer.CLASS_ID);
      componentList.Add(CompSettingAudioFormat.CLASS_ID);
      componentList.Add(CompSettingStoreDemo.CLASS_ID);   // Store Demo setting
      return componentList;
    }
  }
}
