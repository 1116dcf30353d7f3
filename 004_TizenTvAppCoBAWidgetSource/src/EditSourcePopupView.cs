/*
 * Shows a TV popup for editing an input source: a device-type list on one side, and a name field
 * with a length counter and a type icon on the other. The static Show parses the caller's JSON
 * into EditSourceUserData, disposes any earlier popup, and builds one new instance. The
 * constructor builds the frame, then the content, then the OK button, then the left/right focus
 * links. Key, list and input-field handlers move focus between the list, the field and the button,
 * and restart a 30-second timer that hides the popup when it expires. On OK, the chosen type and
 * name are compared with the starting values, and if either changed they are sent back as JSON
 * through the reply callback.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    /// <summary>
    /// Only one popup exists at a time. It is kept in the static instance field and is reached only
    /// through Show, Hide and the ITimer callbacks.
    /// </summary>
    public class EditSourcePopupView : ExternalWidget, ITimer
    {
        public delegate void ButtonSelectHandler(string jsonStr);
        /// <summary>
        /// Popup size in layout units. Contents are 54 units high, and CustomHeight is set to that
        /// value.
        /// </summary>
        private static readonly int POPUP_WIDTH = 119;
        private static readonly int POPUP_HEIGHT = 89;
        /// <summary>
        /// Each of the two content columns is 49 units wide. CONTENT_WIDTH gives every row inside a
        /// column that same width.
        /// </summary>
        private static readonly int CONTENT_LAYOUT_WIDTH = 49;
        private static readonly int CONTENT_LAYOUT_HEIGHT = 54;
        private static readonly int CONTENT_WIDTH = 49;

        /// <summary>
        /// UpdateTimer restarts this countdown on each navigation key. When it runs out, OnTimer
        /// hides the popup.
        /// </summary>
        private static readonly uint SHOW_TIME = 30000;//30 seconds

        /// <summary>
        /// Where the on-screen keyboard opens. The panel is anchored top-left in left-to-right UI
        /// and top-right in right-to-left UI.
        /// </summary>
        private static readonly int IME_X_POSITION = 644;
        private static readonly int IME_Y_POSITION = 544;

        /// <summary>
        /// Show replaces this field and Dispose sets it back to null. Hide acts on whatever popup
        /// it currently holds.
        /// </summary>
        private static EditSourcePopupView instance = null;
        private EditSourceUserData editSourceUserData;
        /// <summary>
        /// Gets the result dictionary from ButtonEventHandler, but only when the name or the device
        /// type changed.
        /// </summary>
        ServiceManager.ReplyCallback okButtonHandler;
        /// <summary>
        /// Static, so it survives popup replacement. If Show's dictionary has no "callbackId" key,
        /// TryGetValue sets it to null and the result is sent without one.
        /// </summary>
        private static string callbackId = "";

        //Component data
        private SourceWidgetPopupBottom editSourcePopup = null;
        /// <summary>
        /// The whole component tree hangs off this root. Dispose tears the tree down from the
        /// inside out and removes this root last.
        /// </summary>
        private RootLayout editSourcePopupLayout = null;
        private Layout contentLayout = null;
        private Layout leftContentLayout = null;
        private Layout rightContentLayout = null;
        private Layout dividerLayout = null;
        private Layout deviceIconLayout = null;
        private SourceWidgetDivider contentDivider = null;
        private SourceWidgetTextBox leftSubTitle = null;
        private SourceWidgetTextBox rightSubTitle = null;
        private SourceWidgetTextBox currentNameLength = null;
        private SourceWidgetInputFieldWide nameInputfield = null;
        private SourceWidgetUIPlateRound uiPlateRound = null;
        private SourceWidgetImageBox deviceIcon = null;
        private SourceWidgetListOption deviceList = null;
        /// <summary>
        /// Runs parallel to the list view rows. Slot 0 is the current source, and slot i+1 is
        /// deviceDataList[i]. Each entry's stored index equals its row number.
        /// </summary>
        private List<DeviceListItemData> dataList = null;

        /// <summary>
        /// curSelectedIndex is the committed type row: the initial match, updated when OK is
        /// pressed. curFocusedIndex is the last row that had focus, and is used to put focus back
        /// there.
        /// </summary>
        private int curSelectedIndex = 0;
        private int curFocusedIndex = 0;
        /// <summary>
        /// The name that counts as unedited. Set in AddInputField and replaced on OK. Cancel in the
        /// on-screen keyboard restores this name.
        /// </summary>
        private string curDeviceName = "";
        /// <summary>
        /// Makes the first spoken list-focus message include the popup title, the header and the
        /// item count. Later messages read only the row name.
        /// </summary>
        private bool firstRead = true;

        /// <summary>
        /// Both flags are recomputed on each OK press, and a result is sent only if either is true.
        /// </summary>
        private bool isSourceNameEdited = false;
        private bool isDeviceTypeEdited = false;
        private string tts = "";
        private CSTimer timer = null;
        /// <summary>
        /// Expects a "uiJson" entry holding editSourceInfo, fixedInfo and deviceDataList objects.
        /// If any of them deserializes to null, the method returns and the existing popup is left
        /// untouched. Only JsonException is caught and logged here.
        /// </summary>
        public static void Show(Dictionary<string, string> editSourceUserData, ServiceManager.ReplyCallback okButtonHandler)
        {
            if (editSourceUserData == null)
            {
                FSLogger.ErrorC("EditSourceUserData is null");
                return;
            }

            // Stored before parsing, so the id is updated even when parsing later fails.
            editSourceUserData.TryGetValue("callbackId", out callbackId);
            FSLogger.InfoC($"callbackId: {callbackId}");

            var result = new EditSourceUserData();

            try
            {
                var root = global::System.Text.Json.Nodes.JsonNode.Parse(editSourceUserData["uiJson"]);
                result.editSourceInfo = JsonMap.Deserialize<EditSourceInfo>(root["editSourceInfo"].ToString());
                result.fixedInfo = JsonMap.Deserialize<FixedInfo>(root["fixedInfo"].ToString());
                result.deviceDataList = JsonMap.Deserialize<List<DeviceData>>(root["deviceDataList"].ToString());
                if (result.editSourceInfo == null || result.fixedInfo == null || result.deviceDataList == null)
                {
                    FSLogger.ErrorC("Converted information is null");
                    return;
                }
                // The earlier popup is unregistered and disposed before the new one is built, so
                // two popups never share the static field.
                if(instance != null)
                {
                    BPIFactory.GetInstance().UnregisterWidget(instance);
                    instance.Dispose();
                }
                instance = new EditSourcePopupView(result, okButtonHandler);
                BPIFactory.GetInstance().RegisterWidget(instance); // for visible 
            }

            catch (JsonException e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Dispose clears the static instance, so a second Hide only passes null to
        /// UnregisterWidget and skips disposal.
        /// </summary>
        public static void Hide()
        {
            BPIFactory.GetInstance().UnregisterWidget(instance);
            instance?.Dispose();
        }
        /// <summary>
        /// Order matters here. Contents go into the popup's custom area, so the popup must exist
        /// first. SetMoveFocusPolicy links deviceList and nameInputfield, so both must already be
        /// created. Keys are grabbed and the list gets focus before the widget is made visible.
        /// Then the first 30-second countdown starts.
        /// </summary>
        private EditSourcePopupView(EditSourceUserData editSourceUserData, ServiceManager.ReplyCallback okButtonHandler)
        {
            this.editSourceUserData = editSourceUserData;
                this.okButtonHandler = okButtonHandler;

            CreatePopup();
            CreateContents();
            CreateButton();
            SetMoveFocusPolicy();

            WidgetCommon.SetGrabKey();

            // Set the focus to the list.
            FocusManager.Instance.SetCurrentFocusView(deviceList);
            // Makes the widget visible with the Opacity dim type. The hide calls elsewhere pass
            // false and DimType.Disabled.
            BPIFactory.GetInstance().VisibleChange(true, true, DimType.Opacity, true);

            UpdateTimer();
        }

        private void CreatePopup()
        {
            // The root is placed on the window's default layer and centered on screen.
            editSourcePopupLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            ((FluxLayoutParam)editSourcePopupLayout.LayoutParam).Align = Aligns.MiddleCenter;

            // Create popup
            editSourcePopup = new SourceWidgetPopupBottom("P_PopupBasicBottom_01", new UnitSize(POPUP_WIDTH, POPUP_HEIGHT), editSourceUserData.fixedInfo.popupTitle);
            editSourcePopupLayout.Add(editSourcePopup);
        }

        private void CreateContents()
        {
            // Create contents layout
            contentLayout = new Layout(LayoutTypes.FlexLayout);
            // Two 49-unit columns, a 1-unit divider and two 3-unit gaps: 49 + 3 + 1 + 3 + 49 =
            // 105, which is 49 * 2 + 7.
            contentLayout.UnitSize = new UnitSize(CONTENT_LAYOUT_WIDTH * 2 + 7, CONTENT_LAYOUT_HEIGHT);
            contentLayout.LayoutParam.ItemGap = 3;
            editSourcePopupLayout.UpdateLayout();

            // Gives the popup's custom area the same 54-unit height as the content row.
            editSourcePopup.CustomHeight = CONTENT_LAYOUT_HEIGHT;
            // Get 'Custom' content layout
            var customLayout = editSourcePopup.GetElement("Custom") as Layout;
            // If the popup has no "Custom" element, only the background clearing and centering are
            // skipped. The content is still added.
            if (customLayout != null)
            {
                customLayout.ClearBackground();
                customLayout.LayoutParam.Align = Aligns.MiddleCenter;
            }
            editSourcePopup.AddToCustom(contentLayout);

            // Create left content (device list) layout
            leftContentLayout = new Layout(LayoutTypes.LinearVertical);
            leftContentLayout.UnitSize = new UnitSize(CONTENT_LAYOUT_WIDTH, CONTENT_LAYOUT_HEIGHT);
            leftContentLayout.LayoutParam.ItemGap = 2;
            contentLayout.Add(leftContentLayout);

            // Create divider;
            dividerLayout = new Layout();
            // The 1-unit column is as tall as the content, and top padding of 8 shifts the 45-unit
            // divider line down.
            dividerLayout.UnitSize = new UnitSize(1, CONTENT_LAYOUT_HEIGHT);
            dividerLayout.LayoutParam.Padding.Top = 8;
            contentLayout.Add(dividerLayout);

            contentDivider = new SourceWidgetDivider("I_DividerV", new UnitSize(1, 45));
            dividerLayout.Add(contentDivider);

            // Create right content (device name input field, device icon) layout
            rightContentLayout = new Layout(LayoutTypes.LinearVertical);
            rightContentLayout.UnitSize = new UnitSize(CONTENT_LAYOUT_WIDTH, CONTENT_LAYOUT_HEIGHT);
            rightContentLayout.LayoutParam.ItemGap = 2;
            contentLayout.Add(rightContentLayout);

            contentLayout.UpdateLayout();

            //Add sub titles
            leftSubTitle = AddSubTitleLabel(editSourceUserData.fixedInfo.deviceIcon, true);
            rightSubTitle = AddSubTitleLabel(editSourceUserData.fixedInfo.editName, false);

            //Add left content
            deviceList = AddDeviceListView();

            //Add right content
            nameInputfield = AddInputField(editSourceUserData.editSourceInfo.sourceName);
            // The counter starts from the initial text. For example, a 5-character name with a
            // limit of 15 shows "5/15". It stays invisible until the field gains focus.
            currentNameLength = AddLengthLabel(nameInputfield.Text.Length, nameInputfield.MaximumInputtedTextLength);

            deviceIconLayout = new Layout();
            deviceIconLayout.UnitSize = new UnitSize(CONTENT_WIDTH, 25);
            deviceIconLayout.LayoutParam.Align = Aligns.MiddleCenter;

            rightContentLayout.Add(deviceIconLayout);
            rightContentLayout.UpdateLayout();

            // Create device icon
            uiPlateRound = new SourceWidgetUIPlateRound(new UnitSize(20, 20));
            deviceIconLayout.Add(uiPlateRound);

            deviceIcon = new SourceWidgetImageBox(editSourceUserData.editSourceInfo.sourceData.iconPath, new UnitSize(16, 16));
            uiPlateRound.Add(deviceIcon);
        }

        /// <summary>
        /// One button, labelled with fixedInfo.ok. Its press and cancel events go to
        /// ButtonEventHandler, and keys on the popup go to KeyPressedHandlerForPopup.
        /// </summary>
        private void CreateButton()
        {
            editSourcePopup.ButtonCount = 1;

            // Set event handler
            editSourcePopup.ButtonEvent += ButtonEventHandler;
            editSourcePopup.KeyEvent += KeyPressedHandlerForPopup;
            
            editSourcePopup.SetButtonText(0, editSourceUserData.fixedInfo.ok);
        }
        
        /// <summary>
        /// Both subtitles use the same 6-unit-high single-line style. The flag decides only which
        /// column receives the label.
        /// </summary>
        private SourceWidgetTextBox AddSubTitleLabel(string text, bool isLeftLayout)
        {
            var subTitle = new SourceWidgetTextBox("C_TextBoxSingleLine_01", new UnitSize(CONTENT_WIDTH, 6), text);
            subTitle.BindStyle("R_WHITETEXT_BODY1");

            if (isLeftLayout)
            {
                leftContentLayout.Add(subTitle);
            }
            else
            {
                rightContentLayout.Add(subTitle);
            }

            return subTitle;
        }

        private SourceWidgetInputFieldWide AddInputField(string text)
        {
            var input = new SourceWidgetInputFieldWide("C_InputFieldW_01", new UnitSize(CONTENT_WIDTH, 10), text);
            input.SendSpecificDataToInputPanel("action=dynamic_ui");

            // Dispose unsubscribes each of these six handlers before disposing the field.
            input.FocusGained += InputFieldFocusGained;
            input.KeyEvent += InputFieldKey;
            input.Execute += InputFieldExecute;
            input.InputPanelKey += InputPanelKey; // When IME's key is pressed, the event is called.
            input.TextChanged += InputPanelTextChanged;
            input.FocusChanged += InputFieldFocusChanged;

            // When the field starts out showing ReplacedSourceName, the baseline is
            // sourceData.name instead. For example, with ReplacedSourceName "X" shown for a source
            // named "PC", curDeviceName is "PC", so leaving "X" untouched is not seen as a rename.
            curDeviceName = (!string.IsNullOrEmpty(editSourceUserData.editSourceInfo.ReplacedSourceName) && text == editSourceUserData.editSourceInfo.ReplacedSourceName) ? editSourceUserData.editSourceInfo.sourceData.name : text;

            rightContentLayout.Add(input);
            input.UpdateLayout();

            return input;
        }

        private SourceWidgetTextBox AddLengthLabel(int currentLength, int maxLength)
        {
            // Written as "current/max". UpdateCurrentLengthLabel uses the same format.
            string lengthText = currentLength.ToString() + "/" + maxLength.ToString();
            var length = new SourceWidgetTextBox("C_TextBoxSingleLine_01", new UnitSize(CONTENT_WIDTH, 5), lengthText);
            length.BindStyle("R_WHITETEXT_BODY1");

            length.PointSize = Constant.T20;
            length.ThemeColor["TextColor"].ColorChip = "CC_Basic160";
            length.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            length.HorizontalAlign = Tizen.NUI.HorizontalAlignment.End;
            // Starts hidden. InputFieldFocusChanged shows it while the field has focus and hides
            // it again afterwards.
            length.Opacity = 0f;

            rightContentLayout.Add(length);

            return length;
        }
        
        /// <summary>
        /// Acts only on key-down. Down moves focus to the OK button. Enter opens the keyboard. Left
        /// or Right moves focus to the list only when that key points toward it in the current UI
        /// direction, and the opposite key is consumed without moving. Back hides the popup. Any
        /// other key returns false so default handling applies.
        /// </summary>
        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        editSourcePopup.FocusedButtonIndex = 0;
                        UpdateTimer();
                        return true;

                    case "Return":
                    case "KP_Enter":
                        // The countdown is stopped while the keyboard is open, so typing is not
                        // cut off. It stays stopped until a later handler calls UpdateTimer.
                        timer?.Stop();
                        nameInputfield.ShowInputPanel(IME_X_POSITION, IME_Y_POSITION, SystemProperty.Instance.UIDirection == UIDirection.LTR ? InputMethodContext.InputPanelAlign.TopLeft : InputMethodContext.InputPanelAlign.TopRight);
                        return true;

                    case "Right":
                        if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                        {
                            deviceList.SetFocusTo(curFocusedIndex);
                            UpdateTimer();
                        }
                        return true;

                    case "Left":
                        if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
                        {
                            deviceList.SetFocusTo(curFocusedIndex);
                            UpdateTimer();
                        }
                        return true;

                    case "XF86Back":
                        BPIFactory.GetInstance().VisibleChange(false, true, DimType.Disabled, false);
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Activating the field has the same effect as Enter in InputFieldKey: the timer stops and
        /// the keyboard opens.
        /// </summary>
        private void InputFieldExecute(object sender, Component.ExecuteEventArgs e)
        {
            timer?.Stop();

            nameInputfield.ShowInputPanel(IME_X_POSITION, IME_Y_POSITION, SystemProperty.Instance.UIDirection == UIDirection.LTR ? InputMethodContext.InputPanelAlign.TopLeft : InputMethodContext.InputPanelAlign.TopRight);
        }
        
        /// <summary>
        /// Cancel discards what was typed by putting back the curDeviceName baseline. Select and
        /// Return close the keyboard but keep the typed text.
        /// </summary>
        private void InputPanelKey(object sender, string keyName)
        {
            if (keyName == "Cancel")
            {
                nameInputfield.HideInputPanel();
                nameInputfield.Text = curDeviceName;
            }
            else if(keyName == "Select" || keyName == "Return")
            {
                nameInputfield.HideInputPanel();
            }
        }

        /// <summary>
        /// Fires on each edit. The field text is spoken and the counter is refreshed from the
        /// field's current length and its limit.
        /// </summary>
        private void InputPanelTextChanged(object sender, string text)
        {
            PlayInputFieldTts();
            UpdateCurrentLengthLabel(nameInputfield.Text.Length, nameInputfield.MaximumInputtedTextLength);
        }

        /// <summary>
        /// If focus leaves while the field is empty, a default name is put back: ReplacedSourceName
        /// when it is set and the current source is named "PC", otherwise the source's own name.
        /// This uses the current source, not the selected list row.
        /// </summary>
        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            if (isFocused)
            {
                currentNameLength.Opacity = 1f;
            }
            else
            {
                currentNameLength.Opacity = 0f;

                if (string.IsNullOrEmpty(nameInputfield.Text))
                {
                    nameInputfield.Text = (!string.IsNullOrEmpty(editSourceUserData.editSourceInfo.ReplacedSourceName) && editSourceUserData.editSourceInfo.sourceData.name == "PC") ? editSourceUserData.editSourceInfo.ReplacedSourceName : editSourceUserData.editSourceInfo.sourceData.name;
                }
            }
        }

        /// <summary>
        /// Row 0 is always the current source, followed by one row per deviceDataList entry. The
        /// preselected row is the last entry whose enumType equals editSourceInfo.deviceType. For
        /// example, a match at i = 2 gives row 3. If nothing matches, row 0 stays selected.
        /// </summary>
        private SourceWidgetListOption AddDeviceListView()
        {
            var listView = new SourceWidgetListOption("P_ListOption_02", new UnitSize(CONTENT_WIDTH, 45));
            leftContentLayout.Add(listView);
            leftContentLayout.UpdateLayout();

            // The current source is always the first item
            dataList = new List<DeviceListItemData>();
            // Writes the row number into the data itself, so ButtonEventHandler can read back a
            // row from the item's index.
            editSourceUserData.editSourceInfo.sourceData.index = 0;
            dataList.Add(new DeviceListItemData(editSourceUserData.editSourceInfo.sourceData));

            var background = listView.GetElement("Background") as UIPlate;
            if (background != null)
            {
                background.ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG14100";
            }

            var itemDataList = new List<ListOption.ItemData>();
            itemDataList.Add(new ListOption.ItemData() { MainText = editSourceUserData.editSourceInfo.sourceData.name });

            for (int i = 0; i < editSourceUserData.deviceDataList.Count; i++)
            {
                DeviceData deviceData = editSourceUserData.deviceDataList[i];
                // The list entry's index is overwritten with its row number, which is offset by
                // one for the source row.
                deviceData.index = i + 1;
                dataList.Add(new DeviceListItemData(deviceData));
                itemDataList.Add(new ListOption.ItemData() { MainText = editSourceUserData.deviceDataList[i].name });

                if (editSourceUserData.editSourceInfo.deviceType == editSourceUserData.deviceDataList[i].enumType)
                {
                    curSelectedIndex = i + 1;
                }
            }

            listView.AddData(itemDataList);
            listView.UpdateLayout();
            // Focus and selection are set only after the rows are added and laid out.
            // curFocusedIndex starts on the same row, so the first return of focus lands there.
            listView.SetFocusTo(curSelectedIndex);
            listView.SelectItemIndex = curSelectedIndex;
            curFocusedIndex = curSelectedIndex;

            // Focus event handler
            listView.FocusGained += ListViewFocusGained;
            listView.KeyEvent += KeyEventHandlerForListVeiw;
            listView.ListEvent += ListEventHandler;
            listView.ItemClickEvent += OnItemClickEvent;

            return listView;
        }

        /// <summary>
        /// Puts back the icon of the selected row, since list focus may have been previewing
        /// another row's icon. Then the field is spoken and the timer restarted.
        /// </summary>
        private void InputFieldFocusGained(object sender, EventArgs e)
        {
            UpdateDeviceIcon();
            PlayInputFieldTts();
            UpdateTimer();
        }

        /// <summary>
        /// Sends focus to the last focused row rather than letting the list choose one.
        /// </summary>
        private void ListViewFocusGained(object sender, EventArgs e)
        {
            deviceList.SetFocusTo(curFocusedIndex);
        }

        /// <summary>
        /// On the top row, Up keeps focus on row 0. On the last row, Down moves focus to the OK
        /// button. Up and Down are reported as handled on every row, and other keys fall through.
        /// </summary>
        private bool KeyEventHandlerForListVeiw(object source, View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        if (curFocusedIndex == 0)
                        {
                            deviceList.SetFocusTo(curFocusedIndex);
                            UpdateTimer();
                        }
                        return true;
                    case "Down":
                        if (curFocusedIndex == dataList.Count - 1)
                        {
                            editSourcePopup.FocusedButtonIndex = 0;
                            UpdateTimer();
                        }
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// A click only updates the selection and the name inside the popup. Nothing is returned
        /// until OK. Row 0 named "PC" fills in ReplacedSourceName when that is set; any other row
        /// fills in its own name.
        /// </summary>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            deviceList.SelectItemIndex = e.ItemIndex;

            DeviceListItemData curItem = dataList[deviceList.SelectItemIndex];

            nameInputfield.Text = (!string.IsNullOrEmpty(editSourceUserData.editSourceInfo.ReplacedSourceName) && curItem.GetDeviceData().index == 0 && curItem.GetDeviceData().name == "PC") ? editSourceUserData.editSourceInfo.ReplacedSourceName : curItem.GetDeviceData().name;
            
            UpdateDeviceIcon();

            // Play tts
            if (TtsWrapper.GetInstance().FlagEnable())
            {
                // The spoken name comes from curFocusedIndex, the row that last reported focus,
                // not from the clicked index.
                tts = dataList[curFocusedIndex].GetDeviceData().name + ".";
                TtsWrapper.GetInstance().Play(tts);
            }
        }

        /// <summary>
        /// First checks that the selected item's stored index lies within dataList and throws if it
        /// does not. Selected works out what changed, hides the popup and, only if something
        /// changed, sends the result. Canceled puts back the icon and speaks the button label.
        /// </summary>
        private void ButtonEventHandler(object source, PopupBase.ButtonEventArgs e)
        {
            DeviceListItemData curItem = dataList[deviceList.SelectItemIndex];
            if (curItem.GetDeviceData().index < 0 || dataList.Count - 1 < curItem.GetDeviceData().index)
            {
                throw new Exception("SelectItemIndex is invalid");
            }

            if (editSourceUserData.editSourceInfo.deviceType == curItem.GetDeviceData().enumType?.ToString())
            {
                FSLogger.InfoC($"no change : {editSourceUserData.editSourceInfo.deviceType}");
            }
            switch (e.EventType)
            {
                case PopupBase.EventTypes.Selected:

                    // check changed value
                    isSourceNameEdited = (curDeviceName != nameInputfield.Text)
                        && !(!string.IsNullOrEmpty(editSourceUserData.editSourceInfo.ReplacedSourceName) && nameInputfield.Text == editSourceUserData.editSourceInfo.ReplacedSourceName && curDeviceName == editSourceUserData.editSourceInfo.sourceData.name);
                    if (isSourceNameEdited)
                    {
                        // The new baseline is the typed text. The exception is row 0 named "PC"
                        // with the replacement text shown, where the source's real name is stored
                        // instead.
                        curDeviceName = (!string.IsNullOrEmpty(editSourceUserData.editSourceInfo.ReplacedSourceName) && curItem.GetDeviceData().index == 0 && curItem.GetDeviceData().name == "PC" && nameInputfield.Text == editSourceUserData.editSourceInfo.ReplacedSourceName) ? editSourceUserData.editSourceInfo.sourceData.name : nameInputfield.Text;
                    }

                    int curDeviceIndex = curItem.GetDeviceData().index;
                    // The type counts as edited when the chosen row differs from the committed
                    // one. The committed row then moves to the chosen row.
                    isDeviceTypeEdited = (curSelectedIndex != curDeviceIndex);
                    if (isDeviceTypeEdited)
                    {
                        curSelectedIndex = curDeviceIndex;
                    }
                    
                    // Index -1 marks that the current source row is kept under its own name. For
                    // example, if row 0 is chosen after the popup opened on row 3, the type is
                    // flagged as edited, but the index sent is -1.
                    if (curDeviceIndex == 0 && curDeviceName == editSourceUserData.editSourceInfo.sourceData.name)
                    {
                        // No edit
                        curDeviceIndex = -1;
                    }
                    
                    // The popup is hidden before the reply is built, and it is hidden whether or
                    // not anything changed.
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.Disabled, false);

                    if (isSourceNameEdited || isDeviceTypeEdited)
                    {
                        Dictionary<string, object> returnResult = new Dictionary<string, object>();
                        // The result carries the chosen row's enumType, the index (possibly -1)
                        // and the baseline name. It is serialized to JSON under the "result" key,
                        // and "callbackId" is added only when one is set.
                        returnResult.Add("deviceType", curItem.GetDeviceData().enumType);
                        returnResult.Add("index", curDeviceIndex);
                        returnResult.Add("sourceName", curDeviceName);

                        FSLogger.DebugC($"[callbackId: {callbackId}] :{returnResult.ToString()}");
                        Dictionary<string, string> resObj = new Dictionary<string, string>
                            {
                                { "result", JsonMap.Serialize(returnResult) }
                            };
                        if (!string.IsNullOrEmpty(callbackId))
                        {
                            resObj.Add("callbackId", callbackId);
                        }
                        okButtonHandler?.Invoke(resObj);
                    }
                    break;

                // Puts the icon back to the selected row and speaks the OK label followed by
                // ",button.".
                case PopupBase.EventTypes.Canceled:
                    UpdateDeviceIcon();
                    if (TtsWrapper.GetInstance().FlagEnable())
                    {
                        tts = editSourceUserData.fixedInfo.ok + ",button.";
                        TtsWrapper.GetInstance().Play(tts);
                    }
                    break;
            }

        }

        /// <summary>
        /// Up returns focus to the list's last focused row. Right in left-to-right UI, or Left in
        /// right-to-left UI, moves focus to the name field, and the other horizontal key does
        /// nothing. Back and Home both hide the popup.
        /// </summary>
        private bool KeyPressedHandlerForPopup(object source, View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        deviceList.SetFocusTo(curFocusedIndex);
                        UpdateTimer();
                        return true;

                    case "Right":
                        if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
                        {
                            FocusManager.Instance.SetCurrentFocusView(nameInputfield);
                            UpdateTimer();
                        }
                        return true;

                    case "Left":
                        if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                        {
                            FocusManager.Instance.SetCurrentFocusView(nameInputfield);
                            UpdateTimer();
                        }
                        return true;

                    case "XF86Back":
                    case "XF86Home":
                        BPIFactory.GetInstance().VisibleChange(false, true, DimType.Disabled, false);
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only ItemFocusChanged is handled. param[3] is read as the newly focused row and ignored
        /// if it is outside 0..dataList.Count-1. The icon previews the focused row before the
        /// text-to-speech check, so the preview happens even with speech turned off.
        /// </summary>
        private void ListEventHandler(object source, ListBase.ListEventArgs e)
        {
            if (e.EventType == ListBase.ListEventType.ItemFocusChanged)
            {
                FSLogger.InfoC($"ListEventHandler e.param[3] : {e.param[3]}");
                if (0 <= e.param[3] && e.param[3] <= dataList.Count - 1)
                {
                    curFocusedIndex = e.param[3];
                    DeviceListItemData curItem = dataList[curFocusedIndex];

                    UpdateDeviceIconResourceUrl(curItem.GetDeviceData().iconPath);

                    if (!TtsWrapper.GetInstance().FlagEnable())
                    {
                        return;
                    }
                    if (firstRead)
                    {
                        // The first message joins the title, the list header, mixItems with {0}
                        // replaced by the row count, and the row name. Each later message reads
                        // just the row name.
                        tts = editSourceUserData.fixedInfo.popupTitle + "," + editSourceUserData.fixedInfo.deviceIcon + "," + String.Format(editSourceUserData.fixedInfo.mixItems, deviceList.NumOfItem.ToString()) + "," + dataList[curFocusedIndex].GetDeviceData().name + ".";
                        firstRead = false;
                    }
                    else
                    {
                        tts = dataList[curFocusedIndex].GetDeviceData().name + ".";
                    }
                    TtsWrapper.GetInstance().Play(tts);
                }
            }
        }

        /// <summary>
        /// Mirrors the layout: the list sits left of the field in left-to-right UI and right of it
        /// in right-to-left UI. The Left/Right cases in the key handlers follow the same rule.
        /// </summary>
        private void SetMoveFocusPolicy()
        {
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                deviceList.LeftFocusableView = nameInputfield;
                nameInputfield.RightFocusableView = deviceList;
            }
            else
            {
                deviceList.RightFocusableView = nameInputfield;
                nameInputfield.LeftFocusableView = deviceList;
            }
        }

        /// <summary>
        /// When the field has focus, its header label is spoken before the text. Otherwise only the
        /// text is read.
        /// </summary>
        private void PlayInputFieldTts()
        {
            if (!TtsWrapper.GetInstance().FlagEnable())
                return;

            var currFocusView = FocusManager.Instance.GetCurrentFocusView();
            if (currFocusView == nameInputfield)
            {
                tts = editSourceUserData.fixedInfo.editName + "," + nameInputfield.Text + ".";
            }
            else
            {
                tts = nameInputfield.Text + ".";
            }
            TtsWrapper.GetInstance().Play(tts);
        }

        private void UpdateCurrentLengthLabel(int currentLength, int maxLength)
        {
            currentNameLength.Text = currentLength.ToString() + "/" + maxLength.ToString();
        }

        /// <summary>
        /// Shows the icon of the selected row, not the focused one, and throws if SelectItemIndex
        /// has no matching dataList entry.
        /// </summary>
        private void UpdateDeviceIcon()
        {
            if (deviceList.SelectItemIndex < 0 || dataList.Count - 1 < deviceList.SelectItemIndex)
            {
                throw new Exception("deviceList.SelectItemIndex is invalid");
            }
            DeviceListItemData curItem = dataList[deviceList.SelectItemIndex];
            UpdateDeviceIconResourceUrl(curItem.GetDeviceData().iconPath);
        }

        /// <summary>
        /// The image is assigned only when the path differs, so repeated focus events with the same
        /// icon leave the image as it is.
        /// </summary>
        private void UpdateDeviceIconResourceUrl(string path)
        {
            if (deviceIcon.ResourceUrl != path)
            {
                deviceIcon.ResourceUrl = path;
            }
        }

        /// <summary>
        /// Releases the key grab, then disposes children before their parent layouts: the right
        /// column, the left column, the divider, the content row, the popup and finally the root.
        /// Handlers are unsubscribed before each component that owns them is disposed. Last, the
        /// timer is stopped and the static instance cleared.
        /// </summary>
        private void Dispose()
        {
            WidgetCommon.SetUnGrabKey();

            WidgetCommon.DisposeAndEraseComponent(ref rightSubTitle);

            if (nameInputfield != null)
            {
                nameInputfield.FocusGained -= InputFieldFocusGained;
                nameInputfield.KeyEvent -= InputFieldKey;
                nameInputfield.Execute -= InputFieldExecute;
                nameInputfield.InputPanelKey -= InputPanelKey;
                nameInputfield.TextChanged -= InputPanelTextChanged;
                nameInputfield.FocusChanged -= InputFieldFocusChanged;
                WidgetCommon.DisposeAndEraseComponent(ref nameInputfield);
            }
            WidgetCommon.DisposeAndEraseComponent(ref currentNameLength);

            WidgetCommon.DisposeAndEraseComponent(ref deviceIcon);
            WidgetCommon.DisposeAndEraseComponent(ref uiPlateRound);
            WidgetCommon.DisposeAndEraseLayout(ref deviceIconLayout);
            WidgetCommon.DisposeAndEraseLayout(ref rightContentLayout);

            WidgetCommon.DisposeAndEraseComponent(ref leftSubTitle);
            if (deviceList != null)
            {
                deviceList.FocusGained -= ListViewFocusGained;                
                deviceList.KeyEvent -= KeyEventHandlerForListVeiw;

                deviceList.ListEvent -= ListEventHandler;
                deviceList.ItemClickEvent -= OnItemClickEvent;
                WidgetCommon.DisposeAndEraseComponent(ref deviceList);
            }
            WidgetCommon.DisposeAndEraseLayout(ref leftContentLayout);

            WidgetCommon.DisposeAndEraseComponent(ref contentDivider);
            WidgetCommon.DisposeAndEraseLayout(ref dividerLayout);

            WidgetCommon.DisposeAndEraseLayout(ref contentLayout);

            if (editSourcePopup != null)
            {
                editSourcePopup.ButtonEvent -= ButtonEventHandler;
                editSourcePopup.KeyEvent -= KeyPressedHandlerForPopup;
                WidgetCommon.DisposeAndEraseComponent(ref editSourcePopup);
            }
            WidgetCommon.DisposeAndEraseLayout(ref editSourcePopupLayout);
            tts = null;
            timer?.Stop();
            timer = null;
            instance = null;
        }

        /// <summary>
        /// The timer is fetched lazily from the library, with this object registered as its
        /// handler. If the library is null, no countdown runs. Stop followed by Start always
        /// restarts the full 30 seconds. Any exception is logged, not thrown.
        /// </summary>
        private void UpdateTimer()
        {
            try
            {
                if (timer == null)
                {
                    timer = BPIFactory.GetInstance().GetLibrary()?.GetTimer(SHOW_TIME);
                    timer?.SetHandler(this);
                }
                timer?.Stop();
                timer?.Start();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't update timer " + e.Message);
            }
        }
        /// <summary>
        /// When the countdown expires, the popup is hidden the same way as with the Back key.
        /// </summary>
        public bool OnTimer()
        {
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.Disabled, false);
            return false;
        }

        public void OnShow()
        {
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Tears down the popup through Hide, which disposes it and clears the static instance.
        /// </summary>
        public void OnHide()
        {
            FSLogger.InfoC("");
            Hide();
        }
    }
}
