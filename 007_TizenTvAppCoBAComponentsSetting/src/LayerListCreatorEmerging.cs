/*
 * Builds the emerging-market settings list in a fixed order. Game Mode and PIP depend on device
 * checks, while Subtitle, Audio Language and Caption are added unconditionally. The private
 * helpers decide on an audio language tile: ATSC regions get none, a set reporting no RF tuner
 * gets none, an ATV-only set gets none, and any other set gets the tile.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListCreatorEmerging : LayerListCreator
  {
    public override List<string> ComponentList()
    {
      FSLogger.DebugC("LayerListCreatorEmerging start");
      var componentList = new List<string>();
      AddPrefixComponent(componentList);
      AddBTNetwork(componentList, false);
      componentList.Add(MULTIVIEW_CLASS_ID);        // Multi View
      AddGameMode(componentList);                   // Game Mode
      componentList.Add(CompSettingSubtitle.CLASS_ID);
      componentList.Add(CompSettingAudioLang.CLASS_ID);
      componentList.Add(CompSettingCaption.CLASS_ID);
      // The PIP tile is skipped only on a set reporting exactly one physical display for PIP.
      AddPip(componentList);
      componentList.Add(CompSettingEnergySavingSolution.CLASS_ID);  // Energy Saving/Eco SmartThings
      componentList.Add(CompSettingAuraCast.CLASS_ID);    // Wireless Audio #AudioBroadcasting
      AddSupport(componentList);
      componentList.Add(CompSettingSleepTimer.CLASS_ID); //SleepTimer
      componentList.Add(CompSettingStoreDemo.CLASS_ID);   // Store Demo setting
      return componentList;
    }

    private void AddAudioLanguage(List<string> componentList)
    {
      if (CompSettingCommon.FlagATSC())
      {
        // The ATSC check comes before the tuner and ATV checks, so in those regions nothing is
        // added whatever the other checks would say.
        FSLogger.DebugC("ATSC region do not add audio language component");
      }
      else if (!IsTunerSupport())
      {
          return;
      }
      else
      {
        if (FlagATVOnly())
        {
          FSLogger.DebugC("ATV Only do not add audio language component");
        }
        else
          componentList.Add(CompSettingAudioLang.CLASS_ID);
      }
    }

    private bool FlagATVOnly()
    {
      int numOfDtv = -1;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUMBER_OF_DTV, out numOfDtv);
      int numOfAtv = -1;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUMBER_OF_ATV, out numOfAtv);
      FSLogger.DebugC("KEY_NUM_OF_DTV: %d /KEY_NUM_OF_ATV: %d", numOfDtv, numOfAtv);

      // Example: 0 DTV and 2 ATV counts as ATV only, while 0 and 0, or 1 and 2, does not.
      if (numOfDtv == 0 && numOfAtv != 0)
      { // ATV only
        return true;
      }
      return false;
    }

    public static bool IsTunerSupport() 
    {
        // Starts as true and is reset to true on any exception, so a failed read counts as tuner
        // support.
        bool tuner = true;
        try 
        {
          tuner = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
          FSLogger.DebugC("[rf_tuner_support|%s]", tuner ? "T" : "F");
        } 
        catch(global::System.Exception e) 
        {
          FSLogger.ErrorC("Exception:[IsTunerSupport] - %s", e.Message);
          tuner = true;
        }
     
        return tuner;
    }
  }
}
