using System;
using System.Linq;
using static Com.Quavilor.TV.NotificationApp.Utils.CommonUtils;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// Owns the action area of one banner: the buttons, the optional "don't show again" checkbox
    /// and the focus list built from them. Dispose unhooks every handler before it disposes each
    /// view.
    /// </summary>
    public class ButtonContent : IDisposable
    {
        /// <summary>
        /// root layout
        /// </summary>
        public Layout RootLayout { get; set; } = null;

        /// <summary>
        /// Created on first use and added to RootLayout together with the checkbox; ClearCheckBox
        /// disposes both and sets them back to null.
        /// </summary>
        private Layout checkboxLayout;
        /// <summary>
        /// CheckBox of the Notification Component
        /// </summary>
        public TextTileSingleLine CheckBoxNoShowAgain { get; set; } = null;

        /// <summary>
        /// NotificationInfo that is being displayed in this ButtonContent
        /// </summary>
        public NotificationInfo NotiInfo = null;
    
        private Layout buttonLayout;
        /// <summary>
        /// Button count from the last build. Update compares the next notification's ButtonNum with
        /// it to decide whether a rebuild is needed.
        /// </summary>
        private int buttonNum = 0;
        /// <summary>
        /// Buttons of the Notification Component
        /// </summary>
        public ButtonBasicText[] Buttons { get; set; } = null;


        /// <summary>
        /// Array of Focusable UI elements like Buttons, checkBox.
        /// </summary>
        public Component[] FocusableItems { get; set; } = null;

        /// <summary>
        /// Passed with ComponentFocused so listeners can tell a button label from the checkbox
        /// text.
        /// </summary>
        public enum BannerComponentType
        {
            CheckBox,
            Button
        }

        /// <summary>
        /// Buttons of the Notification Component
        /// </summary>
        public event Action<int> ButtonClick;

        /// <summary>
        /// Focused Button of the Notification Component
        /// </summary>
        public event Action<string, BannerComponentType> ComponentFocused;

        /// <summary>
        /// The ButtonContent Constructor to initialize an instance
        /// <param name="bgLayout"> </param>
        /// </summary>
        public ButtonContent(Layout bgLayout)
        {
            // RootLayout is used directly afterwards and in every build, so a null layout is
            // rejected here.
            this.RootLayout = bgLayout ?? throw new ArgumentNullException("argument is null"); ;
            this.RootLayout.LayoutParam.ItemGap = 1;
        }

        /// <summary>
        /// free dispose of checkbox
        /// </summary>
        private void ClearCheckBox()
        {
            if (this.CheckBoxNoShowAgain != null)
            {
                // Handlers are removed before disposal so the dead view no longer holds a
                // reference to this instance.
                this.CheckBoxNoShowAgain.KeyEvent -= OnCheckBoxClicked;
                this.CheckBoxNoShowAgain.Execute -= OnComponentExecute;
                this.CheckBoxNoShowAgain.FocusGained -= OnComponentFocused;
                this.CheckBoxNoShowAgain.UnparentAndDispose();
                this.CheckBoxNoShowAgain = null;
            }
            if (this.checkboxLayout != null)
            {
                this.checkboxLayout.UnparentAndDispose();
                this.checkboxLayout = null;
            }
        }

        /// <summary>
        /// free dispose of objects
        /// </summary>
        public void Dispose()
        {
            // Only references are dropped here; ClearCheckBox and ClearButtons below do the
            // unhooking and disposing.
            FocusableItems = null;
            NotiInfo = null;

            ClearCheckBox();
            ClearButtons();
            // The root layout goes last, after its children have been detached and disposed.
            RootLayout?.UnparentAndDispose();
            RootLayout = null;
        }

        /// <summary>
        /// create check box layout
        /// </summary>
        private void CreateCheckBoxLayout()
        {
            this.checkboxLayout = new Layout(LayoutTypes.Linear) { Name = "checkboxLayout" };
            this.checkboxLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.checkboxLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            this.checkboxLayout.LayoutParam.Align = Aligns.HorizontalCenter;
            this.checkboxLayout.LayoutParam.ItemGap = 0;
        }

        /// <summary>
        /// create the list of objects which can be focused like buttons or checkbox
        /// </summary>
        private void CreateFocusableItems()
        {
            // Without a checkbox the focus list is the Buttons array itself, so positions match
            // button indexes.
            if (CheckBoxNoShowAgain == null)
            {
                // This new array is replaced at once by the Buttons reference on the next line.
                FocusableItems = new Component[Buttons.Length];
                FocusableItems = Buttons;
                return;
            }

            // With a checkbox it takes slot 0 and the buttons shift up by one. For example, two
            // buttons give [checkbox, button0, button1].
            FocusableItems = new Component[Buttons.Length + 1];
            FocusableItems[0] = CheckBoxNoShowAgain;

            // The loop runs to Buttons.Length inclusive because of that one-slot shift.
            for (int i = 1; i <= Buttons.Length; i++)
            {
                FocusableItems[i] = Buttons[i - 1];
            }
        }

        /// <summary>
        /// get the text inside checkbox/button at specific index
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public string GetItemText(int idx)
        {
            if (FocusableItems[idx] is ButtonBasicText)
            {
                // A checkbox in slot 0 means button positions are offset by one, so idx 2 maps to
                // Buttons[1].
                if (FocusableItems[0] is TextTileSingleLine)
                {
                    return Buttons[idx - 1].Text;
                }
                else
                {
                    // No checkbox, so the focus index and the button index are the same.
                    return Buttons[idx].Text;
                }
            }
            else if (FocusableItems[idx] is TextTileSingleLine)
            {
                return CheckBoxNoShowAgain.MainText;
            }

            // Reached when the slot holds neither type. An index outside FocusableItems throws
            // before this point.
            NotiLogger.Error("Invalid item or index !");
            return null;
        }

        /// <summary>
        /// add checkbox
        /// </summary>
        /// <param name="notification"> notification which user requests</param>
        private void CreateCheckBox(NotificationInfo notification)
        {
            NotiLogger.Info("create check box");

            // create the layout
            if (checkboxLayout == null)
            {
                CreateCheckBoxLayout();
            }

            // create checkbox
            if (CheckBoxNoShowAgain == null)
            {
                // The true argument is passed to the tile constructor with the checkbox style
                // name.
                CheckBoxNoShowAgain = new TextTileSingleLine("C_TextTileSingleLine_02", true)
                {
                    Focusable = true
                };

                CheckBoxNoShowAgain.CheckBoxVisibility = true;
                CheckBoxNoShowAgain.UnitSize = new UnitSize(44, 7);

                // The font size is set only when the tile exposes its main text as a TextBox.
                if (CheckBoxNoShowAgain.GetElement("MainText") is TextBox mainText)
                {
                    mainText.PointSize = Tizen.TV.FLUX.Component.Constant.T24;
                }

                // initiate checkbox value
                CheckBoxNoShowAgain.Checked = notification.CheckBoxDefault;
                CheckBoxNoShowAgain.MainText = NotificationAppTextResources.Resources.TV_SID_DONOT_SHOW_AGAIN;
                // Only the checkbox and main text stay visible; the image and sub text are hidden.
                // Only the image lookup checks for null.
                CheckBoxNoShowAgain.GetElement("MainImage")?.Hide();
                CheckBoxNoShowAgain.GetElement("SubText1").Hide();

                // add event handlers
                CheckBoxNoShowAgain.KeyEvent += OnCheckBoxClicked;
                CheckBoxNoShowAgain.Execute += OnComponentExecute;
                CheckBoxNoShowAgain.FocusGained += OnComponentFocused;

                // add to checkbox layout
                this.checkboxLayout.Add(CheckBoxNoShowAgain);
                // The checkbox row is added to RootLayout before the button row, so it appears
                // first.
                this.RootLayout.Add(checkboxLayout);
            }

            // save notification
            NotiInfo = notification;
        }

        /// <summary>
        /// create all components like checkbox, buttons
        /// </summary>
        /// <param name="notification"> notification which user requests</param>
        public void Create(NotificationInfo notification)
        {
            // The order matters: CreateFocusableItems reads CheckBoxNoShowAgain and Buttons, so
            // both must be built first.
            if (notification.HasCheckBox)
            {
                CreateCheckBox(notification);
            }

            CreateButton(notification);

            CreateFocusableItems();

            // The top padding is set only when there is something focusable to show.
            if (FocusableItems.Length != 0)
            {
                RootLayout.LayoutParam.Padding.Top = 3;
            }
            // The button row is added after any checkbox row, so buttons sit below it.
            this.RootLayout.Add(buttonLayout);
            this.RootLayout.UpdateLayout();
        }

        /// <summary>
        /// Whether button layout is flex with horizontal arrangement or not
        /// </summary>
        /// <returns>If true, button layout is flex, false otherwise</returns>
        public bool IsButtonLayoutFlexH()
        {
            // FlexH is chosen only when short side-by-side buttons were kept. Returns false before
            // the first layout is built.
            if (this.buttonLayout != null)
            {
                return this.buttonLayout.LayoutParam.type == LayoutTypes.FlexH;
            }

            return false;
        }

        /// <summary>
        /// whether checkbox is created or not
        /// </summary>
        /// <returns></returns>
        public bool HasCheckBox()
        {
            if (CheckBoxNoShowAgain != null) return true;
            return false;
        }

        /// <summary>
        /// create default close button
        /// </summary>
        public void CreateDefaultButton()
        {
            NotiLogger.Info("make default button");

           // Replaces any earlier Buttons array with a single Close button. Views from the old
           // array are not detached here.
           Buttons = new ButtonBasicText[1];
           Buttons[0] = new ButtonBasicText("C_ButtonBasicText_01")
           {
               Focusable = true,
               Text = NotificationAppTextResources.Resources.COM_SID_CLOSE,
               UnitSize = new UnitSize(44, 6)
           };
           if ( (Buttons[0].GetElement("Label") as TextBox) != null )
           {
                ((TextBox)Buttons[0].GetElement("Label")).PointSize = Tizen.TV.FLUX.Component.Constant.T20;
           }

           Buttons[0].KeyEvent += OnButtonClicked;
           Buttons[0].Execute += OnComponentExecute;
           Buttons[0].FocusGained += OnComponentFocused;

           // Keeps the focused scale at 1 so the button does not grow on focus.
           Buttons[0].UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));

           // Set so that Update sees a count of one button.
           buttonNum = 1;

            // The layout is created only once. If one already exists it is reused with its current
            // type.
            if (this.buttonLayout == null)
            {
                CreateButtonLayout(false);
            }

            this.buttonLayout.Add(Buttons[0]);

            this.buttonLayout.UpdateLayout();

            CreateFocusableItems();

            RootLayout.LayoutParam.Padding.Top = 3;
        }

        /// <summary>
        /// Add buttons into layout
        /// </summary>
        /// <param name="notification">Notification which is requested from Notification Server</param>
        private void CreateButton(NotificationInfo notification)
        {
            // An existing array is reused, so it must already be at least ButtonNum long. Update
            // calls ClearButtons first, which sets it to null.
            if (Buttons == null)
            {
                Buttons = new ButtonBasicText[notification.ButtonNum];
            }
            buttonNum = notification.ButtonNum;

            // Exactly two buttons start at the 21-unit width so they can share one row. Any other
            // count uses the full 44 units.
            bool useShortButton = notification.ButtonNum == 2;

            for (int i = 0; i < notification.ButtonNum; i++)
            {
                Buttons[i] = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    Focusable = true,
                    Text = notification.GetButtonText(i),
                    UnitSize = useShortButton ? new UnitSize(21, 6) : new UnitSize(44, 6),
                    MaximumUnitSize = new UnitSize(44, 6),
                    MinimumUnitSize = new UnitSize(21, 6)
                };
                // Layout priority given to every button in the button row.
                Buttons[i].LayoutParam.Priority = 4;

                Buttons[i].KeyEvent += OnButtonClicked;
                Buttons[i].Execute += OnComponentExecute;
                Buttons[i].FocusGained += OnComponentFocused;

                Buttons[i].UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.0f, 1.0f, 1.0f));

                // Forces a layout pass so the label's NaturalSize is measured before the width is
                // checked.
                if (useShortButton)
                {
                    Buttons[i].UpdateLayout();
                    TextBox textBox = Buttons[i].GetElement("Label") as TextBox;
                    NotiLogger.Info($"button text nature width {(int?)textBox?.NaturalSize.Width}");
                    // A label wider than 21 units in pixels does not fit the short width, so this
                    // button and any earlier one are widened to 44.
                    if (textBox != null && (int)textBox.NaturalSize.Width > DisplayMetrics.Instance.UnitToPixel(21))
                    {
                        Buttons[i].UnitSizeWidth = 44;
                        if(i == 1)
                        {
                            Buttons[0].UnitSizeWidth = 44;
                        }
                        // Clearing this makes the row Linear instead of FlexH, and skips the width
                        // check for later buttons.
                        useShortButton = false;
                    }
                }

                if ((Buttons[i].GetElement("Label") as TextBox) != null)
                {
                    ((TextBox)Buttons[i].GetElement("Label")).PointSize = Tizen.TV.FLUX.Component.Constant.T20;
                }
            }

            // The layout type is decided only after every label has been measured, so one long
            // label switches the whole row.
            if (this.buttonLayout == null)
            {
                CreateButtonLayout(useShortButton);
            }

            // Loops over Buttons.Length, not ButtonNum. A longer reused array would add leftover
            // buttons.
            for (int i = 0; i < Buttons.Length; i++)
            {
                this.buttonLayout.Add(Buttons[i]);
            }

            this.buttonLayout.UpdateLayout();
        }

        /// <summary>
        /// Create ButtonLayout
        /// </summary>
        /// <param name="useShortButton">Whether short button is used or not</param>
        private void CreateButtonLayout(bool useShortButton)
        {
            if (useShortButton)
            {
                // The short-button row stays flexible and may rearrange its items when they do not
                // fit.
                this.buttonLayout = new Layout(LayoutTypes.FlexH);
                this.buttonLayout.LayoutParam.Rearrange = RearrangeRules.Rearrange;
            }
            else
            {
                this.buttonLayout = new Layout(LayoutTypes.Linear);
            }

            buttonLayout.Name = "buttonLayout";
            this.buttonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            this.buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            this.buttonLayout.LayoutParam.Align = Aligns.HorizontalCenter;
            this.buttonLayout.LayoutParam.ItemGap = 1;
        }

        /// <summary>
        /// clear any buttons event handler and unparent button itself
        /// </summary>
        private void ClearButtons()
        {
            // Safe to call more than once; each call after the first returns here.
            if (this.Buttons == null) return;

            for (int i = 0; i < this.Buttons.Length; i++)
            {
                this.Buttons[i].KeyEvent -= OnButtonClicked;
                this.Buttons[i].Execute -= OnComponentExecute;
                this.Buttons[i].FocusGained -= OnComponentFocused;

                this.Buttons[i].UnparentAndDispose();
            }

            this.Buttons = null;
            // The button layout is disposed with the buttons, so the next Create builds a fresh
            // one with a freshly chosen type.
            if (this.buttonLayout != null)
            {
                this.buttonLayout.UnparentAndDispose();
                this.buttonLayout = null;
            }
        }

        /// <summary>
        /// check if selected button is in button array and tell the index
        /// </summary>
        /// <param name="button"> button to check</param>
        /// <returns> index of button in array</returns>
        private int GetButtonIndex(ButtonBasicText button)
        {
            if (button is null || Buttons is null)
            {
                return -1;
            }

            for (var i = 0; i < Buttons.Length; i++)
            {
                // Buttons are matched by view ID, and the result is the array index reported
                // through ButtonClick.
                if (Buttons[i].ID == button.ID)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// perform appropriate action to keycode for button
        /// </summary>
        /// <param name="source">the source for event</param>
        /// <param name="e">KeyEvent</param>
        /// <returns> whether this key is consumed or not </returns>
        private bool OnButtonClicked(object source, View.KeyEventArgs e)
        {
            NotiLogger.Info($"{e.Key.KeyPressedName} {e.Key.State}");

            // Rotary left/right key is set as same with Channel Up/Down left/right key
            e.Key.KeyPressedName = e.Key.KeyPressedNameInVerticalDirection();

            // Only a press (OK key-down) is handled; other keys and the release are left unconsumed.
            if (!e.IsPressed())
            {
                return false;
            }

            if (ButtonClick != null && source is ButtonBasicText button)
            {
                int buttonIndex = GetButtonIndex(button);
                // A sender outside the current Buttons array is not consumed.
                if (buttonIndex == -1)
                {
                    NotiLogger.Error("Failed to get the index of clicked button");
                    return false;
                }
                NotiLogger.Info("Clicked Button " + buttonIndex);
                ButtonClick?.Invoke(buttonIndex);

                return true;
            }

            return false;
        }

        /// <summary>
        /// perform appropriate action to keycode for checkbox
        /// </summary>
        /// <param name="source">the source for event</param>
        /// <param name="e">KeyEvent</param>
        /// <returns> whether this key is consumed or not </returns>
        private bool OnCheckBoxClicked(object source, View.KeyEventArgs e)
        {
            NotiLogger.Info($"{e.Key.KeyPressedName} {e.Key.State}");

            // Rotary left/right key is set as same with Channel Up/Down left/right key
            e.Key.KeyPressedName = e.Key.KeyPressedNameInVerticalDirection();

            // Toggles on every press and sends the new state with the saved notification, so
            // NotiInfo must be set first.
            if (e.IsPressed())
            {
                // update check state
                CheckBoxNoShowAgain.Checked = !CheckBoxNoShowAgain.Checked;
                NotiLogger.Info($"check state {CheckBoxNoShowAgain.Checked}");

                // send no show again request
                NotificationDataController.Instance.FeedbackCheckState(NotiInfo, CheckBoxNoShowAgain.Checked);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles pointer activation. For buttons it raises ButtonClick with the index, the same
        /// as a key press.
        /// </summary>
        private void OnComponentExecute(object source, Component.ExecuteEventArgs e)
        {
            // mouse clicked
            NotiLogger.Error("OnButtonExecute!");
            if (ButtonClick != null && source is ButtonBasicText button)
            {
                int buttonIndex = GetButtonIndex(button);
                if (buttonIndex == -1)
                {
                    NotiLogger.Error("Failed to get the index of touched button");
                    return;
                }
                NotiLogger.Info("Touched Button " + buttonIndex);
                ButtonClick?.Invoke(buttonIndex);
            }
            else if (source is TextTileSingleLine)
            {
                // A checkbox tap is turned into a synthetic Return key-down, so it runs the same
                // toggle-and-feedback path as the remote.
                View.KeyEventArgs returnKeyDown = new View.KeyEventArgs();
                returnKeyDown.Key = new Key();
                returnKeyDown.Key.KeyPressedName = "Return";
                returnKeyDown.Key.State = Key.StateType.Down;
                OnCheckBoxClicked(source, returnKeyDown);

            }
        }

        /// <summary>
        /// perform action when focused index is changed
        /// </summary>
        /// <param name="sender">the source for event</param>
        /// <param name="e">EventArgs</param>
        private void OnComponentFocused(object sender, EventArgs e)
        {
            // Passes the visible label on with the component type.
            if (sender is ButtonBasicText)
            {
                var cpnt = sender as ButtonBasicText;
                ComponentFocused?.Invoke(cpnt.Text, BannerComponentType.Button);
            }
            else if (sender is TextTileSingleLine)
            {
                var cpnt = sender as TextTileSingleLine;
                ComponentFocused?.Invoke(cpnt.MainText, BannerComponentType.CheckBox);
            }
        }

        /// <summary>
        /// Update button layout and buttons of banner
        /// </summary>
        /// <param name="notification">Notification which is requested from Notification Server</param>
        /// <param name="updateLayoutNeeded">Whether button content layout should be updated or not</param>
        public void Update(NotificationInfo notification, out bool updateLayoutNeeded)
        {
            updateLayoutNeeded = false;
            if (notification == null)
            {
                NotiLogger.Info("notification is null");
                return;
            }

            // When the count and the button texts are unchanged nothing is rebuilt; a change in
            // either triggers a rebuild.
            if (notification.ButtonNum == buttonNum && Enumerable.Range(0, buttonNum).All(i => Buttons[i].Text == notification.GetButtonText(i)))
            {
                return;
            }

            // Clears only the buttons. The existing checkbox stays and is reused by Create.
            ClearButtons();
            Create(notification);
            // Tells the caller the area was rebuilt, so the enclosing layout must be updated
            // again.
            updateLayoutNeeded = true;
        }

        /// <summary>
        /// Update the layout of the root layout
        /// </summary>
        internal void UpdateLayout()
        {
            this.RootLayout.UpdateLayout();
        }

        /// <summary>
        /// Get button text and add additional information appropriate for voice guide
        /// </summary>
        /// <param name="nFocusItemIndex">The index of the item which is focused</param>
        /// <returns>Additional voice text for a11y</returns>
        public string GetFocusableItemVoiceText(int nFocusItemIndex)
        {
            // Adds the spoken role after a comma, such as "label,button". Returns null for an
            // unknown slot.
            if (FocusableItems[nFocusItemIndex] is ButtonBasicText)
            {
                return GetItemText(nFocusItemIndex) + "," + NotificationAppTextResources.Resources.TV_SID_BUTTON;
            }
            else if (FocusableItems[nFocusItemIndex] is TextTileSingleLine)
            {
                return GetItemText(nFocusItemIndex) + "," + NotificationAppTextResources.Resources.COM_TV_SID_CHECKBOX;
            }

            NotiLogger.Error("Invalid item or index !");
            return null;
        }
    }
}
