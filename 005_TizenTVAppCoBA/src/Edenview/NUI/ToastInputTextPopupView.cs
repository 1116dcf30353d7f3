/*
 * Shows a bottom popup holding a text field for an ID, with Cancel at button index 0 and OK at
 * index 1, and saves the entered text to a file when OK is processed. A single shared instance is
 * used through Instance. Show builds the layer, popup and input field on demand, configures the
 * buttons, shows the popup and raises VisibleChangeHandler with true. Text typed on the on-screen
 * keyboard is cached through TextChanged. A processed button event, or the Back key, destroys
 * everything and raises VisibleChangeHandler with false.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class ToastInputTextPopupView
    {
        public static ToastInputTextPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastInputTextPopupView();
                }
                return instance;
            }
        }

        public void Show()
        {
            FSLogger.DebugC("start");

            CreateToastPopup();

            // Button texts are set by index: index 1 is OK and index 0 is Cancel, matching the
            // indexes that OnStateChangeEvent checks. Focus starts on Cancel, and both buttons are
            // explicitly enabled.
            popup.ButtonCount = 2;
            popup.TitleText = "Input Your Single ID";
            popup.FocusedButtonIndex = 0;
            popup.SetButtonText(1, "OK");
            popup.SetButtonText(0, "Cancle");
            popup.DisableButton(1, false);
            popup.DisableButton(0, false);

            popup.UpdateLayout();
            popup.Show();
            
            VisibleChangeHandler?.Invoke(true, DimType.AliveSinceLaunch);
            // Focus goes to the popup itself; the input field only opens the keyboard once it
            // receives focus, in InputFieldFocusChanged.
            FocusManager.Instance.SetCurrentFocusView(popup);
            FSLogger.DebugC("end");
        }

        public void Hide()
        {
            DestroyToastPopup();
        }
        
        private ToastInputTextPopupView()
        {
        }

        /// <summary>
        /// Only Back on key-down closes the popup and consumes the key; every other key returns
        /// false so the popup's own navigation can handle it.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.ErrorC("key is null");
                return false;
            }

            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("%s1 is pressed", e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, DimType.OnDim);

                    return true;
                }
            }
            return false;
        }

        public bool IsVisible()
        {
            // Reports false when no popup exists, such as before Show or after Hide.
            return popup?.Visibility ?? false;
        }

        public void FocusToSelf()
        {
            if (IsVisible() == true)
            {
                popup?.FocusToSelf();
            }
        }

            private void CreateToastPopup()
        {
            if (layer == null)
            {
                // The layer is attached to the window as soon as it is created, so it stays on the
                // window until DestroyToastPopup removes it.
                layer = new Layer();
                Window.Instance.AddLayer(layer);
            }

            if (popup == null)
            {
                // The popup is centred and offset by -20 units on Y, then hidden right after being
                // added so that nothing is visible until Show has configured the buttons.
                popup = new PopupBottom(UIType.P_PopupBasicBottom_01)
                {
                    UnitSize = popupSize,
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.Center,
                    PivotPoint = PivotPoint.Center,
                    UnitPositionY = -20
                };
                layer.Add(popup);
                popup.Hide();

                popup.ButtonEvent += OnStateChangeEvent;
                popup.KeyEvent += KeyEventHandler;
            }

            // The input field is built once per popup lifetime and placed into the popup's custom
            // content area.
            if (inputField == null)
            {
                CreateInputField();

                popup.AddToCustom(inputField);

                popup.UpdateLayout();
            }
        }

        void DestroyToastPopup()
        {
            // Teardown runs child to container: the input field leaves the popup, then the popup
            // leaves the layer, then the layer leaves the window. Every handler added in
            // CreateInputField and CreateToastPopup is removed before disposal, and the null
            // checks let Hide and Dispose both call this safely.
            if (inputField != null)
            {
                popup?.RemoveFromCustom(inputField);

                inputField.FocusChanged -= InputFieldFocusChanged;
                inputField.KeyEvent -= InputFieldKey;
                inputField.InputPanelKey -= InputPanelKey;
                inputField.TextChanged -= InputPanelTextChanged;
                inputField.MaxLengthReached -= InputPanelMaxLengthReached;
                inputField.InputPanelAreaInfoChanged -= InputPanelAreaInfoChanged;
                inputField.InputPanelVisibilityChanged -= InputPanelVisibilityChanged;
                inputField.InputPanelSpecificCommandReceived -= InputPanelSpecificCommandReceived;

                inputField.Dispose();
                inputField = null;
            }

            if (popup != null)
            {
                popup.ButtonEvent -= OnStateChangeEvent;
                popup.KeyEvent -= KeyEventHandler;

                layer?.Remove(popup);
                popup.Dispose();
                popup = null;
            }

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        private void CreateInputField()
        {
            inputField = new InputFieldWide(UIType.C_InputFieldW_01);
            inputField.Name = "InputFieldW";
            // The field is 90 by 10 units and limited to 30 characters. The settings string sent
            // to the input panel below also carries 30.
            inputField.UnitSize = new UnitSize(90, 10);
            inputField.HintText = "Input the your SingleID";
            inputField.StateLabelEnabled = false;
            inputField.PositionUsesPivotPoint = true;
            inputField.MaximumInputtedTextLength = 30;
            inputField.ParentOrigin = ParentOrigin.Center;
            inputField.PivotPoint = PivotPoint.Center;
            inputField.FocusChanged += InputFieldFocusChanged;
            inputField.KeyEvent += InputFieldKey;
            inputField.InputPanelKey += InputPanelKey;
            inputField.TextChanged += InputPanelTextChanged;
            inputField.MaxLengthReached += InputPanelMaxLengthReached;
            inputField.InputPanelAreaInfoChanged += InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputPanelVisibilityChanged;
            inputField.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;
            inputField.SendSpecificDataToInputPanel("layouttype=1&entrylimit=30");
            inputField.UpdateLayout();

            inputField.InputMethodType = InputBox.InputMethodTypes.Normal;
            inputField.AutoCapitalType = InputBox.AutoCapitalTypes.None;
        }

        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("InputField receive key event, key name = %s1", e.Key.KeyPressedName);
            }

            // Only logs; returning false leaves the key to the popup and the focus manager.
            return false;
        }

        private void InputPanelKey(object sender, string keyName)
        {
            FSLogger.DebugC("Receive InputPanedKey, keyName = %s1", keyName);
            // When the on-screen keyboard reports Cancel or Select, it is hidden and focus moves
            // to the popup with OK (index 1) pre-selected, so a single confirm saves the text.
            if (keyName == "Cancel" || keyName == "Select") {
                inputField.HideInputPanel();
                popup.FocusedButtonIndex = 1;
                FocusManager.Instance.SetCurrentFocusView(popup);
            }
        }

        private void InputPanelTextChanged(object sender, string text)
        {
            FSLogger.DebugC("Text changed, text = %s1", text);
            // The latest full text is cached here. This cache is the only value that
            // OnStateChangeEvent writes on OK.
            inputText = text;
        }

        private void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            FSLogger.DebugC("Reached max length, current length = %d1", currentLength);
        }

        private void InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            FSLogger.DebugC("InputPanel rectangle, w = %d1, h = %d2, x = %d3 y = %d4", rectangle.Width, rectangle.Height, rectangle.X, rectangle.Y);
        }

        private void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            FSLogger.DebugC("InputPanel visibility = %s1", visibility ? "T" : "F");
        }

        private void InputPanelSpecificCommandReceived(object sender, string command)
        {
            FSLogger.DebugC("InputPanel specific command = %s1", command);
        }

        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            FSLogger.DebugC("InputPanel focus changed, isFocused = %s1", isFocused ? "T" : "F");
            // Gaining focus opens the on-screen keyboard; losing focus only logs.
            if (isFocused)
            {
                inputField.ShowInputPanel();
            }
        }
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only ProcessedEvent is handled. If the sender is not a PopupBase, the index falls
            // back to 0 and the Cancel path runs.
            var popup = sender as PopupBase;
            switch (e.EventType)
            {
                case PopupBase.EventTypes.ProcessedEvent:
                {
                    // The focused index is read before Hide, because Hide disposes the popup.
                    var focusedButtonIndex = popup != null ? popup.FocusedButtonIndex : 0;
                    Hide();
                    if (focusedButtonIndex == 0)
                    {
                        FSLogger.DebugC("Cancle Button Click");
                    }
                    else if (focusedButtonIndex == 1)
                    {
                        FSLogger.DebugC("OK Button Click");
                        
                        // If no text change was ever received, inputText is null and nothing is
                        // written. Otherwise WriteAllText replaces the whole file, so typing "abc"
                        // and pressing OK leaves the file containing exactly "abc".
                        if (inputText != null) {
                            if (!File.Exists(testerIDFilePath))
                            {
                                FileStream fg = File.Create(testerIDFilePath);
                                fg.Close();
                            }
                            File.WriteAllText(testerIDFilePath, inputText);
                        }
                    }
                    // Both the Cancel and OK paths report the popup as closed.
                    VisibleChangeHandler?.Invoke(false, DimType.OnDim);
                    break;
                }
            }
        }
        /// <summary>
        /// Releases the layer, popup and input field; the shared instance itself stays in place.
        /// </summary>
        public void Dispose()
        {
            DestroyToastPopup();
        }

        /// <summary>
        /// This is the size given to the popup in CreateToastPopup.
        /// </summary>
        UnitSize popupSize = new UnitSize(119, 50);
        UnitSize popupSizeWithImage = new UnitSize(139, 70);

        public event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        private Layer layer = null;
        private PopupBottom popup = null;
        private InputFieldWide inputField = null;
        private string inputText = null;

        public bool IsWaitToastPopup
        {
            get;
            set;
        } = false;

        private static ToastInputTextPopupView instance = null;
        /// <summary>
        /// File that OnStateChangeEvent writes the entered text to when OK is pressed.
        /// </summary>
        private static string testerIDFilePath = "/home/owner/share/testerid";
    }
}
