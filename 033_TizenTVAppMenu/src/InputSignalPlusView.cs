/*
 * Shows a menu's help text above the inherited item list, and opens a full-text panel with a Close
 * button when the text is long. CreateViews builds the description before the item list, and
 * CreateDescription picks either a plain text box or a fixed-height text area with a "More"
 * button, depending on the line count. ShowAllText builds the full-text panel in customArea the
 * first time it runs and reuses it afterwards. HideAllText brings the list back and returns focus
 * to the "More" button. OnDestroy unhooks the handlers and then disposes each created component.
 */
using global::Tizen.NUI;
using global::Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class InputSignalPlusView : MenuNListViewBase
    {
        private TextArea? desTextArea;
        private SettingTextBox? desTextBox;
        private Layout? descriptionArea;
        private Layout? viewAllArea;
        private TextArea? viewAllText;
        private ButtonBasicText? CloseButton;
        /// <summary>
        /// Time of the last primary touch-down on the Close button; the touch handler compares it
        /// on release to tell a tap from a long press.
        /// </summary>
        private uint PrimaryTouchDownTime;

        public InputSignalPlusView(SettingListViewModel vm) : base(vm) { }

        public override void CreateViews(object parent)
        {
            FSLogger.InfoC("InputSignalPlusView CreateViews Start " + viewModel.GetRoot().MenuID);
            base.CreateViews(parent);
            this.listArea!.LayoutParam.Align = Aligns.Middle;
            this.listArea!.LayoutParam.ItemGap = 2;
            // The description is added to listArea before the item list, so it sits above the
            // items.
            this.CreateDescription();
            this.CreateMenuItemList();

            // With no text area there is no "More" button, so focus starts on the list; otherwise
            // CreateDescription has already set TopFocusableView to that button.
            if (desTextArea is null)
            {
                this.TopFocusableView = this.menuItemList;
            }
            this.frameLayout!.UpdateLayout();
        }

        public override void OnDestroy()
        {
            FSLogger.Info("OnDestroy");
            // Handlers are detached before the components are disposed so that no event can reach
            // a disposed view.
            if (desTextArea is not null)
            {
                desTextArea.ButtonKeyEvent -= OnMoreButtonKeyEvent;
                desTextArea.ButtonExecute -= OnMoreButtonExecute;
                
            }
            if(CloseButton is not null ) {
                    CloseButton.KeyEvent -= OnCloseButtonKeyEvent;
                    CloseButton.TouchEvent -= OnCloseButtonTouchEvent;
            }
            // Each EraseUtil call takes its field by ref, so fields that were never created, or
            // desTextBox after it was swapped out, are passed as null.
            EraseUtil.DisposeAndEraseComponent<SettingTextBox>(ref desTextBox);
            EraseUtil.DisposeAndEraseComponent<TextArea>(ref desTextArea);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref descriptionArea);
            EraseUtil.DisposeAndEraseComponent<TextArea>(ref viewAllText);
            EraseUtil.DisposeAndEraseComponent<ButtonBasicText>(ref CloseButton);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref viewAllArea);
            base.OnDestroy();
        }

        private void CreateDescription()
        {
            this.descriptionArea = new Layout(LayoutTypes.Normal) { UnitSizeWidth = CommonUIData.StandardPanelWidth };
            this.descriptionArea.LayoutParam.Align = Aligns.Middle;
            this.descriptionArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;

            this.listArea!.Add(descriptionArea);

            string result = string.Empty;
            // The help text for the root menu ID is written into result by ref.
            Singleton<DataProvider>.GetInstance().GetItemHelpText(this.viewModel.GetRoot().MenuID, ref result);

            this.desTextBox = new SettingTextBox("C_TextBoxMultiLine_01")
            {
                UnitSizeWidth = 55,
                OverflowOption = TextBoxOverflowOption.MultiLine,
                VerticalAlign = VerticalAlignment.Top,
                HorizontalAlign = HorizontalAlignment.Begin,
                Text = result
            };
            // The font is applied before LineCount is read, because the wrapped line count depends
            // on the font.
            FontUtil.SetProperty(desTextBox, FontUtil.FontType.DescriptionTextTile1, "InputSignalPlusView", isScrollable: true);
            // A text of more than 7 lines is moved into a 55x35 text area with a "More" button;
            // for example, 9 lines get the text area, while 7 lines keep the text box with its
            // height capped at 35.
            if (desTextBox.LineCount > 7)
            {
                desTextBox.Dispose();
                desTextBox = null;

                this.desTextArea = new TextArea("C_TextArea_01")
                {
                    Focusable = false,
                    UnitSize = new UnitSize(55, 35),
                    Text = result,
                    ButtonIconResourceUrl = DB.PATH_ROOT + "shared/res/i_icon_function_more.svg"
                };
                // The inner text is made unfocusable and unpadded so that only the "More" button
                // takes focus.
                if (this.desTextArea.GetElement("Text") is TextBox textBox)
                {
                    textBox.Focusable = false;
                    textBox.UnitPadding = new Extents(0, 0, 0, 0);
                    FontUtil.SetProperty(textBox, FontUtil.FontType.DescriptionTextTile1, "InputSignalPlusView", isScrollable: true);
                }
                desTextArea.ButtonKeyEvent += OnMoreButtonKeyEvent;
                desTextArea.ButtonExecute += OnMoreButtonExecute;

                // The "More" button becomes the first focus target, which is why CreateViews
                // leaves TopFocusableView alone in this case.
                if (this.desTextArea.GetElement("More") is Component button)
                {
                    this.TopFocusableView = button;
                }
                this.descriptionArea.Add(desTextArea);
            }
            else
            {
                this.desTextBox.MaximumUnitSize.Height = 35;
                this.descriptionArea.Add(desTextBox);
            }

            this.descriptionArea!.UpdateLayout();
        }

        /// <summary>
        /// Reads the description, then ", ", then the base head string. This relies on
        /// CreateDescription having set exactly one of desTextArea or desTextBox.
        /// </summary>
        public override string GetViewFirstVoiceGuideHeadStr()
        {
            string result = string.Empty;
            if (desTextArea is not null)
            {
                result = desTextArea.Text;
            }
            else
            {
                result = desTextBox!.Text;
            }
            result = result + ", ";
            result = result + base.GetViewFirstVoiceGuideHeadStr();
            return result;
        }

        private void OnMoreButtonExecute(object? sender, Component.ExecuteEventArgs e)
        {
            this.ShowAllText();
        }

        private void OnMoreButtonKeyEvent(object? sender, View.KeyEventArgs e)
        {
            // Only the key-down of Return acts, so one press opens the panel once.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                this.ShowAllText();
            }
        }

        /// <summary>
        /// Each piece is created only while its field is null, so repeated calls just refresh the
        /// text, the visibility and the focus.
        /// </summary>
        private void ShowAllText()
        {
            if (viewAllArea is null)
            {
                this.viewAllArea = new Layout(LayoutTypes.Normal) { UnitSize = new UnitSize(65, 71) };
                this.viewAllArea.LayoutParam.Align = Aligns.Middle;
                this.customArea.Add(this.viewAllArea);
            }
            if (viewAllText is null)
            {
                this.viewAllText = new TextArea("C_TextArea_02") { Focusable = false, UnitSize = new UnitSize(55, 70) };
                if (this.viewAllText.GetElement("Text") is TextBox textBox)
                {
                    textBox.Focusable = false;
                    textBox.UnitPadding = new Extents(0, 0, 0, 0);
                    FontUtil.SetProperty(textBox, FontUtil.FontType.DescriptionTextTile1, "InputSignalPlusView", isScrollable: true);
                }
                this.viewAllArea.Add(this.viewAllText);
            }
            if (CloseButton is null)
            {
                this.CloseButton = new ButtonBasicText("C_ButtonBasicText_01", null) { Focusable = true, UnitSize = new UnitSize(32, 7), MaximumUnitSize = new UnitSize(32, 7), MinimumUnitSize = new UnitSize(32, 7), Text = TextResourceHelper.GetText(TextType.Close) };
                if (this.CloseButton.GetElement("ButtonLabel") is TextBox textBox)
                {
                   FontUtil.SetProperty(textBox, FontUtil.FontType.BottomButtonTextTile, "InputSignalPlusView", isScrollable: true);
                }
                this.customArea.Add(this.CloseButton);
                this.customArea.LayoutParam.Align = Aligns.Middle;
                this.CloseButton.KeyEvent += OnCloseButtonKeyEvent;
                this.CloseButton.TouchEvent += OnCloseButtonTouchEvent;
             }
            // The full text is copied from desTextArea on each call; the panel is reached only
            // through the "More" button, which exists only when desTextArea does.
            this.viewAllText.Text = this.desTextArea?.Text;
            this.listArea!.Hide();
            this.customArea.Show();
            this.viewAllText.UpdateLayout();
            this.viewAllArea.UpdateLayout();
            this.customArea.UpdateLayout();

            // Focus moves to Close so that later keys reach OnCloseButtonKeyEvent, which handles
            // scrolling and closing.
            FocusManager.Instance.SetCurrentFocusView(CloseButton);
        }

        /// <summary>
        /// The panel is only hidden, not disposed, so ShowAllText reuses it on the next open.
        /// </summary>
        private void HideAllText()
        {
            this.listArea!.Show();
            this.customArea.Hide();

            if (this.desTextArea?.GetElement("More") is Component button)
            {
                FocusManager.Instance.SetCurrentFocusView(button);
            }
        }

        /// <summary>
        /// The Close button also drives scrolling of the full text: Up scrolls and marks the key
        /// handled, and Back or Return close the panel. Key-up events and other keys return false.
        /// </summary>
        private bool OnCloseButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            if (this.viewAllText is null)
            {
                return false;
            }
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    this.viewAllText.ScrollText("Up");
                    return true;
                }
                if (e.Key.KeyPressedName == "Down")
                {
                    this.viewAllText.ScrollText("Down");
                    // Unlike Up, Down scrolls but returns false, so the key is not reported as
                    // handled.
                    return false;
                }
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "Return")
                {
                    this.HideAllText();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first touch point with the primary button counts: the down event stores its
        /// time, and an up event sooner than GUIConfig.longPressedTime closes the panel. For
        /// example, with a threshold of 500, a down at 1000 and an up at 1200 give 200 &lt; 500, so
        /// the panel closes.
        /// </summary>
        private bool OnCloseButtonTouchEvent(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    this.PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == PointStateType.Up && (e.Touch.GetTime() - this.PrimaryTouchDownTime) < GUIConfig.longPressedTime)
                {
                    this.HideAllText();
                    return true;
                }
            }
            return false;
        }
    }
}
