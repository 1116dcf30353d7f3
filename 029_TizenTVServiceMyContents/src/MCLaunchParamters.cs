/*
 * Holds, in one shared instance, the values that a launch request carries in its app-control extra
 * data, and turns them into a launch mode, a device type and paths. SetLaunchType reads who called
 * and the launch_type key to choose ParamLaunchType. SetLaunchParamters then copies device, path,
 * filter and sort values into the properties. SetLaunchMusicPlayerParamters builds a JSON object
 * of track details whose keys depend on the ParamLaunchType already chosen. Because everything
 * stays on the singleton, each call reads what earlier calls left, so SetLaunchType has to run
 * before the other two.
 */
using Tizen.Applications;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.System;
using Tizen.TV.System.Information;


namespace Tizen.TV.Service.MyContents
{
    public class MCLaunchParamters
    {
        /// <summary>
        /// Created once, when the type is first used; together with the private constructor this is
        /// the only instance, and GetInstance returns it.
        /// </summary>
        static MCLaunchParamters instance = new MCLaunchParamters();

        /// <summary>
        /// Backing field for DeviceType. It stays DEVICE_TYPE_NONE until SetLaunchParamters or
        /// SetLaunchMusicPlayerParamters recognizes a device_type value, and RootPath reads it
        /// directly.
        /// </summary>
        MCCommonDefine.DeviceType deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_NONE;
        /// <summary>
        /// Filled by SetLaunchType from the first-screen package system setting and compared there
        /// with called_app.
        /// </summary>
        string firstScreenPkgName = "";

        /// <summary>
        /// Launch mode chosen by SetLaunchType. SetLaunchMusicPlayerParamters branches on it, so it
        /// must be set before that call.
        /// </summary>
        public MCCommonDefine.LaunchType ParamLaunchType { get; set; } = MCCommonDefine.LaunchType.LAUNCH_TYPE_NONE;

        public string DeviceName { get; set; } = "";

        public MCCommonDefine.DeviceType DeviceType
        {
            get
            {
                return deviceType;
            }
            set
            {
                deviceType = value;
            }
        }

        /// <summary>
        /// Raw device_type text from the extras. SetLaunchType and SetLaunchParamters set it to
        /// empty when the key is absent; SetLaunchMusicPlayerParamters leaves it unchanged in that
        /// case.
        /// </summary>
        public string DeviceTypeString { get; set; }

        public string MountType { get; set; }

        public string MountPath { get; set; }

        public string MountPathForMusic { get; set; }

        public string DLNAId { get; set; }

        public string CalledApp { get; set; }

        public string EntryPoint { get; set; }

        /// <summary>
        /// Parsed from device_addressnumber for PTP devices and reset to 0 for USB, DLNA and smart
        /// view devices; any other type leaves it unchanged.
        /// </summary>
        public int PtpAddress { get; set; }

        /// <summary>
        /// Parsed from device_busnumber for PTP devices and zeroed in the same cases as PtpAddress.
        /// </summary>
        public int PtpBus { get; set; }

        public string DeviceImage { get; set; }

        public string AmbientFolderPrefix { get; set; }

        /// <summary>
        /// JSON text taken from vconf for the photo and video player callers; otherwise it is
        /// empty. For DLNA devices SetLaunchParamters reads its is_smartview flag.
        /// </summary>
        public string FolderPathList { get; set; }

        public string FilterByType { get; set; }

        public string SortByType { get; set; }

        public string SpecialPath { get; set; }

        public string SpecialFolderID { get; set; }

        public string LastMediaID { get; set; }

        /// <summary>
        /// Returns MountPath when MCCommonFunction.IsUSBDevice accepts the stored device type, and
        /// DLNAId for every other type, so it is only meaningful after SetLaunchParamters has run.
        /// </summary>
        public string RootPath
        {
            get
            {
                if (MCCommonFunction.IsUSBDevice(deviceType))
                {
                    return MountPath;
                }
                else
                {
                    return DLNAId;
                }
            }
        }

        /// <summary>
        /// Private, so GetInstance is the only way to reach the object.
        /// </summary>
        private MCLaunchParamters()
        {
            MCLogger.E("Launch parameters ");
        }

        public static MCLaunchParamters GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Chooses ParamLaunchType from the extras through checks that run in a fixed order:
        /// app_id, then launch_type, then called_app, then caller_id. A later match overrides an
        /// earlier one. For example, app_id "dmr" with launch_type "mycontents" ends as
        /// LAUNCH_TYPE_MYCONTENT, because the launch_type check runs after the app_id check.
        /// </summary>
        public void SetLaunchType(AppControl.ExtraDataCollection extraDataCollection)
        {
            String launchType = "";
            String launchAppName = "";
            String launchAppId = "";
            string launchCallerId = "";
            String deviceTypeString = "";

            // Every launch starts from the default mode, so a mode from an earlier launch is not
            // kept for a caller that none of the checks below recognizes.
            ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
            MCLogger.E($"this ParamLaunchType = [{ParamLaunchType}]");
            // With no extras the default mode stays in place and nothing else is read.
            if (extraDataCollection == null)
            {
                MCLogger.E("Appcontrol transfer data is null, error, return default type");
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                return;
            }

            // A missing key only leaves its local variable at its starting value. If a TryGet
            // throws, the keys after it stay unread and the checks below still run on whatever was
            // collected.
            try
            {
                extraDataCollection.TryGet("launch_type", out launchType);
                extraDataCollection.TryGet("called_app", out launchAppName);
                extraDataCollection.TryGet("caller_id", out launchCallerId);
                extraDataCollection.TryGet("app_id", out launchAppId);
                DeviceTypeString = extraDataCollection.TryGet("device_type", out deviceTypeString) == true ? deviceTypeString : "";

            }
            catch (Exception e)
            {
                MCLogger.E("Get key exception, not exist : " + e.Message);
            }

            MCLogger.E("launchType: " + launchType + ", launchAppName: " + launchAppName);
            MCLogger.E("launchCallerId: " + launchCallerId + ", launchAppId: " + launchAppId);

            // A launch from the remote key. GetAllDevice runs before the USB list is read. The
            // first USB device's name and mount path are then added to the same collection, so a
            // later SetLaunchParamters call on it opens that device. With no USB device the mode
            // becomes NONE and no other check runs.
            if (launchType == "Xf86MyContent")
            {
                MCLogger.E("from Xf86MyContent Key");
                MCDeviceProvider.GetInstance().GetAllDevice();

                List<object> mDeviceModelList = MCDeviceProvider.GetInstance().GetUsbDeviceList();
                if (mDeviceModelList != null && mDeviceModelList.Count > 0)
                {
                    MCLogger.E("from Xf86MyContent Key USB");

                    extraDataCollection.Add("device_name", ((MCDeviceModel)(mDeviceModelList[0])).DisplayName);
                    extraDataCollection.Add("device_path", ((MCDeviceModel)(mDeviceModelList[0])).MountPath);
                }
                else
                {
                    this.ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_NONE;
                    return;
                }

                MCLogger.E("from Xf86MyContent Key End");
            }


            // With none of app_id, called_app or caller_id present, the caller can't be
            // identified. The default mode stands and launch_type values such as "music_player"
            // are never checked.
            if (string.IsNullOrEmpty(launchAppId) && string.IsNullOrEmpty(launchAppName) && string.IsNullOrEmpty(launchCallerId))
            {
                MCLogger.E("launchAppId and launchAppName is null ");
                this.ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                return;
            }

            // These app_id matches can still be overridden by the launch_type, called_app and
            // caller_id checks below.
            if (launchAppId == "dmr")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR;
            }

            if (launchAppId == "org.tizen.art-app" || launchAppId == "com.quavilor.artgallery")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_ART;
            }

            // The launch_type value overrides any mode set from app_id above. An unrecognized
            // value leaves that mode in place.
            if (launchType == "mycontents")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
            }
            else if (launchType == "dmr")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR;
            }
            else if (launchType == "music_player")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER;

            }

            // Read fresh on each identified launch so that the called_app comparison below uses
            // the current setting.
            SystemSettings.GetValueString(SystemSettingsKey.TizenSysInfoFirstScreenPackageName, out firstScreenPkgName);
            MCLogger.E("current firstScreenPkgName: [" + firstScreenPkgName+ "]");

            // Only the first matching called_app branch applies. The DMR, browser and first-screen
            // branches also set EntryPoint; the avcontrol and art branches leave EntryPoint as it
            // was.
            if (launchAppName == "dmr_service_app" || "org.tizen.search-all" == launchAppName)
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR;
                this.EntryPoint = "Launcher";
            }
            else if (launchAppName == "org.tizen.usb-launcher-tv" || launchAppName == "org.tizen.browser")        // for browser sample
            {
                // The presence of music_url decides the mode: an empty or absent value gives
                // MYCONTENT, and any text gives MUSICPLAYER.
                String url = "";
                extraDataCollection.TryGet("music_url", out url);
                if (string.IsNullOrEmpty(url))
                {
                    ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                }
                else
                {
                    ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER;
                }

                this.EntryPoint = "Launcher";
            }
            else if (launchAppName == "org.tizen.avcontrol-app")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL;
            }
            else if (launchAppName == firstScreenPkgName || launchAppName == "usb-provider")
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT;
                this.EntryPoint = "Smart Hub";
            }
            else if (!string.IsNullOrEmpty(launchAppName) && (launchAppName.Equals("org.tizen.art-app") || launchAppName.Equals("com.quavilor.artgallery")))
            {
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_ART;
            }


            // A search caller overrides every earlier choice. The device list is refreshed first.
            if (!string.IsNullOrEmpty(launchCallerId) && launchCallerId.Equals("com.quavilor.tv.searchall"))
            {
                MCLogger.E("... search launch type, to get device");

                MCDeviceProvider.GetInstance().GetAllDevice();
                ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH;
            }

        }

        /// <summary>
        /// Copies path, device and view options from the extras into the properties. Most string
        /// properties become empty when their key is missing, so values from an earlier launch
        /// aren't kept. DeviceType, PtpBus and PtpAddress keep their old values when device_type is
        /// absent or is not one of the listed names.
        /// </summary>
        public void SetLaunchParamters(AppControl.ExtraDataCollection dataCollection)
        {

            string str_Value = "";

            // Without extras every property keeps what an earlier launch left.
            if (dataCollection == null)
            {
                MCLogger.E("Null launch parameters, return");
                return;
            }

            // device_path is preferred and root_path is the fallback. root_path also backs DLNAId
            // below, so extras holding only root_path "/media/A" set both MountPath and DLNAId to
            // "/media/A".
            if (dataCollection.TryGet("device_path", out str_Value) == true)
            {
                MCLogger.E("device path value  = " + str_Value);
                this.MountPath = str_Value;
            }
            else
            {
                MCLogger.E("to get root path");
                this.MountPath = dataCollection.TryGet("root_path", out str_Value) == true ? str_Value : "";
                MCLogger.E("root path value  = [" + this.MountPath + "]");
            }

            this.CalledApp = dataCollection.TryGet("called_app", out str_Value) == true ? str_Value : "";

            if (dataCollection.TryGet("device_id", out str_Value) == true)
            {
                this.DLNAId = str_Value;
            }
            else
            {
                this.DLNAId = dataCollection.TryGet("root_path", out str_Value) == true ? str_Value : "";
            }

            this.DeviceName = dataCollection.TryGet("device_name", out str_Value) == true ? str_Value : "";
            MCLogger.E("device name = [" + this.DeviceName + "]");

            // For the photo and video players, the last-folder info saved in vconf is taken once.
            // It is copied into FolderPathList and the key is cleared, so the next launch finds it
            // empty.
            if (CalledApp == "org.tizen.mycontent-photo-player-tv" || CalledApp == "org.tizen.mycontent-video-player-tv")
            {
                string folderPath = Vconf.GetString(MCCommonDefine.DB_MEMORY_LAST_INFO);
                FolderPathList = folderPath;
                Vconf.SetString(MCCommonDefine.DB_MEMORY_LAST_INFO, "");
            }
            else
            {
                FolderPathList = "";
            }
         

            // The filter, sort, last media and special folder values are copied as given, and each
            // is empty when its key is absent.
            this.FilterByType = dataCollection.TryGet("content_type", out str_Value) == true ? str_Value : "";
            this.SortByType = dataCollection.TryGet("category_type", out str_Value) == true ? str_Value : "";
            this.LastMediaID = dataCollection.TryGet("media_id", out str_Value) == true ? str_Value : "";
            this.SpecialFolderID = dataCollection.TryGet("folder_id ", out str_Value) == true ? str_Value : "";

            this.SpecialPath = dataCollection.TryGet("special_path", out str_Value) == true ? str_Value : "";
            MCLogger.E("setLaunchParamters special_path : [" + this.SpecialPath + "]");

            if (dataCollection.TryGet("device_type", out str_Value))
            {
                DeviceTypeString = str_Value;
                MCLogger.E("device type =: [" + DeviceTypeString + "]");
                // USB and USB_PVR both map to the USB type. The global current path starts at the
                // mount path read above.
                if (str_Value == "USB" || str_Value == "USB_PVR")
                {
                    this.DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
                    MCGlobal.GetInstance().CurrentPath = MountPath;
                    this.PtpBus = 0;
                    this.PtpAddress = 0;
                }
                else if (str_Value == "DLNA")
                {
                    // The global current path starts at the device id. getDLNADeviceTypeAndName
                    // may turn the type into a smart view type and shorten the shown name.
                    MCGlobal.GetInstance().CurrentPath = DLNAId;
                    String dlnaName = "";
                    this.DeviceType = getDLNADeviceTypeAndName(this.DeviceName, out dlnaName);
                    this.DeviceName = dlnaName;
                    this.PtpBus = 0;
                    this.PtpAddress = 0;

                    // This relies on FolderPathList having been read from vconf above. An
                    // is_smartview flag of true forces PC smart view and discards the folder list.
                    if (!string.IsNullOrEmpty(FolderPathList))
                    {
                        JsonObject jsonObject = JsonSerializer.Deserialize<JsonObject>(FolderPathList);
                        if (jsonObject != null)
                        {
                            bool isSmartView = (bool)jsonObject["is_smartview"];
                            if (isSmartView == true)
                            {
                                DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
                                FolderPathList = "";
                            }
                        }
                    }
                }
                else if (str_Value == "PTP")
                {
                    // The bus and address numbers arrive as text and are converted with
                    // MCUtility.intTryParse.
                    this.DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PTP;
                    String ptpNumberText = "";
                    dataCollection.TryGet("device_busnumber", out ptpNumberText);
                    MCLogger.E("get ptp bus : " + ptpNumberText);
                    this.PtpBus = MCUtility.GetInstance().intTryParse(ptpNumberText);
                    MCLogger.E("PtpBus: " + ptpNumberText);
                    dataCollection.TryGet("device_addressnumber", out ptpNumberText);
                    MCLogger.E("get ptp address : " + ptpNumberText);
                    this.PtpAddress = MCUtility.GetInstance().intTryParse(ptpNumberText);
                    MCLogger.E("PtpAddress: " + ptpNumberText);
                }
                else if (str_Value == "SMARTVIEW" || str_Value == "PC_SMARTVIEW")
                {
                    this.DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
                    this.PtpBus = 0;
                    this.PtpAddress = 0;
                }
            }
            else
                DeviceTypeString = "";

            // The image, ambient folder prefix and mount type are read whatever the device type
            // is, and each is empty when absent.
            this.DeviceImage = dataCollection.TryGet("device_image_path", out str_Value) == true ? str_Value : "";
            this.AmbientFolderPrefix = dataCollection.TryGet("ambientfolder_prefix", out str_Value) == true ? str_Value : "";
            this.MountType = dataCollection.TryGet("mount_type", out str_Value) == true ? str_Value : "";
            MCLogger.E("MountType : " + this.MountType);
        }

        /// <summary>
        /// Classifies a DLNA device by markers in its name and strips the marker suffix from the
        /// shown name. The checks run in order: SVMA or SVMI (mobile smart view), then SVP (PC
        /// smart view), then SmartView/Windows (PC smart view); otherwise the device stays DLNA
        /// with its name unchanged. For example, "My_Phone_SVMI" becomes mobile smart view named
        /// "My_Phone", cut at the last underscore. "Den SmartView/Windows" becomes PC smart view
        /// named "Den ", which is the text before the marker with its trailing space kept.
        /// </summary>
        private MCCommonDefine.DeviceType getDLNADeviceTypeAndName(string deviceName, out string name)
        {
            MCCommonDefine.DeviceType deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_DLNA;
            int pos = -1;
            name = deviceName;
            if ((deviceName.LastIndexOf("SVMA") != -1) || (deviceName.LastIndexOf("SVMI") != -1))
            {
                deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_MOBILE_SMARTVIEW;
                pos = deviceName.LastIndexOf('_');
                if (pos > -1)
                {
                    name = deviceName.Substring(0, pos);
                }
            }
            else if (deviceName.LastIndexOf("SVP") != -1)
            {
                pos = deviceName.LastIndexOf("_");
                if (pos > -1)
                {
                    name = deviceName.Substring(0, pos);
                }
                MCLogger.E("PC smartview name = [" + name + "]");
                deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
            }
            else if (deviceName.LastIndexOf("SmartView/Windows") != -1)       // smartview
            {
                pos = deviceName.LastIndexOf("SmartView/Windows");
                if (pos > -1)
                {
                    name = deviceName.Substring(0, pos);
                }
                MCLogger.E("PC smartview with devicename = [" + deviceName + "]");
                deviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_PC_SMARTVIEW;
            }

            return deviceType;
        }

        /// <summary>
        /// Builds the JSON object passed on for music playback. called_app is always set, and the
        /// other keys depend on ParamLaunchType, so SetLaunchType must run first. It returns null
        /// only for a search launch without music_info; modes other than the four handled get just
        /// called_app.
        /// </summary>
        public JsonObject SetLaunchMusicPlayerParamters(AppControl.ExtraDataCollection dataCollection)
        {
            string str_Value = "";

            this.CalledApp = dataCollection.TryGet("called_app", out str_Value) == true ? str_Value : "";
            MCLogger.E("... value = [" + str_Value + "]");

            MCLogger.E($"... ParamLaunchType = [{ParamLaunchType}]");
            // For a search launch, caller_id replaces called_app as the caller's name.
            if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
            {
                this.CalledApp = dataCollection.TryGet("caller_id", out str_Value) == true ? str_Value : "";
            }

            MCLogger.E("CalledApp = [" + this.CalledApp + "]");

            // Only USB and DLNA device types are handled here. Any other device_type leaves
            // DeviceType as it was.
            this.DLNAId = dataCollection.TryGet("device_id", out str_Value) == true ? str_Value : "";
            this.DeviceName = dataCollection.TryGet("device_name", out str_Value) == true ? str_Value : "";
            MCLogger.E("... DeviceName = [" + this.DeviceName + "]");

            if (dataCollection.TryGet("device_type", out str_Value))
            {

                MCLogger.E("... device type  = [" + str_Value + "]");
                DeviceTypeString = str_Value;
                if (str_Value == "USB" || str_Value == "USB_PVR")
                {
                    this.DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
                }
                else if (str_Value == "DLNA")
                {
                    String dlnaName = "";
                    this.DeviceType = getDLNADeviceTypeAndName(this.DeviceName, out dlnaName);
                    MCLogger.E(" DLNA name = [" + dlnaName + "]");
                    this.DeviceName = dlnaName;
                }
            }
            
            MCLogger.E($"... DeviceType = [{DeviceType}]");

            JsonObject jsonData = new JsonObject();
            jsonData["called_app"] = CalledApp;

            // The music player and AV control modes share one set of keys, and music_url is stored
            // under "url".
            if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER || ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL)
            {
                str_Value = "";
                dataCollection.TryGet("music_title", out str_Value);
                jsonData["title"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("music_artist", out str_Value);
                jsonData["artist"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("music_url", out str_Value);
                jsonData["url"] = str_Value;
            }
            else if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR)
            {
                // DMR keys are copied with uri renamed to url and thumbnailUri to thumbnailurl.
                // All other names are kept as they are.
                str_Value = "";
                dataCollection.TryGet("title", out str_Value);
                jsonData["title"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("artist", out str_Value);
                jsonData["artist"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("uri", out str_Value);
                jsonData["url"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("album", out str_Value);
                jsonData["album"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("thumbnailUri", out str_Value);
                jsonData["thumbnailurl"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("playerInstanceId", out str_Value);
                jsonData["playerInstanceId"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("fileSize", out str_Value);
                jsonData["fileSize"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("creationDate", out str_Value);
                jsonData["creationDate"] = str_Value;
                str_Value = "";
                dataCollection.TryGet("startingTimePosition", out str_Value);
                jsonData["startingTimePosition"] = str_Value;

            }
            else if (ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
            {
                str_Value = "";
                dataCollection.TryGet("music_info", out str_Value);
                MCLogger.E("... value: " + str_Value);
                if (string.IsNullOrEmpty(str_Value))
                {
                    MCLogger.E("null search value");
                    return null;
                }
                // Only title, filePath, thumbnailPath, idCSF and artist are copied, renamed to
                // title, url, thumbnail_path, content_id and artist. Absent fields are left out of
                // the result rather than set empty.
                JsonObject musicInfor = JsonSerializer.Deserialize<JsonObject>(str_Value);

                MCLogger.E($"musicInfor: {musicInfor}");
                if (musicInfor != null)
                {
                    if (musicInfor["title"] != null)
                    {
                        jsonData["title"] = musicInfor["title"].ToString();
                    }

                    if (musicInfor["filePath"] != null)
                    {
                        jsonData["url"] = musicInfor["filePath"].ToString();
                    }

                    if (musicInfor["thumbnailPath"] != null)
                    {
                        jsonData["thumbnail_path"] = musicInfor["thumbnailPath"].ToString();
                    }
                    if (musicInfor["idCSF"] != null)
                    {
                        jsonData["content_id"] = musicInfor["idCSF"].ToString();
                    }

                    MCLogger.E($"artist: {musicInfor["artist"]}");
                    if (musicInfor["artist"] != null)
                    {
                        jsonData["artist"] = musicInfor["artist"].ToString();
                    }

                }

                // A search result is always treated as a USB file, both in DeviceType and in the
                // SOURCE_MSC device_type added to the result.
                DeviceType = MCCommonDefine.DeviceType.DEVICE_TYPE_USB;
                jsonData["device_type"] = "SOURCE_MSC";
                MCLogger.E($"device_type: {jsonData["device_type"]}");
            }

            MCLogger.E($"search args: {jsonData}");
            return jsonData;
        }
    }
}
