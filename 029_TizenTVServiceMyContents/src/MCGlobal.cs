/*
 * Holds the My Contents service's process-wide state in one eagerly built singleton reached
 * through GetInstance. This state includes flags and counters that other code reads and sets, two
 * navigation stacks (folder paths and media ids), localized filter and sort label lists, and two
 * message ports. The constructor reads the UI language, culture, TTS setting, AOT-China and
 * recording support from system settings, vconf and feature config, then builds the label lists in
 * that culture. Hardware checks (touch, mouse, wall TV, music TV, smart monitor, storage sharing)
 * probe config on their first call and cache the answer in private fields, so later calls return
 * it without probing again. The string helpers turn device types, filter labels and item types
 * into fixed English words, and the list getters pick a label array from the launch parameters'
 * device type.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Logger;
using System.Threading;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Application.Window;
using Tizen.TV.Network.TVConnection;
using Tizen.Applications.Messages;
using System.Collections.Generic;
using System.Collections;
using Tizen.TV.Service.Settings;
using Tizen.Bixby;
using System.Text.Json;
using System.Globalization;
using System.Linq;
using System.Collections.Concurrent;
using Tizen.TV.Application.Android;
using Tizen.TV.System.Information;
using TextResources;
using Tizen.TV.System.DeviceTracker;
namespace Tizen.TV.Service.MyContents
{
    public class MCGlobal
    {
        /// <summary>
        /// The content service's share (copy) event numbers, as the "param_event" of a share
        /// progress message carries them.
        /// </summary>
        public static class SEF_CSF_EVENT
        {
            public const int SEF_CSF_EVENT_SHARE_FAIL = 14;
            public const int SEF_CSF_EVENT_SHARE_ONE_FILE_FINISHED = 18;
            public const int SEF_CSF_EVENT_SHARE_ALL_FILE_FINISHED = 19;
            public const int SEF_CSF_EVENT_SHARE_UPDATE_PROCESS = 20;
        }

        public BrowserView MainViewInstance
        {
            get;
            set;
        }

        /// <summary>
        /// Last right-to-left result computed by IsOSDReversed; IsReversed receives the same value
        /// at construction.
        /// </summary>
        private bool OSDDirection;

        /// <summary>
        /// Created when the type is first used, so the constructor runs once per process and
        /// GetInstance always returns this object.
        /// </summary>
        private static MCGlobal instance = new MCGlobal();

        /// <summary>
        /// Opened and put into listening state by the constructor; if construction throws before
        /// that step, the field stays null.
        /// </summary>
        public Tizen.Applications.Messages.MessagePort MessagePortInstance;

        public Tizen.Applications.Messages.MessagePort PhotoMessagePortInstance;

        /// <summary>
        /// Path string that RemovePath trims from its end; it has no default, so it is null until
        /// some caller sets it.
        /// </summary>
        public string CurrentPath
        {
            get;
            set;
        }

        public string PrevoiusFilter
        {
            get;
            set;
        } = "";

        public string CurrentFilter
        {
            get;
            set;
        } = "";

        public bool NoContentFlag
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Set once in the constructor from the locale language; true for right-to-left languages,
        /// as decided by GetUIDirection.
        /// </summary>
        public bool IsReversed
        {
            get;
            set;
        }

        public bool HidePopupFlag
        {
            get;
            set;
        } = true;

        public bool FocusFlag
        {
            get;
            set;
        } = true;

        public bool DlnaInitDone
        {
            get;
            set;
        }

        public bool ReturnKeyFromSource
        {
            get;
            set;
        }

        public MCCommonDefine.PauseType PauseType
        {
            get;
            set;
        }

        public bool PowerOff
        {
            get;
            set;
        } = false;

        public bool SmartViewFirstEnterFlag
        {
            get;
            set;
        }

        public bool UHDFlag
        {
            get;
            set;
        }

        public bool Preloading
        {
            get;
            set;
        } = false;

        public bool KeyBlock
        {
            get;
            set;
        } = false;

        public bool IsFirstLaunch
        {
            get;
            set;
        } = true;

        public bool IsFirstShowMemory
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Copied from the accessibility TTS vconf key at construction; nothing in this class reads
        /// the key again.
        /// </summary>
        public bool IsTTSOn
        {
            get;
            set;
        } = false;

        public bool WaitRefresh
        {
            get;
            set;
        } = false;

        public int SortByLastIndex
        {
            get;
            set;
        } = 0;

        public int FilterByLastIndex
        {
            get;
            set;
        } = 0;

        public int UsbDeviceCount
        {
            get;
            set;
        } = 0;

        public int ContentCount
        {
            get;
            set;
        } = 0;

        public bool DeviceRemoveFlag
        {
            get;
            set;
        } = false;

        public bool ApkInstalling
        {
            get;
            set;
        } = false;

        /// <summary>
        /// True only when the AOT feature flag is on and the build CSC code equals CHI_DTV,
        /// ignoring case. It gates IsApkSupport, the AOT label lists, the Wps item name and mouse
        /// support.
        /// </summary>
        public bool IsAotChina
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Read only when IsAotChina is true; otherwise it stays false.
        /// </summary>
        public bool IsApkSupport
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Result cache of IsMousePointingSupport; it holds the final answer only once mouseCheck
        /// is true.
        /// </summary>
        public bool MouseSupport
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Result cache of IsTouchSupport, paired with touchCheck.
        /// </summary>
        public bool TouchSupport
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Read once in the constructor from the PVR feature key. Together with a USB device type,
        /// it selects the lists that include recorded content and the channel sort.
        /// </summary>
        public bool IsRecordSupport
        {
            get;
            set;
        } = false;
        /// <summary>
        /// The label arrays below are filled by the constructor with resource strings in the
        /// culture set there; nothing in this class refreshes them when the language changes.
        /// </summary>
        public string[] SortText;

        public string[] FilterByText;

        public string[] AotFilterByText;
        public string[] PvrFilterByText;
        public string[] PvrAotFilterByText;
        public string[] PtpFilterByText;

        /// <summary>
        /// Cached by IsWallTV; valid once checkWallTVFlag is set.
        /// </summary>
        private bool wallTVSupport
        {
            get;
            set;
        } = false;

        private bool musicTVSupport
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Set when IsTouchSupport reaches a cached answer; while it is false, the next call probes
        /// config again.
        /// </summary>
        private bool touchCheck = false;

        private bool mouseCheck = false;

        /// <summary>
        /// Once true, IsSupportMusicTV returns musicTVSupport for any device type passed in.
        /// </summary>
        private bool checkMusicTVFlag = false;

        private bool checkWallTVFlag = false;

        /// <summary>
        /// Static, so it is shared across the process and set apart from the singleton; the touch
        /// and mouse checks compare it with the remote PC app id.
        /// </summary>
        private static string calledAppName = "";

        /// <summary>
        /// Folder names for path display; the top of the stack is the innermost folder.
        /// </summary>
        private Stack<string> pathStack = new Stack<string>();

        /// <summary>
        /// Media ids of the browsing levels entered, newest on top.
        /// </summary>
        private Stack<string> mediaIdStack = new Stack<string>();

        public string[] PvrSortText;
        public string language
        {
            get;
            set;
        }

        public string CurrentUSBId
        {
            get;
            set;
        }
        public bool keyGrabed
        {
            get;
            set;
        } = false;

        public bool EnterFolderF
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Null until the matching property first reads the feature key; after that the answer is
        /// kept for the life of the process.
        /// </summary>
        private bool? isSmartMonitor = null;
        private bool? isShareSupport = null;

        public bool HrsDataReady
        {
            get;
            set;
        } = false;

        public bool ambientFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Every step runs inside one try block. If any call throws, the catch only logs, so
        /// members assigned after the failing step keep their defaults, such as null label arrays
        /// or false flags.
        /// </summary>
        private MCGlobal()

        {
            DlnaInitDone = false;

            try
            {
                MCLogger.E("Global constract");
                string ret = "";
                // The locale string drives both the culture used for resource lookups and the
                // right-to-left check for IsReversed below, so it must be read before either.
                Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.LocaleLanguage, out ret);
                language = ret;
                // The culture is set before any label array is built, so the arrays hold strings
                // in this language.
                TextResources.TextResources.Resources.Culture = new CultureInfo(MCCommonFunction.ToLocalLang(ret));
                MCLogger.E("language = [" + language + "], current  Culture: " + TextResources.TextResources.Resources.Culture.ToString());

                // Both ports start listening here, so they can receive messages as soon as the
                // singleton exists; other code must use these port names to reach them.
                MessagePortInstance = new Tizen.Applications.Messages.MessagePort("VIDEO_PLAYER_MESSAGE_PORT", true);
                MessagePortInstance.Listen();

                PhotoMessagePortInstance = new Tizen.Applications.Messages.MessagePort("PHOTO_PLAYER_MESSAGE_PORT", true);
                PhotoMessagePortInstance.Listen();
                MCLogger.E("Global init photo message listen port");
                // The PVR lists add the recorded-content label after music, giving six entries
                // against five in the plain lists.
                PvrFilterByText = new string[] {
                    TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    TextResources.TextResources.Resources.COM_SID_VIDEOS,
                    TextResources.TextResources.Resources.COM_SID_PHOTOS,
                    TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                    TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT,
                    TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                };
                PvrAotFilterByText = new string[] {
                    TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    TextResources.TextResources.Resources.COM_SID_VIDEOS,
                    TextResources.TextResources.Resources.COM_SID_PHOTOS,
                    TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                    TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT,
                    TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                };
                FilterByText = new string[] {
                    TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    TextResources.TextResources.Resources.COM_SID_VIDEOS,
                    TextResources.TextResources.Resources.COM_SID_PHOTOS,
                    TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                    TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                };

                AotFilterByText = new string[] {
                    TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    TextResources.TextResources.Resources.COM_SID_VIDEOS,
                    TextResources.TextResources.Resources.COM_SID_PHOTOS,
                    TextResources.TextResources.Resources.COM_TV_SID_MUSIC,
                    TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT
                };
                PvrSortText = new string[] {
                    TextResources.TextResources.Resources.COM_SID_TITLE,
                    TextResources.TextResources.Resources.COM_SID_DATE,
                    TextResources.TextResources.Resources.COM_SID_CHANNEL_KR_SPACE
                };
                SortText = new string[] {
                    TextResources.TextResources.Resources.COM_SID_TITLE,
                    TextResources.TextResources.Resources.COM_SID_DATE
                };
                // The PTP list offers only All, videos and photos.
                PtpFilterByText = new string[] {
                    TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION,
                    TextResources.TextResources.Resources.COM_SID_VIDEOS,
                    TextResources.TextResources.Resources.COM_SID_PHOTOS,
                };
                // Must come after the language assignment above, because GetUIDirection reads the
                // language property.
                IsReversed = IsOSDReversed();
                ReturnKeyFromSource = true;
                PauseType = MCCommonDefine.PauseType.None;

                bool value = false;
                // Only the out value decides IsTTSOn; the return code is just logged.
                int ret_bool = Tizen.TV.System.Vconf.GetBool(MCCommonDefine.DB_SETTING_ACCESSIBILITY_TTS, out value);
                IsTTSOn = value;
                MCLogger.E($"... ret = [{ret_bool}], value = [{value}]");
                bool aotSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(MCCommonDefine.FMS_KEY_AOT_SUPORT);
                String strlocalset = Tizen.TV.System.Config.system_info.GetString(Tizen.TV.System.Config.SystemInfoKeye.SI_KEY_BUILD_CSC_CODE);
                MCLogger.E($"aotSupport: {aotSupport}, strlocalset: {strlocalset}");
                // Example: aotSupport true with CSC code chi_dtv gives IsAotChina true; a null,
                // empty or different code leaves it false.
                if (aotSupport && (!string.IsNullOrEmpty(strlocalset))
               && (strlocalset.Equals("CHI_DTV", StringComparison.OrdinalIgnoreCase)))

                {
                    IsAotChina = true;
                    MCLogger.E("aot in china!");
                }
                MCLogger.E($"IsAotChina: [{IsAotChina}]");

                if (IsAotChina)
                {
                    int res, apkRet;
                    res = Tizen.TV.System.Vconf.GetInt(MCCommonDefine.DB_APK_INSTALL, out apkRet);
                    MCLogger.E($"... apk res: [{res}], apkRet : [{apkRet}]");

                    // Both 1 and -1 from the APK install key count as supported; 0 or any other
                    // value gives false.
                    IsApkSupport = ((1 == apkRet) || (-1 == apkRet)) ? true : false;
                    MCLogger.E($"IsApkSupport : [{IsApkSupport}]");
                }
                MCLogger.E("check aot end");

                //check record support
                IsRecordSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pvr.pvr_support");
                MCLogger.E($"IsRecordSupport : {IsRecordSupport}");
            }
            catch (Exception e)
            {
                MCLogger.E("Global constract error e: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// There is no lazy creation or locking here, because the static field initializer has
        /// already run before this returns.
        /// </summary>
        public static MCGlobal GetInstance()
        {
            return instance;
        }



        /// <summary>
        /// Returns true when the locale string starts with one of the prefixes ur_, fa_, ar_, he_
        /// or ckb_. For example, ar_AE gives true and en_US gives false, and a bare code without
        /// the underscore, such as ar, also gives false.
        /// </summary>
        private bool GetUIDirection(string language)




        {
            MCLogger.E("GetUIDirection language: [" + language + "]");



            if (language.StartsWith("ur_") || language.StartsWith("fa_") || language.StartsWith("ar_")

                    || language.StartsWith("he_") || language.StartsWith("ckb_"))


            {

                return true;

            }

            return false;


        }


        /// <summary>
        /// Stores the direction in OSDDirection as a side effect and returns it; the constructor
        /// calls it to set IsReversed.
        /// </summary>
        private bool IsOSDReversed()


        {
            MCLogger.E("IsOSDReversed");

            OSDDirection = GetUIDirection(language);

            MCLogger.E($"IsOSDReversed language = [{language}], OSDDirection: [{OSDDirection}]");


            return OSDDirection;


        }


        // for Media Id Browsing

        public void PushMediaId(string id)


        {
            // Each level entered pushes one id; PopMediaId, PeekMediaIdPath and
            // GetMediaIdStackDepth read the same stack.
            MCLogger.E("id: " + id);

            mediaIdStack.Push(id);

        }

        /// <summary>
        /// Returns an empty string instead of throwing when the stack is empty, so callers can test
        /// for "" at the root.
        /// </summary>
        public string PopMediaId()


        {
            if (mediaIdStack.Count > 0)


            {

                return mediaIdStack.Pop();

            }


            else


            {

                return "";

            }

        }

        /// <summary>
        /// Stack.ToArray yields the top first: after pushing a and then b, the array is [b, a].
        /// </summary>
        public string[] GetMediaIdArray()


        {

            return mediaIdStack.ToArray();


        }

        public int GetMediaIdStackDepth()


        {
            int dep = mediaIdStack.Count;

            MCLogger.E($"GetMediaIdStackDepth dep: [{dep}]");

            return dep;

        }

        /// <summary>
        /// Unlike PopMediaId and PeekPath, this does not handle the empty case, so Stack.Peek
        /// throws InvalidOperationException to the caller when no id has been pushed.
        /// </summary>
        public string PeekMediaIdPath()

        {
            MCLogger.E("");

            return mediaIdStack.Peek();

        }

        /// <summary>
        /// Pops every entry, leaving depth 0, so PopMediaId returns "" afterwards.
        /// </summary>
        public void ClearMediaIdStack()


        {

            MCLogger.E("ClearMediaIdStack");



            while (mediaIdStack.Count > 0)


            {

                mediaIdStack.Pop();

            }


            MCLogger.E("ClearMediaIdStack end");


        }


        // for folder path display
        public string[] GetFolderPathArray()


        {

            // Same ordering as GetMediaIdArray: innermost folder first, so pushing Movies and then
            // Action yields [Action, Movies].
            return pathStack.ToArray();


        }


        public void PushPath(string path)


        {

            pathStack.Push(path);


        }


        /// <summary>
        /// Stack.Pop throws on an empty stack; the catch turns that into a logged empty-string
        /// result.
        /// </summary>
        public string PopPath()


        {

            string ret = "";


            try


            {

                ret = pathStack.Pop();


            }


            catch (Exception e)


            {

                MCLogger.E("PopPath Exception: [" + e.Message + "]");


            }


            return ret;


        }


        /// <summary>
        /// Hands out the live stack rather than a copy, so the caller's pushes or pops change the
        /// state every other path method sees.
        /// </summary>
        public Stack<string> GetPathStack()


        {
            return pathStack;

        }

        public int GetPathStackDepth()


        {
            int dep = pathStack.Count;

            MCLogger.E($"GetPathStackDepth dep: [{dep}]");

            return dep;

        }

        /// <summary>
        /// Returns "" when the stack is empty, the same convention as PopPath.
        /// </summary>
        public string PeekPath()


        {
            string ret = "";

            try

            {
                ret = pathStack.Peek();

            }

            catch (Exception e)

            {
                MCLogger.E("Peek Path exception: [" + e.Message + "]");

            }

            return ret;

        }

        /// <summary>
        /// Pops every entry; afterwards PeekPath and PopPath return "".
        /// </summary>
        public void ClearPathStack()


        {
            MCLogger.E("ClearPathStack");



            while (pathStack.Count > 0)


            {

                pathStack.Pop();


            }


            MCLogger.E("ClearPathStack end");


        }


        /// <summary>
        /// Cuts CurrentPath at the last occurrence of path and also drops the one character before
        /// it. Example: CurrentPath USB/Movies/Action with path Action gives index 11 and keeps
        /// Substring(0, 10), which is USB/Movies. If path is not found, CurrentPath is left
        /// unchanged, and a match at index 0 or 1 leaves an empty string.
        /// </summary>
        public void RemovePath(string path)


        {
            int index = 0;

            index = CurrentPath.LastIndexOf(path);

            MCLogger.E($"RemovePath index: [{index}]");

            if (index < 0)


            {

                return;


            }


            CurrentPath = CurrentPath.Substring(0, Math.Max(0, index - 1));

            MCLogger.E("RemovePath CurrentPath: [" + CurrentPath + "]");


        }


        /// <summary>
        /// True when the status machine reports MYCONTENT_END or INITIAL; any other status gives
        /// false.
        /// </summary>
        public bool GetTerminateStatus()


        {
            bool RestorePass = false;

            if ((MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.MYCONTENT_END) || (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.INITIAL))


            {

                RestorePass = true;


            }

            return RestorePass;

        }

        /// <summary>
        /// The HRS mount type from the launch parameters takes precedence over devType and gives
        /// StorageSharing. Otherwise the first matching check wins, in the order USB, DLNA,
        /// SmartView, PTP, and a type that matches none falls back to the initial USB.
        /// </summary>
        public string getDeviceTypeString(MCCommonDefine.DeviceType devType)
        {

            MCLogger.I($"getDeviceTypeString devType: [{devType}]");

            string deviceText = "USB";



            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {

                deviceText = "StorageSharing";
            }


            else

            {


                if (MCCommonFunction.IsUSBDevice(devType))


                {

                    deviceText = "USB";


                }


                else if (MCCommonFunction.IsDLNADevice(devType))


                {

                    deviceText = "DLNA";


                }


                else if (MCCommonFunction.IsSmartViewDevice(devType))


                {

                    deviceText = "SMARTVIEW";


                }

                else if (MCCommonFunction.IsPTPDevice(devType))

                {
                    deviceText = "PTP";


                }


            }


            return deviceText;

        }
        /// <summary>
        /// Maps a localized filter label back to a fixed English key by comparing it with the
        /// resource strings of the current culture; for example, the current video label returns
        /// Video. Null or empty input, an unknown label, and the document label, which has no
        /// branch, all return All.
        /// </summary>
        public string getFilterString(string filter)

        {

            MCLogger.I("getFilterString filter: [" + filter + "]");

            string filterText = "All";



            if (string.IsNullOrEmpty(filter))


            {

                MCLogger.I("null filter, return all");

                return filterText;


            }

            if (filter.Equals(TextResources.TextResources.Resources.SID_ALL_ABBR_FULLTRANSALTION))
            {
                filterText = "All";

            }
            else if (filter.Equals(TextResources.TextResources.Resources.COM_SID_VIDEOS))
            {
                filterText = "Video";

            }
            else if (filter.Equals(TextResources.TextResources.Resources.COM_SID_PHOTOS))
            {
                filterText = "Photo";

            }
            else if (filter.Equals(TextResources.TextResources.Resources.COM_TV_SID_MUSIC))
            {
                filterText = "Music";

            }
            else if (filter.Equals(TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT))
            {
                filterText = "Recorded";

            }
            return filterText;

        }




        /// <summary>
        /// Item types without a case, and the Wps type when neither of its conditions holds, return
        /// an empty string.
        /// </summary>
        public string getItemTypeString(MCCommonDefine.ContentItemType mediaType)
        {
            MCLogger.I($"mediaType: {mediaType}");

            string itemType = "";

            switch (mediaType)
            {

                case MCCommonDefine.ContentItemType.eItemPhoto:
                    itemType = "Photo";
                    break;
                case MCCommonDefine.ContentItemType.eItem360Photo:
                    itemType = "360photo";
                    break;
                case MCCommonDefine.ContentItemType.eItemVideo:
                    itemType = "Video";
                    break;
                case MCCommonDefine.ContentItemType.eItem360Video:
                    itemType = "360video";
                    break;
                case MCCommonDefine.ContentItemType.eItemMusic:
                    itemType = "Music";
                    break;
                case MCCommonDefine.ContentItemType.eItemUHDVideo:
                    itemType = "UHD";
                    break;
                case MCCommonDefine.ContentItemType.eItemPvr:
                    itemType = "Recorder TV";
                    break;
                case MCCommonDefine.ContentItemType.eItemUpFolder:
                    itemType = "UpFolder";
                    break;
                case MCCommonDefine.ContentItemType.eItemFolder:
                    itemType = "Folder";
                    break;
                // Wps items are named Office only for an HRS mount on a smart monitor that
                // supports storage sharing; failing that, they are named Wps only on AOT China
                // models.
                case MCCommonDefine.ContentItemType.eItemWps:
                    if ("HRS" == MCLaunchParamters.GetInstance().MountType
                        && GetInstance().IsSharingSupported && GetInstance().IsSmartMonitor)
                    {
                        itemType = "Office";
                    }
                    else if (GetInstance().IsAotChina)
                    {
                        itemType = "Wps";

                    }
                    break;
                default:
                    break;

            }

            MCLogger.I("getItemTypeString itemType: [" + itemType + "]");

            return itemType;
        }



        /// <summary>
        /// Chooses the label list in priority order. Recording support with a USB device type gives
        /// a PVR list, then a PTP device gives the PTP list, then the plain list applies, and
        /// within the PVR and plain cases IsAotChina picks the AOT variant. The returned array is
        /// the stored field itself, not a copy.
        /// </summary>
        public string[] getFilterByText()
        {
            MCLogger.E($"getFilterByText");

            string[] ret;

            MCLogger.E($" IsAotChina = [{IsAotChina}]");

            if (GetInstance().IsRecordSupport && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                if (IsAotChina)
                {
                    ret = PvrAotFilterByText;
                }
                else
                {
                    ret = PvrFilterByText;
                }
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                ret = PtpFilterByText;
            }
            else
            {
                if (IsAotChina)
                {
                    ret = AotFilterByText;

                }
                else
                {
                    ret = FilterByText;
                }
            }
            return ret;
        }

        /// <summary>
        /// Recording support with a USB device type adds the channel sort option; every other case
        /// gets title and date only.
        /// </summary>
        public string[] getSortText()
        {
            MCLogger.E("getSortText");

            string[] ret;
            if (GetInstance().IsRecordSupport && MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                ret = PvrSortText;
            }
            else
            {
                ret = SortText;
            }
            return ret;
        }


        /// <summary>
        /// Takes no argument: it reads the device type from the launch parameter singleton on each
        /// call.
        /// </summary>
        public bool DLNADeviceFlag()


        {

            // True for the devices reached through DLNA: DLNA, mobile SmartView and PC SmartView.
            if ((MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA)


                    || (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW) ||


                    (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW))


            {

                return true;


            }

            else


            {

                return false;
            }


        }

        /// <summary>
        /// Decides touch support and caches it. A remote PC caller gives false; pen support and
        /// then IR touch detection give true; an LFD product type gives the touch_enable vconf
        /// value when LFD touch is supported. Every other path, including an exception, ends at the
        /// common tail below, which caches false.
        /// </summary>
        public bool IsTouchSupport()
        {
            try
            {
                MCLogger.Log($"Check whether it support touch. : {TouchSupport}");

                if (touchCheck)
                {
                    MCLogger.Log($"checked status. return.");
                    return TouchSupport;
                }

                //If product is remotePC, not support touch
                if (GetCalledAppName() == "org.tizen.remotepc")
                {
                    TouchSupport = false;
                    touchCheck = true;
                    MCLogger.Log($"not support touch when remote pc access.");
                    return TouchSupport;
                }


                //If product is Flip
                bool isPenSeeSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                MCLogger.Log($"pensee_support = {isPenSeeSupport}");

                if (isPenSeeSupport)
                {
                    MCLogger.Log($"This is Flip product, support touch.");
                    touchCheck = true;
                    TouchSupport = true;
                    return true;
                }

                //If product support touch of ir_touch_detection
                bool isTouchableProduct = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/touch_detection.ir_touch_detection_support");

                MCLogger.Log($"isTouchableProduct = {isTouchableProduct}");

                if (isTouchableProduct)
                {

                    MCLogger.Log($"product");
                    touchCheck = true;
                    TouchSupport = true;
                    return true;
                }

                //If product is LFD model, it supports touch only if LFD touch is supported and enabled

                int productType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                MCLogger.Log($"ProductType = {productType}");

                if (((int)MCCommonDefine.ProductType.PRODUCT_TYPE_LFD == productType) && (!isPenSeeSupport))
                {
                    bool isLfdTouchSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/lfd_touch_support");
                    MCLogger.Log($"lfd_touch_support = {isLfdTouchSupport}");

                    // This early false return does not set touchCheck, so the next call probes
                    // config again.
                    if (isLfdTouchSupport == false)
                    {
                        MCLogger.Log($"This is LFD model and not support touch functional!");
                        TouchSupport = false;
                        return false;
                    }

                    bool touchEnable = false;
                    Tizen.TV.System.Vconf.GetBool("db/menu/system/touch_control/touch_enable", out touchEnable);
                    MCLogger.Log($"touchEnable = {touchEnable}");

                    TouchSupport = touchEnable;

                    // An enabled LFD touch returns true without setting touchCheck, while a
                    // disabled one falls through to the tail, which caches false.
                    if (touchEnable)
                    {
                        MCLogger.Log($"This is LFD model and support touch.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // After an exception, control continues to the tail, which also marks the check
                // done, so a failed probe is not repeated.
                TouchSupport = false;
                MCLogger.Log("Exception e = " + e.Message);
            }

            TouchSupport = false;
            touchCheck = true;
            MCLogger.Log($"TouchSupport {TouchSupport}");
            return false;
        }

        /// <summary>
        /// Must be called before the first touch or mouse check for the remote PC rule to apply,
        /// because those checks cache their first final answer.
        /// </summary>
        public static void SetCalledAppName(string appname)
        {
            calledAppName = appname;
        }

        public static string GetCalledAppName()
        {
            return calledAppName;
        }

        /// <summary>
        /// Probe order is: a remote PC caller gives false, a smart monitor gives true, the default
        /// mouse feature key gives true, and an AOT China model gives true. Anything else, or an
        /// exception, caches false at the tail. Each answer is kept through mouseCheck, so a later
        /// change of calledAppName has no effect.
        /// </summary>
        public bool IsMousePointingSupport()
        {
            try
            {
                if (mouseCheck)
                {
                    MCLogger.Log($"mouse is checked, MouseSupport : {MouseSupport}");
                    return MouseSupport;
                }

                //If product is remotePC, not support mouse
                if (GetCalledAppName() == "org.tizen.remotepc")
                {
                    MouseSupport = false;
                    mouseCheck = true;
                    MCLogger.Log($"not support mouse when remote pc access.");
                    return MouseSupport;
                }


                // If device is SmartMonitor, default support mouse device.
                bool defaultMouseSupported = IsSmartMonitor;
                MouseSupport = defaultMouseSupported;
                MCLogger.Log($"mouseSupport: {defaultMouseSupported}");

                if (defaultMouseSupported)
                {
                    MCLogger.Log($"This is Smart Monitor product,  need support Mouse Pointing.");
                    mouseCheck = true;
                    return true;
                }

                defaultMouseSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.default_mouse_support");
                MouseSupport = defaultMouseSupported;
                MCLogger.Log($"default_mouse_support: {defaultMouseSupported}");

                if (defaultMouseSupported)
                {
                    MCLogger.Log($"This is Mouse support product,  need support Mouse Pointing.");
                    mouseCheck = true;
                    return true;
                }
                else
                {
                    if (IsAotChina)
                    {
                        MCLogger.Log("support mouse in aot model");
                        MouseSupport = true;
                        mouseCheck = true;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.Log($"exception : {e.ToString()}");
            }

            MouseSupport = false;
            mouseCheck = true;
            return false;
        }

        /// <summary>
        /// Counts the app as installed whenever the downloadable-app lookup returns without
        /// throwing; the returned object is not inspected, and any exception gives false.
        /// </summary>
        public bool IsInstalledApp(string appID)
        {
            MCLogger.E($"appID = {appID}");
            try
            {
                Tizen.TV.DownloadableApplications.AppDB InstallAppInfo = new Tizen.TV.DownloadableApplications.AppDB();
                Tizen.TV.DownloadableApplications.DownloadableApp TargetApp = InstallAppInfo.GetDownloadableApp(appID);
                return true;
            }
            catch (Exception e)
            {
                MCLogger.E($"GetAppInfo Exception: [{e}]");
                return false;
            }
        }

        /// <summary>
        /// Reads the wall feature key once; a failed read is cached as false too, because
        /// checkWallTVFlag is set after the catch.
        /// </summary>
        public bool IsWallTV()
        {
            MCLogger.E("");

            if (checkWallTVFlag)
            {
                MCLogger.E($"wallTVSupport : {wallTVSupport}");
                return wallTVSupport;
            }

            try
            {
                {
                    wallTVSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
                }
            }
            catch (Exception e)
            {
                wallTVSupport = false;
                MCLogger.E("exception: [" + e.Message + "]");
            }

            checkWallTVFlag = true;
            MCLogger.E($"... wallTVSupport : {wallTVSupport}");

            return wallTVSupport;
        }

        /// <summary>
        /// Only a USB device that is not a wall TV reaches the installed-app lookup; the two early
        /// returns give false without caching. Once the lookup has run, its answer is cached and
        /// returned on every later call, whatever deviceType is passed.
        /// </summary>
        public bool IsSupportMusicTV(MCCommonDefine.DeviceType deviceType)
        {
            MCLogger.E("");

            if (checkMusicTVFlag)
            {
                MCLogger.E($"checked musicTVSupport : {musicTVSupport}");
                return musicTVSupport;
            }

            bool ret = false;

            if (!MCCommonFunction.IsUSBDevice(deviceType))
            {
                MCLogger.E("not USB, not support MusicTV");
                return ret;
            }

            if (IsWallTV())
            {
                MCLogger.E("it is wall TV, not support MusicTV");
                return ret;
            }

            try
            {
                MCLogger.E("Package ID : [com.quavilor.tv.tunestationcs-dev2]");

                if (IsInstalledApp("3201903018086"))
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }

                MCLogger.E($"ret: [{ret}]");
            }
            catch (Exception e)
            {
                MCLogger.E("error : [" + e.Message + "]");
                ret = false;
            }

            musicTVSupport = ret;
            checkMusicTVFlag = true;
            MCLogger.E($"... musicTVSupport : {musicTVSupport}");
            return musicTVSupport;
        }

        /// <summary>
        /// Reads the smart monitor feature key on first access and reuses it. If that read throws,
        /// the exception reaches the caller and the cache stays null, so the next access reads
        /// again.
        /// </summary>
        public bool IsSmartMonitor
        {
            get
            {
                MCLogger.E("check smart monitor");
                if (!isSmartMonitor.HasValue)
                {
                    isSmartMonitor = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
                }
                MCLogger.E($"isSmartMonitor: {isSmartMonitor}");
                return isSmartMonitor.Value;
            }
        }

        /// <summary>
        /// Same read-once pattern as IsSmartMonitor, for the storage sharing feature key;
        /// getItemTypeString combines it with an HRS mount and IsSmartMonitor.
        /// </summary>
        public bool IsSharingSupported
        {
            get
            {
                MCLogger.E("check storage sharing");

                if (!isShareSupport.HasValue)
                {
                    isShareSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/storage_sharing.support");
                }
                MCLogger.E($"is storage share support: {isShareSupport}");

                return isShareSupport.Value;
            }
        }

        /// <summary>
        /// Starts from the TV label and switches to the smart monitor label when IsSmartMonitor is
        /// true; if that check throws, the catch keeps the TV label.
        /// </summary>
        public string GetProductName()
        {
            string productName = TextResources.TextResources.Resources.COM_SID_TV;
            try
            {
                if (IsSmartMonitor)
                {
                    productName = TextResources.TextResources.Resources.COM_SID_SMNT_CAJUL_SMART_MNT;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("get product name error : " + e.Message);
            }
            MCLogger.E("productName : " + productName);

            return productName;
        }
    }

}
