/*
 * Provides shared UI helpers for the menu. A style check reports which tile select styles open
 * page or popup UI. One-time loaders, guarded by static flags, load color tables, fonts and slider
 * presets. GetFontPropertyMap turns a FontType into a fresh four-entry dictionary of weight, point
 * size, color chip and color preset. The SetProperty overloads apply that dictionary to text
 * boxes, button labels, tooltips or text tiles. GetTextBoxHeight and GetTextBoxWidth use the same
 * path on a temporary text box to measure text and then dispose it.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// All members are static, and the only state is the two one-time flags below.
    /// </summary>
    internal static class GUIUtil
    {
        /// <summary>
        /// Returns true for the thirteen listed styles, including None and both context popup
        /// styles, and false for any other value. A style not in the case list falls through to
        /// false. The debug log runs on every call.
        /// </summary>
        public static bool HasPageUI(TileSelectStyle selectStyle)
        {
            FSLogger.Debug($"selectStyle {selectStyle}", "HasPageUI", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 17);
            switch (selectStyle)
            {
                case TileSelectStyle.None:
                case TileSelectStyle.Option:
                case TileSelectStyle.PageRisOptionlist:
                case TileSelectStyle.PageMenuStyle:
                case TileSelectStyle.PageBalance:
                case TileSelectStyle.PageRemoteControl:
                case TileSelectStyle.PageEqualizer:
                case TileSelectStyle.PageZoomposition:
                case TileSelectStyle.PageInputSignalPlus:
                case TileSelectStyle.PageTopItemRisList:
                case TileSelectStyle.PagePixelRefresh:
                case TileSelectStyle.CtxPopup:
                case TileSelectStyle.CtxPopupBottom:
                    {
                        return true;
                    }
            }
            return false;
        }

        static bool captionFontAdded = false;
        /// <summary>
        /// Loads the app color chip table and registers the custom font directory once per process.
        /// The flag is set before loading, so if either call throws, later calls do not retry.
        /// </summary>
        public static void PrepareForCaptionText()
        {
            if (!captionFontAdded)
            {
                captionFontAdded = true;
                FSLogger.Info("[MENU PERF] UpdateColorChipTable", "PrepareForCaptionText", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 34);
                ColorChipTable.Instance.UpdateColorChipTable(DB.PATH_ROOT + "shared/res/app_custom_colortable.json");
                FSLogger.Info("[MENU PERF] AddCustomFontDirectory", "PrepareForCaptionText", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 37);
                FontClient.Instance.AddCustomFontDirectory(DB.PATH_ROOT + "shared/res/fonts");
            }
        }

        static bool uiPrepared = false;
        /// <summary>
        /// Loads the slider background color presets and registers SettingBarHBackground under the
        /// name I_BarH_BG_Setting, once per process. It has its own flag and loads nothing that
        /// PrepareForCaptionText loads, so callers that need both must call both. As above, the
        /// flag is set first, so a failed load is not retried.
        /// </summary>
        public static void PrepareForSlider()
        {
            if (!uiPrepared)
            {
                uiPrepared = true;
                FSLogger.Info("[MENU PERF] UpdateColorPresetTable", "PrepareForSlider", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 48);
                ColorPresetManager.UpdateColorPresetTable(DB.PATH_ROOT + "shared/res/CP_Setting_CustomColorPreset_SliderBG.json");
                FSLogger.Info("[MENU PERF] register preset", "PrepareForSlider", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 51);
                PresetManager.RegisterPreset("I_BarH_BG_Setting", typeof(SettingBarHBackground));
            }
        }
    }


    internal partial class FontUtil
    {
        /// <summary>
        /// Text roles known to GetFontPropertyMap. Tile roles color text through a color preset and
        /// leave the chip null, while TextBox roles color through a chip and leave the preset null.
        /// Several roles share one mapping.
        /// </summary>
        public enum FontType
        {
            TitleTextTile,
            MainTextTile,
            SubTextTile,
            ValueTextTile,
            DescriptionTextTile1,
            DescriptionTextTile2,
            DescriptionTextTile3,
            BottomButtonTextTile,
            SpinTimeTextTile,
            PointTextTile,
            TipsButtonTextTile,
            TitleTextBox,
            MainTextBox,
            SubTextBox,
            ValueTextBox,
            DescriptionTextBox1,
            DescriptionTextBox2,
            BottomButtonTextBox,
            PointTextBox,
            BalanceSliderTitleTextBox,
            EqualizerSliderTitleTextBox,
            EqualizerSliderButtomTitleTextBox,
            ZoomTitleTextBox,
        }

        /// <summary>
        /// Keys shared by every map GetFontPropertyMap builds. The SetProperty overloads read them
        /// back, and text tiles receive the dictionaries as they are, so renaming a key changes
        /// what those tiles are given.
        /// </summary>
        public const string PointSize = "PointSize";
        public const string TextWeight = "TextWeight";
        public const string ThemeTextColorChip = "ThemeTextColorChip";
        public const string ThemeTextColorPreset = "ThemeTextColorPreset";

        /// <summary>
        /// Builds a new dictionary on every call, so callers may keep or change it without
        /// affecting anyone else. Each map holds exactly the four keys above, with PointSize boxed
        /// from a Constant value and exactly one of the two color entries non-null. A value without
        /// a case reaches default and returns null, which every SetProperty overload treats as
        /// "apply nothing".
        /// </summary>
        public static Dictionary<string, object> GetFontPropertyMap(FontType fontType)
        {
            Dictionary<string, object> fontPropertyMap = null;
            switch (fontType)
            {
                case FontType.TitleTextTile:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T32 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Setting_CustomColorPreset_Info1100" }
                                                                    };
                    break;

                case FontType.MainTextTile:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T28 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Setting_CustomColorPreset_Info1100" }
                                                                    };
                    break;

                // Three roles share one map (weight 500, T24, the Info170 setting preset), so
                // editing it changes all three.
                case FontType.SubTextTile:
                case FontType.ValueTextTile:
                case FontType.DescriptionTextTile1:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Setting_CustomColorPreset_Info170" }
                                                                    };
                    break;

                case FontType.DescriptionTextTile2:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Setting_CustomColorPreset_Info190" }
                                                                    };
                    break;

                case FontType.DescriptionTextTile3:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T18 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Setting_CustomColorPreset_Info170" }
                                                                    };
                    break;

                // Bottom button tiles take the weight 600 of the title roles but the T24 size of
                // the body roles.
                case FontType.BottomButtonTextTile:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Info1100" }
                                                                    };
                    break;

                case FontType.SpinTimeTextTile:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Info2100" }
                                                                    };
                    break;

                // Point tiles color through the Point3100 preset, while the PointTextBox role uses
                // the chip with the same suffix.
                case FontType.PointTextTile:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Point3100" }
                                                                    };
                    break;

                case FontType.TipsButtonTextTile:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, null },
                                                                    { ThemeTextColorPreset, "CP_Info170" }
                                                                    };
                    break;

                // Box roles repeat the weights and sizes of the matching tile roles but color
                // through a chip. Their preset entry is null, and SetProperty assigns that null
                // too.
                case FontType.TitleTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T32 },
                                                                    { ThemeTextColorChip, "CC_Basic1100" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;
                case FontType.MainTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T28 },
                                                                    { ThemeTextColorChip, "CC_Basic1100" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;

                // Box counterpart of the shared tile mapping above: the same three roles with
                // weight 500 and T24, colored by the Basic170 chip.
                case FontType.SubTextBox:
                case FontType.ValueTextBox:
                case FontType.DescriptionTextBox1:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, "CC_Basic170" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;

                case FontType.DescriptionTextBox2:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, "CC_Basic190" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;

                case FontType.BottomButtonTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_600" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, "CC_Basic1100" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;

                case FontType.PointTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, "CC_Point3100" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;

                // The only role that uses weight 700.
                case FontType.BalanceSliderTitleTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_700" },
                                                                    { PointSize, Constant.T24 },
                                                                    { ThemeTextColorChip, "CC_Point3100" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;
                case FontType.EqualizerSliderTitleTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T40 },
                                                                    { ThemeTextColorChip, "CC_Basic1100" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;
                case FontType.EqualizerSliderButtomTitleTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                                                                    { TextWeight, "QuavilorOneUI_500" },
                                                                    { PointSize, Constant.T20 },
                                                                    { ThemeTextColorChip, "CC_Basic180" },
                                                                    { ThemeTextColorPreset, null }
                                                                    };
                    break;
                // Differs from EqualizerSliderButtomTitleTextBox only in size (T24 instead of
                // T20).
                case FontType.ZoomTitleTextBox:
                    fontPropertyMap = new Dictionary<string, object>() {
                        { TextWeight, "QuavilorOneUI_500" },
                        { PointSize, Constant.T24 },
                        { ThemeTextColorChip, "CC_Basic180" },
                        { ThemeTextColorPreset, null }
                    };
                    break;
                // Unmatched values leave the map null, and it is returned as null.
                default:
                    break;
            }
            return fontPropertyMap;
        }

        /// <summary>
        /// Applies size and weight from the map. When SetColor is true it writes both the chip and
        /// the preset of the TextColor theme entry, one of which is null for every role. For
        /// example, SubTextTile sets the chip to null and the preset to Info170. Passing false
        /// keeps the current colors, as the measuring helpers do. The (int) cast unboxes, so the
        /// stored PointSize must be a boxed int. sender is used only in the log.
        /// </summary>
        public static void SetProperty(TextBox textBox, FontType fontType, string sender, bool SetColor = true)
        {
            // Logs the caller, the role name and the color flag, then a separator line.
            FSLogger.InfoC("[%s1] [TextBox] [%s2] [%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sender, FSLogger.GetEnumName(fontType), CommonUtil.Bool2String(SetColor), null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 316);
            FSLogger.InfoC("------------------------------------------------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 317);
            Dictionary<string, object> fontPropertyMap = GetFontPropertyMap(fontType);
            // A null map leaves the text box unchanged. A null textBox with a known role throws
            // when its first property is set.
            if (fontPropertyMap != null)
            {
                textBox.PointSize = (int)fontPropertyMap[PointSize];
                textBox.TextWeight = fontPropertyMap[TextWeight] as string;
                if (SetColor)
                {
                    textBox.ThemeColor["TextColor"].ColorChip = fontPropertyMap[ThemeTextColorChip] as string;
                    textBox.ThemeColor["TextColor"].ColorPreset = fontPropertyMap[ThemeTextColorPreset] as string;
                }
            }
        }

        /// <summary>
        /// Works like the TextBox overload but targets the button's ButtonLabel element. If that
        /// element is missing or is not a TextBox, nothing changes and no error is raised.
        /// </summary>
        public static void SetProperty(ButtonBasicText button, FontType fontType, string sender, bool SetColor = true)
        {
            FSLogger.InfoC("[%s1] [ButtonBasicText] [%s2] [%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sender, FSLogger.GetEnumName(fontType), CommonUtil.Bool2String(SetColor), null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 334);
            FSLogger.InfoC("------------------------------------------------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 335);
            Dictionary<string, object> fontPropertyMap = GetFontPropertyMap(fontType);
            if (fontPropertyMap != null)
            {
                if (button.GetElement("ButtonLabel") is TextBox textBox)
                {
                    textBox.PointSize = (int)fontPropertyMap[PointSize];
                    textBox.TextWeight = fontPropertyMap[TextWeight] as string;
                    if (SetColor)
                    {
                        textBox.ThemeColor["TextColor"].ColorChip = fontPropertyMap[ThemeTextColorChip] as string;
                        textBox.ThemeColor["TextColor"].ColorPreset = fontPropertyMap[ThemeTextColorPreset] as string;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the point size on the tooltip itself but the weight on its Label child, and only
        /// when that child is a TextBox and the weight entry is a string. No color is applied for
        /// any role.
        /// </summary>
        public static void SetProperty(Tooltip toolTip, FontType fontType, string sender)
        {
            FSLogger.InfoC("[%s1] [Tooltip] [%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sender, FSLogger.GetEnumName(fontType), null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 355);
            FSLogger.InfoC("------------------------------------------------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 356);
            Dictionary<string, object> fontPropertyMap = GetFontPropertyMap(fontType);
            if (fontPropertyMap != null)
            {
                toolTip.PointSize = (int)fontPropertyMap[PointSize];
                if (fontPropertyMap[TextWeight] is string textWeight)
                {
                    if (toolTip.GetElement("Label") is TextBox textBox)
                    {
                        textBox.TextWeight = textWeight;
                    }
                }
            }
        }

        /// <summary>
        /// Hands over the whole dictionaries, so each tile text gets size, weight and both color
        /// entries in one assignment. The two maps are checked separately: an unknown sub role
        /// leaves SubText1PropertyMap as it was, while the main map is still replaced. Each map is
        /// freshly built, so tiles never share a dictionary instance through this method.
        /// </summary>
        public static void SetProperty(TextTileDoubleLine textTile, FontType mainTextFontType, FontType subTextFontType, string sender)
        {
            FSLogger.InfoC("[%s1] [TextTileDoubleLine] [%s2] [%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sender, FSLogger.GetEnumName(mainTextFontType), FSLogger.GetEnumName(subTextFontType), null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 374);
            FSLogger.InfoC("------------------------------------------------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 375);
            Dictionary<string, object> mainTextFontPropertyMap = GetFontPropertyMap(mainTextFontType);
            Dictionary<string, object> subTextFontPropertyMap = GetFontPropertyMap(subTextFontType);
            if (mainTextFontPropertyMap != null)
            {
                textTile.MainTextPropertyMap = mainTextFontPropertyMap;
            }
            if (subTextFontPropertyMap != null)
            {
                textTile.SubText1PropertyMap = subTextFontPropertyMap;
            }
        }

        /// <summary>
        /// Single-line variant that replaces only the main text map. An unknown role leaves the map
        /// as it was.
        /// </summary>
        public static void SetProperty(TextTileSingleLine textTile, FontType mainTextFontType, string sender)
        {
            FSLogger.InfoC("[%s1] [TextTileSingleLine] [%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sender, FSLogger.GetEnumName(mainTextFontType), null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 390);
            FSLogger.InfoC("------------------------------------------------", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "SetProperty", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIUtil.cs", 391);
            Dictionary<string, object> mainTextFontPropertyMap = GetFontPropertyMap(mainTextFontType);
            if (mainTextFontPropertyMap != null)
            {
                textTile.MainTextPropertyMap = mainTextFontPropertyMap;
            }
        }

        /// <summary>
        /// Measures how tall text renders at a given width. A temporary multi-line box with fixed
        /// width and clipped overflow gets the role's size and weight, with colors skipped because
        /// only size is read. It then gets the text, and its unit height is read. The font must be
        /// applied before the size is read, or the result reflects the template's own font, which
        /// is also what an unknown role gives.
        /// </summary>
        public static int GetTextBoxHeight(string text, int textBoxWidth, FontType fontType)
        {
            TextBox textBox = new TextBox("C_TextBoxMultiLine_01")
            {
                OverflowOption = TextBox.Overflow.CLIP_TO_BOX,
                UnitSizeWidth = textBoxWidth
            };
            SetProperty(textBox, fontType, "GetTextBoxHeight", false);
            textBox.Text = text;
            // The height is read before Dispose. The box is never added to a view here.
            int height = textBox.UnitSize.Height;
            textBox.Dispose();

            return height;
        }

        /// <summary>
        /// Single-line counterpart of GetTextBoxHeight: the height is fixed and the resulting unit
        /// width is returned, measured the same way and disposed afterwards.
        /// </summary>
        public static int GetTextBoxWidth(string text, int textBoxHeight, FontType fontType)
        {
            TextBox textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                OverflowOption = TextBox.Overflow.CLIP_TO_BOX,
                UnitSizeHeight = textBoxHeight
            };
            SetProperty(textBox, fontType, "GetTextBoxWidth", false);
            textBox.Text = text;
            int width = textBox.UnitSize.Width;
            textBox.Dispose();

            return width;
        }
    }
}
