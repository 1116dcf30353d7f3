/*
 * Builds and updates an information panel for the settings menu that stacks an optional image, a
 * caption preview box, a wrapping description and a broadcasting area showing the network name and
 * signal quality or a positioner-moving notice. The constructor sets up only the outer frame, and
 * Create must run before any other member because it builds every child component. BindData fills
 * the panel for the focused menu item and clamps its vertical position. UpdateRISPreview then
 * restyles the caption sample or refreshes the broadcast data as options change. A single Timer
 * either blinks caption parts every 500 ms or refreshes the broadcast area every 10 s, and the
 * decision rests on the menuid remembered by BindData.
 */
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.NUI;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.App.Utility;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Grid-based panel whose size follows its children; it is centred vertically on UnitPositionY
    /// through its CenterLeft pivot.
    /// </summary>
    internal class ImageTextRIS : Layout
    {
        /// <summary>
        /// Vertical stack holding every visible child; its computed height is copied into innerLine
        /// after each layout pass.
        /// </summary>
        Layout RISLayout = null;
        ImageBox topImage;
        SettingTextBox bottomtext;
        Layout CaptionLayout = null;
        SettingTextBox captionText;

        Layout BroadcastingLayout = null;

        Layout BroadcastingNetworkLayout = null;
        SettingTextBox broadcastingNetworkDescriptionText = null;
        SettingTextBox broadcastingNetworkNameText = null;

        Layout BroadcastingSignalQualityLayout = null;
        SettingTextBox broadcastingSignalQualityText = null;
        ProgressBarWide broadcastingSignalQualityBar = null;

        Layout BroadcastingMovingPositionerLayout = null;
        Loading broadcastingMovingPositionerLoading = null;
        SettingTextBox broadcastingMovingPositionerText = null;

        InnerLine innerLine;

        /// <summary>
        /// True when the last BindData carried non-empty risText; nothing else changes it.
        /// </summary>
        bool isVisible = false;
        /// <summary>
        /// Set by RISHide and cleared by RISShow; tracks explicit hiding only, not the visibility
        /// of individual children.
        /// </summary>
        bool isHide = false;

        /// <summary>
        /// True until the first caption preview after a BindData, so the first UpdateRISPreview on
        /// a caption item reloads the full caption settings before it applies a single option.
        /// </summary>
        bool isCaptionHide = true;

        /// <summary>
        /// Menu id from the last BindData; StartPlayTimer and OnPlayTimerTick use it to choose
        /// between caption flashing and broadcast refresh.
        /// </summary>
        string menuid = "";
        CaptionMenuData captionMenuData = null;
        /// <summary>
        /// One-shot style timer: each caption tick disposes it and creates a new one through
        /// StartPlayTimer.
        /// </summary>
        Timer FlashingTimer = null;
        /// <summary>
        /// Flashing phase: true means the next caption tick switches the flashing parts to their
        /// blink-off look, false means it restores them.
        /// </summary>
        bool isFlashingShow = true;
        /// <summary>
        /// Set only when the matching opacity value equals 1; marks which caption parts blink on
        /// each tick.
        /// </summary>
        bool textFlashing = false;
        bool backgroundFlashing = false;
        bool windowFlashing = false;

        /// <summary>
        /// Cached network name; an empty string means it has not been read yet, so
        /// GetBroadcastingNetworkName queries again.
        /// </summary>
        private string broadcastingNetworkName = "";

        public ImageTextRIS() : base()
        {
            // Same radius rule as RISLayout and innerLine, so the three outlines line up.
            UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? new Vector4(4, 4, 4, 4) : new Vector4(0, 0, 0, 0);
            PositionUsesPivotPoint = true;
            PivotPoint = ParentOrigin.CenterLeft;

            LayoutParam.type = LayoutTypes.GRID;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;

            // RIS Layout
            RISLayout = new Layout(LayoutTypes.VERTICAL);
            RISLayout.UnitSizeWidth = CommonUIData.RisWidth;
            RISLayout.UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? new Vector4(4, 4, 4, 4) : new Vector4(0, 0, 0, 0);
            RISLayout.ThemeBackgroundColorChip = "CC_Setting_BG_RIS";
            RISLayout.LayoutParam.ItemGap = 2;
            RISLayout.LayoutParam.Padding.Top = 3;
            RISLayout.LayoutParam.Padding.Bottom = 3;
            RISLayout.LayoutParam.Padding.Left = 3;
            RISLayout.LayoutParam.Padding.Right = 3;
            RISLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            RISLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            Add(RISLayout);

            // innerLine is attached instead of added, and its height is never derived by the
            // layout; every method that changes RISLayout copies RISLayout.UnitSizeHeight into it
            // by hand.
            innerLine = new InnerLine();
            innerLine.UnitSizeWidth = CommonUIData.RisWidth;
            innerLine.UnitCornerRadius = GUIConfig.ROUND_CORNER_SUPPORT ? new Vector4(4, 4, 4, 4) : new Vector4(0, 0, 0, 0);
            RISLayout.Attach(innerLine);

            // Lays out the frame now so that the empty panel has a size before Create adds
            // children.
            UpdateLayout();
        }

        /// <summary>
        /// Adds the panel to parent and builds its children inside RISLayout in the order image,
        /// caption box, description and broadcasting area, which is also their top-to-bottom order.
        /// It must be called once before BindData, UpdateRISPreview, ShowMovingPositioner or
        /// Dispose, because those dereference the fields created here and in the two helpers it
        /// calls.
        /// </summary>
        public void Create(ComponentBase parent)
        {
            parent.Add(this);

            // ImageBox
            topImage = new ImageBox();
            topImage.UnitSize = new UnitSize(40, 18);
            RISLayout.Add(topImage);

            // Caption Text Layout
            CaptionLayout = new Layout(LayoutTypes.VERTICAL);
            CaptionLayout.UnitSize = new UnitSize(40, 18);
            CaptionLayout.LayoutParam.Align = Aligns.CENTER;
            RISLayout.Add(CaptionLayout);

            // TextBox
            bottomtext = new SettingTextBox("C_TextBoxMultiLine_01");
            bottomtext.UnitSizeWidth = 40;
            // Wraps long descriptions; with a fixed width of 40 and no fixed height, the text
            // grows downward and RISLayout grows with it.
            bottomtext.OverflowOption = TextBox.OverflowOptions.WRAP;
            bottomtext.VerticalAlign = VerticalAlignment.Top;
            bottomtext.HorizontalAlign = HorizontalAlignment.Begin;
            FontUtil.SetProperty(bottomtext, FontUtil.FontType.DescriptionTextBox1, "ImageTextRIS", true);

            RISLayout.Add(bottomtext);

            // Caption Text
            captionText = new SettingTextBox("C_TextBoxSingleLine_01");
            captionText.UnitSize = new UnitSize(36, 14);
            captionText.PointSize = Constant.T24;
            captionText.OverflowOption = TextBox.OverflowOptions.ELLIPSIS_END;
            captionText.VerticalAlign = VerticalAlignment.Center;
            captionText.HorizontalAlign = HorizontalAlignment.Center;
            // Markup is enabled so that caption-style strings taken from CommonData are rendered
            // rather than shown literally.
            captionText.EnableMarkup = true;
            CaptionLayout.Add(captionText);

            // Caption Menu Data
            captionMenuData = new CaptionMenuData();

            // Broadcasting RIS Layout
            BroadcastingLayout = new Layout(LayoutTypes.VERTICAL);
            BroadcastingLayout.UnitSize = new UnitSize(40, 21);
            BroadcastingLayout.LayoutParam.Align = Aligns.CENTER;
            RISLayout.Add(BroadcastingLayout);

            // Both helpers add to BroadcastingLayout, so it must exist first; the info area comes
            // first and sits above the positioner notice.
            CreateBroadcastingRISInfoArea();
            CreateBroadcastingMovingPositioner();
        }

        /// <summary>
        /// Builds the network-name and signal-quality rows inside BroadcastingLayout, fills them
        /// once with current data and leaves both rows hidden until BindData or a timer tick shows
        /// them.
        /// </summary>
        private void CreateBroadcastingRISInfoArea()
        {
            FSLogger.Info("CreateBroadcastingRISInfoArea");

            // Network Layout
            BroadcastingNetworkLayout = new Layout(LayoutTypes.VERTICAL);
            BroadcastingNetworkLayout.UnitSize = new UnitSize(40, 9);
            BroadcastingNetworkLayout.LayoutParam.Align = Aligns.CENTER_BEGIN;
            BroadcastingNetworkLayout.LayoutParam.ItemGap = 0;
            BroadcastingNetworkLayout.LayoutParam.Padding.Top = 1;
            BroadcastingLayout.Add(BroadcastingNetworkLayout);

            // broadcastingNetworkDescriptionText
            broadcastingNetworkDescriptionText = new SettingTextBox("C_TextBoxSingleLine_01");
            broadcastingNetworkDescriptionText.UnitSize = new UnitSize(40, 4);
            broadcastingNetworkDescriptionText.PointSize = Constant.T22;
            broadcastingNetworkDescriptionText.Text = CommonUtil.GetTranslation("SID_NETWORK_NAME") + " : ";
            broadcastingNetworkDescriptionText.OverflowOption = TextBox.OverflowOptions.ELLIPSIS_END;
            broadcastingNetworkDescriptionText.VerticalAlign = VerticalAlignment.Center;
            broadcastingNetworkDescriptionText.HorizontalAlign = HorizontalAlignment.Begin;
            broadcastingNetworkDescriptionText.EnableMarkup = true;
            BroadcastingNetworkLayout.Add(broadcastingNetworkDescriptionText);

            // broadcastingNetworkNameText
            broadcastingNetworkNameText = new SettingTextBox("C_TextBoxSingleLine_01");
            broadcastingNetworkNameText.UnitSize = new UnitSize(40, 5);
            broadcastingNetworkNameText.PointSize = Constant.T24;
            // Shows the translated searching text until a non-empty network name has been read and
            // cached.
            broadcastingNetworkNameText.Text = GetBroadcastingNetworkName() == "" ? CommonUtil.GetTranslation("SID_SEARCHING") : broadcastingNetworkName;
            broadcastingNetworkNameText.OverflowOption = TextBox.OverflowOptions.ELLIPSIS_END;
            broadcastingNetworkNameText.VerticalAlign = VerticalAlignment.Center;
            broadcastingNetworkNameText.HorizontalAlign = HorizontalAlignment.Begin;
            broadcastingNetworkNameText.EnableMarkup = true;
            BroadcastingNetworkLayout.Add(broadcastingNetworkNameText);

            // Signal Quality Layout
            BroadcastingSignalQualityLayout = new Layout(LayoutTypes.VERTICAL);
            BroadcastingSignalQualityLayout.UnitSize = new UnitSize(40, 9);
            BroadcastingSignalQualityLayout.LayoutParam.Align = Aligns.CENTER;
            BroadcastingSignalQualityLayout.LayoutParam.Padding.Top = 1;
            BroadcastingLayout.Add(BroadcastingSignalQualityLayout);

            // broadcastingSignalQualityText
            broadcastingSignalQualityText = new SettingTextBox("C_TextBoxSingleLine_01");
            broadcastingSignalQualityText.UnitSize = new UnitSize(40, 4);
            broadcastingSignalQualityText.PointSize = Constant.T22;
            broadcastingSignalQualityText.Text = CommonUtil.GetTranslation("SID_SIGNAL_QUALITY");
            broadcastingSignalQualityText.OverflowOption = TextBox.OverflowOptions.ELLIPSIS_END;
            broadcastingSignalQualityText.VerticalAlign = VerticalAlignment.Center;
            broadcastingSignalQualityText.HorizontalAlign = HorizontalAlignment.Begin;
            broadcastingSignalQualityText.EnableMarkup = true;
            BroadcastingSignalQualityLayout.Add(broadcastingSignalQualityText);

            // broadcastingSignalQualityBar
            int nSignalQuality = DataProvider.GetInstance().GetSignalQuality();
            FSLogger.Info($"nSignalQuality : {nSignalQuality}");
            broadcastingSignalQualityBar = new ProgressBarWide("C_ProgressBarWide_01");
            broadcastingSignalQualityBar.UIDirection = CurrentState.CurrentUIDirection;
            broadcastingSignalQualityBar.UnitSize = new UnitSize(40, 5);
            broadcastingSignalQualityBar.MinValue = 0;
            broadcastingSignalQualityBar.MaxValue = 100;
            broadcastingSignalQualityBar.CurrentValue = nSignalQuality;
            broadcastingSignalQualityBar.TotalValueText = nSignalQuality.ToString() + "%";

            // The total-value label is resized only when the bar exposes a TextBox element by that
            // name; otherwise the bar keeps its default label.
            TextBox broadcastingSignalQualityTextBox = broadcastingSignalQualityBar.GetElement("TotalValue") as TextBox;
            if (broadcastingSignalQualityTextBox != null)
            {
                broadcastingSignalQualityTextBox.UnitSizeWidth = 12;
                broadcastingSignalQualityTextBox.PointSize = Constant.T24;
            }
            broadcastingSignalQualityBar.ThemeColor["IndicatorColorInternal"].ColorChip = "CC_Point3100";
            broadcastingSignalQualityBar.CellVerticalAlignment = VerticalAlignmentType.Center;
            BroadcastingSignalQualityLayout.Add(broadcastingSignalQualityBar);

            // The rows start hidden; BindData shows them only for broadcasting menu items.
            BroadcastingNetworkLayout.Hide();
            BroadcastingSignalQualityLayout.Hide();
            BroadcastingLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the horizontal notice with a loading spinner and the positioner-moving text,
        /// fills the full 40 by 21 area of BroadcastingLayout with a translucent black rounded
        /// backing, and hides it until ShowMovingPositioner.
        /// </summary>
        private void CreateBroadcastingMovingPositioner()
        {
            FSLogger.Info("CreateBroadcastingMovingPositioner");

            // MovingPositioner Layout
            BroadcastingMovingPositionerLayout = new Layout(LayoutTypes.HORIZONTAL);
            BroadcastingMovingPositionerLayout.UnitSize = new UnitSize(40, 21);
            BroadcastingMovingPositionerLayout.UnitCornerRadius = new Vector4(4, 4, 4, 4);
            BroadcastingMovingPositionerLayout.BackgroundColor = new Color(0f, 0f, 0f, 0.2f);
            BroadcastingMovingPositionerLayout.LayoutParam.Align = Aligns.CENTER;
            BroadcastingMovingPositionerLayout.LayoutParam.Padding.Top = 1;
            BroadcastingMovingPositionerLayout.LayoutParam.ItemGap = 2;
            BroadcastingLayout.Add(BroadcastingMovingPositionerLayout);

            // Loading
            broadcastingMovingPositionerLoading = new Loading("C_Loading_01");
            broadcastingMovingPositionerLoading.Name = "Loading";
            broadcastingMovingPositionerLoading.UnitSize = new UnitSize(7, 7);
            BroadcastingMovingPositionerLayout.Add(broadcastingMovingPositionerLoading);

            // broadcastingMovingPositionerText
            broadcastingMovingPositionerText = new SettingTextBox("C_TextBoxMultiLine_01");
            broadcastingMovingPositionerText.UnitSize = new UnitSize(20, 8);
            broadcastingMovingPositionerText.PointSize = Constant.T20;
            broadcastingMovingPositionerText.Text = CommonUtil.GetTranslation("SID_POSITIONER_IS_MOVING");
            broadcastingMovingPositionerText.OverflowOption = TextBox.OverflowOptions.ELLIPSIS_END;
            broadcastingMovingPositionerText.VerticalAlign = VerticalAlignment.Center;
            broadcastingMovingPositionerText.HorizontalAlign = HorizontalAlignment.Begin;
            broadcastingMovingPositionerText.EnableMarkup = true;
            BroadcastingMovingPositionerLayout.Add(broadcastingMovingPositionerText);

            BroadcastingMovingPositionerLayout.UpdateLayout();
            BroadcastingMovingPositionerLayout.Hide();
            BroadcastingLayout.UpdateLayout();
        }

        /// <summary>
        /// Rereads the network name (cached once non-empty) and the signal quality, writes them
        /// into the existing widgets, then lays out RISLayout and resizes innerLine to match; used
        /// by broadcast previews and by the 10 s timer tick.
        /// </summary>
        private void UpdateNetworkNameAndSignalQuality()
        {
            broadcastingNetworkNameText.Text = GetBroadcastingNetworkName() == "" ? CommonUtil.GetTranslation("SID_SEARCHING") : broadcastingNetworkName;

            int nSignalQuality = DataProvider.GetInstance().GetSignalQuality();
            FSLogger.Info($"nSignalQuality : {nSignalQuality}");
            broadcastingSignalQualityBar.CurrentValue = nSignalQuality;
            broadcastingSignalQualityBar.TotalValueText = nSignalQuality.ToString() + "%";

            RISLayout.UpdateLayout();
            // Must follow UpdateLayout, because the height is only recomputed by that call.
            innerLine.UnitSizeHeight = RISLayout.UnitSizeHeight;
        }

        /// <summary>
        /// Hides the base Dispose so that child components and layouts are released through
        /// EraseUtil. The flashing timer is stopped first.
        /// </summary>
        public new void Dispose()
        {
            FSLogger.Info("Dispose");
            // The timer is stopped first so that a tick cannot reach caption or broadcast
            // components while they are being released.
            StopPlayTimer();

            // RIS Layout
            EraseUtil.DisposeAndEraseComponent(ref innerLine);
            EraseUtil.DisposeAndEraseComponent(ref topImage);
            EraseUtil.DisposeAndEraseComponent(ref bottomtext);
            EraseUtil.DisposeAndEraseComponent(ref captionText);
            EraseUtil.DisposeAndEraseLayout(ref CaptionLayout);
            EraseUtil.DisposeAndEraseLayout(ref RISLayout);

            EraseUtil.DisposeAndEraseLayout(ref BroadcastingLayout);

            // Broadcasting Positioner
            DestroyBroadcastingRISInfoArea();
            DestroyBroadcastingMovingPositioner();

            base.Dispose();
        }

        private void DestroyBroadcastingRISInfoArea()
        {
            FSLogger.Info("DestroyBroadcastingRISInfoArea");

            // Network Layout
            EraseUtil.DisposeAndEraseLayout(ref BroadcastingNetworkLayout);
            EraseUtil.DisposeAndEraseComponent(ref broadcastingNetworkDescriptionText);
            EraseUtil.DisposeAndEraseComponent(ref broadcastingNetworkNameText);

            // Signal Quality Layout
            EraseUtil.DisposeAndEraseLayout(ref BroadcastingSignalQualityLayout);
            EraseUtil.DisposeAndEraseComponent(ref broadcastingSignalQualityText);
            // The bar and the spinner are disposed directly and then nulled, so a second pass
            // skips them.
            if (broadcastingSignalQualityBar != null)
            {
                broadcastingSignalQualityBar.Dispose();
                broadcastingSignalQualityBar = null;
            }
        }

        private void DestroyBroadcastingMovingPositioner()
        {
            FSLogger.Info("DestroyBroadcastingMovingPositioner");

            // MovingPositioner Layout
            EraseUtil.DisposeAndEraseLayout(ref BroadcastingMovingPositionerLayout);

            // Loading
            if (broadcastingMovingPositionerLoading != null)
            {
                broadcastingMovingPositionerLoading.Dispose();
                broadcastingMovingPositionerLoading = null;
            }
            EraseUtil.DisposeAndEraseComponent(ref broadcastingMovingPositionerText); // broadcastingMovingPositionerText
        }

        /// <summary>
        /// Switches the broadcasting area to the positioner notice and hides the network and signal
        /// rows. The timer it starts ticks after 10 s when menuid is a broadcasting item, and that
        /// tick swaps the rows back in; for any other menuid it ticks after 500 ms and runs the
        /// caption flashing branch instead.
        /// </summary>
        public void ShowMovingPositioner()
        {
            FSLogger.Info("ShowMovingPositioner");

            BroadcastingLayout.Show();
            BroadcastingNetworkLayout.Hide();
            BroadcastingSignalQualityLayout.Hide();
            BroadcastingMovingPositionerLayout.Show();

            RISLayout.UpdateLayout();
            innerLine.UnitSizeHeight = RISLayout.UnitSizeHeight;

            StartPlayTimer();
        }

        /// <summary>
        /// Fills the panel for a newly focused menu item and positions it. The image is shown only
        /// for a non-empty path, and the caption sample is always hidden and reset, so the next
        /// caption preview reloads full settings. The broadcasting area is shown only when menuId
        /// passes CheckBroadcastingUGRISItem. Any running timer is stopped here, and only
        /// ShowMovingPositioner or UpdateRISPreview starts a new one.
        /// </summary>
        public void BindData(RISData data, int positionY = 0)
        {
            // IsVisible reports only whether description text exists; the image and the
            // broadcasting area do not count.
            isVisible = !string.IsNullOrEmpty(data.risText);
            menuid = data.menuId;
            FSLogger.Info("menuid :" + menuid);
            // ImageBox
            if (!string.IsNullOrEmpty(data.risImagePath))
            {
                topImage.ResourceUrl = data.risImagePath;
                topImage.Show();
                topImage.UpdateLayout();
            }
            else
            {
                topImage.Hide();
            }
            bottomtext.Text = data.risText;
            bottomtext.UpdateLayout();

            CaptionLayout.Hide();
            isCaptionHide = true;
            // Clears any cutout left by a font-opacity preview on an earlier item.
            captionText.Cutout = false;

            StopPlayTimer();

            if (!string.IsNullOrEmpty(data.menuId))
            {
                if (CommonUtil.CheckBroadcastingUGRISItem(data?.menuId))
                {
                    BroadcastingLayout.Show();
                    BroadcastingNetworkLayout.Show();
                    BroadcastingSignalQualityLayout.Show();
                    BroadcastingMovingPositionerLayout.Hide();
                }
                else
                {
                    BroadcastingLayout.Hide();
                }
            }
            else
            {
                BroadcastingLayout.Hide();
            }

            // Both layouts must settle before UnitSizeHeight is read below, or the clamp would use
            // the old height.
            RISLayout.UpdateLayout();
            UpdateLayout();

            // positionY is the wanted centre in pixels, and the clamp keeps the whole panel inside
            // the standard panel height. Example with a 400 px panel and a 1080 px limit: a centre
            // of 100 gives 100 - 200 < 0 and moves to 200; a centre of 1000 gives 1000 + 200 >
            // 1080 and moves to 880. Integer division drops the odd pixel.
            int sizeHeight = DisplayMetrics.Instance.UnitToPixel(UnitSizeHeight);

            if (positionY - (sizeHeight / 2) < 0)
            {
                positionY = (sizeHeight / 2);
            }

            // When the panel is taller than the limit, this second check wins and the top edge may
            // go above zero.
            if ((positionY + (sizeHeight / 2)) > DisplayMetrics.Instance.UnitToPixel(CommonUIData.StandardPanelHeight))
            {
                positionY = DisplayMetrics.Instance.UnitToPixel(CommonUIData.StandardPanelHeight) - (sizeHeight / 2);
            }

            UnitPositionY = DisplayMetrics.Instance.PixelToUnit(positionY);

            innerLine.UnitSizeHeight = UnitSizeHeight;

            RISLayout.UpdateLayout();
            UpdateLayout();
        }

        public bool IsVisible()
        {
            return isVisible;
        }

        public bool IsHide()
        {
            return isHide;
        }

        /// <summary>
        /// Stops the timer so that hidden caption parts no longer blink; RISShow does not restart
        /// it.
        /// </summary>
        public void RISHide()
        {
            StopPlayTimer();
            this.Hide();
            isHide = true;
        }

        public void RISShow()
        {
            this.Show();
            isHide = false;
            UpdateLayout();
        }

        /// <summary>
        /// Applies every stored caption setting from captionMenuData to the sample: size, weight,
        /// text color, sample text, background, window color, the three flashing flags and the edge
        /// look. It expects captionMenuData.Update to have run, and any setting index must fall
        /// inside the CommonData tables or the lookups throw.
        /// </summary>
        public void UpdateCaption()
        {
            // update text size
            int size = 0;
            // A size entry that does not parse leaves size at 0, which becomes the point size.
            int.TryParse(CommonData.CaptionMenuData["size"][captionMenuData.fontSize], NumberStyles.Any, CultureInfo.InvariantCulture, out size);
            captionText.PointSize = size;

            // update text style
            captionText.TextWeight = CommonData.CaptionMenuData["font-style"][captionMenuData.fontStyle];

            // update font color
            captionText.ThemeColor["TextColor"].ColorChip = CommonData.captionFontColor[captionMenuData.FontColor, captionMenuData.FontOpacity];

            // update caption style
            captionText.Text = CommonData.CaptionMenuData["caption-style"][captionMenuData.captionStyle];

            // update background color
            captionText.BackgroundColor = CommonData.captionBgColor[captionMenuData.BgColor, captionMenuData.BgOpacity];

            // update window color
            CaptionLayout.BackgroundColor = CommonData.captionBgColor[captionMenuData.WindowColor, captionMenuData.WindowOpacity];

            // update flashing state
            textFlashing = captionMenuData.FontOpacity == 1;
            backgroundFlashing = captionMenuData.BgOpacity == 1;
            windowFlashing = captionMenuData.WindowOpacity == 1;

            // update edge type
            UpdateCaptionEdgeType(captionMenuData.EdgeType.ToString());

            // update edge color
            UpdateCaptionEdgeColor(captionMenuData.EdgeColor.ToString());

            FSLogger.InfoC("UpdateCaption: [%s1]", captionText.TextWeight);
        }

        /// <summary>
        /// Previews the option at itemIndex for menuId on the focused setting. Image items swap the
        /// logo and return, and broadcasting items refresh the network data and return; neither
        /// path touches the timer. Any other menuId is treated as a caption option, so it may first
        /// reload all caption settings, then apply the single option and restart the timer. An
        /// unparsable itemIndex becomes 0.
        /// </summary>
        public void UpdateRISPreview(string menuId, string itemIndex)
        {
            FSLogger.InfoC("UpdateRISPreview: [%s1]", menuId);

            GUIUtil.PrepareForCaptionText();

            int intIndex = 0;
            int.TryParse(itemIndex, NumberStyles.Any, CultureInfo.InvariantCulture, out intIndex);

            // Maps a list position to a MenuItemOpacity value; for the three opacity menus
            // intIndex then holds the enum's integer value, and the == 1 tests and table lookups
            // below use that value, not the position.
            List<MenuItemOpacity> opacityValue = new List<MenuItemOpacity>() { MenuItemOpacity.OPACITY_DEFAULT, MenuItemOpacity.OPACITY_TRANSPARENT,
            MenuItemOpacity.OPACITY_TRANSLUCENT_LOW, MenuItemOpacity.OPACITY_TRANSLUCENT_HIGH, MenuItemOpacity.OPACITY_SOLID, MenuItemOpacity.OPACITY_FLASH};

            if (menuId == "font-opacity" || menuId == "background-opacity" || menuId == "window-opacity")
            {
                // An index outside 0 to 5 throws here, because the list holds six entries.
                intIndex = (int)opacityValue[intIndex];
            }

            // update by menuId
            if (CommonUtil.CheckRISImageItem(menuId))
            {
                // An empty logo entry leaves the current image unchanged, but the method still
                // returns without touching the caption or the timer.
                if (CommonData.shopLogoArray[intIndex] != string.Empty)
                {
                    topImage.ResourceUrl = CommonUIData.RES_PATH + "Settings/old_spec/l_logo_/" + CommonData.shopLogoArray[intIndex] + ".webp";
                    FSLogger.InfoC("UpdateRISPreview: [%s1]", topImage.ResourceUrl);
                    topImage.Show();
                    RISLayout.UpdateLayout();
                    innerLine.UnitSizeHeight = RISLayout.UnitSizeHeight;
                }
                return;
            }
            else if (CommonUtil.CheckBroadcastingUGRISItem(menuId))
            {
                UpdateNetworkNameAndSignalQuality();
                return;
            }
            else
            {
                // The full reload runs on the first caption preview after BindData and again
                // whenever the parent caption menu is focused, so the single-option changes below
                // always start from stored values.
                if (isCaptionHide || menuId == "digital-caption-options")
                {
                    captionMenuData.Update();
                    UpdateCaption();

                    CaptionLayout.Show();
                    isCaptionHide = false;
                }

                // update setting value
                if (menuId == "size")
                {
                    int size = 0;
                    int.TryParse(CommonData.CaptionMenuData[menuId][intIndex], NumberStyles.Any, CultureInfo.InvariantCulture, out size);
                    captionText.PointSize = size;
                }
                else if (menuId == "font-style")
                {
                    captionText.TextWeight = CommonData.CaptionMenuData[menuId][intIndex];
                }
                else if (menuId == "caption-style")
                {
                    captionText.Text = CommonData.CaptionMenuData[menuId][intIndex];
                }
                else if (menuId == "font-color")
                {
                    // Color changes pair the previewed index with the stored opacity, and opacity
                    // changes pair the stored color with the previewed index, so each preview
                    // alters just one dimension.
                    captionText.ThemeColor["TextColor"].ColorChip = CommonData.captionFontColor[intIndex, captionMenuData.FontOpacity];
                }
                else if (menuId == "font-opacity")
                {
                    captionText.ThemeColor["TextColor"].ColorChip = CommonData.captionFontColor[captionMenuData.FontColor, intIndex];
                    // The raw itemIndex is compared here, before the opacity mapping. Cutout
                    // follows the focused option and is cleared again in BindData.
                    captionText.Cutout = itemIndex == "1";
                    textFlashing = intIndex == 1;
                }
                else if (menuId == "background-color")
                {
                    captionText.BackgroundColor = CommonData.captionBgColor[intIndex, captionMenuData.BgOpacity];
                }
                else if (menuId == "background-opacity")
                {
                    captionText.BackgroundColor = CommonData.captionBgColor[captionMenuData.BgColor, intIndex];
                    backgroundFlashing = intIndex == 1;
                }
                else if (menuId == "window-color")
                {
                    CaptionLayout.BackgroundColor = CommonData.captionBgColor[intIndex, captionMenuData.WindowOpacity];
                }
                else if (menuId == "window-opacity")
                {
                    CaptionLayout.BackgroundColor = CommonData.captionBgColor[captionMenuData.WindowColor, intIndex];
                    windowFlashing = intIndex == 1;
                }
                else if (menuId == "edge-type")
                {
                    UpdateCaptionEdgeType(itemIndex);
                }
                else if (menuId == "edge-color")
                {
                    UpdateCaptionEdgeColor(itemIndex);
                }
            }

            // Restarting resets the blink phase timing, so a freshly chosen opacity takes effect
            // on the next 500 ms tick.
            StartPlayTimer();

            RISLayout.UpdateLayout();
            // The caption sample or logo may change RISLayout's height, so innerLine is resized
            // after the layout pass.
            innerLine.UnitSizeHeight = RISLayout.UnitSizeHeight;
        }

        /// <summary>
        /// Resets shadow and outline, then applies the look for itemIndex: "1" and "2" shift the
        /// shadow by 2 units up-left or down-right, "3" adds a 2-unit outline, and "4" adds an
        /// outline offset up-left. Any other string, including "0" or a non-number, leaves the text
        /// with no edge.
        /// </summary>
        public void UpdateCaptionEdgeType(string itemIndex)
        {
            FSLogger.InfoC("edge-type: [%s1]", itemIndex);

            // edge reset
            captionText.ShadowOffset = new Vector2(0f, 0f);
            captionText.OutStrokeOffset = new Vector2(0f, 0f);
            captionText.OutStrokeWidth = 0;

            if (itemIndex == "1")
            {
                // left top
                captionText.ShadowOffset = new Vector2(-2f, -2f);
            }
            else if (itemIndex == "2")
            {
                // right bottom
                captionText.ShadowOffset = new Vector2(2f, 2f);
            }
            else if (itemIndex == "3")
            {
                // uniform
                captionText.OutStrokeWidth = 2f;
            }
            else if (itemIndex == "4")
            {
                // dropshadow
                captionText.OutStrokeOffset = new Vector2(-2f, -2f);
                captionText.OutStrokeWidth = 2f;
            }
        }

        /// <summary>
        /// Clears both edge color chips and picks a color from captionEdgeColor by the parsed
        /// itemIndex and the stored font opacity; an unparsable index uses row 0.
        /// </summary>
        public void UpdateCaptionEdgeColor(string itemIndex)
        {
            FSLogger.InfoC("edge-color: [%s1]", itemIndex);

            // edge color reset
            captionText.ThemeColor["ShadowColor"].ColorChip = null;
            captionText.ThemeColor["OutStrokeColorInternal"].ColorChip = null;

            int intIndex = 0;
            int.TryParse(itemIndex, NumberStyles.Any, CultureInfo.InvariantCulture, out intIndex);

            // check edge type then update color
            if (captionMenuData.EdgeType == 1 || captionMenuData.EdgeType == 2)
            {
                captionText.ThemeColor["ShadowColor"].ColorChip = CommonData.captionEdgeColor[intIndex, captionMenuData.FontOpacity];
            }
            else if (captionMenuData.EdgeType == 3 || captionMenuData.EdgeType == 4)
            {
                captionText.ThemeColor["OutStrokeColorInternal"].ColorChip = CommonData.captionEdgeColor[intIndex, captionMenuData.FontOpacity];
            }

            captionText.ThemeColor["ShadowColor"].ColorChip = CommonData.captionEdgeColor[intIndex, captionMenuData.FontOpacity];
            captionText.ThemeColor["OutStrokeColorInternal"].ColorChip = CommonData.captionEdgeColor[intIndex, captionMenuData.FontOpacity];
        }

        /// <summary>
        /// Replaces any running timer with a new one: 10000 ms when menuid is a broadcasting item,
        /// otherwise 500 ms for caption blinking.
        /// </summary>
        private void StartPlayTimer()
        {
            StopPlayTimer();

            // Tizen.NUI Timer intervals are in milliseconds, so this is half a second per blink
            // phase.
            uint interval = 500;

            if (CommonUtil.CheckBroadcastingUGRISItem(menuid))
            {
                interval = 10000;
            }

            FlashingTimer = new Timer(interval);
            FlashingTimer.Tick += OnPlayTimerTick;
            FlashingTimer.Start();
        }

        private void StopPlayTimer()
        {
            if (FlashingTimer != null)
            {
                FlashingTimer.Tick -= OnPlayTimerTick;
                FlashingTimer.Stop();
                FlashingTimer.Dispose();
                FlashingTimer = null;
            }
        }

        /// <summary>
        /// Runs on each timer expiry. For broadcasting items it refreshes the network data, shows
        /// the info rows in place of the positioner notice, and returns true so that the same timer
        /// keeps firing every 10 s. Otherwise it flips the blink phase for each flashing caption
        /// part, arms a new timer, and returns false so that this one stops.
        /// </summary>
        private bool OnPlayTimerTick(object source, Timer.TickEventArgs args)
        {
            FSLogger.Info("OnPlayTimerTick");
            if (CommonUtil.CheckBroadcastingUGRISItem(menuid))
            {
                UpdateNetworkNameAndSignalQuality();

                BroadcastingLayout.Show();
                BroadcastingNetworkLayout.Show();
                BroadcastingSignalQualityLayout.Show();
                BroadcastingMovingPositionerLayout.Hide();

                RISLayout.UpdateLayout();
                innerLine.UnitSizeHeight = RISLayout.UnitSizeHeight;
                return true;
            }
            else
            {
                // One full blink takes two ticks, so at 500 ms a flashing part is hidden for half
                // a second and shown for half a second.
                if (isFlashingShow)
                {
                    if (textFlashing)
                    {
                        // The blink-off look is a fixed color chip for text and transparent for
                        // the background and the window.
                        captionText.ThemeColor["TextColor"].ColorChip = "CC_Basic200";
                    }
                    if (backgroundFlashing)
                    {
                        captionText.BackgroundColor = Color.Transparent;
                    }
                    if (windowFlashing)
                    {
                        CaptionLayout.BackgroundColor = Color.Transparent;
                    }

                    isFlashingShow = false;
                }
                else
                {
                    if (textFlashing)
                    {
                        // The blink-on text color uses opacity column 0, not the stored
                        // FontOpacity, while the background and window use their stored opacity.
                        captionText.ThemeColor["TextColor"].ColorChip = CommonData.captionFontColor[captionMenuData.FontColor, 0];
                    }
                    if (backgroundFlashing)
                    {
                        captionText.BackgroundColor = CommonData.captionBgColor[captionMenuData.BgColor, captionMenuData.BgOpacity];
                    }
                    if (windowFlashing)
                    {
                        CaptionLayout.BackgroundColor = CommonData.captionBgColor[captionMenuData.WindowColor, captionMenuData.WindowOpacity];
                    }

                    isFlashingShow = true;
                }
            }
            // Calls StopPlayTimer, which disposes the timer that raised this tick, before a new
            // one is created.
            StartPlayTimer();
            return false;
        }

        /// <summary>
        /// Returns the cached network name and queries DataProvider only while the cache is empty.
        /// A failed query or an empty result leaves the cache empty, so the next call asks again;
        /// once a name is stored, later calls never refresh it.
        /// </summary>
        private string GetBroadcastingNetworkName()
        {
            if (broadcastingNetworkName == "")
            {
                string networkName = "";
                string networkRatings = "";
                bool ret = DataProvider.GetInstance().GetItemValue("signal-information-network", ref networkName, ref networkRatings);
                FSLogger.Info($"ret : {ret}");
                if (ret == true)
                {
                    // Only the name is kept; the ratings value filled by the same call is
                    // discarded.
                    broadcastingNetworkName = networkName;
                }
            }
            FSLogger.Info("broadcastingNetworkName : " + broadcastingNetworkName);
            return broadcastingNetworkName;
        }
    }
}
