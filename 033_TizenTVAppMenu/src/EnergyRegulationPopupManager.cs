/*
 * Decides whether changing a menu setting should raise an energy-regulation confirmation popup,
 * and supplies the popup message and per-item help text. A static rule table keyed by menu id
 * gives each item four value lists, read through the previousValue, previousValueExcept,
 * selectedValue and selectedValueExcept fields, that filter the stored value and the newly chosen
 * value. The first call to CheckShowEnergyRegulationPopUp or GetErpTextMenuIdList runs
 * InitialErpOperationDictionary once. That step builds the live rule dictionary from
 * product-specific entries plus the defaults, and adjusts the default entries and the help-text id
 * list in place. GetEnergyRegulationHelptext and GetErpPopupContent never trigger that step, so
 * product-specific help-text ids only appear after one of the other two methods has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace Tizen.TV.App.Menu
{
    internal class EnergyRegulationPopupManager
    {
        /// <summary>
        /// Base rule table shared by all products. It is only copied into the live dictionary when
        /// the regulation flag is set, and several entries are edited during initialization before
        /// that copy. Some lists hold both "0" and "false" (or "1" and "true") because an item's
        /// value may be stored as a number or as a boolean string. Entries with all four lists
        /// empty at check time never raise the popup, except for the ids handled by dedicated
        /// branches in CheckShowEnergyRegulationPopUp.
        /// </summary>
        private static Dictionary<string, ENERGYUI_LIST_INFO> ErpOperationDefaultDictionary = new Dictionary<string, ENERGYUI_LIST_INFO>()
        {
            ["auto-screen-dim"] = new ENERGYUI_LIST_INFO(new List<string> { "1", "true" }, new List<string>(), new List<string>(), new List<string>()),
            ["brightness-optimization"] = new ENERGYUI_LIST_INFO(new List<string> { "1", "true" }, new List<string>(), new List<string>(), new List<string>()),
            ["energy-saving-solution"] = new ENERGYUI_LIST_INFO(new List<string> { "1", "true" }, new List<string>(), new List<string>(), new List<string>()),
            ["motion-lighting"] = new ENERGYUI_LIST_INFO(new List<string> { "1", "true" }, new List<string>(), new List<string>(), new List<string>()),
            ["sm-dynamic-brightness"] = new ENERGYUI_LIST_INFO(new List<string> { "1", "true" }, new List<string>(), new List<string>(), new List<string>()),
            ["brightness-limit"] = new ENERGYUI_LIST_INFO(new List<string> { "1", "true" }, new List<string>(), new List<string>(), new List<string>()),
            ["ambient-info-always-on-voice"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["ambient-info-user-detection"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["autorun_multi_view_mirroring"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["autovolume"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["auto-run-multiview"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["game-hdr-smartmonitor"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["game-mode"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["game-mode-onoff-smartmonitor"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["game-mode-subitem"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["hdmicec"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["intelligent-mode"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["outdoor-mode"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["sm-intelligent-eyecare"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["surround-sound-smartmonitor"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["WIFI_ON_OFF"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["Ambient-Info"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["peak-brightness-projector"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),
            ["remote-power-button-option"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()),


            ["peak-brightness"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "1" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["film-mode"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["film-mode-male"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["game-hdr-tone-mapping"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "1" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["game-mode-setting-game-mode-auto"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["game-mode-auto"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["game-mode-auto-smartmonitor"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["general-voice-voice-wake-up"] = new ENERGYUI_LIST_INFO(new List<string> { "0", "1" }, new List<string>(), new List<string> { "0", "2" }, new List<string>()),
            ["rgb-onlymode"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string> { "0"}),
            ["sound-mode"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "5" }, new List<string>()),
            ["sm-active-ambient"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1" }, new List<string>()),
            ["sm-eclipse-lighting-settings"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string> { "1" }, new List<string>()),
            ["sm-lighting"] = new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string> { "1" }, new List<string>()),
            ["sm-refresh-rate"] = new ENERGYUI_LIST_INFO(new List<string> { "1" }, new List<string>(), new List<string> { "3" }, new List<string>()),
            ["sm-response-time"] = new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()),
            ["sm-vrr-control"] = new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string>(), new List<string>()),
            ["sm-eyesaver-mode"] = new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()),

            ["auto-power-off"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string>()),
            ["led-hdr"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string>()),
            ["picturemode"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string>()),
            ["smart-led"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string>()),
            ["smart-led-male"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string>()),
            ["sound-feedback"] = new ENERGYUI_LIST_INFO(new List<string>(), new List<string>(), new List<string>(), new List<string>()),
        };

        // picture mode of Provide an effortless viewing experience and can help lower your energy costs
        private static List<string> EcoPictureModeList = new List<string>() { "65552", "327707", "327711", "393227", "393233", "393234", "458775", "458776", "458777" };

        /// <summary>
        /// Menu ids whose help text carries the power-increase notice. Initialization appends
        /// further ids for some products, so the list grows in place and is returned by reference
        /// from GetErpTextMenuIdList.
        /// </summary>
        private static List<string> ErpHelpTextMenuIdList = new List<string>()
        {
            "brightness",//Background lighting level
            "brightness1",
            "min-backlight",
            "contrast", // Contrast
            "org-value-gamma",//Gamma
            "hdmi-black-level", // HDMI Black Level
            "rgb-onlymode",
            "sm-active-ambient",
            "sm-eyesaver-mode",
            "led-hdr",
            "picturemode",
            "smart-led",
            "smart-led-male"
        };

        /// <summary>
        /// Live rule table consulted by CheckShowEnergyRegulationPopUp. It stays null until
        /// InitialErpOperationDictionary runs, and it is left empty when the regulation flag is
        /// off.
        /// </summary>
        private static Dictionary<string, ENERGYUI_LIST_INFO> ErpOperationDictionary = null;

        /// <summary>
        /// Guards the one-time initialization; once true, the default table and help-text list are
        /// not modified again.
        /// </summary>
        private static bool isErpOperationDicInited = false;

        /// <summary>
        /// Builds ErpOperationDictionary for the current product. Product-specific entries are
        /// added first, the default entries are tuned, and then every default entry is copied in.
        /// Because Dictionary.Add throws on an existing key, no product-specific key may also
        /// appear in ErpOperationDefaultDictionary. The entries are references to the same
        /// ENERGYUI_LIST_INFO objects, so edits made to the defaults here are what the checks later
        /// see.
        /// </summary>
        private static void InitialErpOperationDictionary()
        {
            FSLogger.Info("init erp info");
            ErpOperationDictionary = new Dictionary<string, ENERGYUI_LIST_INFO>();
            // With the flag off, no entries are added, so every later rule lookup misses and
            // CheckShowEnergyRegulationPopUp returns false for all ids.
            if (CommonFlag.EUEnergyRegulationSupportFlag)
            {
                FSLogger.Info("eu energy regulation support");
                //ARK有监视器模式
                if (Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor"))
                {
                    FSLogger.Info("ARK product");
                    // With this change, sound-mode only qualifies when its stored value is "1" and
                    // the new value is in its selected list.
                    if (ErpOperationDefaultDictionary.ContainsKey("sound-mode"))
                    {
                        //sound-mode选择标准(即1)时才弹
                        ErpOperationDefaultDictionary["sound-mode"].previousValue = new List<string> { "1" };
                    }

                    //特殊处理
                    ErpOperationDictionary.Add("dolby_atmos", new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()));
                    ErpOperationDictionary.Add("simultaneous-optical", new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()));
                    ErpOperationDictionary.Add("display-mode-portrait-screen", new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string> { "1" }, new List<string>()));
                    ErpOperationDictionary.Add("hdmi_earc", new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string> { "1" }, new List<string>()));
                    ErpOperationDictionary.Add("hdr-10gaming-smartmonitor", new ENERGYUI_LIST_INFO(new List<string> { "0", "1" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()));
                    ErpOperationDictionary.Add("sm-eclipse-lighting", new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string> { "1" }, new List<string>()));
                    ErpOperationDictionary.Add("sm-usb-port-changing-setup", new ENERGYUI_LIST_INFO(new List<string> { "0" }, new List<string>(), new List<string>(), new List<string>()));

                    //send Help Text dictionary
                    ErpHelpTextMenuIdList.Add("tint");
                    ErpHelpTextMenuIdList.Add("dynamic-contrast");
                    ErpHelpTextMenuIdList.Add("color-tone");
                }
                else
                {
                    // One specific user model only narrows the stored values that let
                    // sm-eyesaver-mode raise the popup to "0" and "2".
                    if (Config.system_info.GetCustomString("com.quavilor/featureconf/product.user_model") == "S27C900P")
                    { //SP90C
                        FSLogger.Info("SP90C");
                        if (ErpOperationDefaultDictionary.ContainsKey("sm-eyesaver-mode"))
                        {
                            ErpOperationDefaultDictionary["sm-eyesaver-mode"].previousValue = new List<string> { "0", "2" };
                        }
                    }
                    else if (Config.system_info.GetCustomString("com.quavilor/featureconf/product.user_model") == "Odyssey G80SD"
                          || Config.system_info.GetCustomString("com.quavilor/featureconf/product.user_model") == "Odyssey G85SD"
                          || Config.system_info.GetCustomString("com.quavilor/featureconf/product.user_model") == "Odyssey G70D")
                    { // G80SD / G85SD / G70D
                        FSLogger.Info("G80SD/G85SD/G70D");
                        // These keys are added only for the three listed models;
                        // luminance-detection filters the stored value by "1"/"2" and the new
                        // value by "0"/"1" through its rule lists.
                        ErpOperationDictionary.Add("hdr-10gaming-smartmonitor", new ENERGYUI_LIST_INFO(new List<string> { "0", "1" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()));
                        ErpOperationDictionary.Add("game-hdr-tone-mapping-smartmonitor", new ENERGYUI_LIST_INFO(new List<string> { "0", "1" }, new List<string>(), new List<string> { "1", "2" }, new List<string>()));
                        ErpOperationDictionary.Add("luminance-detection", new ENERGYUI_LIST_INFO(new List<string> { "1", "2" }, new List<string>(), new List<string> { "0", "1" }, new List<string>()));
                        ErpOperationDictionary.Add("20p-white-balance-mode", new ENERGYUI_LIST_INFO(new List<string> { "0", "false" }, new List<string>(), new List<string>(), new List<string>()));

                        //send Help Text dictionary
                        ErpHelpTextMenuIdList.Add("dynamic-contrast");
                        ErpHelpTextMenuIdList.Add("color-tone");
                        ErpHelpTextMenuIdList.Add("r-gain");
                        ErpHelpTextMenuIdList.Add("g-gain");
                        ErpHelpTextMenuIdList.Add("b-gain");
                        ErpHelpTextMenuIdList.Add("r-offset");
                        ErpHelpTextMenuIdList.Add("g-offset");
                        ErpHelpTextMenuIdList.Add("b-offset");
                        ErpHelpTextMenuIdList.Add("20p-white-balance-red");
                        ErpHelpTextMenuIdList.Add("20p-white-balance-green");
                        ErpHelpTextMenuIdList.Add("20p-white-balance-blue");

                    }


                }

                //没有Soprt Smart Monitor的Feature,Picture mode不选这两个值
                if (ErpOperationDefaultDictionary.ContainsKey("picturemode"))
                {
                    if (!Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support"))
                    {
                        // Without the smart-monitor feature, these two picture-mode values are
                        // also excluded as targets.
                        ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("458753");
                        ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("458756");
                    }

                    //不选Barrier Free Mode,HDR+ Mode                   
                    ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("589826");
                    ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("589827");


                    //without eco mode ->energy saving -> select other picture mode, show Help Text
                    AvocPictureModee defaultPictureMode;
                    // The factory-default picture mode, not the saved one, decides which set of
                    // modes is excluded below.
                    Avocd.AvocGetPictureMode(out defaultPictureMode, AvocSaveTypee.AvocDefault);
                    FSLogger.Info($"default picture mode {defaultPictureMode}");
                    // Both compared values appear in EcoPictureModeList. When the default mode is
                    // one of them, switching to any eco mode does not prompt; otherwise three
                    // other mode values are excluded instead.
                    if ((int)defaultPictureMode == 65552 || (int)defaultPictureMode == 458775)
                    {
                        ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.AddRange(EcoPictureModeList);
                    }
                    else
                    { //sRGB，Filmmaker mode，IP/PB Mode
                        ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("65537");
                        ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("393216");
                        ErpOperationDefaultDictionary["picturemode"].selectedValueExcept.Add("327693");
                    }

                }

                // Copies defaults after the product-specific entries, so both sets end up side by
                // side in the live table.
                foreach (var item in ErpOperationDefaultDictionary)
                {
                    ErpOperationDictionary.Add(item.Key, item.Value);
                }
            }
            else
            {
                FSLogger.Info("Factory not support ERP");
            }

            // Set even when the flag is off, so the empty table is not rebuilt on later calls.
            isErpOperationDicInited = true;
        }

        /// <summary>
        /// Compare currentValue and selectedValue from item
        /// </summary>
        /// <param name="sCurrentValue">Current Value From Dictionary</param>
        /// <param name="sSelectedValue">selected value from Popup</param>
        /// <returns>
        /// return true if currentValue is less than selectedValue
        /// return false if currentValue is greater than or equal to selectedValue
        /// </returns>
        private static bool CompareCurrentAndSelectedValue(string sCurrentValue, string sSelectedValue)
        {
            // Both strings must be plain integers; Int32.Parse throws FormatException on anything
            // else, such as "true", and the exception leaves the caller. For example, "2" and "3"
            // gives true, while "3" and "3" gives false.
            int currentValue = Int32.Parse(sCurrentValue, CultureInfo.InvariantCulture);
            int selectedValue = Int32.Parse(sSelectedValue, CultureInfo.InvariantCulture);

            FSLogger.Info($"currentValue:{currentValue},selectedValue:{selectedValue}");
            if (currentValue < selectedValue)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// check if show a popup for ERP.
        /// </summary>
        /// <param name="menuId"></param>
        /// <param name="sItemSetValue"></param>
        /// <returns>
        /// return true:  show popup
        /// return false: return to where it should leave
        /// </returns>
        public static bool CheckShowEnergyRegulationPopUp(string menuId, string sItemSetValue = "", string initialValue = "", bool isSublitItem = false)
        {
            // Lazy one-time setup; the rule lookups below assume ErpOperationDictionary is no
            // longer null.
            if (!isErpOperationDicInited)
            {
                InitialErpOperationDictionary();
            }

            FSLogger.InfoC($"menuId : {menuId}, isSublitItem : {isSublitItem}");

            string sMenuID = "";
            // Sub-list items carry a suffix after an underscore, and only the first segment is
            // used as the rule key. For example, "picturemode_3" becomes "picturemode", and
            // "a_b_c" becomes "a".
            if (isSublitItem)
            {
                string[] arr = menuId.Split('_');
                sMenuID = arr.Length > 0 ? arr[0] : "";
            }
            else
            {
                sMenuID = menuId;
            }

            FSLogger.InfoC($"sMenuID : {sMenuID},sItemSetValue : {sItemSetValue},initialValue : {initialValue}");

            string sItemCurrentValue = string.Empty;
            string sItemCurrentText = string.Empty;
            // Reads the stored value of the item, which is the value before the pending change is
            // applied.
            Singleton<DataProvider>.GetInstance().GetItemValue(sMenuID, ref sItemCurrentText, ref sItemCurrentValue);
            FSLogger.Info("sItemCurrentValue : " + sItemCurrentValue);
            // No popup when the new value is missing, when the item has no stored value, or when
            // nothing would change. The initialValue argument is only logged and takes no part in
            // the decision.
            if ((sItemSetValue == "") ||
                (sItemCurrentValue == "") ||
                (sItemSetValue == sItemCurrentValue))
            {
                FSLogger.Error("value error");
                return false;
            }

            // Ids without a rule never prompt; this covers every id when the regulation flag is
            // off.
            if (ErpOperationDictionary.ContainsKey(sMenuID) == false)
            {
                FSLogger.Error("sMenuID " + sMenuID + " not in ErpOperationDictionary");
                return false;
            }

            if (sMenuID == "led-hdr" || sMenuID == "sound-feedback")
            { //led-hdr and sound-feedback | Priority : Relative order between two value
                // Numeric comparison, so raising the value prompts and lowering it does not. For
                // example, going from "1" to "2" prompts, while "2" to "1" does not.
                if (CompareCurrentAndSelectedValue(sItemCurrentValue, sItemSetValue)) //currentValue < SelValue
                {
                    FSLogger.Info("previousValue < selectedValue ,show the popup");
                    return true;
                }
                return false;
            }
            else if (sMenuID == "auto-power-off")
            {
                // When auto power off is already "0", no change from it prompts.
                if (sItemCurrentValue == "0")
                {
                    return false;
                }
                // Turning it to "0", or to a numerically larger value, prompts. For example, with
                // a stored "2", choosing "0" or "4" prompts and choosing "1" does not. The
                // non-numeric case only reaches the parse for values other than "0".
                if ((sItemSetValue == "0") || (sItemSetValue != "0" && CompareCurrentAndSelectedValue(sItemCurrentValue, sItemSetValue)))
                {
                    FSLogger.Info("auto-power-off show erp popup");
                    return true;
                }
                return false;
            }
            else if (sMenuID == "smart-led" || sMenuID == "smart-led-male")
            {//smart_led and smart-led-male | Priority : picture mode -> relative order of values
                // When this product flag is false, the method falls through and returns false, so
                // local dimming never prompts on such products.
                CommonUtil.GetSystemInfoBoolean("com.quavilor/featureconf/product.energy_local_dimming_default_low", out bool isLocalDimming);
                if (isLocalDimming)
                {//QN85C | The default value is low
                    FSLogger.Info("QN85C");
                    AvocPictureModee pictureMode;
                    // Unlike initialization, this reads the saved picture mode, so the rule
                    // follows the mode the user currently has.
                    Avocd.AvocGetPictureMode(out pictureMode, AvocSaveTypee.AvocSaved);
                    int pictureModeValue = (int)pictureMode;
                    FSLogger.Info($"picture mode value:{pictureModeValue}");
                    // The integer mode is turned back into a string so it can be matched against
                    // EcoPictureModeList. For example, a saved mode 65552 counts as eco, so any
                    // new value other than "1" prompts.
                    if (EcoPictureModeList.Contains(pictureModeValue.ToString()))
                    {
                        FSLogger.Info("Picture mode is Eco");
                        if (!sItemSetValue.Equals("1"))
                        { //Eco picture mode , Local Dimming should set to Low (1)
                            FSLogger.Info("Eco picture mode , Local Dimming do not set to Low , show erp popup");
                            return true;
                        }
                    }
                    else
                    {
                        FSLogger.Info("Picture mode is not Eco");
                        if (!sItemSetValue.Equals("2"))
                        { //Not Eco picture mode , Local Dimming should set to Standard (2)
                            FSLogger.Info("Not Eco picture mode , Local Dimming do not set to Standard , show erp popup");
                            return true;
                        }
                    }
                }
                FSLogger.Info("Local Dimming do not show erp popup");
                return false;
            }
            else
            {//Except led-hdr,sound-feedback,auto-power-off,smart-led,smart-led-male | Priority : Current value -> Select values --> value priority
                // Generic path: the four lists are applied as successive filters, and passing all
                // of them reaches the final return true. An empty list places no constraint on its
                // side.
                if (ErpOperationDictionary[sMenuID].previousValue.Count == 0 &&
                    ErpOperationDictionary[sMenuID].previousValueExcept.Count == 0 &&
                    ErpOperationDictionary[sMenuID].selectedValue.Count == 0 &&
                    ErpOperationDictionary[sMenuID].selectedValueExcept.Count == 0)
                {
                    FSLogger.Info($"{sMenuID} map all empty");
                    return false;
                }

                // The stored value must be one of the listed values. For example, on the product
                // type that narrows sound-mode to {"1"}, a stored "3" never prompts.
                if (ErpOperationDictionary[sMenuID].previousValue.Count != 0 &&
                    !ErpOperationDictionary[sMenuID].previousValue.Contains(sItemCurrentValue))
                {
                    FSLogger.Info("sItemCurrentValue not in previousValue");
                    return false;
                }

                // A stored value found in the exclusion list blocks the popup.
                if (ErpOperationDictionary[sMenuID].previousValueExcept.Count != 0 &&
                    ErpOperationDictionary[sMenuID].previousValueExcept.Contains(sItemCurrentValue))
                {
                    FSLogger.Info("sItemCurrentValue in previousValueExcept");
                    return false;
                }

                // The new value must be one of the listed targets. For example, for sound-mode the
                // target list holds only "5", so selecting "2" does not prompt.
                if (ErpOperationDictionary[sMenuID].selectedValue.Count != 0 &&
                    !ErpOperationDictionary[sMenuID].selectedValue.Contains(sItemSetValue))
                {
                    FSLogger.Info("sItemSetValue not in selectedValue");
                    return false;
                }

                // A new value found in the exclusion list blocks the popup. For example, choosing
                // picture mode "589826" never prompts, because initialization always excludes it.
                if (ErpOperationDictionary[sMenuID].selectedValueExcept.Count != 0 &&
                    ErpOperationDictionary[sMenuID].selectedValueExcept.Contains(sItemSetValue))
                {
                    FSLogger.Info("sItemSetValue in selectedValueExcept");
                    return false;
                }

            }

            // Reached only from the generic path once every filter has passed; the dedicated
            // branches above all return early.
            FSLogger.Info("CheckIfShowConfirmPopUp show popup");
            return true;
        }

        /// <summary>
        /// Get Popup message
        /// </summary>
        /// <param> popup type </param>
        /// <returns> text got from sys call or editFile </returns>
        public static string GetErpPopupContent(string menuId)
        {
            FSLogger.InfoC($"menuId {menuId}");

            // Default message, used for every id that has no special case below.
            string content = TextResourceHelper.GetText("TV_SID_CHANGING_FEATURE_INCREASE_POWER");

            string sMenuID = menuId;
            string sItemCurrentValue = string.Empty;
            string sItemCurrentText = string.Empty;
            // Reads the stored value for every id, but only the WIFI_ON_OFF case uses it.
            Singleton<DataProvider>.GetInstance().GetItemValue(sMenuID, ref sItemCurrentText, ref sItemCurrentValue);
            if (sMenuID == "WIFI_ON_OFF")
            {

                FSLogger.InfoC($"value : {sItemCurrentValue}");
                // An off stored value means the change turns Wi-Fi on, so the power-increase text
                // is shown. Otherwise the features-unavailable text is shown, with the Wi-Fi name
                // substituted for the <<A>> placeholder.
                if (sItemCurrentValue == "0" || sItemCurrentValue == "false")
                { 
                    content = TextResourceHelper.GetText("TV_SID_CHANGING_FEATURE_INCREASE_POWER");
                }
                else
                {
                    content = TextResourceHelper.GetText("TV_SID_SETTINGS_MIX_CASEP_SOME_FEATURES_NOT_AVAIL_GO_AHEAD").Replace("<<A>>", TextResourceHelper.GetText("COM_WI_FI"));
                }
            }
            else if(sMenuID == "auto-run-app")
            {
                //Auto Run - Advertisement
                //will not be activated 
                //Do you want to continue?
                content = TextResourceHelper.GetText("COM_SID_SETTINGS_MIX_CDFEB_TURN_ON_OPTION_TURNED_OFF").Replace("<<A>>", TextResourceHelper.GetText("COM_SID_SETTINGS_CDJAN_AUTORUN_QUAVILOR_TV_PLUS")) + TextResourceHelper.GetText("COM_SID_DO_YOU_WANT_TO_CONTINUE_MSG_KR_EBD");
            }
            else if (sMenuID == "auto-run-quavilor-tvplus")
            {
                //Auto Run - Last Source
                //will not be activated 
                //Do you want to continue?
                content = TextResourceHelper.GetText("COM_SID_SETTINGS_MIX_CDFEB_TURN_ON_OPTION_TURNED_OFF").Replace("<<A>>", TextResourceHelper.GetText("TV_SID_AUTORUN_LAST_APP")) + TextResourceHelper.GetText("COM_SID_DO_YOU_WANT_TO_CONTINUE_MSG_KR_EBD");
            }

            FSLogger.InfoC($"content : {content}");
            return content;
        }

        /// <summary>
        /// Get Energy Regulation Helptext
        /// </summary>
        /// <param> popup type </param>
        /// <returns> text got from sys call or editFile </returns>
        public static string GetEnergyRegulationHelptext(string menuID)
        {
            FSLogger.InfoC($"menuID : {menuID}");
            string helpText = "";
            // Unlike the other public methods, this one does not trigger initialization. Until
            // initialization has run, only the base ids in ErpHelpTextMenuIdList qualify for help
            // text.
            if (!CommonFlag.EUEnergyRegulationSupportFlag)
            {
                return helpText;
            }

            string sMenuId = menuID;

            // The lookup is case-sensitive and exact, so sub-list ids carrying an underscore
            // suffix do not match here.
            if (ErpHelpTextMenuIdList.Contains(sMenuId))
            {
                helpText = TextResourceHelper.GetText("TV_SID_CHANGING_SETTING_INCREASE_POWER");
            }
            else
            {
                FSLogger.InfoC($"this item do not have energy regulation helptext");
                return helpText;
            }

            FSLogger.InfoC($"energy regulation helptext : {helpText}");
            return helpText;
        }

        /// <summary>
        /// Get Energy Regulation Helptext Menu Id List
        /// </summary>
        public static List<string> GetErpTextMenuIdList()
        {
            FSLogger.InfoC($"");
            // Initialization runs first so that the returned list already includes any
            // product-specific ids.
            if (!isErpOperationDicInited)
            {
                InitialErpOperationDictionary();
            }

            // A fresh empty list is returned when regulation is off, so callers can iterate it
            // without null checks.
            if (!CommonFlag.EUEnergyRegulationSupportFlag)
            {
                return new List<string>();
            }

            // Returns the shared static list itself, so any change a caller makes to it also
            // changes what GetEnergyRegulationHelptext reports.
            return ErpHelpTextMenuIdList;
        }
    }
}
