/*
 * Turns an incoming app control into a launch target for the menu: a launch type and a launch data
 * string, plus the original key and value, the caller, the launch option, an accessibility item, a
 * brightness key flag and up to three page arguments. SetLaunchParam clears most of this state,
 * reads the extra data, and applies the keys in a fixed order so that later keys overwrite earlier
 * ones. Other code then reads or adjusts the state through the getters and setters.
 * ProcessSequenceKey handles key-sequence launch events by setting two flags, and for one sequence
 * it overwrites the launch target, so it has to run after SetLaunchParam for its target to last.
 * All of this state lives in the one object reached through Singleton<MenuControl>.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    class MenuControl : Singleton<MenuControl>
    {
        /// <summary>
        /// Says how the launch was requested. SetLaunchParam resets it to ParamTypeNone, and it
        /// stays there when no recognised key has a non-empty value and the launch option is not
        /// "pressed".
        /// </summary>
        private LaunchType m_LaunchType;

        /// <summary>
        /// Set to up or down only when the type key is "brightness" and keyinfo is "up" or "down";
        /// otherwise it is BrightneesNotShow.
        /// </summary>
        private BrightneesShowFlag m_BrightneesShowFlag;

        private string m_LaunchData = "";

        private string m_LaunchOption = "";

        /// <summary>
        /// Original key and value that produced the launch, recorded only for the type and menuitem
        /// keys. A later ug, init, display or directaccess key changes the launch data but leaves
        /// these two as they were.
        /// </summary>
        private string m_LaunchOriData = "";

        private string m_LaunchOriType = "";

        private string m_CallerAPP = "";

        private string m_LaunchBy = "";

        /// <summary>
        /// Page arguments read from ugArgs1..ugArgs3. SetLaunchParam does not blank them first.
        /// They are also overwritten for the device-name type and for one key sequence.
        /// </summary>
        private string m_UGArgs1 = "";

        private string m_UGArgs2 = "";

        private string m_UGArgs3 = "";

        /// <summary>
        /// Any non-empty value switches GUIConfig.DebugMode on. It is not cleared at the start of
        /// SetLaunchParam, and DebugMode is never switched off here.
        /// </summary>
        private string m_Debug = "";
        /// <summary>
        /// Kept with the "acc_" prefix once SetLaunchParam has normalised it.
        /// </summary>
        private string m_AccessibilityItem = "";

        /////app param
        private string PARAM_TYPE = "type";
        /// <summary>
        /// Keys looked up in the app control extra data by SetLaunchParam.
        /// </summary>
        private string PARAM_MENUITEM = "menuitem";
        private string PARAM_INIT = "init";
        private string PARAM_UG = "ug";
        private string PARAM_UG_ARGS1 = "ugArgs1";
        private string PARAM_UG_ARGS2 = "ugArgs2";
        private string PARAM_UG_ARGS3 = "ugArgs3";
        private string PARAM_DISPLAY = "display";
        private string PARAM_DISPLAY_DATA = "menuid";
        private string PARAM_DIRECT_ACCESS = "directaccess";
        private string PARAM_LAUNCH_OPTION = "launchoption";
        private string PARAM_LAUNCH_BY = "launchby";
        private string PARAM_CALLER_ID = "callerid";
        private string PARAM_DEBUG = "debug";
        //id
        private string ID_TOOLS = "tools";
        /// <summary>
        /// Values of the type key that SetLaunchParam compares against when choosing a page id.
        /// </summary>
        private string ID_ACCESSIBILITY_SHORTCUTS = "accessibility-shortcuts";
        private string ID_PIP_SHORTCUTS = "pip-shortcuts";
        private string ID_KEYBOARDOPTION_SHORTCUTS = "keyboardoptions-shortcuts";
        private string ID_SIGNAL_INFORMATION = "signal-information";
        private string ID_3D_MODE = "3d-mode";
        private string ID_PICTURE_MODE = "picture-mode";
        private string ID_PICTURE_SIZE = "picture-size";
        private string ID_SPEAKER_SETTING = "speaker-settings";
        private string ID_PICTURE_POSITION = "picture-position";
        private string ID_EQUALIZER = "equalizer";
        private string ID_CONTACT_QUAVILOR = "contact-quavilor";
        private string ID_DEVICE_NAME = "devicename";
        private string ID_OFFTIMER = "offtimer";
        private string ID_ACCESSIBILITY_GUIDE = "accessibility-guide";
        private string ID_EDEN_PICTURESETUP = "eden-picture-setup";
        /// <summary>
        /// Prefix forced onto accessibility item ids, so "contrast" becomes "acc_contrast" while
        /// "acc_contrast" stays unchanged.
        /// </summary>
        private readonly string AccessibilityItemIDStartString = "acc_";

        public MenuControl()
        {

        }

        /// <summary>
        /// Resets the launch state, then applies the keys in this order: type, ug, menuitem, init,
        /// display, directaccess. Each non-empty key overwrites both the data and the type, so the
        /// last one present wins. Menu item ids are then remapped, and finally the "pressed" option
        /// forces the type. For example, type=tools together with menuitem=sound-mode gives data
        /// "sound-mode", ParamTypeMenuItem, and original "menuitem"/"sound-mode".
        /// </summary>
        public void SetLaunchParam(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            m_LaunchType = LaunchType.ParamTypeNone;
            m_LaunchData = "";
            m_LaunchOption = "";
            m_LaunchOriData = "";
            m_LaunchOriType = "";
            m_CallerAPP = "";
            m_LaunchBy = "";
            m_AccessibilityItem = "";
            m_BrightneesShowFlag = BrightneesShowFlag.BrightneesNotShow;

            var extraData = e.ReceivedAppControl?.ExtraData;

            // With no received app control the ?. yields null here rather than an empty string.
            m_CallerAPP = e.ReceivedAppControl?.CallerApplicationId;
            string strType = string.Empty;
            string strInit = string.Empty;
            string strUG = string.Empty;
            string strMenuItem = string.Empty;
            string strDisplay = string.Empty;
            string strDirectAccess = string.Empty;
            // Read under its own literal key, before the other parameters.
            extraData.TryGet("accessibility-item", out m_AccessibilityItem);

            // Adds the prefix only to a non-empty id that lacks it, so applying this twice never
            // doubles the prefix.
            if (!string.IsNullOrEmpty(m_AccessibilityItem) && !m_AccessibilityItem.StartsWith(AccessibilityItemIDStartString)) {
                m_AccessibilityItem = AccessibilityItemIDStartString + m_AccessibilityItem;
            }

            extraData.TryGet(PARAM_TYPE, out strType);
            extraData.TryGet(PARAM_MENUITEM, out strMenuItem);
            extraData.TryGet(PARAM_INIT, out strInit);
            extraData.TryGet(PARAM_UG, out strUG);
            extraData.TryGet(PARAM_UG_ARGS1, out m_UGArgs1);
            extraData.TryGet(PARAM_UG_ARGS2, out m_UGArgs2);
            extraData.TryGet(PARAM_UG_ARGS3, out m_UGArgs3);
            extraData.TryGet(PARAM_DISPLAY, out strDisplay);
            extraData.TryGet(PARAM_DIRECT_ACCESS, out strDirectAccess);
            extraData.TryGet(PARAM_LAUNCH_OPTION, out m_LaunchOption);
            extraData.TryGet(PARAM_LAUNCH_BY, out m_LaunchBy);
            extraData.TryGet(PARAM_DEBUG, out m_Debug);

            FSLogger.Info($"m_AccessibilityItem is [{m_AccessibilityItem}], strType is [{strType}]");
            FSLogger.Info($"strMenuItem is [{strMenuItem}], strInit is [{strInit}]");
            FSLogger.Info($"strUG is [{strUG}], strDirectAccess is [{strDirectAccess}]");
            FSLogger.Info($"m_LaunchOption is [{m_LaunchOption}]");

            // Presence alone matters; the actual value of the debug key is never looked at.
            if (m_Debug != null && m_Debug != string.Empty)
            {
                FSLogger.Info($"background init");
                GUIConfig.DebugMode = true;
            }

            if (strType != null && strType != string.Empty)
            {
                // Known type values map to fixed page ids, which can differ from the type value
                // itself.
                if (strType == ID_TOOLS)
                {
                    m_LaunchData = "toolsmenu";
                }
                else if (strType == ID_ACCESSIBILITY_SHORTCUTS)
                {
                    m_LaunchData = "accessibility-shortcuts-menu";
                }
                else if (strType == ID_PIP_SHORTCUTS)
                {
                    m_LaunchData = "pip";
                }
                else if (strType == ID_KEYBOARDOPTION_SHORTCUTS)
                {
                    m_LaunchData = "keyboard-options";
                }
                else if (strType == ID_PICTURE_MODE)
                {
                    m_LaunchData = "picturemode";

                }
                else if (strType == ID_PICTURE_SIZE)
                {
                    m_LaunchData = "picturesize-mode";
                }
                else if (strType == ID_OFFTIMER)
                {
                    m_LaunchData = "offtimer1";
                }
                else if (strType == ID_CONTACT_QUAVILOR)
                {
                    m_LaunchData = "contact-quavilor";
                }
                else if (strType == ID_DEVICE_NAME)
                {
                    // Device name opens the same page as contact-quavilor, with the first page
                    // argument pointing at the device-name item.
                    m_LaunchData = "contact-quavilor";
                    m_UGArgs1 = "item::devicename";
                }
                else if (strType == ID_EDEN_PICTURESETUP)
                {
                    // Opens the brightness page without reading keyinfo, so the brightness flag
                    // stays BrightneesNotShow.
                    m_LaunchData = "brightness";
                }
                else if (strType == "brightness")
                {
                    m_LaunchData = "brightness";
                    string keyinfo = "";
                    // keyinfo picks which brightness step flag is shown; any value other than "up"
                    // or "down" leaves the flag unset.
                    extraData.TryGet("keyinfo", out keyinfo);
                    if (keyinfo == "up")
                    {
                        FSLogger.Info($"UP");
                        m_BrightneesShowFlag = BrightneesShowFlag.BrightneesUp;
                    }
                    else if (keyinfo == "down")
                    {
                        FSLogger.Info($"DOWN");
                        m_BrightneesShowFlag = BrightneesShowFlag.BrightneesDown;
                    }
                    else
                    {
                        FSLogger.Info("No key info");
                    }
                }
                else
                {
                    // Unmatched types pass through as the page id. For example, "equalizer" is not
                    // in the chain, so the launch data becomes "equalizer".
                    m_LaunchData = strType;
                    FSLogger.Info("LAUNCH TYPE IS ERROR");
                }

                // Every non-empty type, matched or not, is recorded as the original key and value.
                m_LaunchType = LaunchType.ParamTypeType;
                m_LaunchOriType = PARAM_TYPE;
                m_LaunchOriData = strType;
            }

            if (strUG != null && strUG != string.Empty)
            {
                // Overrides the page chosen by the type key, but the original type and data
                // recorded for it are kept.
                m_LaunchType = LaunchType.ParamTypeUG;
                m_LaunchData = strUG;
            }

            if (strMenuItem != null && strMenuItem != string.Empty)
            {
                // A "//" inside the item marks a path, so a value such as "a//b" launches as
                // direct access instead of as a menu item.
                if (strMenuItem.IndexOf("//") != -1)
                {
                    FSLogger.Info("need to convert MENUITEM->DIRECTACCESS");
                    m_LaunchData = strMenuItem;
                    m_LaunchType = LaunchType.ParamTypeDirectAccess;
                }
                else
                {
                    m_LaunchData = strMenuItem;
                    m_LaunchType = LaunchType.ParamTypeMenuItem;
                }

                // Recorded as the menuitem key even when the item was turned into direct access.
                m_LaunchOriType = PARAM_MENUITEM;
                m_LaunchOriData = m_LaunchData;
            }

            if (strInit != null && strInit != string.Empty)
            {
                // init, display and directaccess follow in that order, so directaccess wins
                // whenever it is present.
                m_LaunchData = strInit;
                m_LaunchType = LaunchType.ParamTypeInit;
            }

            if (strDisplay != null && strDisplay != string.Empty)
            {
                m_LaunchData = strDisplay;
                m_LaunchType = LaunchType.ParamTypeDisplay;
            }

            if (strDirectAccess != null && strDirectAccess != string.Empty)
            {
                m_LaunchData = strDirectAccess;
                m_LaunchType = LaunchType.ParamTypeDirectAccess;
            }

            // Applies only to plain menu items, never to direct access. It swaps the id for a
            // variant according to item visibility: "sound-mode" becomes "external-sound-mode"
            // when that item is visible, and "audio-language-isdb" becomes
            // "audio-language-dvb-entry" when "audio-options-isdb" is hidden.
            if (m_LaunchType == LaunchType.ParamTypeMenuItem)
            {
                if(m_LaunchData == "sound-mode" && Singleton<DataProvider>.GetInstance().GetItemVisible("external-sound-mode"))
                {
                    m_LaunchData = "external-sound-mode";
                }
                else if (m_LaunchData == "audio-language-isdb" && !Singleton<DataProvider>.GetInstance().GetItemVisible("audio-options-isdb"))
                {
                    m_LaunchData = "audio-language-dvb-entry";
                }
                else if(m_LaunchData == "setup" && Singleton<DataProvider>.GetInstance().GetItemVisible("ep-setup"))
                {
                    m_LaunchData = "ep-setup";
                }
            }

            // Runs after all key handling, so "pressed" changes only the type and keeps whichever
            // launch data was chosen.
            if (m_LaunchOption == "pressed")
            {
                m_LaunchType = LaunchType.ParamTypeType;
            }

            FSLogger.Info("m_LaunchType is [%d1]" + m_LaunchType);
            FSLogger.Info($"m_LaunchData is [{m_LaunchData}], m_CallerAPP is [{m_CallerAPP}]");
            FSLogger.Info($"m_LaunchOriType is [{m_LaunchOriType}], m_LaunchOriData is [{m_LaunchOriData}], m_LaunchBy is [{m_LaunchBy}], m_AccessibilityItem is[{m_AccessibilityItem}]");
        }

        public void SetLaunchType(LaunchType eLaunchType)
        {
            m_LaunchType = eLaunchType;
        }

        public LaunchType GetLaunchType()
        {
            return m_LaunchType;
        }

        public string GetLaunchData()
        {
            return m_LaunchData;
        }

        /// <summary>
        /// Changes only the current data; the original data from GetOriLaunchData stays as
        /// recorded.
        /// </summary>
        public void SetLaunchData(string sLaunchData)
        {
            m_LaunchData = sLaunchData;
        }


        public void SetLaunchOption(string sLaunchOption)
        {
            m_LaunchOption = sLaunchOption;
        }

        public string GetLaunchOption()
        {
            return m_LaunchOption;
        }

        public void SetAccessibilityItem(string sAccessibilityItem) 
        { 
            m_AccessibilityItem = sAccessibilityItem;
        }

        public string GetAccessibilityItem()
        {
            return m_AccessibilityItem;
        }

        public void SetLaunchBy(string sLaunchBy)
        {
            m_LaunchBy = sLaunchBy;
        }

        public string GetLaunchBy()
        {
            return m_LaunchBy;
        }

        /// <summary>
        /// Returns "type", "menuitem" or an empty string, since SetLaunchParam sets nothing else
        /// and no setter exists.
        /// </summary>
        public string GetOriLaunchType()
        {
            return m_LaunchOriType;
        }

        public string GetOriLaunchData()
        {
            return m_LaunchOriData;
        }

        public string GetCallerAppName()
        {
            return m_CallerAPP;
        }

        /// <summary>
        /// Set by ProcessSequenceKey when the factory info sequence arrives while exhibition mode
        /// reads 0.
        /// </summary>
        public bool GetBlockMenuForExhibitionOff()
        {
            return m_bBlockMenuForExhibitionOff;
        }

        /// <summary>
        /// Set by ProcessSequenceKey after one of the projector sequences has changed a setting.
        /// </summary>
        public bool GetFreshProjectorSetting()
        {
            return m_FreshProjectorSetting;
        }

        /// <summary>
        /// Collects the non-empty arguments in order, so gaps close up: "", "x", "y" gives ["x",
        /// "y"]. With clear set, all three are blanked after reading, so the next call returns an
        /// empty list unless they are set again.
        /// </summary>
        public List<string> GetUGArgsList(bool clear = false)
        {
            List<string> list = new List<string>();
            if (!string.IsNullOrEmpty(m_UGArgs1))
            {
                list.Add(m_UGArgs1);
            }

            if (!string.IsNullOrEmpty(m_UGArgs2))
            {
                list.Add(m_UGArgs2);
            }

            if (!string.IsNullOrEmpty(m_UGArgs3))
            {
                list.Add(m_UGArgs3);
            }

            if (clear)
            {
                m_UGArgs1 = string.Empty;
                m_UGArgs2 = string.Empty;
                m_UGArgs3 = string.Empty;
            }

            return list;
        }

        /// <summary>
        /// The empty-string defaults leave the trailing arguments out of GetUGArgsList.
        /// </summary>
        public void SetUGArgsList(string arg1 = "", string arg2 = "", string arg3 = "")
        {
            m_UGArgs1 = arg1;
            m_UGArgs2 = arg2;
            m_UGArgs3 = arg3;
        }

        /// <summary>
        /// Both flags are false again at the start of every ProcessSequenceKey call.
        /// </summary>
        bool m_bBlockMenuForExhibitionOff = false;
        bool m_FreshProjectorSetting = false;

        /// <summary>
        /// Clears both flags, then acts only on LaunchOnEvent operations. It dispatches on the
        /// exact key-sequence URI; any other operation or URI leaves the state unchanged.
        /// </summary>
        public void ProcessSequenceKey(ReceivedAppControl appControl)
        {
            m_bBlockMenuForExhibitionOff = false;
            m_FreshProjectorSetting = false;
            if (appControl == null)
            {
                FSLogger.Info($"app control is null!!");
                return;
            }

            if (appControl.Operation != null && appControl.Operation.Equals(Tizen.Applications.AppControlOperations.LaunchOnEvent))
            {
                FSLogger.Info("LaunchOnEvent Uri: " + appControl.Uri);
                if (appControl.Uri == "keysequence://Factory_Enter_Info")
                {
                    int value = -1;
                    // A stored value of 0 blocks the menu; any other value leaves the flag false.
                    Tizen.TV.System.Vconf.GetInt("db/factory/exhibition_mode", out value);
                    if (value == 0)
                    {
                        m_bBlockMenuForExhibitionOff = true;
                        return;
                    }
                }
                else if (appControl.Uri == "keysequence://Info_1_1_Play")
                {
                    // Only on projector products; this sequence sets focus mode 1 and the next one
                    // sets focus mode 0.
                    if (!ProductUtil.FlagProjector())
                    {
                        return;
                    }

                    Tizen.TV.System.Avoc.Avocd.AvocSetFocusMode(1);
                    m_FreshProjectorSetting = true;
                }
                else if (appControl.Uri == "keysequence://Info_2_2_Play")
                {
                    if (!ProductUtil.FlagProjector())
                    {
                        return;
                    }

                    Tizen.TV.System.Avoc.Avocd.AvocSetFocusMode(0);
                    m_FreshProjectorSetting = true;
                }
                else if (appControl.Uri == "keysequence://Info_3_3_Play")
                {
                    if (ProductUtil.FlagProjector())
                    {
                        // Projector products only; this turns on the vertical auto keystone
                        // setting.
                        Tizen.TV.System.Vconf.SetBool("db/projector/menu/vertical_auto_keystone_mode", true);
                        m_FreshProjectorSetting = true;
                    }
                }
                else if (appControl.Uri == "keysequence://Menu_Red")
                {
                    // On Quavilor products this replaces the launch target that was set earlier by
                    // SetLaunchParam, opening the contact page at its QR code item.
                    if (!ProductUtil.FlagQuavilorTV())
                    {
                        return;
                    }
                    // Only the first page argument is replaced; the second and third keep whatever
                    // values they had.
                    m_LaunchType = LaunchType.ParamTypeType;
                    m_LaunchData = "contact-quavilor";
                    m_UGArgs1 = "item::qrcode";
                }
            }
        }
    }
}
