/*
 * Static helpers for a settings component on a TV platform. They answer screen and device
 * questions, such as which source is playing, whether multi-view, quick settings or a virtual
 * remote is showing, the region, the feature flags and the sound profile, mostly by reading config
 * keys and TV-service queries. They also launch other apps with payload dictionaries. On
 * lite-memory devices a launch can be parked in a single delayed slot until InvokeDelayedAction
 * runs it. A second part keeps a per-id JSON cache in memory behind cacheLock; writes signal a
 * background thread that snapshots the dictionary and writes it to CacheFile with the current
 * language on the first line, which LoadCache checks before reusing it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Reflection.Metadata;
using System.Runtime;

using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Application;
using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;
using Tizen.TV.System.Config;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Boost;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
  /// <summary>
  /// Class CompSettingCommon.
  /// </summary>
  public sealed partial class CompSettingCommon
  {
    /// <summary>
    /// The process name
    /// </summary>
    public static readonly string PROCESS_NAME = "com.quavilor.tv.home.sidebar";
    /// <summary>
    /// Returned by GetProcessName only when the device is both an Eden profile and a signage
    /// device.
    /// </summary>
    public static readonly string SIGNAGE_HOME = "com.quavilor.ep.signagehome";

    /// <summary>
    /// Gets the name of the process.
    /// </summary>
    /// <returns>The process name.</returns>
    public static string GetProcessName()
    {
      // On an Eden profile the name is fixed by the signage flag; on any other profile the running
      // package name is returned instead.
      if (FSSystemProperty.IsEdenProfile)
      {
        if (FSSystemProperty.IsSignage)
        {
          return SIGNAGE_HOME;
        }
        else
        {
          return "com.quavilor.tv.csfs";
        }
      }

      return DB.PACKAGE_NAME;
    }

    /// <summary>
    /// The show state
    /// </summary>
    public static bool ShowState = false;
    /// <summary>
    /// Kept apart from ShowState so an update can be forced while ShowState is off;
    /// QuickSettingShowState ORs the two together.
    /// </summary>
    public static bool ForceEnableUpdate = false;

    /// <summary>
    /// Q settings update
    /// </summary>
    public static readonly string VCONF_HOME_SETTING_CHANGED = "memory/eden/home_setting_changed";

    /// <summary>
    /// Determines whether [is CSFS on screen].
    /// </summary>
    /// <returns><c>true</c> if [is CSFS on screen]; otherwise, <c>false</c>.</returns>
    public static bool IsCSFSOnScreen()
    {
      int state = 0;
      // Any non-zero foreground value counts, but the result is true only inside the PROCESS_NAME
      // package, so other processes always get false.
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_HOST_PKG_FOREGROUND, out state);
      return state != 0 && DB.PACKAGE_NAME == PROCESS_NAME;
    }

    /// <summary>
    /// Determines whether [is virtual remote on].
    /// </summary>
    /// <returns><c>true</c> if [is virtual remote on]; otherwise, <c>false</c>.</returns>
    public static bool IsVirtualRemoteOn()
    {
      int state = 0;

      // A non-zero return code from Vconf.GetInt is treated as a failed read, and the method
      // answers false without looking at state.
      if (Vconf.GetInt("memory/function-osd/number_pad_show", out state) != 0)
      {
        return false;
      }

      FSLogger.DebugC("state: %d, DB.PACKAGE_NAME: %s", state, DB.PACKAGE_NAME);
      // The pad must report exactly 1, and the caller must not be the PROCESS_NAME process; values
      // such as 2 give false.
      return state == 1 && DB.PACKAGE_NAME != PROCESS_NAME;
    }

    /// <summary>
    /// Determines whether [is visible quick setting].
    /// [is menu visible] condition
    /// return:
    /// </summary>
    /// ShowState flag for process communication
    /// ForceEnableUpdate flag for ppi Update. settings did not turn off ShowState flag
    /// <returns><c>true</c> if [is visible quick setting]; otherwise, <c>false</c>.</returns>
    public static bool QuickSettingShowState()
    {
      // True if any one of the three sources says the menu is visible; the mobile-select check is
      // only reached when both static flags are false.
      return ShowState == true || ForceEnableUpdate == true || CompSettingMobileManager.GetInstance().IsMobileSelectEvent() == true;
    }

    /// <summary>
    /// Currents the source.
    /// </summary>
    /// <returns>The source.</returns>
    public static Source CurrentSource()
    {
      try
      {
        // The whole query runs inside a CheckDeadlock scope, which is disposed on every exit path,
        // including the early return.
        using (new CheckDeadlock("Check Current Source"))
        {
          // (Source)(-1) is the "no source" sentinel returned when the TV service is shutting
          // down, and again at the end after an exception.
          Source currentSource = (Source)(-1);
          IServiceUtility key = TVServiceAPI.Instance().CreateServiceUtility();
          bool shuttingDown = false;

          // Checked before a source control is created, so that no source query is issued while
          // the service is terminating.
          key.IsTvsTerminated(ref shuttingDown);
          if (shuttingDown)
          {
            return currentSource;
          }
          // The source control is disposed right after the single read; only the copied enum value
          // leaves the block.
          using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.PROFILE_MAIN, 0))
          {
            control.GetCurrentSourceInfo(ref currentSource);
          }
          FSLogger.InfoC("currentSource: %s", FSLogger.GetEnumName(currentSource));
          return currentSource;
        }
      }
      catch (Exception e)
      {
        FSLogger.Exception(e);
      }
      // Reached only through the catch block, because the try always returns.
      return (Source)(-1);
    }

    /// <summary>
    /// Determines whether [is multi view off].
    /// </summary>
    /// <returns><c>true</c> if [is multi view off]; otherwise, <c>false</c>.</returns>
    public static bool IsMultiViewOff()
    {
      string screenMode;
      FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VCONF_TV_3D_OUTPUT_MODE, out screenMode);
      // The comparison is exact and case-sensitive; any other value, including null, goes on to
      // the multi-screen check.
      if (screenMode == "ON")
      {
        // 3DMode
        return false;
      }

      string multiScreenInfo;
      FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VCONF_MULTI_SCREEN_INFO, out multiScreenInfo);
      // A missing or empty multi-screen string means no multi-view information, which counts as
      // multi-view off.
      if (string.IsNullOrEmpty(multiScreenInfo))
      {
        return true;
      }

      FSLogger.DebugC("multiscreenInfo: %s", multiScreenInfo);
      // JsonNode.Parse throws on malformed text, and nothing here catches it, so a bad config
      // string propagates to the caller.
      var tempSplit = JsonNode.Parse(multiScreenInfo);
      // Multi-view is on only when a "mode" member exists and its text is exactly "on"; a missing
      // member or any other value returns true.
      if (tempSplit["mode"] != null && tempSplit["mode"].ToString() == "on")
      {
        FSLogger.InfoC("multiscreen type is on");
        return false;
      }
      return true;
    }

    /// <summary>
    /// CurrentSoundProfie
    /// </summary>
    public static Profile CurrentSoundProfie()
    {
      int useMasterAudio;
      // The master-audio lookup is only done when this flag is exactly 1; otherwise the result
      // stays PROFILE_MAIN.
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_SKYPE_USEMASTERAUDIO, out useMasterAudio);

      Profile soundProfile = Profile.PROFILE_MAIN;
      if (useMasterAudio == 1)
      {
        using (IUtil util = TVServiceAPI.Instance().CreateUtil())
        {
          Profile masterAudioProfile = Profile.PROFILE_MAIN;
          int masterAudioServiceId = -1;
          util.GetMasterAudio(ref masterAudioProfile, ref masterAudioServiceId);
          FSLogger.DebugC("masterAudioProfile: %s", FSLogger.GetEnumName(masterAudioProfile));
          // Only PROFILE_MAIN_EA changes the result. Every other master-audio profile, and an
          // unchanged default, still yields PROFILE_MAIN.
          if (masterAudioProfile == Profile.PROFILE_MAIN_EA)
          {
            soundProfile = Profile.PROFILE_MAIN_EA;
          }
        }
      }

      FSLogger.DebugC("soundProfile: %s", FSLogger.GetEnumName(soundProfile));
      return soundProfile;
    }

    /// <summary>
    /// Currents the service identifier.
    /// </summary>
    /// <param name="profile">The profile.</param>
    /// <returns>ulong.</returns>
    public static ulong CurrentServiceId(Profile profile)
    {
      FSLogger.DebugC("profile: %s", FSLogger.GetEnumName(profile));
      // Zero is returned when the service data cannot be read, so callers see 0 both for a failure
      // and for a service whose id is 0.
      ulong currentServiceId = 0;
      try
      {
        // The service data object is disposed as soon as the id has been copied out.
        using (var currentService = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData(profile))
        {
          currentServiceId = currentService.GetServiceId();
        }
      }
      catch (Exception e)
      {
        FSLogger.ErrorC("Can't get service ID from TVService %s", e.Message);
      }
      FSLogger.DebugC("currentServiceId: %d", currentServiceId);
      return currentServiceId;
    }

    /// <summary>
    /// Shows the disable message.
    /// </summary>
    public static void ShowDisableMessage()
    {
      // Shows the fixed "input limited" text as a toast through ShowToastPopup.
      ShowToastPopup(ResourceMessage.Text(ResourceMessage.TextType.S64_SYSTEM_INPUT_LIMITED));
    }

    /// <summary>
    /// Shows the toast popup.
    /// </summary>
    /// <param name="message">The message.</param>
    public static void ShowToastPopup(string message)
    {
      // Each call builds a new ToastPopup and hands it to the BPI factory to display.
      BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(message));
    }

    /// <summary>
    /// Shows the message box.
    /// </summary>
    /// <param name="contents">The contents.</param>
    /// <param name="listButtons">The list buttons.</param>
    /// <param name="imgPath">The image path.</param>
    public static void ShowMessageBox(string contents, List<MessageBox.Button> listButtons, string imgPath = null)
    {
      // The box has a null title, passes 0 for the fourth argument and uses an internal blur dim;
      // buttons come straight from the caller's list.
      MessageBox messageBox = new MessageBox(null, contents, listButtons, 0, DimType.INTERNAL_BLUR);
      if (imgPath != null)
      {
        // The image is set only when a path is given, before Show, so the default call shows text
        // and buttons only.
        messageBox.SetImage(imgPath);
      }

      messageBox.Show();
    }

    /// <summary>
    /// Launches the first screen.
    /// </summary>
    public static void LaunchFirstScreen()
    {
      // if FirstScreen is already foreground, then return
      int state = 0;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_HOST_PKG_FOREGROUND, out state);
      // Only a foreground value of exactly 1 stops the launch; IsCSFSOnScreen, by contrast, treats
      // any non-zero value as foreground.
      if (state == 1)
      {
        FSLogger.DebugC("FirstScreen already foreground. Do not launch");
        return;
      }
      // Tells the launched app that it was entered from settings.
      var extraData = new Dictionary<string, string>() {
        { "entry_point", "settings" }
      };
      string firstScreenAppId;
      // The target app id is read from config on every call rather than fixed in code.
      FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRSTSCREEN_PID, out firstScreenAppId);
      AppLauncher.LaunchApp(firstScreenAppId, extraData, false);
    }

    /// <summary>
    /// Invoked on Close button click
    /// </summary>
    public static void LaunchSettingApp()
    {
      // Set wait_pause to true in hotel mode
      bool flag;
      // In hotel mode the custom key "wait_pause" is set in Vdb before the menu app is launched.
      FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_CSFS_B2B_IS_HOTEL_MODE_ON, out flag);
      if (flag)
      {
        Singleton<Vdb>.GetInstance().SetCustomKey("wait_pause", true);
      }

      Dictionary<string, string> extraData = new Dictionary<string, string>();
      // LaunchApp adds its own Entry, boost and splash keys to the AppControl after copying these
      // entries.
      extraData.Add("__K_EX_FORCE_BOOST", "enable");
      // Adds the relocate key when a "SelectedBy" value is stored, so the launched menu can be
      // positioned below that item.
      AddLaunchReturnParam(ref extraData);
      LaunchApp("org.tizen.menu", extraData);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is quick setting focused.
    /// </summary>
    /// <value><c>true</c> if this instance is quick setting focused; otherwise, <c>false</c>.</value>
    private static bool IsQuickSettingFocused()
    {
      string currentFocus;
      FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VCONF_HOST_PKG_NAME, out currentFocus);

      int state = 0;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_HOST_PKG_FOREGROUND, out state);
      // True only when some app is in the foreground and the host package name contains one of the
      // two setting substrings.
      return state != 0 && (currentFocus.Contains("s/setting.") || currentFocus.Contains("s/hotel.setting"));
    }

    /// <summary>
    /// Adds the launch return parameter.
    /// </summary>
    /// <param name="payLoad">The pay load.</param>
    public static void AddLaunchReturnParam(ref Dictionary<string, string> payLoad)
    {
      // The stored value may be any object; it is used only when its string form is non-null and
      // non-empty.
      var relocateMenuItem = Singleton<Vdb>.GetInstance().DataCustomKey("SelectedBy");
      if (!String.IsNullOrEmpty(relocateMenuItem?.ToString()))
      {
        // The caller's dictionary is changed in place. Add throws if the key "__K_RELOCATE_BELOW"
        // is already present.
        payLoad.Add("__K_RELOCATE_BELOW", relocateMenuItem.ToString());
      }
    }

    /// <summary>
    /// Whether B2B menu OSD is disabled.
    /// </summary>
    /// <returns><c>true</c> if the B2B option is supported and hotel mode is off, <c>false</c> otherwise.</returns>
    public static bool IsB2BMenuOSDDisabled()
    {
      bool HotelMenuDisplay;
      FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_CSFS_B2B_IS_HOTEL_MODE_ON, out HotelMenuDisplay);

      bool B2bOptionSupport;
      FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_CSFS_B2B_TV_SERVICE_SUPPORT, out B2bOptionSupport);
      FSLogger.DebugC("HotelMenuDisplay:%s, B2bOptionSupport:%s", HotelMenuDisplay ? "T" : "F", B2bOptionSupport ? "T" : "F");

      // Example: support true and hotel mode false gives true; any other combination gives false.
      return B2bOptionSupport && !HotelMenuDisplay;
    }

    /// <summary>
    /// Returns the part of the element ID after the last '@'.
    /// </summary>
    /// <returns>The element identifier.</returns>
    /// <param name="elementID">Element identifier.</param>
    public static string ParseElementID(string elementID)
    {
      // With no '@', LastIndexOf gives -1 and the whole string comes back; "a@b@c" gives "c", and
      // "abc@" gives an empty string. A null argument throws.
      return elementID.Substring(elementID.LastIndexOf('@') + 1);
    }

    /// <summary>
    /// The flag energy regulation
    /// </summary>
    /// <value><c>true</c> if [flag energy regulation]; otherwise, <c>false</c>.</value>
    public static bool FlagEnergyRegulation
    {
      get
      {
        try
        {
          // The custom boolean is read once and cached in isEnergyRegulation; later calls skip the
          // system-info query.
          if (isEnergyRegulation == null)
          {
            isEnergyRegulation = system_info.GetCustomBoolean("com.quavilor/featureconf/setting.eu_energy_regulation");
            FSLogger.DebugC("EnergyRegulation? : %s", (bool)isEnergyRegulation ? "T" : "F");
          }
          return (bool)isEnergyRegulation;
        }
        catch (Exception e)
        {
          // On failure nothing is cached, so the next access tries the query again, while this
          // call returns false.
          FSLogger.Exception(e);
        }
        return false;
      }
    }

    /// <summary>
    /// Null means "not read yet" for FlagEnergyRegulation.
    /// </summary>
    private static bool? isEnergyRegulation = null;

    /// <summary>
    /// boost
    /// </summary>
    private static Boost boost = null;

    /// <returns>The system region.</returns>
    internal static SystemInfoRegionE GetSystemRegion()
    {
      int region;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_REGION_KIND, out region);

      // The integer is cast without range checks, so an unknown value becomes an unnamed enum
      // value and falls through the switches to their defaults.
      var systemInfoRegion = (SystemInfoRegionE)region;
      FSLogger.DebugC("KEY_REGION_KIND: %d /systemInfoRegion: %s", region, FSLogger.GetEnumName(systemInfoRegion));
      return systemInfoRegion;
    }

    /// <summary>
    /// Returns true only for the eight regions listed first; EC, HT, PR, VE and every value not
    /// listed return false.
    /// </summary>
    internal static bool FlagIsdbRegion(SystemInfoRegionE systemInfoRegion)
    {
      switch (systemInfoRegion)
      {
        case SystemInfoRegionE.AR:
        case SystemInfoRegionE.BR:
        case SystemInfoRegionE.CL:
        case SystemInfoRegionE.CO:
        case SystemInfoRegionE.GU:
        case SystemInfoRegionE.PA:
        case SystemInfoRegionE.PE:
        case SystemInfoRegionE.UY:
          return true;
        // Listed explicitly, yet these share the default branch and return false.
        case SystemInfoRegionE.EC:
        case SystemInfoRegionE.HT:
        case SystemInfoRegionE.PR:
        case SystemInfoRegionE.VE:
        default:
          return false;
      }
    }

    /// <summary>
    /// Reads the region key again itself instead of calling GetSystemRegion; only US, CA and MX
    /// return true.
    /// </summary>
    internal static bool FlagATSC()
    {
      int region;
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_REGION_KIND, out region);

      var systemInfoRegion = (SystemInfoRegionE)region;
      FSLogger.DebugC("KEY_REGION_KIND: %d /systemInfoRegion: %s", region, FSLogger.GetEnumName(systemInfoRegion));
      switch (systemInfoRegion)
      {
        case SystemInfoRegionE.US:
        case SystemInfoRegionE.CA:
        case SystemInfoRegionE.MX:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// On success menuID is replaced by the first visible child id; otherwise menuID is left
    /// unchanged and pressed is set to true.
    /// </summary>
    private static void GetSubItemId(ref string menuID, ref bool pressed)
    {
      string itemId = string.Empty;
      // When the settings service is not ready, the lookup is skipped, which leads straight to the
      // pressed fallback.
      if (Settings.FlagServiceReady())
      {
        Settings.GetFirstVisibleSubItemByParentId(menuID, out itemId);
        FSLogger.DebugC("First visible : %s", itemId);
        // An empty child id counts as a failed lookup, the same as a service that is not ready.
        if(!string.IsNullOrEmpty(itemId))
        {
          menuID = itemId;
          return;
        }
      }
      FSLogger.DebugC("Fail to obtain subItem. Launch settings with pressed param.");
      // Only ever sets pressed to true, never back to false, so a true value from the caller
      // survives.
      pressed = true;
    }

    /// <summary>
    /// Invoked on menu item is focused. LauncApp
    /// relocateType use when launching setting app with payload is necessary
    /// </summary>
    public static void LaunchSettingApp(string value, RelocateType relocateType, bool focusOnSubItem = false, bool pressed = false)
    {
      // pause presentation process if lite memory
      PausePPIfLite();

      // A fresh dictionary is built for each call, so the keys added below never collide with data
      // from a caller.
      Dictionary<string, string> payLoad = new Dictionary<string, string>();
      if( focusOnSubItem )
      {
        // value and pressed may both change here, before they are used to fill the payload.
        GetSubItemId(ref value, ref pressed);
      }

      // Below puts the id under "type"; None, and any other value, put it under "menuitem".
      if (relocateType == RelocateType.Below)
      {
        payLoad.Add("type", value);
      }
      else
      {
        payLoad.Add("menuitem", value);
      }
      if(pressed)
      {
        // Added when the caller asked for pressed, or when GetSubItemId could not find a child.
        payLoad.Add("launchoption", "pressed");
      }
      // Boost and splash-screen hints are added to every launch of this overload.
      payLoad.Add("__K_EX_FORCE_BOOST", "enable");
      payLoad.Add("__K_EX_SPLASH_SCREEN_FORCE_SHOW", "enable");
      payLoad.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
      AddLaunchReturnParam(ref payLoad);
      // The dictionary is captured by the delegate, so a delayed launch sends the payload as it
      // stands when the delegate runs.
      DelayActionIfLite(delegate { AppLauncher.LaunchApp("org.tizen.menu", payLoad, false); });
    }

    private static void BoostRequestByAppId(string appId)
    {
      try
      {
        FSLogger.InfoC("BoostRequestByAppId: %s", appId);
        // The Boost instance is created on first use and reused afterwards; this check takes no
        // lock.
        if (boost == null)
        {
          boost = new Boost();
        }

        using (global::System.Diagnostics.Process current = global::System.Diagnostics.Process.GetCurrentProcess())
        {
          // The current process id is sent with the boost request together with the target app id.
          int processId = current.Id;
          BoostCsfsInfo boostData = new BoostCsfsInfo();
          boostData.parent.frameworkType = BoostTypeFramework.SUPPORTING;
          boostData.csfsEvent = BoostCsfsEvent.LAUNCH;
          boostData.boostingTimeMs = 0;
          boost.BoostRequestByAppId(appId, processId, out boostData);
        }
      }
      catch (Exception e)
      {
        // A boost failure is only logged, so the launch in LaunchApp still goes ahead.
        FSLogger.Exception(e);
      }
    }

    // delayed action when LITE_MEMORY_SUPPORT
    private delegate void DelayedAction();
    /// <summary>
    /// A single slot: a newer delayed action replaces any pending one, which is then never run.
    /// </summary>
    private static DelayedAction delayedAction = null;

    private static void DelayActionIfLite(DelayedAction action)
    {
      // On lite-memory devices with the CSFS screen showing, the action is parked for
      // InvokeDelayedAction instead of running now.
      if (IsLiteMemory && IsCSFSOnScreen())
      {
        delayedAction = action;
        return;
      }

      // Runs the action at once and drops any parked one, so an older parked launch cannot fire
      // later.
      delayedAction = null; // doesn't need now.
      action.Invoke();
    }

    public static void InvokeDelayedAction()
    {
      // Runs the parked action once and empties the slot; with nothing parked the call does
      // nothing. The slot is read and cleared without a lock.
      if (delayedAction != null)
      {
        delayedAction.Invoke();
        delayedAction = null;
      }
    }

    /// <summary>
    /// PausePPIfLite
    /// </summary>
    private static void PausePPIfLite()
    {
      if (IsLiteMemory)
      {
        FSLogger.DebugC("Pause presentation process for lite memory");
        // On lite-memory devices the presentation process is paused before each launch; on other
        // devices nothing happens here.
        AppManagerExtension.PauseApp("com.quavilor.tv.csfs");
      }
    }

    /// <summary>
    /// Invoked on Launch AppControl By AppName without menuitem
    /// </summary>
    public static void LaunchAppWithReturn(string appName, Dictionary<string, string> payLoad)
    {
      // pause presentation process if lite memory
      PausePPIfLite();

      // Adds to the caller's dictionary in place. Add throws ArgumentException if the caller
      // already supplied any of these keys.
      AddLaunchReturnParam(ref payLoad);
      payLoad.Add("__K_EX_FORCE_BOOST", "enable");
      payLoad.Add("__K_EX_SPLASH_SCREEN_FORCE_SHOW", "enable");
      payLoad.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
      // Goes through DelayActionIfLite, so the launch may wait until InvokeDelayedAction runs.
      DelayActionIfLite(delegate { AppLauncher.LaunchApp(appName, payLoad, false); });
    }

    /// <summary>
    /// Launches the application.
    /// </summary>
    /// <param name="appName">Name of the application.</param>
    /// <param name="payLoad">The pay load.</param>
    private static void LaunchApp(string appName, Dictionary<string, string> payLoad)
    {
      try
      {
        // pause presentation process if lite memory
        PausePPIfLite();

        // Boost is requested before the AppControl is built; its failures are logged inside and do
        // not stop the launch.
        BoostRequestByAppId(appName);
        AppControl appControl = new AppControl();

        // To launch applications with INT value operation value
        if (AppOperation.IsValidOperation(appName))
        {
          appControl.Operation = appName;
        }
        else
        {
          appControl.ApplicationId = appName;
        }

        // A null payload is allowed and simply adds no caller entries.
        if (payLoad != null)
        {
          foreach (KeyValuePair<string, string> data in payLoad)
          {
            FSLogger.DebugC("Extra Data key: %s data: %s", data.Key, data.Value);
            appControl.ExtraData.Add(data.Key, data.Value);
          }
        }
        // These four entries are added after the caller's entries, on every launch through this
        // method.
        appControl.ExtraData.Add("Entry", "s/setting");
        appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
        appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
        appControl.ExtraData.Add("__K_EX_SPLASH_SCREEN_FORCE_SHOW", "enable");
        // The request may be parked by DelayActionIfLite, so the log line after it is written even
        // when nothing has been sent yet.
        DelayActionIfLite(delegate { AppControl.SendLaunchRequestAsync(appControl, null); });
        FSLogger.DebugC("%s launched!", appName);
      }
      catch (LaunchRejectedException e)
      {
        // A rejected or timed-out launch is logged at info level and not rethrown; any other
        // exception is logged as an error.
        FSLogger.InfoC("Launch rejected will be launched by AppControl!: %s", e.Message);
      }
      catch (global::System.TimeoutException e)
      {
        FSLogger.InfoC("AppControl TimeoutException: %s", e.Message);
      }
      catch (Exception e)
      {
        FSLogger.Exception(e);
      }
    }

    /// <summary>
    /// Languages the code text.
    /// </summary>
    /// <param name="code">The code.</param>
    /// <returns>System.String.</returns>
    public static string LanguageCodeText(LanguageCode code)
    {
      FSLogger.DebugC("LanguageCode : %s", FSLogger.GetEnumName(code));
      int country;
      // The country is read on every call, but only the CHI and CHS cases use it.
      FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VCONF_COUNTRY_SETTING, out country);

      var systemInfoCountry = (SystemInfoCountryE)country;
      FSLogger.DebugC("KEY_COUNTRY_SETTING: %d /systemInfoCountry: %s", country, FSLogger.GetEnumName(systemInfoCountry));
      switch (code)
      {
        case LanguageCode.KOR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S0_SEMI_KOREAN);
        case LanguageCode.DEU:
        case LanguageCode.GER:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S1_SEMI_GERMAN);
        case LanguageCode.ENG:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S2_SEMI_ENGLISH);
        case LanguageCode.SPA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S3_SEMI_SPANISH);
        case LanguageCode.FRA:
        case LanguageCode.FRE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S4_SEMI_FRENCH);
        case LanguageCode.JPN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S5_SEMI_JAPANESE);
        case LanguageCode.CHI:
          // CHI with country IT maps to the traditional Chinese text; every other country gets the
          // generic Chinese text.
          if (systemInfoCountry == SystemInfoCountryE.IT)
          {
            return ResourceLanguage.Text(ResourceLanguage.TextType.S6_SEMI_CHINESE_TRADITIONAL);
          }
          return ResourceLanguage.Text(ResourceLanguage.TextType.S7_SEMI_CHINESE);
        case LanguageCode.CHS:
          // CHS checks IT first and then ES; IT gets the simplified text, ES gets the unknown
          // text, and every other country gets generic Chinese.
          if (systemInfoCountry == SystemInfoCountryE.IT)
          {
            return ResourceLanguage.Text(ResourceLanguage.TextType.S8_SEMI_CHINESE_SIMPLIFIED);
          }
          if (systemInfoCountry == SystemInfoCountryE.ES)
          {
            return ResourceLanguage.Text(ResourceLanguage.TextType.S9_SEMI_UNKNOWN);
          }
          return ResourceLanguage.Text(ResourceLanguage.TextType.S7_SEMI_CHINESE);
        case LanguageCode.ITA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S10_SEMI_ITALIAN);
        case LanguageCode.RUS:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S11_SEMI_RUSSIAN);
        case LanguageCode.DUT:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S12_SEMI_DUTCH);
        case LanguageCode.POR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S13_SEMI_PORTUGUESE);
        case LanguageCode.SWE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S14_SEMI_SWEDISH);
        case LanguageCode.BUL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S15_SEMI_BULGARIAN);
        case LanguageCode.HRV:
        case LanguageCode.SCR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S16_SEMI_CROATIAN);
        case LanguageCode.CZE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S17_SEMI_CZECH);
        case LanguageCode.GRE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S18_SEMI_GREEK);
        case LanguageCode.HUN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S19_SEMI_HUNGARIAN);
        case LanguageCode.POL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S20_SEMI_POLISH);
        case LanguageCode.RUM:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S21_SEMI_ROMANIAN);
        case LanguageCode.TUR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S22_SEMI_TURKISH);
        case LanguageCode.DAN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S23_SEMI_DANISH);
        case LanguageCode.FIN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S24_SEMI_FINNISH);
        case LanguageCode.NOR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S25_SEMI_NORWEGIAN);
        case LanguageCode.SRP:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S26_SEMI_SERBIAN);
        case LanguageCode.CYM:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S27_SEMI_WELSH);
        case LanguageCode.GDH:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S28_SEMI_GAELIC);
        case LanguageCode.IRI:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S29_SEMI_IRISH);
        case LanguageCode.SLK:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S30_SEMI_SLOVAK);
        case LanguageCode.MAO:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S31_SEMI_MAORI);
        case LanguageCode.CMN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S32_SEMI_MANDARIN);
        case LanguageCode.YUE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S33_SEMI_CANTONESE);
        case LanguageCode.HIN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S34_SEMI_HINDI);
        case LanguageCode.QAA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S35_SEMI_QAA);
        case LanguageCode.QAB:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S36_SEMI_QAB);
        case LanguageCode.QAC:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S37_SEMI_QAC);
        case LanguageCode.AD:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S38_SEMI_AUDIO_DESCRIPTION);
        case LanguageCode.CAT:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S39_SEMI_CATALAN);
        case LanguageCode.VAL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S40_SEMI_VALENCIAN);
        case LanguageCode.GLG:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S41_SEMI_GALICIAN);
        case LanguageCode.EUS:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S42_SEMI_BASQUE);
        case LanguageCode.TAM:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S43_SEMI_TAMIL);
        case LanguageCode.YYY:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S44_SEMI_YYY);
        case LanguageCode.EST:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S45_SEMI_ESTONIAN);
        case LanguageCode.ARA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S46_SEMI_ARABIC);
        case LanguageCode.THA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S47_SEMI_THAI);
        case LanguageCode.HEB:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S48_SEMI_HEBREW);
        case LanguageCode.IND:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S49_SEMI_INDONESIAN);
        case LanguageCode.VIE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S50_SEMI_VIETNAMESE);
        case LanguageCode.AFR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S51_SEMI_AFRIKAANS);
        case LanguageCode.ZUL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S52_SEMI_ZULU);
        case LanguageCode.XHO:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S53_SEMI_XHOSA);
        case LanguageCode.YOR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S54_SEMI_YORUBA);
        case LanguageCode.IGB:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S55_SEMI_IGBO);
        case LanguageCode.HAU:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S56_SEMI_HAUSA);
        case LanguageCode.SCA:
        case LanguageCode.SWH:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S57_SEMI_SWAHILI);
        case LanguageCode.AMH:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S58_SEMI_AMHARIC);
        case LanguageCode.LIT:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S59_SEMI_LITHUANIAN);
        case LanguageCode.LAV:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S60_SEMI_LATVIAN);
        case LanguageCode.NBL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S62_SEMI_NDEBELE);
        case LanguageCode.NSO:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S63_SEMI_NORTHERN_SOTHO);
        case LanguageCode.SOT:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S64_SEMI_SOTHO);
        case LanguageCode.SSW:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S65_SEMI_SWATI);
        case LanguageCode.TSO:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S66_SEMI_TSONGA);
        case LanguageCode.TSN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S67_SEMI_TSWANA);
        case LanguageCode.VEN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S68_SEMI_VENDA);
        case LanguageCode.MUL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S69_SEMI_MULTIPLE);
        case LanguageCode.UKR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S70_SEMI_UKRAINIAN);
        case LanguageCode.PER:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S71_SEMI_PERSIAN);
        case LanguageCode.GAA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S72_SEMI_GA);
        case LanguageCode.NZI:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S73_SEMI_NZIMA);
        case LanguageCode.DAG:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S74_SEMI_DAGBANI);
        case LanguageCode.BEN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S75_SEMI_BENGALI);
        case LanguageCode.TEL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S76_SEMI_TELUGU);
        case LanguageCode.MAR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S77_SEMI_MARATHI);
        case LanguageCode.KOK:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S78_SEMI_KONKANI);
        case LanguageCode.GUJ:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S79_SEMI_GUJARATI);
        case LanguageCode.KAN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S80_SEMI_KANNADA);
        case LanguageCode.MAL:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S81_SEMI_MALAYALAM);
        case LanguageCode.ORI:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S82_SEMI_ORIYA);
        case LanguageCode.PAN:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S83_SEMI_PUNJABI);
        case LanguageCode.ASM:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S84_SEMI_ASSAMESE);
        case LanguageCode.SLV:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S85_SEMI_SLOVENIAN);
        case LanguageCode.AKA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S87_SEMI_AKAN);
        case LanguageCode.TWI:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S88_SEMI_TWI);
        case LanguageCode.EWE:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S89_SEMI_EWE);
        case LanguageCode.XSM:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S90_SEMI_KASEM);
        // ZHO always maps to generic Chinese, whatever the country.
        case LanguageCode.ZHO:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S7_SEMI_CHINESE);
        case LanguageCode.MAY:
        case LanguageCode.MSA:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S61_SEMI_MALAY);
        case LanguageCode.LANG_888:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S91_SEMI_888);
        case LanguageCode.GOS:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S92_SEMI_GOS);
        case LanguageCode.ALB:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S93_SEMI_ALBANIAN);
        case LanguageCode.MKD:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S94_SEMI_MACEDONIAN);
        case LanguageCode.BOS:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S95_SEMI_BOSNIAN);
        case LanguageCode.KAZ:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S96_SEMI_KAZAKH);
        case LanguageCode.SMO:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S97_SEMI_SAMOAN);
        case LanguageCode.CNR:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S98_SEMI_MONTENEGRIN);
        case LanguageCode.SMI:
          return ResourceLanguage.Text(ResourceLanguage.TextType.S99_SEMI_SAMI);
        // Codes not listed fall back to the unknown-language text after logging the code.
        default:
          FSLogger.DebugC("Undefiend Code or Wrong type !!!: %s", FSLogger.GetEnumName(code));
          return ResourceLanguage.Text(ResourceLanguage.TextType.S9_SEMI_UNKNOWN);
      }
    }

    /// <summary>
    /// Loads the cache.
    /// </summary>
    private static void LoadCache()
    {
      // The save thread is started at most once until Dispose clears saveTask; the semaphore holds
      // up to 10 pending signals.
      if (saveTask == null)
      {
        sem = new Semaphore(0, 10);
        escape = false;
        saveTask = new Thread((unused) => SaveLater());
        saveTask.Start();
      }

      // Reset before reading the file, so a missing file or a language mismatch leaves an empty
      // dictionary rather than null.
      jsonCache = new Dictionary<string, CacheInfo>();
      if (!FSFile.Exists(CacheFile))
      {
        return;
      }
      using (var fs = new FSStreamReader(CacheFile))
      {
        // The first line of the file holds the language it was written under; the rest of the file
        // is the JSON dictionary.
        var language = fs.ReadLine();
        if (!String.Equals(language, Vconf.GetString("db/menu_widget/language")))
        {
          // if language is changed, the cache should be cleared.
          ClearUIJsonCache();
          // ClearUIJsonCache sets jsonCache to null, so a new empty dictionary is needed before
          // callers use ContainsKey or Add.
          jsonCache = new Dictionary<string, CacheInfo>();
          return;
        }
        var cacheJson = fs.ReadToEnd();
        // Replaces the dictionary with the file contents; a deserialization exception goes up to
        // the caller's catch.
        jsonCache = JsonSerializer.Deserialize<Dictionary<string, CacheInfo>>(cacheJson);
      }
    }

    /// <summary>
    /// Gets the UI json cache.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <returns>CacheInfo.</returns>
    internal static CacheInfo GetUIJsonCache(string id)
    {
      // Inside the PROCESS_NAME process the cache is never read, and every lookup returns null.
      if (DB.PACKAGE_NAME == PROCESS_NAME)
      {
        // in setting process, return null at once.
        return null;
      }
      try
      {
        // Q-PPI should read the cache file
        lock (cacheLock)
        {
          // The first lookup loads the file lazily, and loading also starts the save thread.
          if (jsonCache == null)
          {
            LoadCache();
          }
          if (jsonCache.ContainsKey(id) == true)
          {
            return jsonCache[id];
          }
        }
      }
      catch (Exception e)
      {
        FSLogger.Error(e);
      }
      return null;
    }

    /// <summary>
    /// Sets the UI json cache.
    /// </summary>
    /// <param name="id">The identifier.</param>
    /// <param name="info">The information.</param>
    internal static void SetUIJsonCache(string id, CacheInfo info)
    {
      // Only settings write cache
      FSParallelThread.Task(delegate (object unused)
      {
        // Runs on a parallel task, so the caller returns before the entry is stored; the other
        // arguments are passed to FSParallelThread unchanged.
        FSLogger.DebugC("SetUIJsonCache : %s", id);
        lock (cacheLock)
        {
          if (jsonCache == null)
          {
            LoadCache();
          }
          // A save is requested only for a new id or a changed numOfElement. Example: replacing an
          // entry that keeps 5 elements but has new jsons updates memory without a save signal.
          bool changed = false;
          if (jsonCache.ContainsKey(id) == true)
          {
            var oldJson = jsonCache[id];
            if (info.numOfElement != oldJson.numOfElement)
            {
              changed = true;
            }
            jsonCache[id] = info;
          }
          else
          {
            changed = true;
            jsonCache.Add(id, info);
          }
          // needToSave keeps the semaphore to one release per pending save; it is cleared by the
          // save thread inside the lock.
          if (changed && needToSave == false)
          {
            needToSave = true;
            sem.Release();
          }
        }
        return null;
      }, null, false, 5000);
    }

    /// <summary>
    /// Saves the later.
    /// </summary>
    private static void SaveLater()
    {
      FSThread.SetName("STSave"); // Setting Cache Save
      // Loops until Dispose sets escape and releases the semaphore; each pass does at most one
      // write.
      while (escape == false)
      {
        // Blocks until SetUIJsonCache or Dispose releases the semaphore.
        sem.WaitOne();

        Dictionary<string, CacheInfo> jsonCacheSave = null;
        lock (cacheLock)
        {
          // Cleared under the lock before the snapshot, so a change made during the write releases
          // the semaphore again and causes a further save.
          needToSave = false;

          // continue leaves the lock and returns to the loop test; after Dispose the cache is
          // null, so this path leads straight to the exit check.
          if (jsonCache == null || jsonCache.Count == 0)
          {
            // do not save if cache is empty
            continue;
          }
          // A copy is taken so that serialization and file I/O run outside cacheLock and do not
          // block readers or writers.
          jsonCacheSave = new Dictionary<string, CacheInfo>(jsonCache);
        }

        try
        {
          // Writes the current language first and then indented JSON, the layout LoadCache expects
          // when it checks the language line.
          using (var fs = new FSStreamWriter(CacheFile))
          {
            var language = Vconf.GetString("db/menu_widget/language");
            fs.WriteLine(language);
            var option = new JsonSerializerOptions { WriteIndented = true };
            var cacheStr = JsonSerializer.Serialize(jsonCacheSave, option);
            FSLogger.DebugC("SetUIJsonCache str : %s", cacheStr);
            fs.WriteLine(cacheStr);
          }
        }
        catch (Exception e)
        {
          // A failed write is only logged; the in-memory cache stays as it was, and the next
          // change triggers a new attempt.
          FSLogger.Exception(e);
        }
        // Earn more time like a buffer
        Thread.Sleep(500);
      }
    }

    /// <summary>
    /// Invalid Cache-Clear before process launch
    /// </summary>
    internal static void ClearUIJsonCache()
    {
      // Q-settings should not read the cache file
      lock (cacheLock)
      {
        // The dictionary is set to null, so the next Get or Set reloads it from disk.
        jsonCache?.Clear();
        jsonCache = null;
        // Only the ".1" and ".2" files next to CacheFile are deleted; CacheFile itself is not
        // touched here.
        if (File.Exists(CacheFile + ".1"))
        {
          File.Delete(CacheFile + ".1");
        }
        if (File.Exists(CacheFile + ".2"))
        {
          File.Delete(CacheFile + ".2");
        }
      }
    }

    /// <summary>
    /// Cannot relaunch cache thread in an process, so would be disposed for next reuse
    /// </summary>
    public static void Dispose()
    {
      // Q-settings should not read the cache file
      lock (cacheLock)
      {
        // Clearing the cache first means the final wake-up below finds it null and skips writing.
        jsonCache?.Clear();
        jsonCache = null;
      }

      // Let's save this for next Launch
      escape = true;
      // Setting escape before the release makes the woken thread skip the save and then leave the
      // loop; the null check covers a thread that was never started.
      sem?.Release();
      if (saveTask != null)
      {
        // Let's make sure escape the cache thread to avoid infinite time loop
        saveTask.Join();
        saveTask = null;
      }
    }

    /// <summary>
    /// Caches the element.
    /// </summary>
    internal sealed class CacheElement : Element
    {
      /// <summary>
      /// Passes a null second argument to the base constructor and does nothing else.
      /// </summary>
      public CacheElement(Entity parent) : base(parent, null)
      {
        // do nothing!!!
      }

      /// <summary>
      /// Overridden as a no-op, so updating a cache element never refreshes anything.
      /// </summary>
      public override void Update()
      {
        // do nothing!!!
      }
    }

    /// <summary>
    /// Class CacheInfo.
    /// </summary>
    internal class CacheInfo
    {

      /// <summary>
      /// Gets or sets the number of elements.
      /// </summary>
      /// <value>The number of elements.</value>
      public int numOfElement { get; set; }
      /// <summary>
      /// Gets or sets the jsons.
      /// </summary>
      /// <value>The jsons.</value>
      public string[] jsons { get; set; }
    }

    /// <summary>
    /// Enum RelocateType
    /// </summary>
    public enum RelocateType
    {
      /// <summary>
      /// Picks the "type" payload key in LaunchSettingApp; None picks "menuitem".
      /// </summary>
      Below = 0,
      None
    }

    /// <summary>
    /// The path is fixed when the class is initialized, from DB.PATH_DATA.
    /// </summary>
    internal static string CacheFile = DB.PATH_DATA + "/.settingCache";
    /// <summary>
    /// Null means "not loaded"; every read or change of it happens under cacheLock.
    /// </summary>
    internal static Dictionary<string, CacheInfo> jsonCache = null;
    /// <summary>
    /// Guards jsonCache and needToSave across callers, the parallel writer task and the save
    /// thread.
    /// </summary>
    internal static object cacheLock = new object();
    /// <summary>
    /// Set by Dispose to end the save loop, and reset to false each time LoadCache starts a new
    /// thread.
    /// </summary>
    static bool escape = false;
    static Semaphore sem = null;
    static Thread saveTask = null;
    /// <summary>
    /// True while a save has been signaled but not yet picked up by the save thread.
    /// </summary>
    static bool needToSave = false;

    /// <summary>
    /// Gets a value indicating whether B2B is supported
    /// </summary>
    /// <value><c>true</c> if [flag B2B support]; otherwise, <c>false</c>.</value>
    public static bool FlagB2BSupport
    {
      get
      {
        try
        {
          if (flagB2BSupport == null)
          {
            // Read once and cached; on an exception nothing is cached and false is returned, so
            // later calls try the query again.
            flagB2BSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            FSLogger.InfoC("flagSupportLineOut? : %s", (bool)flagB2BSupport ? "T" : "F");
          }
          return (bool)flagB2BSupport;
        }
        catch (Exception e)
        {
          FSLogger.Exception(e);
        }
        return false;
      }
    }

    /// <summary>
    /// Null until FlagB2BSupport has read the feature successfully.
    /// </summary>
    static bool? flagB2BSupport = null;

    /// <summary>
    /// Null until IsLiteMemory has read the feature; it drives the pause and delayed-launch paths.
    /// </summary>
    private static bool? isLightMemory = null;

    /// <summary>
    /// Gets a value indicating whether the device has light memory.
    /// </summary>
    /// <value><c>true</c> if light memory; otherwise, <c>false</c>.</value>
    public static bool IsLiteMemory
    {
      get
      {
        try
        {
          if (isLightMemory == null)
          {
            // Read once and cached; a failed query returns false without caching, so PausePPIfLite
            // and DelayActionIfLite then act as on a normal-memory device.
            isLightMemory = system_info.GetCustomBoolean("com.quavilor/featureconf/product.lite_memory.support");
            FSLogger.InfoC("isLightMemory? : %s", (bool)isLightMemory ? "T" : "F");
          }
          return (bool)isLightMemory;
        }
        catch (Exception e)
        {
          FSLogger.Exception(e);
        }
        return false;
      }
    }

    /// <summary>
    /// Null until IsSideBarMode has checked for the marker file.
    /// </summary>
    static bool? sidebarMode = null;

    /// <summary>
    /// Gets a value indicating whether [Sidebar Mode] Feature.
    /// </summary>
    /// <value><c>true</c> if [sidebarMode]; otherwise, <c>false</c>.</value>
    public static bool IsSideBarMode
    {
      get
      {
        if( sidebarMode == null )
        {
          string path = DB.PATH_ROOT + "shared/res/SidebarMode";
          // Sidebar mode depends only on whether the marker file exists under the root shared res
          // folder; its contents are not read.
          sidebarMode = File.Exists(path);
          FSLogger.ErrorC("SidebarMode : %s", (bool)sidebarMode ? "T" : "F");
        }

        // The first result is kept for the life of the process, so creating or removing the file
        // later has no effect.
        return (bool)sidebarMode;
      }
    }
  }
}
