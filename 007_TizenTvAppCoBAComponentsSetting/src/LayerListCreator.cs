/*
 * Builds the ordered list of class ID strings for the quick settings layer. Each regional subclass
 * supplies ComponentList and calls the protected Add helpers in the order its tiles should appear.
 * AddPrefixComponent lays down the leading tiles, choosing a projector or a regular TV sequence
 * from system properties. The other helpers append a tile only when a device config value, system
 * property or manufacturer check allows it. The helpers only append to the caller's list, so the
 * final order is exactly the call order. The manufacturer check is read once per instance and
 * cached in a nullable field that the Quavilor-only helpers share.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
  public abstract class LayerListCreator
  {
    /// <summary>
    /// These IDs are plain strings rather than a component class's CLASS_ID. NETWORK_CLASS_ID is
    /// also appended by AddBTNetwork.
    /// </summary>
    public static readonly string NETWORK_CLASS_ID      = "s/setting.layer.network";
    public static readonly string MULTIVIEW_CLASS_ID    = "s/setting.layer.multiview";
    public static readonly string TLOGGUIDE_CLASS_ID    = "s/setting.layer.tlogguide";
    /// <summary>
    /// Unlike the three IDs above, this one is a protected instance field, so only subclasses reach
    /// it. Both prefix sequences append it.
    /// </summary>
    protected readonly string     AITECH_CLASS_ID       = "s/setting.layer.aitech";

    /// <summary>
    /// Cache for IsQuavilorTv: null means the manufacturer has not yet been read for this instance.
    /// </summary>
    private bool? isQuavilorTv = null;

    /// <summary>
    /// The subclasses shown build a fresh list on each call, and the base class holds no list of
    /// its own.
    /// </summary>
    public abstract List<string> ComponentList();

    /// <summary>
    /// This only appends, so the prefix tiles lead the list only if it runs first on an empty list.
    /// Every regional subclass here calls it first.
    /// </summary>
    protected void AddPrefixComponent(List<string> componentList)
    {
      if (FSSystemProperty.IsProjector)
      {
        AddPrefixComponentProjector(componentList);
      }
      else
      {
        AddPrefixComponentCTV(componentList);
      }
    }

    /// <summary>
    /// Regular TV order is More, Sound Output, optional Picture Setup and Picture Mode, Sound Mode,
    /// then AI tech. A TV without picture mode support therefore gets four tiles.
    /// </summary>
    protected void AddPrefixComponentCTV(List<string> componentList)
    {
      componentList.Add(CompSettingMore.CLASS_ID);
      componentList.Add(CompSettingSoundOutput.CLASS_ID);
      AddPictureSetup(componentList);
      AddPictureMode(componentList);
      componentList.Add(CompSettingSoundMode.CLASS_ID);
      componentList.Add(AITECH_CLASS_ID);
    }

    protected void AddPrefixComponentProjector(List<string> componentList)
    {
      // These are two fixed projector orders. The Premiere5OrFreestyle branch places Bluetooth and
      // network right after Scale/Move through AddBTNetwork(true) and puts AI tech before Sound
      // Mode. The other branch ends with Scale/Move.
      if (ProjectorCommon.IsPremiere5OrFreestyle())
      {
        componentList.Add(CompSettingMore.CLASS_ID);
        componentList.Add(CompSettingLuxoKeystone.CLASS_ID);
        componentList.Add(CompSettingLuxoFocus.CLASS_ID);
        componentList.Add(CompSettingLuxoScaleMove.CLASS_ID);
        AddBTNetwork(componentList, true);
        componentList.Add(CompSettingPictureOff.CLASS_ID);
        componentList.Add(CompSettingSoundOutput.CLASS_ID);
        AddPictureSetup(componentList);
        AddPictureMode(componentList);
        componentList.Add(AITECH_CLASS_ID);
        componentList.Add(CompSettingSoundMode.CLASS_ID);
      }
      else
      {
        componentList.Add(CompSettingMore.CLASS_ID);
        componentList.Add(CompSettingLuxoKeystone.CLASS_ID);
        componentList.Add(CompSettingLuxoFocus.CLASS_ID);
        componentList.Add(CompSettingSoundOutput.CLASS_ID);
        AddPictureSetup(componentList);
        AddPictureMode(componentList);
        componentList.Add(CompSettingPictureOff.CLASS_ID);
        componentList.Add(AITECH_CLASS_ID);
        componentList.Add(CompSettingSoundMode.CLASS_ID);
        componentList.Add(CompSettingLuxoScaleMove.CLASS_ID);
      }
    }

    protected void AddInputDevice(List<string> componentList)
    {
      // Skipped only when IsTheWall is set.
      if (!FSSystemProperty.IsTheWall)
      {
        componentList.Add(CompSettingInputDevice.CLASS_ID);
      }
    }

    protected void AddPictureMode(List<string> componentList)
    {
      if (PictureModeCommon.FlagSupportPictureMode())
      {
        componentList.Add(CompSettingPictureMode.CLASS_ID);
      }
    }

    /// <summary>
    /// Picture Setup and Picture Mode test the same support flag, so either both tiles appear or
    /// neither does.
    /// </summary>
    protected void AddPictureSetup(List<string> componentList)
    {
      if (PictureModeCommon.FlagSupportPictureMode())
      {
        componentList.Add(CompSettingPictureSetup.CLASS_ID);
      }
    }

    protected void AddAutoMotion(List<string> componentList)
    {
      bool isAutoMotionSupport;
      // The tile depends only on the value returned through the out parameter. The debug line logs
      // it as T or F.
      FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.KEY_AUTO_MOTION_MODE_SUPPORT, out isAutoMotionSupport);
      FSLogger.DebugC("KEY_AUTO_MOTION_MODE_SUPPORT: %s", isAutoMotionSupport ? "T" : "F");

      if (isAutoMotionSupport) // TV-Only
      {
        componentList.Add(CompSettingAutoMotion.CLASS_ID);
      }
    }

    protected bool AddPip(List<string> componentList)
    {
      int numberOfDisplay = 0;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUMBER_OF_PHYSICAL_DISPLAY_PIP, out numberOfDisplay);
      FSLogger.DebugC("numberOfDisplay: %d", numberOfDisplay);
      // Any display count other than exactly 1, such as 0 or 2, adds the PIP tile and returns
      // true. Only 1 returns false with nothing added.
      if (numberOfDisplay == 1)
      {
        FSLogger.DebugC("PIP func does not supported");
        return false;
      }
      else
      {
        componentList.Add(CompSettingPip.CLASS_ID);
        return true;
      }
    }

    protected void AddProjector(List<string> componentList)
    {
      // All three conditions must hold: only a projector that is neither LightHome nor PremierM
      // gets the Screenfit tile, and a TV never does.
      if (FSSystemProperty.IsProjector && !FSSystemProperty.IsLightHome && !ProjectorCommon.FlagPremierM)
      {
        FSLogger.DebugC("AddProjector");
        componentList.Add(CompSettingPremireScreenfit.CLASS_ID);
      }
    }

    protected void AddBTNetwork(List<string> componentList, bool front)
    {
      // front selects which call site may add Bluetooth and network: true adds them only on
      // Premiere5OrFreestyle, false only otherwise. Given the same answer from
      // IsPremiere5OrFreestyle, a list that makes one call of each kind gets the pair at most
      // once.
      if (front)
      {
        if (ProjectorCommon.IsPremiere5OrFreestyle())
        {
          componentList.Add(CompSettingBTDeviceList.CLASS_ID);
          componentList.Add(NETWORK_CLASS_ID);
        }
      }
      else
      {
        if (!ProjectorCommon.IsPremiere5OrFreestyle())
        {
          componentList.Add(CompSettingBTDeviceList.CLASS_ID);
          componentList.Add(NETWORK_CLASS_ID);
        }
      }
    }

    /// <summary>
    /// Color Space, Game Mode and Contrast Enhancer all depend on the same cached IsQuavilorTv
    /// value, so within one creator they appear together or not at all.
    /// </summary>
    protected void AddColorSpace(List<string> componentList)
    {
      if (IsQuavilorTv)
      { // For EU only
        componentList.Add(CompSettingColorSpace.CLASS_ID);
      }
    }

    protected void AddGameMode(List<string> componentList)
    {
      if (IsQuavilorTv)
      { // TV-Only
        componentList.Add(CompSettingGameMode.CLASS_ID);
      }
    }

    /// <summary>
    /// Unconditional, unlike most helpers; each regional list decides by calling it or not.
    /// </summary>
    protected void AddEnergySaving(List<string> componentList)
    {
      componentList.Add(CompSettingEnergySaving.CLASS_ID);
    }

    /// <summary>
    /// The only public helper, and also unconditional.
    /// </summary>
    public void AddSupport(List<string> componentList)
    {
      componentList.Add(CompSettingSupport.CLASS_ID);
    }

    protected void AddContrastEnhancer(List<string> componentList)
    {
      if (IsQuavilorTv)
      { // TV-Only
        componentList.Add(CompSettingContrastEnhancer.CLASS_ID);
      }
    }

    /// <summary>
    /// The result is cached after the first read. The cache is set to true before the read, so if
    /// the read throws, the device still counts as a Quavilor TV.
    /// </summary>
    private bool IsQuavilorTv
    {
      get
      {
        try
        {
          // On the first read the cache is filled here, and later reads on this instance skip the
          // system_info call.
          if (isQuavilorTv == null)
          {
            isQuavilorTv = true;
            string manufacturer = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.manufacturer");
            FSLogger.ErrorC("manufacturer: %s", manufacturer);
            // The comparison is exact and case sensitive, so any other spelling or a missing value
            // means not Quavilor.
            if (manufacturer != "Quavilor")
            {
              isQuavilorTv = false;
            }
          }
          FSLogger.ErrorC("isQuavilorTv: %s", isQuavilorTv == true ? "T" : "F");
          // After the block above the cache is never null, so the fallback to true is not taken on
          // this path.
          return isQuavilorTv ?? true;
        }
        catch (global::System.Exception ex)
        {
          FSLogger.Error(ex);
        }
        // Reached only after an exception; such devices keep the Quavilor-only tiles.
        return true;
      }
    }
  }
}
