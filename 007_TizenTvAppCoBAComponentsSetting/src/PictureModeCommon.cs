/*
 * Gives the picture-mode settings static helpers that read the current picture mode, HDR state and
 * calibration status from the Avoc service and decide whether to show a disabled-menu popup. They
 * also open the AI custom picture scenes. Two pieces of shared state are cached: HdrType is
 * written by UpdateHdrType and read by elements on Update, and the calibration table is replaced
 * by UpdateCallibrate and read by FlagCallibrate under calliLock. Most service calls run inside a
 * CheckDeadlock scope. Exceptions are logged and turned into a fallback such as Off, false or
 * Dynamic, so callers never see them.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

using Avocd = Tizen.TV.System.Avoc.Avocd;
using AvoctataEnum = Tizen.TV.System.Avoc.LibavocEnum;
using SystemConfig = Tizen.TV.System.Config;
using MessageBox = Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class PictureModeCommon
    {
        internal enum CustomPictureEntryType
        {
            Init,
            Sport,
            Movie,
            General
        }

        /// <summary>
        /// Starts at Off and changes only when UpdateHdrType runs; readers get the last computed
        /// value, which may be stale until that method is called again.
        /// </summary>
        public static ResourcePictureMode.HdrType HdrType
        {
            get;
            set;
        } = ResourcePictureMode.HdrType.Off;

        /// <summary>
        /// Maps a picture mode, as its int value, to an on/off setting value as an int. The whole
        /// table is swapped by UpdateCallibrate and only read by FlagCallibrate.
        /// </summary>
        private static Dictionary<int, int> callibrateDic = new Dictionary<int, int>();
        /// <summary>
        /// Separate lock object so the table swap and the lookups never interleave, even though the
        /// table reference itself changes.
        /// </summary>
        private static object calliLock = new object();
        /// <summary>
        /// Null means the system value has not been read yet; after a successful read the answer is
        /// kept for the life of the process.
        /// </summary>
        private static bool? isMirroringLuxo = null;

        /// <summary>
        /// Values are cast straight to and from the service's AvocPictureModee, so each number must
        /// match the service's numbering. Some names share one number, for example ComfortPicture
        /// and AIPicture, so a mode read back from the service cannot tell them apart.
        /// </summary>
        public enum PictureMode
        {
            Dynamic = 65536,
            DynamicHdr = 393224,
            MultiviewDynamic = 327692,
            Entertain = 65541,
            DynamicPcHdr = 458755,
            Standard = 65537,
            MultiviewStandard = 327693,
            StandardHdr = 393216,
            PcStandard = 458753,
            PcStandardHdr = 458756,
            Movie = 65538,
            MultiviewMovie = 327695,
            MovieHdr = 393217,
            CalNight = 65539,
            CalDay = 65540,
            CalNightHdr = 393218,
            CalDayHdr = 393219,
            RetailBright = 327689,
            RetailDark = 327690,
            Game = 65547,
            GameHdr = 393222,
            GameHdrBasic = 393225,
            GameHdrAdv = 393226,
            GameHdr10p = 65549,
            GameHdr10pAdv = 65551,
            PcGame = 458754,
            PcGameHdr = 458757,
            PcGameHdr10p = 458764,
            PcGameHdr10pAdv = 458765,
            PcGameHdrBasic = 458766,
            PcGameHdrAdv = 458767,
            GameOrg = 458768,
            GameCustom1 = 458769,
            GameCustom2 = 458770,
            PcGameOrg = 458771,
            PcGameCustom1 = 458772,
            PcGameCustom2 = 458773,
            GameBoost = 524288,
            GameBoostHdr = 524289,
            GameFreeSyncPro = 327696,
            GamePCFreeSyncPro = 458759,
            GameHdrAmd = 393223,
            GamePcHdrAmd = 458758,
            GameRpg = 327701,
            GameRts = 327702,
            GameFps = 327703,
            GameSports = 327704,
            GamePcRpg = 458760,
            GamePcRts = 458761,
            GamePcFps = 458762,
            GamePcSports = 458763,
            SeeColors = 327687,
            AdativePicture = 589824,
            AdativePictureHdr = 589825,
            ComfortPicture = 589826,
            ComfortPictureHdr = 589827,
            AIPicture = 589826,
            AIPictureHdr = 589827,
            AICustomization = 589828,
            AICustomizationHdr = 589829,
            FilmMaker = 655360,
            FilmMakerHdr = 655361,
            Eco = 65552,
            MultiviewEco = 327707,
            EcoHdr = 393227,
            NewHome = 327705,
            TVAccess = 327717,
            TVAccessGame = 327718,
        }

        /// <summary>
        /// Any failed read yields Dynamic, so callers cannot tell a real Dynamic mode from a read
        /// that failed.
        /// </summary>
        public static PictureModeCommon.PictureMode CurrentPictureMode()
        {
            AvoctataEnum.AvocPictureModee pictureModeType;

            if (false == GetCurrentPictureMode(out pictureModeType))
                return PictureModeCommon.PictureMode.Dynamic;

            // Plain cast with no range check: a service value with no matching name passes through
            // as an unnamed enum value.
            PictureModeCommon.PictureMode pictureMode = (PictureModeCommon.PictureMode)pictureModeType;

            FSLogger.DebugC("AvocGetPictureMode: %s1 /pictureMode: %s2", FSLogger.GetEnumName(pictureModeType), FSLogger.GetEnumName(pictureMode));
            return pictureMode;
        }

        /// <summary>
        /// True only for AICustomization or AICustomizationHdr; a failed read counts as Dynamic, so
        /// it gives false.
        /// </summary>
        public static bool IsAICustomPictureMode()
        {
            PictureModeCommon.PictureMode currentMode = PictureModeCommon.CurrentPictureMode();
            return currentMode == PictureModeCommon.PictureMode.AICustomization || currentMode == PictureModeCommon.PictureMode.AICustomizationHdr;
        }

        private static void ShowMessageBox(string message)
        {
            // A single OK button with a null handler, so pressing it only closes the popup.
            List<MessageBox.Button> buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(ResourcePictureMode.Text(ResourcePictureMode.TextType.OK), null)
            };
            CompSettingCommon.ShowMessageBox(message, buttons);
        }

        /// <summary>
        /// Returns true when the caller should stop because a popup was handled, false when it may
        /// go on. The game-specific messages from GetDisableMessage are checked before the general
        /// menu-enable flag, so they win when both apply.
        /// </summary>
        public static bool ShowDisableInfomation(ResourcePictureMode.UIType uiType)
        {
            if (GetDisableMessage(uiType, out string message))
            {
                ShowMessageBox(message);
                return true;
            }

            bool isMenuEnable;
            // If the enable flag cannot be read, false is returned and the menu is treated as
            // usable rather than blocked.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.PICTURE_MODE_MENU_ID, out isMenuEnable))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }

            if (!isMenuEnable)
            {
                if (uiType == ResourcePictureMode.UIType.TVAccessOff ||
                    uiType == ResourcePictureMode.UIType.TVAccessOn)
                {
                    try
                    {
                        DateTime curTime = Tizen.TV.Application.Utility.TimeUtil.ConvertToUtcTime(Tizen.TV.Application.Utility.TimeUtil.CurrentTime);
                    }
                    catch(Exception)
                    {
                        message = ResourcePictureMode.Text(ResourcePictureMode.TextType.IDS_COM_BODY_UNPLUBLISHED_ERROR);
                        return true;
                    }
                }


                // Every UI type that reaches here gets the same generic disabled message.
                CompSettingCommon.ShowDisableMessage();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The message is always set from the MSG_PM_DISABLE_DC template, even when false is
        /// returned; callers should read it only on true.
        /// </summary>
        private static bool GetDisableMessage(ResourcePictureMode.UIType uiType, out string message)
        {
            message = ResourcePictureMode.Text(ResourcePictureMode.TextType.MSG_PM_DISABLE_DC);

            switch (uiType)
            {
                case ResourcePictureMode.UIType.GameFreeSyncOff:
                case ResourcePictureMode.UIType.GameFreeSyncPreOff:
                case ResourcePictureMode.UIType.GamePcFreeSyncOff:
                case ResourcePictureMode.UIType.GamePcFreeSyncPreOff:
                    // Fills the template with three texts: Game mode, the game optimizer and PC
                    // source.
                    message = string.Format(message,
                        ResourcePictureMode.Text(ResourcePictureMode.TextType.MODE_GAME),
                        ResourcePictureMode.Text(ResourcePictureMode.TextType.DC_GAMEOPTIMIZER),
                        ResourcePictureMode.Text(ResourcePictureMode.TextType.SOURCE_PC));
                    return true;
                case ResourcePictureMode.UIType.GameAditionOff:
                    // Uses the Stadia text for both the second and the third argument.
                    message = string.Format(message,
                        ResourcePictureMode.Text(ResourcePictureMode.TextType.MODE_GAME),
                        ResourcePictureMode.Text(ResourcePictureMode.TextType.GOOGLE_STADIA),
                        ResourcePictureMode.Text(ResourcePictureMode.TextType.GOOGLE_STADIA));
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Probes support by asking the service about Dynamic mode. Only AvocExitNoSupport gives
        /// false; any other result code, or an exception, counts as supported.
        /// </summary>
        public static bool FlagSupportPictureMode()
        {
            using (var dl = new CheckDeadlock("AvocCheckPictureModeByMode"))
            {
                try
                {
                    AvoctataEnum.AvocErrore ret = Avocd.AvocCheckPictureModeByMode((AvoctataEnum.AvocPictureModee)PictureMode.Dynamic);
                    FSLogger.ErrorC("avocError: %s1, AvocExitNoSupport means OS Licensing", FSLogger.GetEnumName(ret));
                    if (ret == AvoctataEnum.AvocErrore.AvocExitNoSupport)
                    {
                        //no support OS licensing
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

            }
            return true;
        }

        /// <summary>
        /// Three gates in order: HDR must be supported in config, HDR status must be on, and the
        /// type query must succeed. Failing any gate, an exception or an unlisted type leaves
        /// HdrType at Off.
        /// </summary>
        public static void UpdateHdrType()
        {
            if (false == HdrSupport())
            {
                PictureModeCommon.HdrType = ResourcePictureMode.HdrType.Off;
                return;
            }

            if (!HdrStatus())
            {
                HdrType = ResourcePictureMode.HdrType.Off;
                return;
            }

            using (var dl = new CheckDeadlock("AvocGetHdrType"))
            {
                try
                {
                    AvoctataEnum.AvocErrore error = Avocd.AvocGetHdrType(out AvoctataEnum.AvocHDRTypee hdrType);
                    if (error != AvoctataEnum.AvocErrore.AvocExitSuccess)
                    {
                        FSLogger.ErrorC("AvocGetHdrType failed");
                        PictureModeCommon.HdrType = ResourcePictureMode.HdrType.Off;
                        return;
                    }

                    FSLogger.ErrorC("AvocGetHdrType: %s1", FSLogger.GetEnumName(hdrType));
                    switch (hdrType)
                    {
                        case AvoctataEnum.AvocHDRTypee._AVOC_HDR_TYPE_HDR10:
                        // HDR10 and HDR10+ both map to Hdr10, since ResourcePictureMode has no
                        // separate value for the plus form.
                        case AvoctataEnum.AvocHDRTypee._AVOC_HDR_TYPE_HDR10PLUS:
                            HdrType = ResourcePictureMode.HdrType.Hdr10;
                            break;
                        case AvoctataEnum.AvocHDRTypee._AVOC_HDR_TYPE_HLG:
                            HdrType = ResourcePictureMode.HdrType.Hlg;
                            break;
                        case AvoctataEnum.AvocHDRTypee._AVOC_HDR_TYPE_DOLBYVISION_STD:
                            HdrType = ResourcePictureMode.HdrType.DolbyStd;
                            break;
                        case AvoctataEnum.AvocHDRTypee._AVOC_HDR_TYPE_DOLBYVISION_LOWLATENCY:
                            HdrType = ResourcePictureMode.HdrType.DolbyLowLatency;
                            break;
                        default:
                            PictureModeCommon.HdrType = ResourcePictureMode.HdrType.Off;
                            break;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    PictureModeCommon.HdrType = ResourcePictureMode.HdrType.Off;
                    return;
                }
            }
        }

        /// <summary>
        /// The caller's dictionary goes to the service by ref to be filled with each mode's
        /// calibration on/off value. On failure the cache is emptied, so FlagCallibrate gives false
        /// for every mode until a later call succeeds.
        /// </summary>
        public static void UpdateCallibrate(Dictionary<int, int> pictureModes)
        {
            AvoctataEnum.AvocErrore err = Avocd.AvocGetEzcalStatusByPmodeGroup(ref pictureModes);
            if (err != AvoctataEnum.AvocErrore.AvocExitSuccess)
            {
                FSLogger.DebugC("AvocGetEzcalStatusByPmode return false");
                lock (calliLock)
                {
                    callibrateDic.Clear();
                }
            }
            else
            {
                lock (calliLock)
                {
                    callibrateDic.Clear();
                    callibrateDic = null;
                    // The copy constructor detaches the cache from the caller's dictionary, so
                    // later changes made by the caller do not leak into it.
                    callibrateDic = new Dictionary<int, int>(pictureModes);
                }
            }
        }

        /// <summary>
        /// True only when the mode is in the table and its value is anything but OFF. For example,
        /// with a table of {Movie: OFF, Standard: ON}, Movie gives false, Standard gives true and
        /// Game, being absent, gives false.
        /// </summary>
        public static bool FlagCallibrate(PictureModeCommon.PictureMode mode)
        {
            lock (calliLock)
            {
                if (callibrateDic == null || callibrateDic.ContainsKey((int)mode) == false)
                    return false;

                FSLogger.DebugC("pictureMode: %s1, onOff : %s2", FSLogger.GetEnumName(mode), FSLogger.GetEnumName((AvoctataEnum.AvocSettingOnOffe)callibrateDic[(int)mode]));
                if (callibrateDic[(int)mode] == (int)AvoctataEnum.AvocSettingOnOffe._AVOC_SETTING_OFF)
                    return false;
            }

            return true;
        }

        private static bool HdrSupport()
        {
            // Reads the Hdr_Support config flag; only the out value is used.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.Hdr_Support, out bool support);
            FSLogger.DebugC("HdrSupport: %s1", support ? "T" : "F");

            return support;
        }

        /// <summary>
        /// Status starts at OFF, so only a successful call that reports ON gives true; failures and
        /// exceptions give false.
        /// </summary>
        private static bool HdrStatus()
        {
            using (var dl = new CheckDeadlock("HdrStatus"))
            {
                AvoctataEnum.AvocSettingOnOffe Status = AvoctataEnum.AvocSettingOnOffe._AVOC_SETTING_OFF;
                try
                {
                    AvoctataEnum.AvocErrore error = Avocd.AvocGetHdrStatus(out Status);
                    if (error != AvoctataEnum.AvocErrore.AvocExitSuccess)
                    {
                        FSLogger.ErrorC("AvocGetHdrStatus failed");
                        return false;
                    }

                    FSLogger.DebugC("AvocGetHdrStatus: %s1", FSLogger.GetEnumName(Status));
                    return (Status == AvoctataEnum.AvocSettingOnOffe._AVOC_SETTING_ON);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
            }
        }

        public static bool FlagMirroringLuxo
        {
            get
            {
                try
                {
                    // Lazy load on first access. If the read throws, the field stays null, false
                    // is returned, and the next access tries again.
                    if (null == isMirroringLuxo)
                    {
                        isMirroringLuxo = SystemConfig.system_info.GetCustomBoolean("com.quavilor/featureconf/mirroring.tv_to_luxo_support");
                        FSLogger.DebugC("MirroringLuxo? : %s1", isMirroringLuxo.Value ? "T" : "F");
                    }
                    
                    return isMirroringLuxo.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return false;
            }
        }

        public static void SetCustomPicture()
        {
            // When setup is already done, sets the AI illumination value and saves it. Otherwise
            // the Init scene is opened so the user does the setup first.
            if(IsCustomPictureModeSetupDone())
            {
                AvoctataEnum.AvocErrore error = Avocd.AvocSetAiIllumination(3, AvoctataEnum.AvocSaveTypee._AVOC_SAVE);
                FSLogger.ErrorC("AvocSetAiIllumination return: %s1", FSLogger.GetEnumName(error));
            }
            else
            {
                LaunchCustomPicture(CustomPictureEntryType.Init);
            }
        }

        private static bool IsCustomPictureModeSetupDone()
        {
            int val;
            // A non-zero return from the vconf read means it failed, and that counts as not done.
            if(0 != Tizen.TV.System.Vconf.GetInt("db/menu/ai/custom_picture", out val))
            {
                return false;
            }

            // Only the stored value 1 counts as done; any other value, such as 0, means setup is
            // still needed.
            return 1 == val;
        }

        /// <summary>
        /// Maps each entry type to the scene name passed to the settings app. Each scene opens with
        /// the Below relocation and the same two false flags; an unlisted value does nothing.
        /// </summary>
        internal static void LaunchCustomPicture(CustomPictureEntryType mode)
        {
            FSLogger.ErrorC("[PictureMode] mode: %s1", FSLogger.GetEnumName(mode));
            switch (mode)
            {
                case CustomPictureEntryType.Init:    //ResetAICustomPicture
                    CompSettingCommon.LaunchSettingApp("Reset-AI-Customization-Mode", CompSettingCommon.RelocateType.Below, false, false);
                    break;
                case CustomPictureEntryType.Sport:    //SetSportsmodePicture
                    CompSettingCommon.LaunchSettingApp("sports-mode-scene", CompSettingCommon.RelocateType.Below, false, false);
                    break;
                case CustomPictureEntryType.Movie:    //SetMoviemodePicture
                    CompSettingCommon.LaunchSettingApp("movie-mode-scene", CompSettingCommon.RelocateType.Below, false, false);
                    break;
                case CustomPictureEntryType.General:    //SetGeneralmodePicture
                    CompSettingCommon.LaunchSettingApp("general-mode-scene", CompSettingCommon.RelocateType.Below, false, false);
                    break;
            }
        }

        public static bool GetCurrentPictureMode(out AvoctataEnum.AvocPictureModee pictureModeType)
        {
            using (var dl = new CheckDeadlock("GetCurrentPictureMode"))
            {
                // Set before the call so every failure path leaves the out value at default.
                pictureModeType = default;
                try
                {
                    int retval = Avocd.AvocGetPictureMode(out pictureModeType, AvoctataEnum.AvocSaveTypee._AVOC_SAVE);

                    FSLogger.DebugC("AvocGetPictureMode return: %d1 /pictureMode: %s1", retval, FSLogger.GetEnumName(pictureModeType));
                    // Any non-zero result code counts as failure, even if the out value was
                    // written.
                    if (retval != 0)
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }

                return true;
            }
        }
    }
}
