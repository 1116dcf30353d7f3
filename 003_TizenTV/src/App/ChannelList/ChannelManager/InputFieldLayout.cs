/*
 * Shows a text-entry popup on its own layer, with a description label, an input field and a
 * character counter. The constructor builds a portrait or landscape layout and hides it.
 * ShowLayout adds the layer and opens the keyboard; the panel-area callback then places the field
 * box just above the keyboard and shows it. Keyboard keys raise Accepted with the current text, or
 * Canceled, and a primary touch release on the layout hides everything. While it is shown, an
 * orientation change disposes the layout and rebuilds it, carrying over the label and the input
 * text.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.CH_Manager;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    public class InputFieldLayout
    {
        /// <summary>
        /// Receives the input field's current text when Select or Return comes from the input
        /// panel.
        /// </summary>
        public delegate void AcceptedHandler(string message);

        /// <summary>
        /// Public delegate fields rather than events, so a caller's assignment replaces any earlier
        /// handler; raised with EventArgs.Empty on Cancel or XF86Back.
        /// </summary>
        public EventHandler Canceled;

        public AcceptedHandler Accepted;

        /// <summary>
        /// The constructor overwrites this before Initialize reads it; it caps the field, the
        /// counter text and the keyboard's entry limit.
        /// </summary>
        private int maxInputTextLength = 30;

        /// <summary>
        /// Consumes touch and hover so input does not reach views underneath; it is added to the
        /// window on show and removed on hide or rotation.
        /// </summary>
        public Layer popupLayer = new Layer();

        private RootLayout imeLayout = null;

        private TextBox descriptionTextBox = null;

        private TextBox counterTextBox = null;

        private InputFieldStack inputField = null;

        private Layout layout_1_1 = null;

        /// <summary>
        /// Gates OnInputPanelAreaInfoChanged so that area reports arriving after a hide do not show
        /// the layout again.
        /// </summary>
        private bool isShowingIME = false;
        private string saveName = string.Empty;

        public InputFieldLayout(int maxInputLength)
        {
            Logger.Debug();
            maxInputTextLength = maxInputLength;
            Initialize();
        }

        /// <summary>
        /// Detaches the three input-field handlers and disposes the layout but keeps popupLayer and
        /// the orientation subscription, which lets the orientation handler call Initialize again
        /// on the same layer.
        /// </summary>
        public void CallDispose()
        {
            Logger.Debug();
            if (inputField != null)
            {
                inputField.InputPanelKey -= OnInputPanelKey;
                inputField.InputPanelAreaInfoChanged -= OnInputPanelAreaInfoChanged;
                inputField.TextChanged -= OnInputFieldTextChanged;
            }
            if (imeLayout != null)
            {
                imeLayout.Dispose();
                imeLayout = null;
            }
            Logger.Debug();
        }

        private void Initialize()
        {
            Logger.Debug();

            popupLayer.SetTouchConsumed(true);
            popupLayer.SetHoverConsumed(true);

            // Both branches fill the same five fields, so the rest of the class does not depend on
            // which layout was built.
            if (Config.IsPortrait())
            {
                CMInputFieldPortraitLayout cmLayout = new CMInputFieldPortraitLayout(popupLayer, LayoutTypes.Fixed, false);
                imeLayout = cmLayout;
                inputField = cmLayout.InputField;
                layout_1_1 = cmLayout.Layout_1_1;
                descriptionTextBox = cmLayout.DescriptionTextBox;
                counterTextBox = cmLayout.CounterTextBox;
            }
            else
            {
                CMInputFieldLayout cmLayout = new CMInputFieldLayout(popupLayer, LayoutTypes.Fixed, false);
                imeLayout = cmLayout;
                inputField = cmLayout.InputField;
                layout_1_1 = cmLayout.Layout_1_1;
                descriptionTextBox = cmLayout.DescriptionTextBox;
                counterTextBox = cmLayout.CounterTextBox;
            }

            // Every touch on the layout goes to OnTouchEvent, which hides the popup on release.
            imeLayout.TouchEvent += OnTouchEvent;

            // Picks the field box background to match the high-contrast setting.
            if(HighContrast.IsHighContrast)
            {
                layout_1_1.BackgroundImage = CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.RemainingRectHighContrast);
            }
            else
            {
                layout_1_1.BackgroundImage = CLResourceUtility.GetResourcePath(CLResourceUtility.Resources.RemainingRect);
            }

            inputField.InputPanelKey += OnInputPanelKey;
            inputField.InputPanelAreaInfoChanged += OnInputPanelAreaInfoChanged;

            inputField.TextChanged += OnInputFieldTextChanged;

            // The counter box starts at zero here; OnInputFieldTextChanged
            // keeps the separate counter box in the same " n/max" form.
            counterTextBox.Text = $" {0}/{maxInputTextLength}";
            // The limit is enforced by the field and also passed to the keyboard; for example, a
            // limit of 20 sends "layouttype=1&entrylimit=20&action=floating_ui".
            inputField.MaximumInputtedTextLength = maxInputTextLength;
            inputField.SendSpecificDataToInputPanel(string.Format("layouttype=1&entrylimit={0}&action=floating_ui", maxInputTextLength));
            inputField.Focusable = true;

            inputField.HintText = "";

            // Stays hidden until the input panel reports a non-empty area, so the box never
            // appears before it can be positioned.
            imeLayout.Hide();
        }

        public void ShowLayout()
        {
            Logger.Debug();

            ShowInputPanel();
        }

        /// <summary>
        /// Set label text.
        /// </summary>
        /// <param name="text">Label text</param>
        public void SetLabelText(string text)
        {
            descriptionTextBox.Text = text;
        }

        /// <summary>
        /// Set input text.
        /// </summary>
        /// <param name="text">Input text</param>
        public void SetInputText(string text)
        {
            inputField.Text = text;
        }

        /// <summary>
        /// Rebuilds the layout for the new orientation; the layer is removed first so the old views
        /// leave the window before they are disposed.
        /// </summary>
        private async void OnWindowOrientationChanged(object sender, WindowOrientationChangedEventArgs e)
        {
            Logger.Debug($"OrientationChanged to {e.WindowOrientation}");

            Window.Instance.RemoveLayer(popupLayer);

            // need to reload
            var oldDescription = descriptionTextBox.Text;
            // The texts must be read before CallDispose and Initialize, because Initialize
            // replaces the field and the text boxes with new ones.
            var oldInputFieldText = inputField.Text;

            CallDispose();
            Initialize();
            SetLabelText(oldDescription);
            SetInputText(oldInputFieldText);

            Window.Instance.AddLayer(popupLayer);

            // Waits one second before reopening the keyboard on the new field, so the panel opens
            // only after the new layer is in place.
            await global::System.Threading.Tasks.Task.Delay(1000);
            UpdateInputPanel();
            return;
        }

        private void ShowInputPanel()
        {
            Logger.Error("ShowInputPanel");

            // The rotation handler is attached only while the popup is shown; HideInputPanel
            // detaches it.
            Window.Instance.OrientationChanged += OnWindowOrientationChanged;
            Window.Instance.AddLayer(popupLayer);
            UpdateInputPanel();
        }

        private void UpdateInputPanel()
        {
            Logger.Debug();

            // Set before the panel opens so that the area callback it triggers is allowed to
            // position and show the layout.
            isShowingIME = true;
            saveName = inputField.Text;
            inputField.TextPredictionEnabled = true;
            inputField.Text = inputField.Text;   // To activate predition
            inputField.ShowInputPanel();
            inputField.UpdateLayout();
            // Focus goes to the field so key input reaches it.
            FocusManager.Instance.SetCurrentFocusView(inputField);
        }

        public void HideInputFieldLayout()
        {
            Logger.Debug();

            HideInputPanel();
        }

        private void HideInputPanel()
        {
            Logger.Error();

            // Cleared first so that area reports from the closing keyboard are ignored.
            isShowingIME = false;
            saveName = inputField.Text;
            Window.Instance.OrientationChanged -= OnWindowOrientationChanged;
            Window.Instance.RemoveLayer(popupLayer);
            // The layer is removed from the window, but imeLayout itself is not hidden here.
            inputField.HideInputPanel();
        }

        private void OnInputFieldTextChanged(object sender, string e)
        {
            if(counterTextBox != null)
            {
                // Counts characters of the new text; for example, "News" with a limit of 30 gives
                // " 4/30".
                counterTextBox.Text = $" {e.Length}/{maxInputTextLength}";
            }
        }

        private bool OnTouchEvent(object source, View.TouchEventArgs e)
        {
            Logger.Debug($"e={e}, e.Touch={e.Touch}");

            // Non-primary buttons are swallowed without action; the method returns true on every
            // path, so each touch is consumed.
            if (e.Touch.GetMouseButton(0) != MouseButton.Primary)
            {
                Logger.Debug("not primary");
                return true;
            }
            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                Logger.Debug("touch stopped");
                HideInputFieldLayout();
            }
            else if (e.Touch.GetState(0) == PointStateType.Down)
            {
                Logger.Debug("touch started");
            }
            return true;
        }

        private void OnInputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            Logger.Error($"sender={sender}");

            Logger.Error("InputPanel rectange," + isShowingIME.ToString() + " w = " + rectangle.Width.ToString()
                        + ", h = " + rectangle.Height.ToString()
                        + ", x = " + rectangle.X.ToString()
                        + ", y = " + rectangle.Y.ToString()
                                               );

            if (isShowingIME && imeLayout != null)
            {
                // A zero-size area is only logged, leaving the layout where and as it was.
                if (rectangle.Width == 0 && rectangle.Height == 0)
                {
                    Logger.Error("something shows on the IME.");
                }
                else
                {
                    Logger.Error($"before layout_1_1.UnitPosition={layout_1_1.PositionX}, {layout_1_1.PositionY}");
                    Logger.Error($"DisplayMetrics.Instance.PixelToUnit(rectangle.Y)={DisplayMetrics.Instance.PixelToUnit(rectangle.Y)} - layout_1_1.UnitSizeHeight={layout_1_1.UnitSizeHeight}");
                    // Converts the keyboard's top edge from pixels to units and subtracts the box
                    // height, so the box's bottom sits on the keyboard; a top of 700 units and a
                    // height of 120 give 580.
                    layout_1_1.UnitPositionY = DisplayMetrics.Instance.PixelToUnit(rectangle.Y) - layout_1_1.UnitSizeHeight;
                    Logger.Error($"after layout_1_1.UnitPosition={layout_1_1.PositionX}, {layout_1_1.PositionY}");
                    imeLayout.Show();
                }
            }
        }

        private bool OnInputFieldKeyEvent(object source, View.KeyEventArgs e)
        {
            if (imeLayout == null)
            {
                Logger.Error("imeLayout == null");
                return false;
            }
            Logger.Error($"InputFieldKey {e.Key.State} : {e.Key.KeyPressedName}, inputField.Text={inputField?.Text}");
            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                        if (inputField?.Text != null)
                        {
                            Accepted?.Invoke(inputField?.Text);
                        }
                        break;
                    case "Cancel":
                    case "XF86Back":
                        Canceled?.Invoke(this, EventArgs.Empty);
                        break;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Keypad event handler of input panel.
        /// </summary>
        private void OnInputPanelKey(object sender, string keyName)
        {
            // Neither branch hides the popup; the Accepted or Canceled handlers decide what
            // happens next.
            Logger.Error($"Receive InputPanedKey, keyName={keyName}, imeInputField.Text={inputField.Text}");

            switch (keyName)
            {
                case "Cancel":
                case "XF86Back":
                    Canceled?.Invoke(this, EventArgs.Empty);
                    break;
                // Select and Return both accept, and a null field text raises nothing.
                case "Select":
                case "Return":
                    if (inputField?.Text != null)
                    {
                        Accepted?.Invoke(inputField?.Text);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
