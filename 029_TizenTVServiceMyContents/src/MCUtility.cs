/*
 * A single process-wide helper object for the content browser. It formats sizes, durations and
 * dates for display and speech, reads device feature flags and vconf keys, and measures text with
 * throwaway text boxes. It also decides whether a photo may be sent to the art app and launches
 * other applications through AppControl requests. Several feature checks are computed once and
 * cached in nullable fields, so later calls return the first answer. APK installation spans
 * InstallApk, which starts the install and stores the package name, and InstallEventHandler,
 * registered by the constructor when APK support is on, which matches package-manager events
 * against that name. The shared ApkInstalling flag in MCGlobal ensures the progress popup is
 * hidden only once, by whichever path reports the outcome first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.MyContents
{

   /// <summary>
   /// Every caller reaches this class through GetInstance, so all fields below are shared across
   /// the whole process rather than per screen.
   /// </summary>
   public class MCUtility
   {
            /// <summary>
            /// Binary size units used by ConvertSizeToText and FormatSizeForTTS: 1024 bytes, 1024²
            /// bytes and 1024³ bytes.
            /// </summary>
            private const long KB = 1024;
            private const long MB = 1048576;
            private const long GB = 1073741824;
            /// <summary>
            /// Created eagerly when the class is first used, so the constructor and its event
            /// subscription run exactly once.
            /// </summary>
            private static MCUtility instance = new MCUtility();
            public bool IsEnlarge = false;

            /// <summary>
            /// Holds the package name of the APK most recently passed to InstallApk.
            /// InstallEventHandler ignores events for any other package.
            /// </summary>
            private string pkgName = "";
            /// <summary>
            /// Holds the last result of the default-gateway check. GetNetworkStatus writes it
            /// through a ref argument and returns it.
            /// </summary>
            private bool bNetWorkNormal = false;
            /// <summary>
            /// Filled by the first IsInWhiteList call that parses a non-empty array. Later calls
            /// search this list instead of reading vconf.
            /// </summary>
            private List<string> whiteList;
            /// <summary>
            /// Becomes true only after whiteList has been fully built, so failed or empty reads
            /// leave later calls free to retry.
            /// </summary>
            private bool checkWhiteList = false;
            private string calledAppName = "";
            /// <summary>
            /// Overwritten on each GetDateText call with the current display-language setting.
            /// </summary>
            private string sysLanguage;
            /// <summary>
            /// Zero means not yet computed. GetArtAppAvailabelStorage fills it once and returns the
            /// stored value afterwards, including any value assigned to this public field from
            /// elsewhere.
            /// </summary>
            public ulong MaxArtStorage = 0;
            public ulong ArtUsedSize = 0;
            private const string windowHintKey = "wm.screensaver.reset.allowed";
            /// <summary>
            /// Stays zero until SetWindowHint first adds the auxiliary hint. Afterwards the
            /// returned ID is reused to change the hint's value.
            /// </summary>
            private uint windowHintID = 0;

            /// <summary>
            /// Null means not read yet. The property getter fills the field on first use and
            /// returns that value for the rest of the process.
            /// </summary>
            private bool? isArtGallerySupport = null;
            /// <summary>
            /// This field is public, so a value assigned here from outside is returned by IsRoseP
            /// without any chipset lookup.
            /// </summary>
            public bool? isRoseP = null;

            private bool? isSendToArt = null;
            private bool? isAotSendToArt = null;
            private bool? isArtGalleryInstalled = null;

            /// <summary>
            /// Subscribes one handler to both install-progress and update-progress events, but only
            /// if APK support is enabled in MCGlobal when the singleton is built. The subscription
            /// is never removed in this class.
            /// </summary>
            MCUtility(){
                MCLogger.E($"aot in china: [{MCGlobal.GetInstance().IsAotChina}]");
                MCLogger.E($"MCGlobal.GetInstance().IsApkSupport :[{MCGlobal.GetInstance().IsApkSupport}]");
                if(MCGlobal.GetInstance().IsApkSupport){
                    MCLogger.E($"apk support, register event");
                    PackageManager.InstallProgressChanged += InstallEventHandler;
                    PackageManager.UpdateProgressChanged += InstallEventHandler;
                }
                MCLogger.E($"end");
            }
            public static MCUtility GetInstance()
            {
                return instance;
            }

            /// <summary>
            /// Reads the display language on every call and picks a numeric pattern. Year comes
            /// first for ko_KR and the three zh locales, month first for en_US or an empty setting,
            /// and day first for every other language. The '/' in each pattern is the current
            /// culture's date separator, because string.Format here uses the current culture.
            /// </summary>
            public string GetDateText(DateTime dt)
            {
                string time = "";
                Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LocaleDisplayLanguage, out sysLanguage);
                MCLogger.E("sysLanguage: [" + sysLanguage + "]");

                if (string.IsNullOrEmpty(sysLanguage))
                {
                    time = string.Format("{0:MM/dd/yyyy}", dt);
                }
                else
                {
                    if (sysLanguage.Equals("ko_KR") || sysLanguage.Equals("zh_CN") || sysLanguage.Equals("zh_HK") || sysLanguage.Equals("zh_TW"))
                    {
                        time = string.Format("{0:yyyy/MM/dd}", dt);
                    }
                    else if (sysLanguage.Equals("en_US"))
                    {
                        time = string.Format("{0:MM/dd/yyyy}", dt);
                    }
                    else
                    {
                        time = string.Format("{0:dd/MM/yyyy}", dt);
                    }
                }


                return time;

            }

            /// <summary>
            /// Picks the largest unit the size reaches and prints two decimals with the invariant
            /// culture, so the decimal mark is always a dot. Example: 1536 gives 1536 / 1024 = 1.5,
            /// printed as "1.50KB"; 5368709120 gives "5.00GB". Values under 1024, including
            /// negatives, are printed as bytes, so 512 becomes "512.00B".
            /// </summary>
            public string ConvertSizeToText(long size)
            {
                string size_format = "";
                double size_int = 0;

                MCLogger.E($"size: [{size}]");
                if (size < KB)
                {
                    size_format = size.ToString("F2", CultureInfo.InvariantCulture) + "B";
                }
                else if (size / MB < 1)
                {
                    // Reached when size is from 1024 to 1048575. size / MB is integer division, so
                    // it is 0 only below one megabyte.
                    size_int = (double)size / KB;
                    MCLogger.E($"KB size: [{size_int}]");
                    size_format = size_int.ToString("F2", CultureInfo.InvariantCulture) + "KB";
                }
                else if (size / GB < 1)
                {
                    // Same integer-division test one unit up: reached for sizes from one megabyte
                    // up to just under one gigabyte.
                    size_int = (double)size / MB; 
                    MCLogger.E($"MB size: [{size_int}]");
                    size_format = size_int.ToString("F2", CultureInfo.InvariantCulture) + "MB";
                }
                else
                {
                    size_int = (double)size / GB;
                    MCLogger.E($"GB size: [{size_int}]");
                    size_format = size_int.ToString("F2", CultureInfo.InvariantCulture) + "GB";
                }
                MCLogger.E("Convert Size To Text: [" + size_format + "]");
                return size_format;
            }

            /// <summary>
            /// Turns a byte count held in a string into spoken form: the number scaled to the
            /// largest unit it reaches, two decimals in en-US format, a space, then the localized
            /// unit word. Example: "3145728" is 3 × 1048576, so the result is "3.00 " followed by
            /// the megabyte resource. Null or empty input returns an empty string. Text that
            /// double.Parse cannot read throws, because nothing here catches it.
            /// </summary>
            public string FormatSizeForTTS(string fileSize)
            {
                MCLogger.E("...... fileSize = [" + fileSize + "]");
                StringBuilder readStr = new StringBuilder();
                if ((fileSize != null) && (fileSize.Length > 0))
                {
                    double dInterSize = double.Parse(fileSize, CultureInfo.InvariantCulture);
                    if (dInterSize >= GB)
                    {
                        MCLogger.E("... G byte");
                        readStr.Clear().Append((dInterSize / GB).ToString("F2", new CultureInfo("en-US"))).Append(" ").Append(TextResources.TextResources.Resources.TV_SID_APPS_CANOV_GIGABYTE);
                    }
                    else if (dInterSize >= MB)
                    {
                        MCLogger.E("... M byte");
                        readStr.Clear().Append((dInterSize / MB).ToString("F2", new CultureInfo("en-US"))).Append(" ").Append(TextResources.TextResources.Resources.TV_SID_APPS_MEGABYTE);
                    }
                    else if (dInterSize >= KB)
                    {
                        MCLogger.E("... byte");
                        readStr.Clear().Append((dInterSize / KB).ToString("F2", new CultureInfo("en-US"))).Append(" ").Append(TextResources.TextResources.Resources.TV_SID_APPS_KILOBYTE);
                    }
                    else
                    {
                        // Below one kilobyte the literal "bytes" is appended directly, with no
                        // space and no resource lookup.
                        readStr.Clear().Append(dInterSize.ToString("F2", new CultureInfo("en-US"))).Append("bytes");
                    }
                }
                MCLogger.E("...result: " + readStr);
                return readStr.ToString();
            }

            /// <summary>
            /// Overload for durations given in milliseconds.
            /// </summary>
            public string GetTimeString(long duration) => GetTimeString(duration, false);

            /// <summary>
            /// Formats a duration as clock text. When isUhd is true the value is already in
            /// seconds; otherwise it is milliseconds and truncated to whole seconds. Minutes and
            /// seconds are zero-padded to two digits, and hours appear only when nonzero and are
            /// not padded. Example: 3725000 ms is 3725 s, which is 1 h, 2 min and 5 s, giving
            /// "1:02:05"; 65000 ms gives "01:05".
            /// </summary>
            public string GetTimeString(long duration, bool isUhd)
            {
                long totalSec = 0;

                if(isUhd)
                {
                   totalSec = duration;
                }
                else {
                   totalSec = duration/ 1000;
                }
                long hour = totalSec / 3600;
                long mi = (totalSec % 3600) / 60;
                long sec = totalSec % 60;
                string secStr = (sec > 9) ? sec.ToString() : "0" + sec.ToString();
                string miStr = (mi > 9) ? mi.ToString() : "0" + mi.ToString();
                string hourMiSecStr = (hour == 0) ? miStr + ":" + secStr : hour.ToString() + ":" + miStr + ":" + secStr;
                return hourMiSecStr;
            }

            /// <summary>
            /// Reads the frame-TV feature flag on every call. IsGlobalSendToArt caches this value
            /// combined with IsArtGallerySupport.
            /// </summary>
            public bool GetFrameTVFlag()
            {
              MCLogger.E("");
               bool res = false;

               res = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");

               MCLogger.E($"Get  frame TV Flag : ret = [{res}]");
               return res;
            }

            /// <summary>
            /// Maps the flash-size code to a capacity, chooses one of two MCOSDDefines limits, and
            /// caches that limit multiplied by 1024, which the log reports as KB. Example: code 2
            /// maps to 16, which meets the threshold, so the result is ART_MAX_16_STORY_MEM * 1024.
            /// Codes 0 and 1, and any unknown code (which falls back to 4), use
            /// ART_MAX_8_STORY_MEM.
            /// </summary>
            public ulong GetArtAppAvailabelStorage()
            {
                // A nonzero value means the limit was already computed or set by a caller, so
                // config is not read again.
                if(MaxArtStorage != 0)
                {
                    MCLogger.E($"current MaxArtStorage = [{MaxArtStorage}]");
                    return MaxArtStorage;
                }
                // The starting 500 is always replaced by one of the two branches below.
                ulong res = 500;
                
                int flashValue = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/flash_size");
                MCLogger.E($"...... flashValue = [{flashValue}]");
                int  flashSize = 0;
                switch (flashValue)
                {
                    case 0:
                        flashSize = 4;
                        break;
                    case 1:
                        flashSize = 8;
                        break;
                    case 2:
                        flashSize = 16;
                        break;
                    case 3:
                        flashSize = 32;
                        break;
                    case 4:
                        flashSize = 64;
                        break;
                    case 5:
                        flashSize = 128;
                        break;
                    default:
                        flashSize = 4;
                        break;
                }
                MCLogger.E($"...... flashSize = [{flashSize}]");
                if (flashSize >= 16) //16,32,64,128
                {
                    res =(ulong) MCOSDDefines.ART_MAX_16_STORY_MEM;
                }
                else
                {
                    res = (ulong) MCOSDDefines.ART_MAX_8_STORY_MEM;
                }
                MaxArtStorage = res * 1024;

                MCLogger.E($"MaxArtStorage = [{MaxArtStorage}] KB");

                return MaxArtStorage;
            }

            /// <summary>
            /// Reads the copy-support system flag on every call, with no caching.
            /// </summary>
            public  bool GetCopySupportFlag()
            {
                bool res = Tizen.TV.System.Config.system_info.GetBoolean(Tizen.TV.System.Config.SystemInfoKeye.EMP0000736_CMDN_SUPPORTED);
                MCLogger.E($"GetCopySupportFlag ret: [{res}]");
                return res;
            }

            /// <summary>
            /// Measures single-line text by building a temporary single-line TextBox with the given
            /// point size and reading its unit width. The box is disposed before returning, so
            /// nothing is left in the view tree.
            /// </summary>
            public int GetTextWidth(string text, int fontSize)
            {
                int textWidth = 0;
                MCLogger.E("text: [" + text + "]");
                var textboxobj = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxSingleLine_01");
                textboxobj.PointSize = fontSize;
                textboxobj.Text = text;
                textboxobj.OverflowOption = 3;
                textWidth = textboxobj.UnitSize.Width;
                MCLogger.E($"textWidth: [{textWidth}]");
                textboxobj.Dispose();
                return textWidth;
            }

            /// <summary>
            /// Measures how tall text becomes when wrapped to a fixed width, using a temporary
            /// multi-line TextBox. The box is attached to the popup parent while its height is
            /// read, then detached and disposed, so the caller gets a number without a view left
            /// behind.
            /// </summary>
            public int GetTextHeightForWidth(string text, int width, int fontSize = 32)
            {
                MCLogger.E($"text = [{text}], width = [{width}], fontSize = [{fontSize}]");
                int textHeight = -1;

                var textboxobj = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxMultiLine_01");
                textboxobj.UnitSizeWidth = width;
                textboxobj.Text = text;
                textboxobj.PointSize = fontSize;
                textboxobj.OverflowOption = 3;
                MCLayoutControl.GetPopupParent().Add(textboxobj);
                textHeight = textboxobj.UnitSize.Height;
                // Removal comes before Dispose so the popup parent no longer holds the box when it
                // is released.
                MCLayoutControl.GetPopupParent().Remove(textboxobj);
                textboxobj.Dispose();

                MCLogger.E($"... textHeight = [{textHeight}]");
                return textHeight;
            }

            /// <summary>
            /// Read on every call. convertMediaType calls it for each 360 photo or video item, and
            /// when the flag is off those items fall back to plain photo or video types.
            /// </summary>
            public bool Get360Support()
            {
               bool ret = false;
               ret = Tizen.TV.System.Config.system_info.GetBoolean(Tizen.TV.System.Config.SystemInfoKeye.EMP0000857_WEARABLE_CAMERA_360);
               MCLogger.E($"ret= [{ret}]");
               return ret;
            }

            /// <summary>
            /// Publishes the browser state as JSON into the content-playing-info setting, but only
            /// when the requested status agrees with the state machine. "on" requires
            /// BROWSER_ACITVE and writes active "yes"; any other status requires BROWSER_DEACITVE
            /// and writes "no". On a mismatch the method returns without writing. The stored text
            /// has the shape
            /// {"browser":{"app_name":..,"source_type":deviceType,"device_name":deviceName,"active":..}}.
            /// </summary>
            public void WriteMycontentStatus( string status, string deviceName, string deviceType)
            {
                 string browserActive = "no";
                 if(status == "on")
                 {
                    if(Tizen.TV.Service.MyContents.MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE)
                    {
                      browserActive = "yes";
                    } else {
                      return;
                    }
                 } else {
                     if(Tizen.TV.Service.MyContents.MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_DEACITVE)
                     {
                       browserActive = "no";
                     } else {
                      return;
                     }
                 }

                 JsonObject statJson = new JsonObject();
                 statJson["browser"] = new JsonObject();
                 statJson["browser"]["app_name"]    = "My Content Browser";
                 statJson["browser"]["source_type"] = deviceType;
                 statJson["browser"]["device_name"] = deviceName;
                 statJson["browser"]["active"] = browserActive;

                 var strValue = statJson.ToString();
                 MCLogger.E("set  content_playing_info strValue: [" + strValue + "]");
                // A failure to store the setting is only logged; the returned code is not
                // inspected.
                try
                {
                    int ret = (int)Tizen.TV.System.Information.SystemSettings.SetValueString(
                            SystemSettingsKey.PersonalizationContentPlayingInfo, strValue);
                }
                catch (Exception ex)
                {

                    MCLogger.E("set  content_playing_info error: [" + ex.Message + "]");
                }
            }

            /// <summary>
            /// Stores the status string in the scene-theme setting. Exceptions are logged and
            /// swallowed, and the result code is kept only in a local.
            /// </summary>
            public void SetMycontentsSystermStatus(string status)
            {
              MCLogger.E("status : [" + status +  "]");
              int ret = 0;
              try
              {
                  ret = (int)Tizen.TV.System.Information.SystemSettings.SetValueString(
                            SystemSettingsKey.SceneThemeMycontentsStatus, status);
              }
              catch (Exception ex)
              {
                  MCLogger.E("set  mycontent status error: [" + ex.Message + "]");
              }
            }

             /// <summary>
             /// Writes the value to the last-serving scene setting. Any exception is logged and
             /// swallowed.
             /// </summary>
             public void SetSystermLastService(string value)
            {
              MCLogger.E("value : [" + value +  "]");
              try
              {
                  Tizen.TV.System.Information.SystemSettings.SetValueString(
                            SystemSettingsKey.SceneLastServing, value);
              }
              catch (Exception ex)
              {
                  MCLogger.E("set  mycontent status error: [" + ex.Message + "]");
              }
            }

            /// <summary>
            /// Analog and digital air channels map to the localized air label, and both cable types
            /// map to the cable label. Every other channel type yields an empty string.
            /// </summary>
            public string GetSignalType(MCCommonDefine.ChannelType channelType)
            {
                string signalType = "";
                switch (channelType)
                {
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_ATV:
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_DTV:
                        signalType = TextResources.TextResources.Resources.COM_SID_AIR;
                        break;
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_CATV:
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_CDTV:
                        signalType = TextResources.TextResources.Resources.COM_SID_CABLE;
                        break;
                    default:
                        break;

                }
                return signalType;
            }

            /// <summary>
            /// Splits channels by analog versus digital rather than air versus cable. The two
            /// analog types return the fixed text "ATV", the two digital types return the localized
            /// DTV resource, and anything else returns an empty string.
            /// </summary>
            public string getTvMode(MCCommonDefine.ChannelType chanelType)
            {
                string TVMode = "";

                switch (chanelType)
                {
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_ATV:
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_CATV:
                        TVMode = "ATV";
                        break;
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_DTV:
                    case MCCommonDefine.ChannelType.CHANNEL_TYPE_CDTV:
                        TVMode = TextResources.TextResources.Resources.COM_SID_DTV;
                        break;
                }

                return TVMode;
            }

            /// <summary>
            /// An HRS mount type in the launch parameters takes priority over the device type.
            /// Otherwise USB kinds map to "SOURCE_MSC", DLNA and both screen-mirroring kinds to
            /// "SOURCE_DLNA", and PTP to "SOURCE_PTP". Any other device type keeps the "SOURCE_MSC"
            /// default.
            /// </summary>
            public string GetCurrentSource(MCCommonDefine.DeviceType deviceType)
            {
                 string strDevice = "SOURCE_MSC";
                if("HRS" == Tizen.TV.Service.MyContents.MCLaunchParamters.GetInstance().MountType)
                {
                  strDevice = "SOURCE_HRS";
                  MCLogger.E("HRS type");
                  return strDevice;
                }
                switch (deviceType)
                {
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_USB:
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR:
                        strDevice = "SOURCE_MSC";
                        break;
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA:
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW:
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW:
                        strDevice = "SOURCE_DLNA";
                        break;
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_PTP:
                        strDevice = "SOURCE_PTP";
                        break;
                }
                return strDevice;
            }

            /// <summary>
            /// Enum counterpart of GetCurrentSource with the same device grouping but no HRS check.
            /// Unlisted device types keep CSF_EX_USB_ID.
            /// </summary>
            public MCCommonDefine.CSFSourceType GetCurrentSourceInt(MCCommonDefine.DeviceType deviceType)
            {
                 MCCommonDefine.CSFSourceType strDevice = MCCommonDefine.CSFSourceType.CSF_EX_USB_ID;
                switch (deviceType)
                {
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_USB:
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_USB_PVR:
                        strDevice = MCCommonDefine.CSFSourceType.CSF_EX_USB_ID;
                        break;
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA:
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW:
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW:
                        strDevice = MCCommonDefine.CSFSourceType.CSF_EX_FACEBOOK_ID;
                        break;
                    case MCCommonDefine.DeviceType.DEVICE_TYPE_PTP:
                        strDevice = MCCommonDefine.CSFSourceType.CSF_EX_PTP_ID;
                        break;
                }
                return strDevice;
            }

            /// <summary>
            /// Maps a filter name to a tab index in this order: folder 0, video 1, image 2, music
            /// 3, PVR 4. Unknown names return 0, the folder index. A null argument throws, because
            /// Equals is called on it.
            /// </summary>
            public int GetFilteByIndex(string filterBy)
            {
                int index = 0;
                if (filterBy.Equals("CONTENT-FOLDER"))
                {
                    index = 0;
                }
                else if (filterBy.Equals("CONTENT-IMAGE"))
                {
                    index = 2;
                }
                else if (filterBy.Equals("CONTENT-MUSIC"))
                {
                    index = 3;
                }
                else if (filterBy.Equals("CONTENT-VIDEO"))
                {
                    index = 1;
                }
                else if (filterBy.Equals("CONTENT-PVR"))
                {
                    index = 4;
                }

                MCLogger.E("get Filter By Index: " + index);
                return index;
            }

            /// <summary>
            /// Chooses the view class name for a filter. Unknown names fall back to the all-content
            /// view, which matches index 0 in GetFilteByIndex. A null argument throws here as well.
            /// </summary>
            public string GetViewType(string filterBy)
            {
                if (filterBy.Equals("CONTENT-FOLDER")) return "MCAllContentView";
                else if (filterBy.Equals("CONTENT-IMAGE")) return "MCPhotoContentView";
                else if (filterBy.Equals("CONTENT-MUSIC")) return "MCMusicContentView";
                else if (filterBy.Equals("CONTENT-VIDEO")) return "MCVideoContentView";
                else if (filterBy.Equals("CONTENT-PVR")) return "MCRecordContentView";
                else return "MCAllContentView";
            }

            public string HttpChangeToDlna(string strUrl)
            {
                MCLogger.E("before [" + strUrl + "]");

              string strFinalUrl;
              string res = strUrl.Substring(0, 4);

              if (res == "http")
              {
                 strFinalUrl = ("dlna" + strUrl.Remove(0, 4));
              }
              else
              {
                 strFinalUrl = strUrl;
              }

              MCLogger.E("after [" + strFinalUrl + "]");
              return strFinalUrl;
            }

            /// <summary>
            /// Releases any object in two steps. If it is a NUI View, it is first detached from its
            /// parent. Then its public Dispose method is invoked through reflection, so any type
            /// exposing one can be released without a shared interface. Null is ignored, and an
            /// object with no public Dispose is only detached.
            /// </summary>
            public void ComponentDispose(object obj)
            {
                MCLogger.E("");
                if (obj != null)
                {
                    var visualObj = obj as View;
                    if (visualObj != null)
                    {
                      var parent = visualObj.GetParent();
                      parent?.Remove(visualObj);
                    }

                    var type = obj.GetType();
                    MethodInfo method = type.GetMethod("Dispose");
                    if (null != method)
                    {
                        method.Invoke(obj, null);
                    }
                }
            }

            /// <summary>
            /// Reads the default assistant app ID from vconf. An empty value or the voice-app ID is
            /// replaced by the voice-client ID, and any exception also yields the voice-client ID.
            /// </summary>
            public string GetCurrentDefaultAssistantAppID()
            {
                MCLogger.E("");
                string defaultAppID = string.Empty;
                try
                {
                    string vconfAppID = Tizen.TV.System.Vconf.GetString("db/multi-assistant/default_assistant_appid");

                    MCLogger.E("vconfAppID = [" + vconfAppID + "]");
                    if (vconfAppID == "org.tizen.voice-app" || string.IsNullOrEmpty(vconfAppID))
                    {
                       vconfAppID = "org.tizen.voice-client";
                    }
                    defaultAppID = vconfAppID;
                }
                catch (Exception e)
                {
                    MCLogger.E("exception [" + e.Message + "]");
                    defaultAppID = "org.tizen.voice-client";
                }
                MCLogger.E("defaultAppID = [" + defaultAppID + "]");
               return defaultAppID;
            }

            /// <summary>
            /// Maps the media-filter code to an item type. Codes 0, 4, 7, 8, 12 and 17, and any
            /// value outside 0 to 19, leave eItemNone. Codes 15 and 16 depend on Get360Support:
            /// with the flag off, 360 photos become plain photos and 360 videos become plain
            /// videos.
            /// </summary>
            public MCCommonDefine.ContentItemType convertMediaType(int type)
            {
                MCLogger.E($" type = [{type}]");
                MCCommonDefine.ContentItemType res = MCCommonDefine.ContentItemType.eItemNone;

                switch (type)
                {
                    case 0: //LTM_FILTER_MEDIA_ITEM
                        break;
                    case 1: //LTM_FILTER_FOLDER
                        res = MCCommonDefine.ContentItemType.eItemFolder;
                        break;
                    case 2: //LTM_FILTER_IMAGE
                        res = MCCommonDefine.ContentItemType.eItemPhoto;
                        break;
                    case 3: //LTM_FILTER_VIDEO
                       res = MCCommonDefine.ContentItemType.eItemVideo;
                       break;
                    case 4: //LTM_FILTER_AUDIO
                       break;
                    case 5: //LTM_FILTER_MUSIC
                       res = MCCommonDefine.ContentItemType.eItemMusic;
                       break;
                    case 6: //LTM_FILTER_PVR
                       res = MCCommonDefine.ContentItemType.eItemPvr;
                       break;
                    case 7: //LTM_FILTER_HTML
                       break;
                    case 8: //LTM_FILTER_RESERVED
                       break;
                    case 9: //LTM_FILTER_GROUP
                       res = MCCommonDefine.ContentItemType.eItemGroup;
                       break;
                    case 10: //LTM_FILTER_UHD_VIDEO
                        res = MCCommonDefine.ContentItemType.eItemUHDVideo;
                        break;
                    case 11: //LTM_FILTER_SCSA
                        res = MCCommonDefine.ContentItemType.eItemSCSA;
                       break;
                    case 12: //LTM_FILTER_RESERVED_2
                       break;
                    case 13: //LTM_FILTER_UP_FOLDER
                        res = MCCommonDefine.ContentItemType.eItemUpFolder;
                       break;
                    case 14: // LTM_FILTER_EMPTY_FOLDER
                       res = MCCommonDefine.ContentItemType.eItemEmpty;
                       break;
                    case 15: //LTM_FILTER_360_PHOTO
                        if(GetInstance().Get360Support())
                        {
                          res = MCCommonDefine.ContentItemType.eItem360Photo;
                        } else {
                          res = MCCommonDefine.ContentItemType.eItemPhoto;
                        }
                        break;
                    case 16://LTM_FILTER_360_VIDEO
                        if(GetInstance().Get360Support())
                        {
                           res = MCCommonDefine.ContentItemType.eItem360Video;
                        } else {
                           res = MCCommonDefine.ContentItemType.eItemVideo;
                        }
                        break;
                    case 17: //LTM_FILTER_RESERVED_3
                       break;
                    case 18: //APK
                       res = MCCommonDefine.ContentItemType.eItemApk;
                       break;
                    case 19: //WPS
                       res = MCCommonDefine.ContentItemType.eItemWps;
                       break;
                }
                return res;
            }

            public bool GetVconfBool(string key)
            {
                bool bVconfRet = false;
                try
                {
                    int bRet;
                    bool value;
                    bRet = Tizen.TV.System.Vconf.GetBool(key, out value);
                    if (bRet != 0)
                    {
                        MCLogger.E("Vconf " + key + " get error!! error type is :" + bRet);
                        bVconfRet = false;
                    }
                    else
                    {
                        bVconfRet = true;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from the vconf read are logged, and the method then falls through
                    // to return false.
                    MCLogger.E($"get :[{key}], error message: [{e.Message}]");
                }

               MCLogger.E($"... key = [{key}] ... res = [{bVconfRet}]");
                return bVconfRet;
            }

            /// <summary>
            /// Returns the vconf integer. A nonzero return code is logged, but the out value is
            /// still returned; an exception returns -1. IsOOBECompleted treats anything other than
            /// 1 as not completed, so both failure paths read as false there.
            /// </summary>
            public int GetVonfInt(string key)
            {
                try
                {
                    int ret, value;
                    ret = Tizen.TV.System.Vconf.GetInt(key, out value);
                    MCLogger.E("...key : [" + key + "],  ret : " + ret);
                    if (ret != 0)
                    {
                        MCLogger.E($"Vconf key = [{key}] get error!! error type is ret =  [{ret}]");
                    }
                    MCLogger.E("... key : [" + key + "],  value : " + value);
                    return value;
                }
                catch (Exception e)
                {
                    MCLogger.E("... get vconf error : [" + e.Message + "]");
                    return -1;
                }
            }

            /// <summary>
            /// Has no exception handling, unlike the bool and int readers, so vconf errors reach
            /// the caller.
            /// </summary>
            public string GetVconfString(string key)
            {
                string vconfString = Tizen.TV.System.Vconf.GetString(key);
                MCLogger.E($"... key = [{key}] ... ret = [{vconfString}]");
                return vconfString;
            }
            /// <summary>
            /// Returns false for a null model or null item data, and true for any non-photo item.
            /// Photos are checked against a maximum pixel area before the aspect-ratio branch.
            /// </summary>
            public bool GetItemCopyToTVFlag(MCContentBaseModel itemBase)
            {
                bool bRet = false;
                MCLogger.E("");
                if (itemBase == null)
                {
                    MCLogger.E("null itembase, invalid parameter, return");
                    return false;
                }
                MCContentModel Item = itemBase.ItemData;
                if (Item == null)
                {
                    MCLogger.E(" null item, invalid parameter, return");
                    return false;
                }

                if (Item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto)
                {
                    string srcPath = itemBase.ItemData.FilePath;
                    MCLogger.E(" srcPath = " + srcPath);
                try {
                        // A pixel area above 33177600, which is 7680 × 4320, returns false at
                        // once.
                        if((Item.Height*Item.Width) > 33177600)
                        {
                            MCLogger.E($"The maximum available resolution is 7680x4320. Current resolution: <<{Item.Height}>>X<<{Item.Width}>>");
                            return false;
                        }

                        {
                                if ((Item.Width > Item.Height)
                                    && !(64 * Item.Height < 3 * Item.Width))

                                {
                                    MCLogger.E("3/64 <= height/width < 1, art support");
                                    bRet = true;

						        }
                                else if ((Item.Width <= Item.Height)
                                 && !(21 * Item.Width < Item.Height))

                                {
                                    MCLogger.E("1 <= height/width <= 21, art support");
                                    bRet = true;

                                }
                                else {
                                    bRet = false;
                                }
                            bRet = true;
				        }
                    }
				        catch (Exception e)
				        {
					        MCLogger.E("check copy to tv flag error = " + e.Message);
				        }

                    }
                    else
                    {
                            MCLogger.E("...... not photo item");
                            bRet = true;
                    }
                    return bRet;
                }

            /// <summary>
            /// Builds a JSON verdict for sending an item to the art app, with three keys: support,
            /// guideInfor (message text) and disableType (reason code). A null model or null item
            /// data returns null instead of an object. Photo checks run in this order and the first
            /// failure returns: HEIC or MPO format, area over 33177600 pixels, either side under
            /// 180, then aspect ratio. Non-photo items are always supported, with empty text and
            /// type.
            /// </summary>
            public object GetItemCopyToTVDisabelStr(MCContentBaseModel itemBase)
            {
             JsonObject result = new JsonObject();
                bool support = true;
                string guideInfor = "";
                string disableType = "";



                MCLogger.E("photoGuideInfor = [" + guideInfor + "]");



                if (itemBase == null)
                {
                    MCLogger.E("null itembase, invalid parameter, return");
                    return null;
                }
                MCContentModel Item = itemBase.ItemData;
                if (Item == null)
                {
                    MCLogger.E(" null item, invalid parameter, return");
                    return null;
                }

                if (Item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto)
                {
                    MCLogger.E($" ... format = [{Item.Format}], with itme index = [{(Item.Index)}]");
                    // heic or mpo format is not supported.
                    if ((Item.Format == "HEIC" || Item.Format == "MPO" || Item.Format == "heic" || Item.Format == "mpo"))
                    {
                        // Only these four exact spellings match. Other casings such as "Heic" pass
                        // on to the size checks.
                        result["support"]     = false;
                        result["guideInfor"]  = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
                        result["disableType"] = "NOT_SUPPORTED_ART_FORMAT";

                        MCLogger.E($" heic or  mpo format is not supporteds with itme index = [{(Item.Index)}], return");
                        return result;
                    }

                    try
                    {

                        if((Item.Height*Item.Width) > 33177600)
                        {
                            MCLogger.E($"The maximum available resolution is 7680x4320. Current resolution: <<{Item.Height}>>X<<{Item.Width}>>");
                            // This rejection leaves guideInfor empty, unlike the small-resolution
                            // and format rejections.
                            disableType = "NOT_SUPPORTED_ART_RESOLUTION";
                            support = false;
                            result["support"] = support;
                            result["disableType"] = disableType;
                            result["guideInfor"] = guideInfor;
                            return result;
                        }

                        // Either side under 180 pixels is rejected, for example 1920 × 120. The
                        // message fills {0} with the width and {1} with the height, and stays null
                        // if the resource is null.
                        if (Item.Height < 180 || Item.Width < 180 )
                        {
                            MCLogger.E($"The Current resolution: <<{Item.Height}>>X<<{Item.Width}>>");
                            disableType = "NOT_SUPPORTED_ART_SMALL_RESOLUTION";
                            support = false;
                            result["support"] = support;
                            result["disableType"] = disableType;
                            result["guideInfor"] = TextResources.TextResources.Resources.TV_SID_FRAMETV_MIX_RESOLUTION_ITEM_NOT_SUPPORTED_NEWLINE?.Replace("{0}", Item.Width.ToString())?.Replace("{1}", Item.Height.ToString());
                            return result;
                        }

                        {
                                // Landscape images pass while height/width is at least 3/64,
                                // tested as 64·H ≥ 3·W to stay in integers. Example: 4000 × 200
                                // gives 12800 ≥ 12000, so it is supported. 4000 × 180 gives 11520
                                // < 12000, so it is rejected as an unsupported format.
                                if ((Item.Width > Item.Height)
                                    && !(64 * Item.Height < 3 * Item.Width))

                                {
                                    guideInfor = "";
                                    MCLogger.E(" 3/64 <= height/width < 1");
                                    support = true;
						        }
                                else if ((Item.Width <= Item.Height)
                                 && !(21 * Item.Width < Item.Height))

                                {
                                    // Portrait and square images pass while the height is at most
                                    // 21 times the width. 200 × 4200 passes because 4200 ≤ 4200;
                                    // 200 × 4201 is rejected.
                                    guideInfor = "";
                                    MCLogger.E("support format ...... 1 <= height/width <= 21");
                                    support = true;

                                }
                                else
                                {
                                    disableType = "NOT_SUPPORTED_ART_FORMAT";
                                    guideInfor = TextResources.TextResources.Resources.COM_SID_THIS_FILE_FORMAT_NOT_SUPPORTED;
                                    support = false;
                                }
				        }
                    }
				        catch (Exception e)
				        {
					        // An exception in the photo checks is logged. The method then builds
					        // the result from whatever support, guideInfor and disableType held at
					        // that point.
					        MCLogger.E("[ContentViewBase]selectItems error = " + e.Message);
				        }

                    } else {
                            MCLogger.E("...... not photo item");
                            guideInfor = "";
                            support = true;
                    }
                    // Shared exit for supported photos, rejected aspect ratios, non-photo items
                    // and the exception path.
                    result["support"] = support;
                    result["guideInfor"] = guideInfor;
                    result["disableType"] = disableType;
                    MCLogger.E("...... end");
                    return result;
                }

            /*!
             * \brief launch the art app matching the region
             * \param type "CopyFinished" when a copy has completed
            */
            public void LaunchArtApp() => LaunchArtApp("");

            /// <summary>
            /// Targets one of two art applications depending on IsArtGallerySupport. The type
            /// "CopyFinished" sends only mode=image_copied. Any other type, including the empty
            /// string from the overload, sends mode=deeplink plus a "deeplink" entry holding a JSON
            /// object with mode, command, id and content type fields. When ExtraData is null the
            /// request goes out with no extra data. Any exception, including a failed launch, is
            /// logged and swallowed.
            /// </summary>
            public void LaunchArtApp(string type)
            {

              MCLogger.E("type: " + type);
              MCLogger.E($"artGallerySupport : {GetInstance().IsArtGallerySupport}");

              try
              {
                    AppControl launchRequest = new AppControl();
                    /*A launch request using AppControl.*/
                    if (GetInstance().IsArtGallerySupport)
                    {
                        launchRequest.ApplicationId = "com.quavilor.tv.CNArtApp";
                    }
                    else
                    {
                        launchRequest.ApplicationId = "org.tizen.art-app";
                    }
                    MCLogger.E("launchRequest.ApplicationId : " + launchRequest.ApplicationId);
                    if (launchRequest.ExtraData != null)
                    {
                        if (!string.IsNullOrEmpty(type) && type.Equals("CopyFinished")) //copyfinish
                        {
                            MCLogger.E("copy finished, to send image_copied signal");
                            launchRequest.ExtraData.Add("mode", "image_copied");
                        }
                        else
                        {
                            // Serialized with JsonObject.ToString, so the extra-data value is this
                            // object's JSON text.
                            JsonObject new_service = new JsonObject();
                            new_service.Add("mode", "deeplink");
                            new_service.Add("command", "grid");
                            new_service.Add("id", "MY-C0002");
                            new_service.Add("content_type", "C_MYPHOTOS");

                            Dictionary<string, string> recordKey = new Dictionary<string, string>();
                            recordKey.Add("deeplink", new_service.ToString());
                            recordKey.Add("mode", "deeplink");

                            foreach (var elem in recordKey)
                            {
                                MCLogger.E($"... deepLink elem.Key = [{elem.Key}], elem.Value = [{elem.Value}]");
                                launchRequest.ExtraData.Add(elem.Key, elem.Value);
                            }
                        }

                    }
                    /*Send the launch request*/
                    AppControl.SendLaunchRequest(launchRequest);

              }
              catch (Exception e)
              {
                  MCLogger.E("exceptin:" + e);
              }
            }

            /// <summary>
            /// Each call sets the window hint to true, adding it the first time, and then restarts
            /// the screensaver timeout.
            /// </summary>
            public void SetScreenSaver()
            {
                MCLogger.E("set window hint");
                SetWindowHint(true);

                MCLogger.E("Reset for ScreenSaver!");
                Screensaver.ResetTimeout();
            }
            /// <summary>
            /// Adds the auxiliary hint once and keeps its ID. Later calls change the value through
            /// that ID instead of adding a second hint. Only true is passed from within this class.
            /// </summary>
            private void SetWindowHint(bool value)
            {
                string hintValue = value ? "true" : "false";

                if(windowHintID == 0)
                {
                    windowHintID = Tizen.NUI.Window.Instance.AddAuxiliaryHint(windowHintKey, hintValue);
                }
                else
                {
                    Tizen.NUI.Window.Instance.SetAuxiliaryHintValue(windowHintID, hintValue);
                }
                MCLogger.E($"Set [{windowHintKey}] to [{hintValue}] ---> HintID : {windowHintID}");
            }

            /// <summary>
            /// Returns the product flag read from config on every call, with no caching.
            /// </summary>
            public bool IsWheelSuppot()
            {
                bool res = false ;
                res = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
                MCLogger.E($"support = [{res}]");
                return res;
            }

            //install apk
            public async void  InstallApk(string filePath)
            {
                // Starts an Android package install. The path's opt/media segment is rewritten to
                // mnt/media_rw, the same rewrite NeedInstallPrivilege uses. The shared
                // ApkInstalling flag is raised, and the package name is stored for
                // InstallEventHandler to filter on. Because this is async void, the caller resumes
                // at the first await, and exceptions are caught here since none could reach the
                // caller.
                MCLogger.E("file Path = [" + filePath + "]");
                string installPath = filePath.Replace("opt/media", "mnt/media_rw");
                MCLogger.E("install Path = [" + installPath + "]");
                MCGlobal.GetInstance().ApkInstalling = true;
                try
                {
                   int ret = await Tizen.TV.Application.Android.PackageService.InstallAsync(installPath);
                   MCLogger.E($"android install result ret = [{ret}]");

                   pkgName = Tizen.TV.Application.Android.PackageService.GetApkPackageName(installPath);
                   MCLogger.E("current installed pkgName = [" + pkgName + "]");

                   // A zero result only logs here. The success toast and KPI come from
                   // InstallEventHandler when the package manager reports Completed.
                   if (ret == 0)
                   {
                       MCLogger.E("Android Install Succeed");
                   }
                   else
                   {
                       MCLogger.E("Android Install Failed");
                       // Checking the flag first hides the popup only once, whichever of this path
                       // or InstallEventHandler sees the failure first. The toast and failure KPI
                       // are still recorded on each path that sees it.
                       if(MCGlobal.GetInstance().ApkInstalling)
                       {
                           MCLogger.E("fail to install, to hide popup");
                           MCGlobal.GetInstance().ApkInstalling = false;
                           EventMediator.Trigger("HidePopup", null);
                       }
                       MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED);
                       GetInstance().apkKpiInfor("install_failed");
                   }

                }catch(Exception e)
                {

                    MCLogger.E("Install apk error : [" + e.Message + "]");
                    MCGlobal.GetInstance().ApkInstalling = false;
                    EventMediator.Trigger("HidePopup", null);
                    MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED);
                    GetInstance().apkKpiInfor("install_failed");
                }
            }
            /// <summary>
            /// Handles install and update progress events for the package stored by InstallApk;
            /// events with an empty ID or a different ID are ignored. Completed and Failed clear
            /// ApkInstalling and hide the popup if the flag is still set, then show a toast and log
            /// a KPI. Other states are only logged, and exceptions are logged so they never escape
            /// into the event source.
            /// </summary>
            public void InstallEventHandler(object sender, PackageManagerEventArgs args)
            {
                try
                {
                    MCLogger.E("pkgName : [" + pkgName +  "]");
                    MCLogger.E("pkgId: [" + args.PackageId +  "]");
                    MCLogger.E($"pkgType: [{args.PackageType}]");
                    MCLogger.E($"progress: [{args.Progress}]");
                    MCLogger.E($"eventState: [{args.State}]");
                    if(string.IsNullOrEmpty(args.PackageId) || pkgName != args.PackageId)
                    {
                        MCLogger.E("pkgid is not right,return");
                        return;
                    }

                    if (args.State == PackageEventState.Completed)
                    {
                        MCLogger.E("package install completed.");
                        //during install the scene is not switched, so the popup is hidden here
                        if(MCGlobal.GetInstance().ApkInstalling)
                        {
                            MCLogger.E("succeed, to hide popup");
                            MCGlobal.GetInstance().ApkInstalling = false;
                            EventMediator.Trigger("HidePopup", null);
                        }
                        MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLAITON_SUCCEEDED);
                        GetInstance().apkKpiInfor("install_success");

                    }
                    else if (args.State == PackageEventState.Failed)
                    {
                        MCLogger.E("package install failed");
                        if(MCGlobal.GetInstance().ApkInstalling)
                        {
                            MCLogger.E("fail to install in pkg side");
                            MCGlobal.GetInstance().ApkInstalling = false;
                            EventMediator.Trigger("HidePopup", null);
                        }
                        MCToastPopupView.Instance.ShowView("P_PopupToast_03", TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_INSTALLATION_FAILED);
                        GetInstance().apkKpiInfor("install_failed");
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("Exception Occurred : " + e.Message);
                }
            }

            //OOBE && auth
            public bool IsOOBECompleted()
            {
              // True only when the disclaimer-agree vconf value is exactly 1. A read exception
              // makes GetVonfInt return -1, which gives false.
              bool res = false;

               /*oobe Status background : 0 not completed , bacground : 1 completed */
                int claimAgree = (int)GetInstance().GetVonfInt(MCCommonDefine.DB_DISCLAIMER_AGREE);
                MCLogger.E($"check if download terms, claimAgree : [{claimAgree}]");

                if (1 == claimAgree)
                {
                    res = true;
                } else res = false;

              MCLogger.E($" oobe supported : [{res}]");

              return res;
            }

            /// <summary>
            /// Parses the authentication vconf string as a JSON object and reads its authStatus;
            /// only a value that parses to the integer 1 counts. A missing key or an unparsable
            /// value gives false. A null or empty string, or malformed JSON, makes Deserialize
            /// throw, and the catch also returns false.
            /// </summary>
            public bool IsAuthenticated()
            {
                bool res = false;

                try
                {
                    string get_value = Tizen.TV.System.Vconf.GetString(MCCommonDefine.DB_AUTHENTICATION);
                    MCLogger.E(" authenticated str: " + get_value);

                    JsonObject get_value_var = JsonSerializer.Deserialize<JsonObject>(get_value);
                    int isAuthed = 0;
                    if(get_value_var != null && get_value_var.ContainsKey("authStatus"))
                    {
                        isAuthed = (int)GetInstance().intTryParse(get_value_var["authStatus"].ToString());
                    }

                    MCLogger.E($" authenticate res : {isAuthed}");
                    res = (1 == isAuthed) ? true : false;
                }
                catch (Exception e)
                {
                   res = false;
                   MCLogger.E("check authen error : " + e.ToString());
                }

                MCLogger.E($" ... ret : {res}");
                return res;
            }

            /// <summary>
            /// Looks up a package in a whitelist stored in vconf as a JSON object whose "value"
            /// field is itself the JSON text of an array of objects with pkgName. The first call
            /// that parses a non-empty array builds whiteList and sets checkWhiteList; later calls
            /// only search the cached list. Empty vconf text, an empty value or an empty array
            /// return false without caching, so the next call reads vconf again. Any exception
            /// yields false.
            /// </summary>
            public bool IsInWhiteList(string pkgname)
            {
                MCLogger.E($"pkgname: {pkgname}, checkWhiteList: {checkWhiteList}");
                bool res = false;
                try
                {
                    /*only need to check white list in first time*/
                    if (checkWhiteList)
                    {
                        if(whiteList != null)
                        {
                            res = whiteList.Contains(pkgname);
                        }
                        MCLogger.E($"if in white list? : {res}");
                        return res;
                    }

                    string get_value = Tizen.TV.System.Vconf.GetString(MCCommonDefine.DB_WHITE_LIST_INFOR);
                    MCLogger.E("white list str: " + get_value);

                    if(string.IsNullOrEmpty(get_value))
                    {
                        MCLogger.E("null vconf value");
                        return res;
                    }


                    JsonObject vcfInfor = new JsonObject();
                    vcfInfor = JsonSerializer.Deserialize<JsonObject>(get_value);
                    MCLogger.E($"vcfInfor : {vcfInfor}");

                    string valueInfor = "";
                    if (vcfInfor != null)
                    {
                        // Read through ToString so that its content can be parsed again as a
                        // separate JSON document.
                        valueInfor =vcfInfor["value"].ToString();
                    }
                    MCLogger.E("valueInfor : " + valueInfor);

                    if(string.IsNullOrEmpty(valueInfor))
                    {
                        MCLogger.E("null vaule infor");
                        return res;
                    }

                    int ret = 0;
                    JsonArray items = JsonNode.Parse(valueInfor).AsArray();
                    if(items == null || (items != null && items.Count <1))
                    {
                        MCLogger.E("null value items, return");
                        return res;
                    }

                    // whiteList is only ever replaced here. Entries without pkgName are skipped,
                    // and duplicates are kept as they are, which does not affect Contains.
                    this.whiteList = new List<string>();
                    MCLogger.E($"value count : {items.Count}");
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] != null)
                        {
                            if(items[i]["pkgName"] != null)
                            {
                                var temPkgName = items[i]["pkgName"].ToString();
                                whiteList.Add(temPkgName);
                            }
                        }
                        MCLogger.E($"whiteList {i} : {whiteList[i]}");
                    }
                    // Set only after the list is complete, so a failure earlier in the parse
                    // leaves the next call to retry from vconf.
                    checkWhiteList = true;
                    if (whiteList.Contains(pkgname))
                    {
                        res = true;
                    }
                    MCLogger.E($" first check whiteList res : {ret}");
                }
                catch (Exception e)
                {
                   res = false;
                   MCLogger.E("check whiteList error : " + e.ToString());
                }

                MCLogger.End($"in whitelist? : {res}");
                return res;
            }

    /*wps check service*/
            public bool IsTouYingBaoWpsInstalled()
            {
                // Treats the package as installed whenever the downloadable-app lookup does not
                // throw DownLoadableAppException, even if the lookup returns null. Other exception
                // types are not caught and reach the caller.
                MCLogger.E(" ");

                try
                {
                    AppDB db = new AppDB();
                    DownloadableApp app = db.GetDownloadableApp(MCCommonDefine.PACKAGE_NAME_WPS_CN);

                    MCLogger.E(MCCommonDefine.PACKAGE_NAME_WPS_CN + ", IsNeedUninstall: " + app?.IsNeedUninstall);

                    return true;
                }
                catch (DownLoadableAppException e)
                {
                    MCLogger.E("wps touyingbao is not installed :" + e.Message);
                    return false;
                }
            }

            public void LaunchWpsWithWAS(MCContentModel item)
            {
                  MCLogger.Log("");
                  try
                  {
                     if (item == null)
                     {
                        MCLogger.E("null item, return");
                        return;
                     }
                     AppLaunch appLaunch = new AppLaunch();
                     AppControl launchRequest = new AppControl();
                    /*A launch request using AppControl.*/
                     launchRequest.ApplicationId = "cn.wps.moffice_i18n_TV";
                     MCLogger.Log("launchRequest.ExtraData :" + launchRequest.ExtraData?.ToString());
                     string strUrl = "file://" + item.FilePath;
                     MCLogger.E("filePath : [" + strUrl +  "]");

                     string uri = strUrl.Replace("opt/media", "storage");
                     MCLogger.E("open file uri : [" + uri +   "]");

                     launchRequest.Uri = uri;
                     launchRequest.Operation = "android.intent.action.VIEW";

                     if (launchRequest.ExtraData != null)
                     {
                       launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.mycontents");
                       launchRequest.ExtraData.Add("RelocateBelowApp", "com.quavilor.tv.mycontents");
                     }

                    /*Send the launch request*/
                     appLaunch.SendLaunchRequest(launchRequest);
                  }
                  catch (Exception e)
                  {
                      MCLogger.Log("was launch wps error :" + e);
                  }
            }
            //launch oobe
            public void LaunchOobe()
            {
                // Asks the setup wizard to run its initial-setup flow through the view operation.
                // Launch failures are logged, and the closing log line runs either way.
                MCLogger.Log("to launch oobe");

                try
                {
                    AppControl launchRequest = new AppControl();
                    /*A launch request using AppControl.*/
                    launchRequest.ApplicationId = "org.tizen.wizard";
                    launchRequest.Operation = "http://tizen.org/appcontrol/operation/view";
                    launchRequest.ExtraData?.Add("type", "INITIAL_SETUP");
                    AppControl.SendLaunchRequest(launchRequest);
                }
                catch (Exception e)
                {
                    MCLogger.E("lauch oobe error : [" + e.Message + "]");
                }

                MCLogger.Log("ending launch oobe");
            }
            /// <summary>
            /// Launches an application by ID alone, with no operation or extra data. Failures are
            /// logged, not thrown.
            /// </summary>
            public void SendLaunchRequst(string applicationId)
            {
              MCLogger.E("SendLaunchRequst : " + applicationId);
              AppControl appControl = new AppControl();
              appControl.ApplicationId = applicationId;
              try
              {
                  AppControl.SendLaunchRequest(appControl);
              }
              catch (Exception e)
              {
                  MCLogger.E("SendLaunchRequest exception e: " + e);
              }
            }

            //dangbei wps deeplink
            public void LaunchWps()
            {
                // Opens the store's detail page for a fixed app ID using an Android-style intent:
                // operation, default category and a store URI. The null-conditional ExtraData call
                // lets the launch go ahead without the caller extra.
                MCLogger.Log("deeplink to dangbei wps detail view");
              try
              {
                  Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                  appControl.ApplicationId = "com.quavilor.dangbeimarket";
                  appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.mycontents");
                  appControl.Uri = "dangbeistore://appdetail?appID=8200";
                  appControl.Operation = "com.quavilor.dangbeimarket.ACTION_ACTIVITY";
                  appControl.Category = "android.intent.category.DEFAULT";
                  Tizen.Applications.AppControl.SendLaunchRequest(appControl);
              }
              catch (Exception ex)
              {
                  MCLogger.E("deeplink dangbei wps detail view error : " + ex.Message);
              }

                MCLogger.Log("deeplink wps detail end");
            }

            /// <summary>
            /// Sends the same request as LaunchWps, but the app ID comes from the caller and is
            /// appended to the URI unchanged. The deep_link KPI is recorded before sending, so it
            /// is logged even when the launch then fails.
            /// </summary>
            public void DeeplinkToDangbeiApkDetail(string appId)
            {
                MCLogger.Log("appId : [" + appId + "]");
              try
              {
                  Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                  appControl.ApplicationId = "com.quavilor.dangbeimarket";
                  appControl.ExtraData?.Add("CallerId", "com.quavilor.tv.mycontents");
                  appControl.Uri = "dangbeistore://appdetail?appID=" + appId;

                  MCLogger.Log("appControl.Uri : [" + appControl.Uri + "]");
                  appControl.Operation = "com.quavilor.dangbeimarket.ACTION_ACTIVITY";
                  appControl.Category = "android.intent.category.DEFAULT";
                  apkKpiInfor("deep_link");
                  Tizen.Applications.AppControl.SendLaunchRequest(appControl);
              }
              catch (Exception ex)
              {
                  MCLogger.E("deeplink to dangbei detail view error : " + ex.Message);
              }

                MCLogger.Log("deeplink dangbei detail end");
            }

            /// <summary>
            /// Queries the store service for the APK's package name and returns true only when the
            /// response JSON has a non-null "list" member. A JSON null response, or one without
            /// "list", gives false. GetHttpContentAsync returns an empty string after any request
            /// failure, which is not valid JSON. Deserialize then throws, and with no catch here
            /// the returned task faults.
            /// </summary>
            public async  Task<bool> IsInDangbeiAppStore(string apkPath)
            {
               MCLogger.E("apkPath : [" + apkPath + "]");
               bool res = false;
               //get app infor in dangbei app store
               string curPkgName = Tizen.TV.Application.Android.PackageService.GetApkPackageName(apkPath);
               MCLogger.E(" curPkgName = [" + curPkgName + "]");
               string appInfor = "";
               // Because of ConfigureAwait(false), the rest of this method may continue on a
               // thread-pool thread.
               appInfor = await GetHttpContentAsync(curPkgName).ConfigureAwait(false);
               MCLogger.E("appInfor : [" + appInfor + "]");

               JsonObject appData = JsonSerializer.Deserialize<JsonObject>(appInfor);

               bool listExist = false;
               if (appData != null)
               {
                   listExist = appData.ContainsKey("list");
                   MCLogger.E($"app list infor exist? :[{listExist}]");
                   if (listExist)
                   {//1 app, first find "list", other if no "list", no app in app store
                       if (appData["list"] != null)
                       {
                          res = true;
                       }
                       else
                       {
                           MCLogger.E($"...null app infor");
                           res = false;
                       }
                   }//else false
               } else
               {
                   MCLogger.E($"... app data is null");
               }

               MCLogger.E($"...res :[{res}], true is in dangbei, else not");
               return res;
            }
            /// <summary>
            /// Checks four install or delete permissions in a fixed order and stops at the first
            /// decisive answer. A 1 from any check returns 1, a -1 returns -1, and any other value
            /// moves on to the next check. If none of the four gives 1 or -1, the method returns 0.
            /// Example: ret1 = 0 and ret2 = 1 returns 1 without checking the delete permissions. An
            /// exception gives -1.
            /// </summary>
            public int  NeedInstallPrivilege(string apkPath)
            {
                MCLogger.E(" check privilege apkPath : [" + apkPath + "]");
                string installPath = apkPath.Replace("opt/media", "mnt/media_rw");
                MCLogger.E(" check privilege installPath : [" + installPath + "]");
                int res = -1;
                int ret1 = -1;
                int ret2 = -1;
                int ret3 = -1;
                int ret4 = -1;

                try
                {
                     ret1 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.INSTALL_PACKAGES");
                     MCLogger.E($"... check PackagePermission.INSTALL_PACKAGES ret1: [{ret1}]");
                     if(1 == ret1)
                     {
                         return 1;
                     } else if(-1 == ret1)
                     {
                         return -1;
                     }

                     ret2 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.REQUEST_INSTALL_PACKAGES");
                     MCLogger.E($"... check PackagePermission.REQUEST_INSTALL_PACKAGES ret2: [{ret2}]");
                     if(1 == ret2)
                     {
                         return 1;
                     } else if(-1 == ret2)
                     {
                         return -1;
                     }

                     ret3 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.DELETE_PACKAGES");
                     MCLogger.E($"...  check PackagePermission.DELETE_PACKAGES ret3: [{ret3}]");
                     if(1 == ret3)
                     {
                         return 1;
                     } else if(-1 == ret3)
                     {
                         return -1;
                     }

                     ret4 = Tizen.TV.Application.Android.PackageService.CheckApkPermission(installPath, "android.permission.REQUEST_DELETE_PACKAGES");
                     MCLogger.E($"...  check PackagePermission.REQUEST_DELETE_PACKAGES ret4: [{ret4}]");
                     if(1 == ret4)
                     {
                         return 1;
                     } else if(-1 == ret4)
                     {
                         return -1;
                     }

                     MCLogger.E($"....ret1: [{ret1}], ret2: [{ret2}], ret3: [{ret3}], ret4: [{ret4}],to return 0");
                     return 0;
                }
                catch (Exception e)
                {
                    res = -1;
                    MCLogger.E("install privileage error : [" + e.Message + "]");
                }

                MCLogger.E($"privileage ret : [{res}]");
                return res;


            }
            /// <summary>
            /// Builds the query URL from fixed parameters, plus the current Unix-epoch time in
            /// milliseconds as mtime and the package name as packs, appended without URL encoding.
            /// The body is returned whatever the status code. Any exception, HTTP or otherwise,
            /// returns an empty string. A new HttpClient is created and disposed on each call.
            /// </summary>
            public async Task<string> GetHttpContentAsync(string pkgName)
            {
                MCLogger.E("get http content, pkgName : [" + pkgName + "]");

                //1. fixed params
                string url = "https://down.dangbei.net/dbapinew/acheck.php?packagename=com.quavilor.dangbeimarket&vcode=114&chanel=quavilor";
                //2. get timestamp
                TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long timestamp = Convert.ToInt64(ts.TotalMilliseconds);

                //3. add other Params
                url = url + "&mtime=" + timestamp;
                url = url + "&packs=" + pkgName;
                MCLogger.E("url : " + url);

                string content = "";
                try
                {
                    using (HttpClient httpClient = new HttpClient())
                    {
                        using (var response = await httpClient.GetAsync(url).ConfigureAwait(false))
                        {
                            MCLogger.E($"StatusCode:{response.StatusCode}");
                            content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        }
                    }
                }
                catch (HttpRequestException e)
                {
                    MCLogger.E(e.Message ?? "");
                    return "";
                }
                catch (Exception e)
                {
                    MCLogger.E("Exception: " + e.Message);
                    return "";
                }

                MCLogger.E("result : " + content);
                return content;
            }
            /// <summary>
            /// Refreshes the shared bNetWorkNormal field through the default-gateway check and
            /// returns it. An exception stores and returns false, so the field always reflects the
            /// latest call.
            /// </summary>
            public bool GetNetworkStatus()
            {
                MCLogger.E("");
                try
                {
                     Tizen.TV.Network.TVConnection.NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref bNetWorkNormal);
                     MCLogger.E("bNetWorkNormal = " + bNetWorkNormal.ToString());
                }
                catch (Exception e)
                {
                    MCLogger.E("GetNetworkStatus Exception = " + e.Message);
                    bNetWorkNormal = false;
                }

                return bNetWorkNormal;
            }

            /// <summary>
            /// Records one APKINSTALL KPI event with the given result string under "ret". The
            /// strings used in this class are install_success, install_failed and deep_link.
            /// </summary>
            public void apkKpiInfor(string installResult)
            {
                MCLogger.E("installResult : [" + installResult + "]");
                JsonObject eventInfo = new JsonObject();
                eventInfo["ret"] = installResult;

                MCKpiLogger.AddEventLog("APKINSTALL", eventInfo);
            }


            /// <summary>
            /// Reads the art feature flag from config on first access and caches it for the life of
            /// the process. LaunchArtApp, IsGlobalSendToArt and IsAOTSendToArt all depend on it.
            /// </summary>
            public bool IsArtGallerySupport
            {
                get
                {
                    if (isArtGallerySupport == null)
                    {
                        isArtGallerySupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(Tizen.TV.Service.MyContents.MCCommonDefine.ART_FMS_KEY);
                    }

                    if (isArtGallerySupport != null)
                    {
                        MCLogger.E($"isArtGallerySupport: {isArtGallerySupport.Value}");
                    }
                    return isArtGallerySupport.Value;
                }
            }

            /// <summary>
            /// Looks up the art gallery package once and caches the answer. A lookup exception is
            /// cached as false, so a package installed later is not seen through this property.
            /// </summary>
            public bool IsArtGalleryInstalled
            {
                get
                {
                    if (isArtGalleryInstalled == null)
                    {
                        try
                        {
                            var pkg = PackageManager.GetPackage("com.quavilor.artgallery");
                            if (pkg != null)
                            {
                                isArtGalleryInstalled = true;
                            }
                            else
                            {
                                isArtGalleryInstalled = false;
                            }
                        }
                        catch(Exception e)
                        {
                            MCLogger.E(e.Message);
                            isArtGalleryInstalled = false;
                        }
                    }

                    MCLogger.E($"isArtGalleryInstalled ? {isArtGalleryInstalled}");
                    return isArtGalleryInstalled.Value;
                }
                // Assigns only when the new value differs from the cached one.
                private set//use should not call set
                {
                    if(isArtGalleryInstalled != value)
                    {
                        isArtGalleryInstalled = value;
                    }
                }
            }

            /**
             * @brief Launch Art APp
             */
            public void DeeplinkArtGallery()
            {
                // Launches the art gallery app with a fixed URI for its photo route. Exceptions
                // are logged.
                MCLogger.E("");
                try
                {
                    AppControl appControl = new AppControl();
                    appControl.ApplicationId = "com.quavilor.artgallery";
                    appControl.Uri = "compose://www.quavilor.com/my_photo_route";
                    MCLogger.E("launch uri : " + appControl.Uri);
                    AppControl.SendLaunchRequest(appControl);
                }
                catch(Exception e)
                {
                    MCLogger.E(e.Message);
                }
            }

            /// <summary>
            /// Returns true only when the app's running context reports Foreground. An exception
            /// while creating or reading the context is logged as not running and gives false. The
            /// context is disposed by the using block.
            /// </summary>
            public bool IsForeground(string appId)
            {
                try
                {
                    using (var context = new ApplicationRunningContext(appId))
                    {
                        MCLogger.E($"##IsForeground : {appId} {context.State}");

                        if (context.State == ApplicationRunningContext.AppState.Foreground)
                        {
                            MCLogger.E($"IsForeground ");
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E($"##IsForeground : {appId} is not running : {e.Message}");
                }
                return false;
            }

            /// <summary>
            /// On first access, compares the chipset config string exactly with "ROSEP" and caches
            /// the result in the public isRoseP field.
            /// </summary>
            public bool IsRoseP
            {
                get
                {
                    if (isRoseP == null)
                    {
                       string strChipset = Tizen.TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
                       MCLogger.E("strChipset : " + strChipset);

                       if(strChipset == "ROSEP")
                       {
                           isRoseP = true;
                       } else {
                           isRoseP = false;
                       }
                    }

                    MCLogger.E($"isRoseP ? {isRoseP}");
                    return isRoseP.Value;
                }
            }




            /// <summary>
            /// Returns early for a null item. Otherwise it launches the office viewer in mode "4"
            /// with the file path as both the URI and DocPath, a slideshow interval of "5", and a
            /// 1920 × 1080 document area at position 0,0. Extras are skipped when ExtraData is
            /// null, and exceptions are logged.
            /// </summary>
            public void OpenWpsWithWAS(MCContentModel item)
            {
                MCLogger.E("");
                try
                {
                    if (item == null)
                    {
                        MCLogger.E("null item, return");
                        return;
                    }

                    // Create a AppLaunch object
                    AppLaunch appLaunch = new AppLaunch();
                    // Create an AppControl object
                    AppControl launchRequest = new AppControl();
                    /*A launch request using AppControl.*/
                    launchRequest.ApplicationId = "com.quavilor.officeviewer";

                    MCLogger.Log($"item.FilePath :" + item.FilePath);
                    launchRequest.Uri = item.FilePath;
                    launchRequest.Operation = "http://tizen.org/appcontrol/operation/view";
                    if (launchRequest.ExtraData != null)
                    {
                      launchRequest.ExtraData.Add("mode", "4");
                      launchRequest.ExtraData.Add("DocPath", item.FilePath);
                      launchRequest.ExtraData.Add("DocSlideShowInterval", "5");
                      launchRequest.ExtraData.Add("DocPosx", "0");
                      launchRequest.ExtraData.Add("DocPosy", "0");
                      launchRequest.ExtraData.Add("DocWidth", "1920");
                      launchRequest.ExtraData.Add("DocHeight", "1080");
                    }
                    /*Send the launch request*/
                    appLaunch.SendLaunchRequest(launchRequest);
                }
                catch (Exception e)
                {
                    MCLogger.Log("open launch wps error :" + e);
                }
            }

            /// <summary>
            /// Logs a CONTENT_CLICK KPI with the item type, device type and entry point, then opens
            /// the file in the office viewer with mode "4". A null item returns before the KPI is
            /// logged.
            /// </summary>
            public void OpenOfficeFiles(MCContentModel item)
            {
                if (item == null)
                {
                    MCLogger.E("null item, return");
                    return;
                }

                JsonObject eventInfo = new JsonObject();
                eventInfo["type"] = MCGlobal.GetInstance().getItemTypeString(item.MediaItemType);
                eventInfo["device"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
                eventInfo["ent"] = MCLaunchParamters.GetInstance().EntryPoint;
                MCKpiLogger.AddEventLog("CONTENT_CLICK", eventInfo);


                MCLogger.E("item FilePath: " + item.FilePath);

                {

                    MCLogger.E("play officeviewer document........");
                    LaunchOfficeViewerApp("4", item.FilePath);
                }

                MCLogger.E("end file");
            }

            /// <summary>
            /// Sends a request only for known modes: "8" and "14" pass just the mode, and "3" and
            /// "4" pass just the file path. Any other mode adds the splash entry but sends nothing.
            /// Null ExtraData returns without launching, and a null mode throws inside the try and
            /// is logged.
            /// </summary>
            public void LaunchOfficeViewerApp(string mode, string filePath)
            {
                try
                {
                    MCLogger.E("");

                    AppControl launchRequest = new AppControl();
                    /*A launch request using AppControl.*/
                    launchRequest.ApplicationId = "com.quavilor.officeviewer";
                    MCLogger.E("mode is: " + mode);
                    if(launchRequest.ExtraData == null)
                    {
                        MCLogger.E("null extra data, return");
                        return;
                    }

                    launchRequest.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");

                    if (mode.Equals("8") || mode.Equals("14"))  // 8 is Html, 14 is chm
                    {
                        launchRequest.ExtraData.Add("mode", mode);
                        AppControl.SendLaunchRequest(launchRequest);
                    }
                    else if (mode.Equals("3") || mode.Equals("4"))
                    {
                        MCLogger.E("open or play office");
                        launchRequest.ExtraData.Add("filepath", filePath);
                        AppControl.SendLaunchRequest(launchRequest);
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("ex = " + e.Message + " " + e.StackTrace);
                }

            }

            /// <summary>
            /// Parses with NumberStyles.Any under the invariant culture, so surrounding spaces, a
            /// sign and comma thousands separators are accepted: " 1,024 " gives 1024. On failure
            /// the logged error is the only signal, and 0 is returned, the same as for the input
            /// "0".
            /// </summary>
            public long longTryParse(string itemStr)
            {
                MCLogger.E($"itemStr : {itemStr}");
                long resLong = 0;
                bool outBool = long.TryParse(itemStr, NumberStyles.Any, CultureInfo.InvariantCulture, out resLong);
                if (!outBool)
                {
                    MCLogger.E("long.TryParse return error. with input str: " + itemStr);
                }
                MCLogger.E($"resLong : {resLong}");
                return resLong;
            }

            /// <summary>
            /// Follows the same rules for int. Values outside the int range fail and return 0, as
            /// does null.
            /// </summary>
            public int intTryParse(string itemStr)
            {
                MCLogger.E($"itemStr : {itemStr}");
                int res = 0;
                bool outBool = int.TryParse(itemStr, NumberStyles.Any, CultureInfo.InvariantCulture, out res);
                if (!outBool)
                {
                    MCLogger.E("int.TryParse return error. with input str: " + itemStr);
                }
                return res;
            }



            /// <summary>
            /// True when the frame-TV flag is on and the art-gallery feature is off. It is computed
            /// once and cached, so later flag changes are not picked up.
            /// </summary>
            public bool IsGlobalSendToArt
            {
                get
                {
                    MCLogger.E("");
                    if(isSendToArt == null)
                    {
                        isSendToArt = GetFrameTVFlag() && !IsArtGallerySupport;
                    }

                    if(isSendToArt != null)
                    {
                        MCLogger.E($"isSendToArt: {isSendToArt.Value}");
                    }

                    return isSendToArt.Value;
                }
            }

            /// <summary>
            /// True when the art-gallery feature is on and MCGlobal's IsAotChina is true. It is
            /// cached after first access, like the property above.
            /// </summary>
            public bool IsAOTSendToArt
            {
                get
                {
                    MCLogger.E("");
                    if(isAotSendToArt == null)
                    {
                        isAotSendToArt = IsArtGallerySupport && MCGlobal.GetInstance().IsAotChina;
                    }

                    if(isAotSendToArt != null)
                    {
                        MCLogger.E($"isAotSendToArt: {isAotSendToArt.Value}");
                    }

                    return isAotSendToArt.Value;
                }
            }
    }
}
