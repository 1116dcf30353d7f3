/*
 * Builds an end-depth menu page with an info text block stacked above an "other" area that
 * subclasses fill in. UpdateInfoArea measures the text. If the text is taller than the info area,
 * it is clipped and a "More" element is shown and linked for focus to the view returned by
 * GetOtherAreaFirstFocusableView. Activating More runs StartViewAll, which builds a full-text view
 * with a close button on first use, hides customArea and moves focus to the close button.
 * StopViewAll reverses this and returns focus to More. OnDestroy unsubscribes the event handlers
 * and disposes every view this class created.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Layout : Info + Other
    /// </summary>
    internal abstract class EndDepthViewInfo_Base : MenuViewBase
    {
        /// <summary>
        /// Shared unit width for infoText, for the height measurement in UpdateInfoArea and for
        /// viewAllText, so the measured height matches what is drawn.
        /// </summary>
        private readonly int infoWidth = 55;
        private Layout infoArea = null;
        private TextArea infoText = null;
        /// <summary>
        /// Protected so subclasses can add their content here; it is still disposed by this class
        /// in OnDestroy.
        /// </summary>
        protected Layout otherArea = null;
        /// <summary>
        /// The view-all views stay null until the first StartViewAll call creates them, and are
        /// then reused on later openings.
        /// </summary>
        private Layout viewAllArea = null;
        private TextArea viewAllText = null;
        private Layout viewAllButtonArea = null;
        private ButtonBasicText CloseButton = null;
        /// <summary>
        /// Time of the last primary-button touch down, used to tell a tap from a long press on
        /// release.
        /// </summary>
        private uint PrimaryTouchDownTime = 0;

        public EndDepthViewInfo_Base(SettingListViewModel vm) : base(vm) { }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            // A zero gap stacks the info area directly on top of the other area.
            customArea.LayoutParam.ItemGap = 0;
            // The info area is added first so it sits above the other area in the top-to-bottom
            // layout.
            CreateInfoArea();
            CreateOtherArea();
        }

        public override void OnDestroy()
        {
            // CloseButton is still null if the full-text view was never opened, so there are no
            // handlers to remove.
            if (CloseButton != null)
            {
                CloseButton.KeyEvent -= OnCloseButtonKeyEvent;
                CloseButton.TouchEvent -= OnCloseButtonTouchEvent;
                CloseButton.FocusGained -= OnCloseButtonFocusGained;
            }

            // Views are disposed innermost first: the button before its button area, and that
            // before viewAllArea; infoText goes before infoArea.
            EraseUtil.DisposeAndEraseComponent<ButtonBasicText>(ref CloseButton);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref viewAllButtonArea);
            EraseUtil.DisposeAndEraseComponent<TextArea>(ref viewAllText);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref viewAllArea);
            if (infoText != null)
            {
                infoText.ButtonKeyEvent -= OnMoreButtonKeyEvent;
                infoText.ButtonExecute -= OnMoreButtonExecute;
            }
            EraseUtil.DisposeAndEraseComponent<TextArea>(ref infoText);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref infoArea);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref otherArea);
            base.OnDestroy();
        }

        private void CreateInfoArea()
        {
            infoArea = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL_TOP_TO_BOTTOM);
            infoArea.UnitSizeWidth = CommonUIData.StandardPanelWidth;
            infoArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            infoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_USE_CONTENT;
            customArea.Add(infoArea);
            infoText = new TextArea("C_TextArea_01");
            // The text itself never takes focus; only the More element is meant to be focusable.
            infoText.Focusable = false;
            infoText.UnitSizeWidth = infoWidth;
            infoText.ButtonIconResourceUrl = DB.PATH_ROOT + "shared/res/i_icon_function_more.svg";
            if (infoText.GetElement("Text") is TextBox tb)
            {
                tb.Focusable = false;
                tb.UnitPadding = new Extents(0, 0, 0, 0);
                FontUtil.SetProperty(tb, FontUtil.FontType.DescriptionTextTile1, "EndDepthViewInfo_Base");
            }
            // More starts hidden and is shown only when UpdateInfoArea finds the text overflowing.
            if (infoText.GetElement("More") is Component mc)
            {
                mc.Hide();
            }
            infoText.ButtonKeyEvent += OnMoreButtonKeyEvent;
            infoText.ButtonExecute += OnMoreButtonExecute;
            infoArea.Add(infoText);
        }

        protected void UpdateInfoArea(string info)
        {
            // The height is measured with the same font type applied to the text box in
            // CreateInfoArea, so it can be compared with the area height.
            int height = FontUtil.GetTextBoxHeight(info, infoWidth, FontUtil.FontType.DescriptionTextTile1);
            FluxExternal.UpdateText(infoText, info);
            // Example: if the text measures 30 units and infoArea is 20 high, infoText is clipped
            // to 20 and More becomes the top focus target, linked up and down with the other
            // area's first focusable view. A text measuring 12 is sized to 12, and focus starts in
            // the other area.
            if (height > infoArea.UnitSizeHeight)
            {
                infoText.UnitSizeHeight = infoArea.UnitSizeHeight;
                if (infoText.GetElement("More") is Component mc)
                {
                    mc.Show();
                    TopFocusableView = mc;
                    // This branch dereferences the subclass's view, so
                    // GetOtherAreaFirstFocusableView must return a view before overflowing text is
                    // set.
                    GetOtherAreaFirstFocusableView().UpFocusableView = mc;
                    mc.DownFocusableView = GetOtherAreaFirstFocusableView();
                }
            }
            else
            {
                infoText.UnitSizeHeight = height;
                if (infoText.GetElement("More") is Component mc)
                {
                    mc.Hide();
                }
                TopFocusableView = GetOtherAreaFirstFocusableView();
            }
        }

        private void OnMoreButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Only the key-down of Return opens the view; the matching key-up is ignored.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                StartViewAll();
            }
        }

        private void OnMoreButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            StartViewAll();
        }

        /// <summary>
        /// Subclasses return the first focusable view in otherArea, used as the top focus target
        /// and as the neighbour of More.
        /// </summary>
        protected abstract View GetOtherAreaFirstFocusableView();

        private void CreateOtherArea()
        {
            otherArea = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL_TOP_TO_BOTTOM);
            otherArea.UnitSizeWidth = CommonUIData.StandardPanelWidth;
            // The other area takes whatever height remains below the info area.
            otherArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_FILL_TO_PARENT;
            otherArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
            customArea.Add(otherArea);
        }

        private void StartViewAll()
        {
            if (viewAllArea == null)
            {
                viewAllArea = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL_TOP_TO_BOTTOM);
                viewAllArea.LayoutParam.ItemGap = 0;
                viewAllArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
                viewAllArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.RESIZE_POLICY_USE_ASSIGNED_SIZE;
                viewAllArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.RESIZE_POLICY_USE_ASSIGNED_SIZE;
                // The view is added to contentArea rather than customArea, so it stays visible
                // when customArea is hidden below.
                contentArea.Add(viewAllArea);
            }
            if (viewAllText == null)
            {
                viewAllText = new TextArea("C_TextArea_02");
                viewAllText.Focusable = false;
                viewAllText.UnitSize = new UnitSize(infoWidth, 62);
                viewAllText.TextPropertyMap = FontUtil.GetFontPropertyMap(FontUtil.FontType.DescriptionTextTile1);
                if (viewAllText.GetElement("Text") is TextBox tb)
                {
                    tb.Focusable = false;
                    tb.TextEnlargeEnabled = false;
                    tb.UnitPadding = new Extents(0, 0, 0, 0);
                }
                viewAllArea.Add(viewAllText);
            }
            if (viewAllButtonArea == null)
            {
                viewAllButtonArea = new Layout(LayoutTypes.LAYOUT_TYPE_HORIZONTAL_TOP_TO_BOTTOM);
                viewAllButtonArea.UnitSize = new UnitSize(65, 14);
                viewAllButtonArea.LayoutParam.Padding.Top = 3;
                viewAllButtonArea.LayoutParam.Padding.Bottom = 4;
                viewAllButtonArea.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;
                viewAllArea.Add(viewAllButtonArea);
            }
            if (CloseButton == null)
            {
                CloseButton = new ButtonBasicText("C_ButtonBasicText_01");
                CloseButton.Focusable = true;
                CloseButton.UnitSize = new UnitSize(30, 7);
                CloseButton.MaximumUnitSize = new UnitSize(30, 7);
                CloseButton.MinimumUnitSize = new UnitSize(30, 7);
                if (CloseButton.GetElement("ButtonLabel") is TextBox tb)
                {
                    FontUtil.SetProperty(tb, FontUtil.FontType.BottomButtonTextTile, "EndDepthViewBasic_01");
                }
                viewAllButtonArea.Add(CloseButton);
                CloseButton.KeyEvent += OnCloseButtonKeyEvent;
                CloseButton.TouchEvent += OnCloseButtonTouchEvent;
                CloseButton.FocusGained += OnCloseButtonFocusGained;
            }
            // The text and label are refreshed on every opening, so the view reflects the latest
            // UpdateInfoArea call even when the views are reused.
            viewAllText.Text = infoText.Text;
            CloseButton.Text = TextResourceHelper.GetText(TextType.Close);
            customArea.Hide();
            viewAllArea.Show();
            // Layout is recalculated after the visibility changes, so the text and page are
            // measured in their new state.
            viewAllText.UpdateLayout();
            pageLayout.UpdateLayout();
            TopFocusableView = CloseButton;
            // Focus is moved explicitly because the close button becomes visible only now.
            FocusManager.Instance.SetCurrentFocusView(CloseButton);
        }

        private void StopViewAll()
        {
            // The views are hidden, not disposed, so the next StartViewAll reuses them.
            customArea.Show();
            viewAllArea.Hide();
            if (infoText.GetElement("More") is Component mc)
            {
                // Focus returns to More, which was visible because the full-text view can only be
                // opened from it.
                TopFocusableView = mc;
                FocusManager.Instance.SetCurrentFocusView(mc);
            }
        }

        private void OnCloseButtonFocusGained(object sender, EventArgs e)
        {
            if (TTSWrapper.TTSOn)
            {
                // The announcement is the view's guide followed by the close label and the button
                // label, separated by commas.
                string voiceGuide = GetViewVoiceGuide();
                voiceGuide += ", ";
                voiceGuide += TextResourceHelper.GetText(TextType.Close);
                voiceGuide += ", ";
                voiceGuide += TextResourceHelper.GetText(TextType.Button);
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, voiceGuide);
            }
        }

        private bool OnCloseButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // The handler does nothing until the full-text view has been built.
            if (viewAllText == null)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    ScrollBar sb = viewAllText?.GetElement("ScrollBar") as ScrollBar;
                    // At the top of the scroll range, returning false leaves the key unhandled;
                    // otherwise the text scrolls up and the key is consumed.
                    if (sb != null && sb.CurrentValue == 0)
                    {
                        FSLogger.InfoC("ScrollBar is on the top.");
                        return false;
                    }
                    else
                    {
                        viewAllText?.ScrollText("Up");
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Down")
                {
                    viewAllText.ScrollText("Down");
                    // DownFocusableView가 없기 때문에 false를 리턴해 줌.
                    return false;
                }
                else if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
                {
                    StopViewAll();
                    return true;
                }
            }
            return false;
        }

        private bool OnCloseButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                // Example: a down at 1000 and an up at 1300 gives 300, which closes the view only
                // if longPressedTime is above 300. Longer presses fall through and return false.
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up)
                {
                    if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        StopViewAll();
                        return true;
                    }
                }
            }
            return false;
        }

        public override string GetViewFirstVoiceGuideHeadStr()
        {
            // The spoken head of the view is the full info text, not the clipped display.
            return infoText.Text;
        }
    }
}
