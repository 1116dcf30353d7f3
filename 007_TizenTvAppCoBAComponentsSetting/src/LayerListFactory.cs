/*
 * Picks the list creator for the device. The emulator gets its fixed list, and any other device
 * gets a regional creator chosen from a custom system_info integer. Each call returns a new
 * creator, so its cached manufacturer check starts empty.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public sealed class LayerListFactory
  {
    public LayerListCreator LayerListCreatorInstance()
    {
      // The emulator check comes first, so on the emulator the regional setting is never read.
      if (FSSystemProperty.IsSdkEmulator)
      {
        return new LayerListCreatorEmulator();
      }
      else
      {
        return LayerListCreatorTvInstance();
      }
    }

    private LayerListCreator LayerListCreatorTvInstance()
    {
      FSLogger.DebugC("TV Layout");
      switch (GetLayerType())
      {
        case LayerType.Us:
          return new LayerListCreatorUs();
        case LayerType.Eu:
          return new LayerListCreatorEu();
        case LayerType.Kr:
          return new LayerListCreatorKr();
        case LayerType.Emerging:
          return new LayerListCreatorEmerging();
        case LayerType.Cn:
          return new LayerListCreatorCn();
        default:
          return new LayerListCreatorUs();
      }
    }

    private LayerType GetLayerType()
    {
      int settingType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden_quick_setting");
      // Values 0 to 4 map to Us, Eu, Kr, Emerging and Cn in declaration order. Any other value,
      // such as 5, falls through to the default case and gets the US list.
      LayerType layerType = (LayerType)settingType;
      FSLogger.ErrorC("settingType: %d /layerType: %s", settingType, FSLogger.GetEnumName(layerType));
      return layerType;
    }
    
    
    private enum LayerType : uint
    {
      Us,
      Eu,
      Kr,
      Emerging,
      Cn
    }
  }
}
