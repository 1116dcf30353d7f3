/*
 * Registers the home screen's tile-view presets and color presets with PresetManager and
 * ColorPresetManager, and loads color-chip tables from JSON files into ColorChipTable. The three
 * fixed ColorPreset subclasses and FSColorPresetSystemIcon map each widget state (normal,
 * selected, disabled, plus focused and checked variants) to a color-chip name. PresetController
 * keeps one static list that records both registered system-icon preset names and loaded table
 * paths, so that each register method can skip repeats.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.StateUtility;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class PresetController
    {
        /// <summary>
        /// Shared by both register methods, it holds preset names and JSON paths together. Nothing
        /// is ever removed, so an entry stays for the life of the process.
        /// </summary>
        private static List<string> colorTableList = new List<string>();
        /// <summary>
        /// Binds fixed names to types or instances; names registered here are not recorded in
        /// colorTableList.
        /// </summary>
        public static void RegisterPresets()
        {
            PresetManager.RegisterPreset("SideBarItemTileViewPreset", typeof(SideBarItemTileViewPreset));
            PresetManager.RegisterPreset("SidebarItemCircleTileViewPreset", typeof(SidebarItemCircleTileViewPreset));
            PresetManager.RegisterPreset("VendorLogoTileViewPreset", typeof(VendorLogoTileViewPreset));
            PresetManager.RegisterPreset("TizenLogoTileViewPreset", typeof(TizenLogoTileViewPreset));

            ColorPresetManager.RegisterColorPreset("CP_Home_Info_170", new FSColorPresetInfo170());
            ColorPresetManager.RegisterColorPreset("CP_Home_Basic_1100", new FSColorPresetBasic1100());
            ColorPresetManager.RegisterColorPreset("CP_Home_Tab", new FSColorPresetHomeTab());
        }

        /// <summary>
        /// The first registration for a name wins: a later call with the same name but different
        /// colors is ignored. Null or empty names are skipped.
        /// </summary>
        public static void RegisterSystemIconColorPreSet(string colorPreset, string normal = null, string selected = null, string disabled = null)
        {
            if (!string.IsNullOrEmpty(colorPreset) && !colorTableList.Contains(colorPreset))
            {
                FSLogger.InfoC("Register ColorPreset : %s1",colorPreset);
                ColorPresetManager.RegisterColorPreset(colorPreset, new FSColorPresetSystemIcon(normal, selected, disabled));
                colorTableList.Add(colorPreset);
            }
        }

        /// <summary>
        /// Empty paths are always skipped, but an already loaded path is skipped only when it
        /// contains the theme-resource package name; any other path is loaded again on every call.
        /// A missing file is ignored without a log, and exceptions are logged rather than thrown.
        /// </summary>
        public static void RegisterColorChipTable(string jsonFilePath)
        {
            using (new CheckTime("RegisterColorChipTable"))
            {
                try
                {
                    // colorTableList에 이미 있고, 정적 경로에서 로드하는 경우 스킵
                    if (string.IsNullOrEmpty(jsonFilePath)
                        || (colorTableList.Contains(jsonFilePath) && jsonFilePath.Contains("com.quavilor.tv.theme-resource"))
                    )
                    {
                        return;
                    }

                    if (File.Exists(jsonFilePath))
                    {
                        FSLogger.InfoC("Register ColorChipTable : %s1", jsonFilePath);
                        ColorChipTable.Instance.UpdateColorChipTable(jsonFilePath);
                        // This guard stops reloads of the same path from adding duplicate entries.
                        if (!colorTableList.Contains(jsonFilePath))
                        {
                            colorTableList.Add(jsonFilePath);
                        }
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Error(exception);
                }
            }
        }
    }

    /// <summary>
    /// Unfocused normal and disabled states, with their checked variants, use CC_Basic170; selected
    /// states and every focused state use CC_Basic2100.
    /// </summary>
    public class FSColorPresetInfo170 : ColorPreset
    {
        public FSColorPresetInfo170() : base()
        {
            ColorPresetSet[Normal] = "CC_Basic170";
            ColorPresetSet[Selected] = "CC_Basic2100";
            ColorPresetSet[Disabled] = "CC_Basic170";

            ColorPresetSet[NormalFocused] = "CC_Basic2100";
            ColorPresetSet[SelectedFocused] = "CC_Basic2100";
            ColorPresetSet[DisabledFocused] = "CC_Basic2100";
            ColorPresetSet[NormalChecked] = "CC_Basic170";
            ColorPresetSet[SelectedChecked] = "CC_Basic2100";
            ColorPresetSet[DisabledChecked] = "CC_Basic170";
            ColorPresetSet[NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[SelectedFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[DisabledFocusedChecked] = "CC_Basic2100";
        }
    }

    /// <summary>
    /// Same layout as FSColorPresetInfo170, with CC_Basic1100 in place of CC_Basic170.
    /// </summary>
    public class FSColorPresetBasic1100 : ColorPreset
    {
        public FSColorPresetBasic1100() : base()
        {
            ColorPresetSet[Normal] = "CC_Basic1100";
            ColorPresetSet[Selected] = "CC_Basic2100";
            ColorPresetSet[Disabled] = "CC_Basic1100";

            ColorPresetSet[NormalFocused] = "CC_Basic2100";
            ColorPresetSet[SelectedFocused] = "CC_Basic2100";
            ColorPresetSet[DisabledFocused] = "CC_Basic2100";
            ColorPresetSet[NormalChecked] = "CC_Basic1100";
            ColorPresetSet[SelectedChecked] = "CC_Basic2100";
            ColorPresetSet[DisabledChecked] = "CC_Basic1100";
            ColorPresetSet[NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[SelectedFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[DisabledFocusedChecked] = "CC_Basic2100";
        }
    }

    /// <summary>
    /// Plain normal and disabled use CC_Basic180. Selected and checked states use CC_Basic1100, and
    /// only non-selected focused states use CC_Basic2100.
    /// </summary>
    public class FSColorPresetHomeTab : ColorPreset
    {
        public FSColorPresetHomeTab() : base()
        {
            ColorPresetSet[Normal] = "CC_Basic180";
            ColorPresetSet[Selected] = "CC_Basic1100";
            ColorPresetSet[Disabled] = "CC_Basic180";

            ColorPresetSet[NormalFocused] = "CC_Basic2100";
            ColorPresetSet[SelectedFocused] = "CC_Basic1100";
            ColorPresetSet[DisabledFocused] = "CC_Basic2100";
            ColorPresetSet[NormalChecked] = "CC_Basic1100";
            ColorPresetSet[SelectedChecked] = "CC_Basic1100";
            ColorPresetSet[DisabledChecked] = "CC_Basic1100";
            ColorPresetSet[NormalFocusedChecked] = "CC_Basic2100";
            ColorPresetSet[SelectedFocusedChecked] = "CC_Basic1100";
            ColorPresetSet[DisabledFocusedChecked] = "CC_Basic2100";
        }
    }

    /// <summary>
    /// Checked states are never set here and keep whatever the base ColorPreset provides.
    /// </summary>
    public class FSColorPresetSystemIcon : ColorPreset
    {
        public FSColorPresetSystemIcon(string normal, string selected, string disabled) : base()
        {
            // A given normal color also colors all three focused states. Without it, Normal keeps
            // the base value and the focused states fall back to fixed chips: normal null gives
            // NormalFocused CC_Basic2100 and DisabledFocused CC_Basic230.
            if (!string.IsNullOrEmpty(normal))
            {
                ColorPresetSet[Normal] = normal;
                ColorPresetSet[NormalFocused] = normal;
                ColorPresetSet[SelectedFocused] = normal;
                ColorPresetSet[DisabledFocused] = normal;
            }
            else
            {
                ColorPresetSet[NormalFocused] = "CC_Basic2100";
                ColorPresetSet[SelectedFocused] = "CC_Basic2100";
                ColorPresetSet[DisabledFocused] = "CC_Basic230";
            }

            // Selected and Disabled are overwritten only when a non-empty value is passed.
            if (!string.IsNullOrEmpty(selected))
            {
                ColorPresetSet[Selected] = selected;
            }

            if (!string.IsNullOrEmpty(disabled))
            {
                ColorPresetSet[Disabled] = disabled;
            }
        }
    }
}
