/*
 * Shared static helpers for the menu app. They read and write device configuration (system_info
 * custom keys and vconf keys), classify menu item IDs into UI handling groups, and build localized
 * guide strings through DataProvider translations. They also split long text across log lines. A
 * few values are cached in the private static fields at the bottom: the service count, the running
 * duration, the remote device name, the smoke-test file check result and the panel resolution.
 * These are set or computed on first use and then reused by later calls. Most getters log what
 * they return, and the config wrappers turn exceptions into a bool result plus a fallback value.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Manager;

namespace Tizen.TV.App.Menu
{
    public static partial class CommonUtil
    {
        public static string Bool2String(bool b)
        {
            return b == false ? "False" : "True";
        }

        /// <summary>
        /// Returns the counter that IncreaseServiceCount bumps; no code here resets it, so it only
        /// grows for the process lifetime.
        /// </summary>
        public static int GetServiceCount()
        {
            FSLogger.InfoC("serviceCount is [%d1]", serviceCount);
            return serviceCount;
        }
        public static long GetRunningDuration()
        {
            FSLogger.InfoC(" Running Duration " + m_nRunningDuration.ToString());
            return m_nRunningDuration;
        }
        /// <summary>
        /// Stores the value as given; no unit or range is enforced here, and GetRunningDuration
        /// hands the same value back.
        /// </summary>
        public static void SetRunningDuration(long nTime)
        {
            FSLogger.InfoC(" Running Duration " + nTime.ToString());
            m_nRunningDuration = nTime;
        }
        public static void IncreaseServiceCount()
        {
            serviceCount++;
            FSLogger.InfoC("serviceCount increase to [%d1]", serviceCount);
        }

        public static string GetRemoteDeviceName()
        {
            FSLogger.InfoC("remoteDeviceName is [%s1]", remoteDeviceName);
            return remoteDeviceName;
        }

        public static void SetRemoteDeviceName(string value)
        {
            FSLogger.InfoC("remoteDeviceName set [%s1]", value);
            remoteDeviceName = value;
        }

        public static int GetProductType()
        {
            int product_type = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
            FSLogger.InfoC("ProductType is [%d1]", product_type);

            return product_type;
        }

        public static string GetProductSID()
        {
            string productSID = Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
            FSLogger.InfoC("Product SID : " + productSID);

            return productSID;
        }

        public static bool CheckTVByFMS()
        {
            // Matches either of two SID strings exactly; any other value, including an empty one,
            // is treated as not a TV.
            if (GetProductSID() == "REP.DEVICE.TV" || GetProductSID() == "SID_TV")
            {
                FSLogger.InfoC("The product type is TV");
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Maps a "soundoutput_N" menu ID to a speaker type by the integer after the first
        /// underscore. For example, "soundoutput_5" gives BTSpeaker, "soundoutput_1000" gives
        /// BTSpeakerList, "soundoutput_2000" gives QsymphoneySetUp and "soundoutput_2005" gives
        /// WiFiSpeaker. Any other number, such as 3 or 1500, leaves Invalid.
        /// </summary>
        public static SelectSpeakerType GetSelectSpeakerType(string strmenuID)
        {
            SelectSpeakerType nSpeakerType = SelectSpeakerType.Invalid;
            // The null-conditional compared with true lets a null ID fall through to Invalid
            // instead of throwing.
            if (strmenuID?.Contains("soundoutput_") == true)
            {
                // Precondition: the segment after the first underscore must parse as an integer,
                // otherwise int.Parse throws out of this method.
                int nValue = int.Parse(strmenuID.Split('_')[1], CultureInfo.InvariantCulture);
                FSLogger.InfoC("nValue is [%d1]", nValue);
                if (nValue == 5)
                {
                    nSpeakerType = SelectSpeakerType.BTSpeaker;
                }
                else if (nValue == 1000)
                {
                    nSpeakerType = SelectSpeakerType.BTSpeakerList;
                }
                else if (nValue == 2000)
                {
                    nSpeakerType = SelectSpeakerType.QsymphoneySetUp;
                }
                else if (nValue > 2000)
                {
                    nSpeakerType = SelectSpeakerType.WiFiSpeaker;
                }
            }
            FSLogger.InfoC("nSpeakerType is [%d1]", (int)nSpeakerType);
            return nSpeakerType;
        }

        /// <summary>
        /// Returns true only when the given string equals the stored vconf PIN exactly; a mismatch
        /// or any exception reading the key gives false.
        /// </summary>
        public static bool CheckPinValid(string pins)
        {
            try
            {
                string validPin = Vconf.GetString("db/menu/system/change_pin");
                FSLogger.InfoC("GetPin");

                if (pins == validPin)
                {
                    return true;
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.ErrorC("Error %s1", e.Message);
            }
            return false;
        }

        /// <summary>
        /// Reads the sign-up JSON from vconf and extracts the "signup" flag and the "di" device ID.
        /// </summary>
        public static void CheckSignUpInfo(out bool signupStatus, out string deviceID)
        {
            // Defaults are assigned before the try, so the out values are always set even when
            // parsing throws. Results can be partial: if "signup" is read but "di" is missing,
            // signupStatus keeps the parsed value while deviceID stays empty.
            signupStatus = false;
            deviceID = "";

            try
            {
                string signUpInfo = Vconf.GetString("db/es_master/signup_info");

                FSLogger.Info("db/es_master/signup_info : " + signUpInfo);
                var jsonNodeInfo = JsonNode.Parse(signUpInfo);
                signupStatus = (bool)jsonNodeInfo["signup"];
                deviceID = jsonNodeInfo["di"].ToString();
                FSLogger.Info("signupStatus : " + signupStatus + ", deviceID : " + deviceID);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }

        /// <summary>
        /// Decides whether a menu item is shown as a UI gadget, checking in order: a fixed set of
        /// IDs, the item's UI style, then its "after-uistyle" UI argument. The first match returns
        /// true.
        /// </summary>
        public static bool CheckUGIem(string menuId)
        {
            if (menuId == "soundoutput_1000" ||
                menuId == "picturemode_589828" ||
                menuId == "picturemode_589829" ||
                menuId == "signlanguage")
            {
                return true;
            }

            string uiStyle = "";
            // uiStyle starts empty, so an item without a style simply fails this check and falls
            // through.
            DataProvider.GetInstance().GetItemSettingsUIStyle(menuId, ref uiStyle);
            if (uiStyle == "ui-gadget")
            {
                return true;
            }

            Dictionary<string, string> uiArgsDic = DataProvider.GetInstance().GetItemSettingsUIArgsList(menuId);
            string afterUiStyle = "";
            bool findAfterUiStyle = uiArgsDic.TryGetValue("after-uistyle", out afterUiStyle);
            if (findAfterUiStyle == true && afterUiStyle == "ui-gadget")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against three scene IDs; everything else returns false.
        /// </summary>
        public static bool CheckLargeWidthUG(string menuId)
        {
            if (menuId == "sports-mode-scene" ||
                menuId == "movie-mode-scene" ||
                menuId == "general-mode-scene")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A new set is built on each call and matched with the default string comparer, so the
        /// check is exact and case-sensitive, and a null ID returns false.
        /// </summary>
        public static bool CheckCaptionItem(string menuId)
        {
            return new HashSet<string>
                    {
                        "size",
                        "font-style",
                        "caption-style",
                        "font-color",
                        "background-color",
                        "window-color",
                        "font-opacity",
                        "background-opacity",
                        "window-opacity",
                        "edge-type",
                        "edge-color",
                    }.Contains(menuId);
        }

        public static bool CheckRISImageItem(string menuId)
        {
            return new HashSet<string>
                    {
                        "shoplogo"
                    }.Contains(menuId);
        }

        /// <summary>
        /// Same exact-match pattern as CheckCaptionItem, over the satellite and user-mode tuning
        /// item IDs.
        /// </summary>
        public static bool CheckBroadcastingUGRISItem(string menuId)
        {
            return new HashSet<string>
                    {
                        "lnb-settings-satellite",
                        "transponder",
                        "diseqc-mode",
                        "lower-lnb-oscillators",
                        "upper-lnb-oscillators",
                        "tone-22-khz",
                        "usermode-satellite",
                        "usermode-transponder",
                        "usermode-moving-mode",
                        "usermode-step-size",
                        "usermode-go-to-stored-position",
                        "usermode-aerial-position",
                        "usermode-store-current-position"
                    }.Contains(menuId);
        }
        /// <summary>
        /// Logs each array element through PrintfLongStr; a null or empty array logs nothing.
        /// </summary>
        public static void PrintfLongStrArr(string[] str, LongStrPrintType printType = LongStrPrintType.Debug)
        {
            if (str == null || str.Length == 0)
            {
                return;
            }
            for (int i = 0; i < str.Length; i++)
            {
                PrintfLongStr(str[i], printType);
            }
        }

        /// <summary>
        /// Same as the overload above, but the output is wrapped in Start/End marker lines naming
        /// the caller. An empty or null array returns before either marker is printed.
        /// </summary>
        public static void PrintfLongStrArr(string caller, string[] str, LongStrPrintType printType = LongStrPrintType.Debug)
        {
            if (str == null || str.Length == 0)
            {
                return;
            }

            FSLogger.InfoC("-------------------------- Start " + caller);
            for (int i = 0; i < str.Length; i++)
            {
                PrintfLongStr(str[i], printType);
            }
            FSLogger.InfoC("-------------------------- End " + caller);

            return;
        }

        /// <summary>
        /// Splits a string into chunks of at most 140 characters, one log call per chunk, at the
        /// level chosen by printType. For example, a 300-character string gives Substring(0,140),
        /// Substring(140,140) and, since 280+140 &gt;= 300, Substring(280,20).
        /// </summary>
        static private void PrintfLongStr(string str, LongStrPrintType printType)
        {
            const int logLineMaximum = 140;
            int nstrLen = logLineMaximum;
            if (str != null && str.Length > 0)
            {
                for (int i = 0; i < str.Length; i += nstrLen)
                {
                    // Shortening nstrLen only on the final chunk keeps Substring inside the
                    // string; the next i += nstrLen then reaches Length exactly and ends the loop.
                    if (i + nstrLen >= str.Length)
                        nstrLen = str.Length - i;

                    if (printType == LongStrPrintType.Debug)
                    {
                        FSLogger.DebugC(str.Substring(i, nstrLen));
                    }
                    else if (printType == LongStrPrintType.Info)
                    {
                        FSLogger.InfoC(str.Substring(i, nstrLen));
                    }
                    else if (printType == LongStrPrintType.Error)
                    {
                        FSLogger.ErrorC(str.Substring(i, nstrLen));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the plural text for counts above 1 and the singular text otherwise, including 0
        /// and negatives. The number replaces the &lt;&lt;A&gt;&gt; placeholder and a ", " suffix
        /// is appended. For example, 3 gives the plural text with "3" in place of
        /// &lt;&lt;A&gt;&gt;, followed by ", ".
        /// </summary>
        public static string GetTotalNumberStr(int totalNum)
        {
            string totalNumber = string.Empty;

            if (totalNum > 1)
            {
                totalNumber = CommonUtil.GetTranslation("COM_TV_SID_MIX_ITEMS");
            }
            else
            {
                totalNumber = CommonUtil.GetTranslation("COM_TV_SID_MIX_ITEM");
            }

            totalNumber += ", ";
            return totalNumber.Replace("<<A>>", totalNum.ToString());
        }

        /// <summary>
        /// Fills &lt;&lt;A&gt;&gt; with the button name and &lt;&lt;B&gt;&gt; with the feature name
        /// in the translated "press the button" template.
        /// </summary>
        public static string GetPressButtonGuideStr(string button, string feature)
        {
            string text = CommonUtil.GetTranslation("TV_SID_SEARCH_MIX_CEJUN_PRESS_THE_BUTTON_TO_ACCESS");
            return text.Replace("<<A>>", button).Replace("<<B>>", feature);
        }

        public static string GetSettingCategoriesStr()
        {
            return CommonUtil.GetTranslation("COM_TV_SID_SETTING") + " " + CommonUtil.GetTranslation("COM_TV_SID_HOTEL_CATEGORIES");
        }

        /// <summary>
        /// Builds two press-button sentences, Down leading to the setting categories and Up leading
        /// to the account, joined with ", ".
        /// </summary>
        public static string GetFirstPageKeyGuideStr()
        {
            string secondBucket = CommonUtil.GetPressButtonGuideStr(CommonUtil.GetTranslation("COM_SID_DOWN"), CommonUtil.GetSettingCategoriesStr()) + ", ";
            string thirdBucket = CommonUtil.GetPressButtonGuideStr(CommonUtil.GetTranslation("COM_SID_UP"), CommonUtil.GetTranslation("COM_TV_SID_QUAVILOR_ACCOUNT"));
            return secondBucket + thirdBucket;
        }

        /// <summary>
        /// Joins with single spaces, but an empty str2 stops the join, so ("A", "", "C") returns
        /// just "A" and str3 is ignored.
        /// </summary>
        public static string CombineString(string str1, string str2 = "", string str3 = "")
        {
            if (string.IsNullOrEmpty(str2))
            {
                return str1;
            }
            else if (string.IsNullOrEmpty(str3))
            {
                return str1 + " " + str2;
            }
            else
            {
                return str1 + " " + str2 + " " + str3;
            }
        }

        /// <summary>
        /// All translation lookups in this class go through DataProvider's singleton.
        /// </summary>
        public static string GetTranslation(string sid)
        {
            return DataProvider.GetInstance().GetTranslationStr(sid);
        }

        /// <summary>
        /// When a smoke-test flag file is present, publishes the focused menu ID to a vconf key. An
        /// empty ID returns before the file check runs.
        /// </summary>
        public static void UpdateSmokeTest(string menuId)
        {
            FSLogger.InfoC("menuId: %s1", menuId);
            if (menuId == "")
            {
                return;
            }

            // The file is checked only once: Checking moves to Exist or NotExist, and later calls
            // reuse that cached result without touching the file system.
            if (m_flagFileSmokeTestExist == (int)SmokeTestFileExist.Checking)
            {
                bool flagFileExist = global::System.IO.File.Exists("/opt/data/smoke_test");
                if (flagFileExist == true)
                {
                    FSLogger.InfoC("File exist");
                    m_flagFileSmokeTestExist = (int)SmokeTestFileExist.Exist;
                }
                else
                {
                    FSLogger.InfoC("File not exist");
                    m_flagFileSmokeTestExist = (int)SmokeTestFileExist.NotExist;
                }
            }

            if (m_flagFileSmokeTestExist == (int)SmokeTestFileExist.Exist)
            {
                Vconf.SetString("memory/boot/settings/menuid_on_focus", menuId);
                FSLogger.InfoC("set vconf memory/boot/settings/menuid_on_focus : " + menuId);
            }
        }

        /// <summary>
        /// Returns true when the system_info read succeeds; on an exception it returns false and
        /// value stays false.
        /// </summary>
        public static bool GetSystemInfoBoolean(string key, out bool value)
        {
            value = false;
            try
            {
                value = Config.system_info.GetCustomBoolean(key);
                FSLogger.Info($"GetBoolean key : {key}, value : {value}");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// On an exception value keeps defaultValue and the method returns false, so callers can
        /// use value either way.
        /// </summary>
        public static bool GetSystemInfoInt(string key, int defaultValue, out int value)
        {
            value = defaultValue;
            try
            {
                value = Config.system_info.GetCustomInt(key);
                FSLogger.Info($"Get Int key : {key}, value : {value}");
                return true;
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns whatever Vconf.GetInt writes to the out parameter; the call's return code is not
        /// used in computing the result.
        /// </summary>
        public static int GetIntVconfKeyValue(string vConfKeyName)
        {
            int value = 0;

            Vconf.GetInt(vConfKeyName, out value);
            FSLogger.InfoC(vConfKeyName + " = " + value.ToString());

            return value;
        }
        /// <summary>
        /// Exceptions are logged and swallowed, so the caller gets no indication of failure; the
        /// return code is only logged.
        /// </summary>
        public static void SetStringVconf(string key, string value)
        {
            FSLogger.Info("Set VCONF Start " + key + " " + value);
            try
            {
                int ret = Vconf.SetString(key, value);
                FSLogger.Info($"set vconf ret = {ret}");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("exception: " + e.ToString());
            }
            FSLogger.Info("Set VCONF End " + key + " " + value);
        }

        /// <summary>
        /// value is reset to defaultValue in the catch as well, so a failed read returns false
        /// together with the default.
        /// </summary>
        public static bool GetVconfString(string vconfKey, string defaultValue, out string value)
        {
            try
            {
                value = defaultValue;
                value = Vconf.GetString(vconfKey);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("exception: " + e.ToString());
                value = defaultValue;
                return false;
            }
            FSLogger.Info($"Get vconf key {vconfKey} value {value} ");
            return true;
        }

        /// <summary>
        /// Like SetStringVconf, failures are only logged and never reported to the caller.
        /// </summary>
        public static void SetBoolVconf(string key, bool value)
        {
            FSLogger.Info("Set VCONF " + key + " " + value);
            try
            {
                int ret = Vconf.SetBool(key, value);
                FSLogger.Info($"set vconf ret = {ret}");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("exception: " + e.ToString());
            }
        }

        /// <summary>
        /// A read counts as failed either when GetBool returns non-zero or when it throws; both
        /// cases return false with defaultValue.
        /// </summary>
        public static bool GetVconfBool(string vconfKey, bool defaultValue, out bool value)
        {
            try
            {
                int iRet = Vconf.GetBool(vconfKey, out value);
                if (iRet != 0)
                {
                    FSLogger.Error("Fail to get vconf key " + vconfKey);
                    value = defaultValue;
                    return false;
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.ToString());
                value = defaultValue;
                return false;
            }
            FSLogger.Info("Get vconf key " + vconfKey + " value " + value.ToString());
            return true;
        }
        public static void PrintDictionary(Dictionary<string, int> order)
        {
            if (order == null)
            {
                return;
            }

            foreach (KeyValuePair<string, int> kvp in order)
            {
                FSLogger.Info(" [" + kvp.Key.ToString() + "] - " + kvp.Value.ToString());
            }
        }
        /// <summary>
        /// Returns a "set the clock" message for an adaptive-picture option value of "2" or for two
        /// specific picture-mode IDs. Any other input yields an empty string.
        /// </summary>
        public static string GetItemOptionDisableText(string menuId, string optionValue = "")
        {
            string disableMessage = "";
            FSLogger.InfoC("menuId = %s1, value = %s2", menuId, optionValue);

            if ((menuId == "adaptive-picture" && optionValue == "2") ||
                (menuId == "picturemode_589826" || menuId == "picturemode_589827"))
            {
                FSLogger.InfoC("EyeComfort option disabled.");
                List<string> items = DataProvider.GetInstance().GetMenuItemPath("setuptime");
                string strPath = "";
                // Builds a breadcrumb of the display names along the "setuptime" item's path. For
                // example, items [a, b, c] with names A, B, C give "A > B > C", with no separator
                // after the last name.
                for (int ctr = 0; ctr < items.Count; ctr++)
                {
                    string itemName = "";
                    DataProvider.GetInstance().GetItemDisplayName(items[ctr], ref itemName);

                    strPath += itemName;
                    if (ctr < items.Count - 1)
                    {
                        strPath += " > ";
                    }
                }
                FSLogger.InfoC("strPath : " + strPath);
                disableMessage = TextResourceHelper.GetText("TV_SID_SETTINGS_MIX_CBSEP_USE_FEATURE_SET_CLOCK_PATH").Replace("<<A>>", strPath);
            }
            FSLogger.InfoC("strDisableMessage : " + disableMessage);

            return disableMessage;
        }

        /// <summary>
        /// Swaps "Left" and "Right" only when the UI direction is right-to-left; any other key
        /// name, or left-to-right layout, leaves keyName unchanged.
        /// </summary>
        public static void FlipKeyName(ref string keyName)
        {
            if(CurrentState.CurrentUIDirection == UIDirection.Rtl)
            {
                if(keyName == "Left")
                {
                    keyName = "Right";
                }
                else if(keyName == "Right")
                {
                    keyName = "Left";
                }
            }
        }
        /// <summary>
        /// True only when the product supports the ambient screen, the mode is Analog and the Image
        /// bit is set in the mode type flags. Without ambient screen support, Deviced is not
        /// queried.
        /// </summary>
        public static bool FlagAmbientMode()
        {
            if (ProductUtil.FlagAmbientScreenSupport())
            {
                AmbientMode mode = Deviced.GetAmbientMode();
                FSLogger.InfoC("AmbientMode = %d1", (int)mode);

                AmbientModeType type = Deviced.GetAmbientModeType();
                FSLogger.InfoC("ambientType = %d1", (int)type);

                if (mode == AmbientMode.Analog && (type & AmbientModeType.Image) != 0)
                {
                    FSLogger.Info("FlagAmbientMode is TRUE");
                    return true;
                }
                else
                {
                    FSLogger.Info("FlagAmbientMode is FALSE");
                    return false;
                }
            }
            FSLogger.Info("Ambient Mode is not supported");
            return false;
        }

        /// <summary>
        /// Computes the resolution lazily from the panel's maximum height and caches it in
        /// panelResolution, with None meaning not yet computed. 720 maps to _720P, 1080 to _1080P,
        /// 2160 to _2K and 4320 to _4K; any other height also maps to _2K. Later reads skip
        /// system_info and only log the cached value.
        /// </summary>
        public static PanelResolution PanelResolution
        {
            get
            {
                if (panelResolution == PanelResolution.None)
                {
                    int res = Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                    switch (res)
                    {
                        case 720:
                            panelResolution = Tizen.TV.App.Menu.PanelResolution._720P;
                            break;
                        case 1080:
                            panelResolution = Tizen.TV.App.Menu.PanelResolution._1080P;
                            break;
                        case 2160:
                            panelResolution = Tizen.TV.App.Menu.PanelResolution._2K;
                            break;
                        case 4320:
                            panelResolution = Tizen.TV.App.Menu.PanelResolution._4K;
                            break;
                        default:
                            panelResolution = Tizen.TV.App.Menu.PanelResolution._2K;
                            break;
                    }
                }
                FSLogger.InfoC("panelResolution: %s1", panelResolution.ToString());
                return panelResolution;
            }
        }
        private static int serviceCount = 0;
        private static long m_nRunningDuration = 0;
        /// <summary>
        /// Stored as an int holding a SmokeTestFileExist value; it starts at Checking so that
        /// UpdateSmokeTest probes the file on its first non-empty call.
        /// </summary>
        private static int m_flagFileSmokeTestExist = (int)SmokeTestFileExist.Checking;
        private static string remoteDeviceName = "";
        /// <summary>
        /// None marks the value as not yet computed for the PanelResolution getter.
        /// </summary>
        private static PanelResolution panelResolution = PanelResolution.None;
    }
}
