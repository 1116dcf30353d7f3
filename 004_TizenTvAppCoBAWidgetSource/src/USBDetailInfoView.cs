/*
 * Shows one popup with USB device details taken from a JSON string: device type and name rows, a
 * storage usage bar, an icon and a single button. Show deserializes the JSON, disposes any
 * previous view and registers the new one with the BPI factory, so the static instance field holds
 * at most one live view. The constructor builds the popup, icon, labels, progress bar and button
 * in a fixed order, speaks the content through TTS, requests visibility and starts a 30-second
 * timer. The timer, the button and the Back/Home keys all request hiding through VisibleChange,
 * and OnHide calls Hide, which unregisters and disposes the view and clears the instance.
 * TextLabelExtension turns a style name ending in BODY1 or BODY2 into text weight, point size and
 * colour theme.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Text.Json.Nodes;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    /// <summary>
    /// Label and value pair read from JSON. No serializer options are passed, so the JSON keys must
    /// match these property names exactly, including case.
    /// </summary>
    class Info
    {
        public string label { get; set; } = null;
        public string value { get; set; } = null;
    }

    /// <summary>
    /// Storage row. The sizes are strings made of a number followed by a unit suffix, as parsed by
    /// StringToSize.
    /// </summary>
    class Space
    {
        public string label { get; set; } = null;
        public string total_size { get; set; } = null;
        public string used_size { get; set; } = null;
    }
    /// <summary>
    /// Root of the deserialized JSON. The view reads members of device_type, name and space
    /// directly, so the JSON must supply all three objects. A key that is absent leaves its
    /// property null.
    /// </summary>
    class USBDetailInfo
    {
        public Info device_type { get; set; } = null;
        public Info name { get; set; } = null;
        public Space space { get; set; } = null;
        public string usb_icon { get; set; } = null;
        public string ok { get; set; } = null;
    }

    public class USBDetailInfoView: ExternalWidget
    {
        /// <summary>
        /// Sizes are in UnitSize units. The content area is ICON_LAYOUT_WIDTH + LABEL_WIDTH = 17 +
        /// 85 = 102 wide, which fits inside the popup width of 119.
        /// </summary>
        private static readonly int POPUP_WIDTH = 119;
        private static readonly int POPUP_HEIGHT = 65;
        private static readonly int CONTENT_LAYOUT_HEIGHT = 30;
        private static readonly int LABEL_WIDTH = 85;
        private static readonly int LABEL_HEIGHT = 6;
        private static readonly int ICON_LAYOUT_WIDTH = 17;
        private USBDetailInfo usbDetailInfo;

        /// <summary>
        /// JsonNode.Parse throws on malformed JSON, and nothing here catches it. The literal JSON
        /// null deserializes to null, which is logged and returns with any current popup left
        /// untouched. The old instance is unregistered and disposed before the new one is built, so
        /// two views never coexist.
        /// </summary>
        public static void Show(string UIJson)
        {
            JsonNode jsonNode = JsonNode.Parse(UIJson);
            USBDetailInfo usbDetailInfoData = JsonSerializer.Deserialize<USBDetailInfo>(jsonNode);
            if (usbDetailInfoData == null)
            {
                FSLogger.InfoC("parse json failed");
                return;
            }
            if (instance != null)
            {
                BPIFactory.GetInstance().UnregisterWidget(instance);
                instance.Dispose();
            }
            instance = new USBDetailInfoView(usbDetailInfoData);
            BPIFactory.GetInstance().RegisterWidget(instance);
        }
        /// <summary>
        /// Dispose sets instance to null, so after Hide, IsVisible returns false and the next Show
        /// builds a fresh view.
        /// </summary>
        public static void Hide()
        {
            BPIFactory.GetInstance().UnregisterWidget(instance);
            instance?.Dispose();
        }
        /// <summary>
        /// True only when a view exists, its popup exists and that popup's Visibility is true.
        /// </summary>
        internal static bool IsVisible()
        {
            return instance?.usbDetailInfoPopup?.Visibility == true;
        }

        private static USBDetailInfoView instance = null;

        private SourceWidgetPopupBottomNoTitle usbDetailInfoPopup = null;
        private RootLayout usbDetailInfoPopupLayout = null;
        private Layout usbIconLayout = null;
        private Layout contentLayout = null;
        private Layout usbInfoLayout = null;
        private SourceWidgetTextBox deviceTypeLabel = null;
        private SourceWidgetTextBox deviceTypeColon = null;
        private SourceWidgetTextBox deviceTypeValue = null;
        private SourceWidgetTextBox deviceNameLabel = null;
        private SourceWidgetTextBox deviceNameColon = null;
        private SourceWidgetTextBox deviceNameValue = null;
        private SourceWidgetTextBox spaceLabel = null;
        private SourceWidgetProgressBarWide progressView = null;

        private SourceWidgetUIPlateRound uiPlateRound = null;
        private SourceWidgetImageBox usbIcon = null;
        private Timer timer = null;



        /// <summary>
        /// The order matters. CreatePopup creates contentLayout, which the icon and content steps
        /// add into. The icon layout is added first, so it sits to the left of the info column.
        /// CreateContents creates usbInfoLayout, which CreateProgressView appends to. CreateButton
        /// must run before PlayTts, because the spoken text reads button 0. The timer period is
        /// 30000 ms.
        /// </summary>
        private USBDetailInfoView(USBDetailInfo usbDetailInfo) : base() {
            this.usbDetailInfo = usbDetailInfo;
            CreatePopup();
            CreateUSBIcon();
            CreateContents();
            CreateProgressView();
            CreateButton();
            usbDetailInfoPopupLayout.UpdateLayout();
            PlayTts();
            BPIFactory.GetInstance().VisibleChange(true, true, DimType.SPIMP_DIM_NONE);
            timer = new Timer(30000);
            timer.Tick += TimeUpHandler;
            timer.Start();
        }

        /// <summary>
        /// Fields are joined with single spaces and "button" is appended, e.g. "Type USB Name Disk
        /// Space 8GB 32GB OK button". The used size is spoken before the total size.
        /// </summary>
        private void PlayTts()
        {
            if(!TtsWrapper.GetInstance().FlagEnable()){
                return;
            }
            const string space = " ";
            string ttsString = usbDetailInfo.device_type.label + space
                + usbDetailInfo.device_type.value + space
                + usbDetailInfo.name.label + space
                + usbDetailInfo.name.value + space
                + usbDetailInfo.space.label + space
                + usbDetailInfo.space.used_size + space
                + usbDetailInfo.space.total_size + space
                + usbDetailInfoPopup.GetButtonText(0) + " button";
            TtsWrapper.GetInstance().Play(ttsString);
        }

        /// <summary>
        /// Returning false from a NUI Timer tick stops the timer, so the auto-hide request fires
        /// once.
        /// </summary>
        private bool TimeUpHandler(object source, Timer.TickEventArgs e)
        {
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.SPIMP_DIM_BACK);
            return false;
        }

        /// <summary>
        /// The timer is released first, so no tick can reach a view that is being torn down. Child
        /// components go before the layouts that hold them. The popup's handlers are detached
        /// before the popup is disposed. Fields are passed by ref so the helper can clear them.
        /// Clearing instance last lets Show and IsVisible see that no view exists.
        /// </summary>
        private void Dispose() {
            if (timer != null)
            {
                timer.Tick -= TimeUpHandler;
                timer.Dispose();
                timer = null;
            }
            WidgetCommon.DisposeAndEraseComponent(ref deviceTypeLabel);
            WidgetCommon.DisposeAndEraseComponent(ref deviceTypeColon);
            WidgetCommon.DisposeAndEraseComponent(ref deviceTypeValue);
            WidgetCommon.DisposeAndEraseComponent(ref deviceNameLabel);
            WidgetCommon.DisposeAndEraseComponent(ref deviceNameColon);
            WidgetCommon.DisposeAndEraseComponent(ref deviceNameValue);
            WidgetCommon.DisposeAndEraseComponent(ref spaceLabel);

            WidgetCommon.DisposeAndEraseComponent(ref progressView);

            WidgetCommon.DisposeAndEraseComponent(ref usbIcon);
            WidgetCommon.DisposeAndEraseComponent(ref uiPlateRound);

            WidgetCommon.DisposeAndEraseLayout(ref usbInfoLayout);
            WidgetCommon.DisposeAndEraseLayout(ref usbIconLayout);
            WidgetCommon.DisposeAndEraseLayout(ref contentLayout);

            if (usbDetailInfoPopup != null)
            {
                usbDetailInfoPopup.ButtonEvent -= ButtonEventHandler;
                usbDetailInfoPopup.KeyEvent -= KeyEventHandler;
                WidgetCommon.DisposeAndEraseComponent(ref usbDetailInfoPopup);
            }
            WidgetCommon.DisposeAndEraseLayout(ref usbDetailInfoPopupLayout);

            instance = null;
        }

        /// <summary>
        /// The root layout sits on the window's default layer and is centred. The popup's Custom
        /// area gets CONTENT_LAYOUT_HEIGHT as its height, loses its background and centres
        /// contentLayout inside it.
        /// </summary>
        private void CreatePopup()
        {
            usbDetailInfoPopupLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            usbDetailInfoPopupLayout.LayoutParam.Align = Aligns.Center;

            usbDetailInfoPopup = new SourceWidgetPopupBottomNoTitle(
                "P_PopupBasicBottom_02",
                new UnitSize(POPUP_WIDTH, POPUP_HEIGHT)
            );
            usbDetailInfoPopup.KeyEvent += KeyEventHandler;
            usbDetailInfoPopupLayout.Add(usbDetailInfoPopup);

            contentLayout = new Layout(LayoutTypes.Linear);
            contentLayout.UnitSize = new UnitSize(ICON_LAYOUT_WIDTH + LABEL_WIDTH, CONTENT_LAYOUT_HEIGHT);
            contentLayout.LayoutParam.ItemGap = 0;
            usbDetailInfoPopup.UpdateLayout();

            usbDetailInfoPopup.CustomHeight = CONTENT_LAYOUT_HEIGHT;
            Layout popupLayout = usbDetailInfoPopup.GetElement("Custom") as Layout;
            if (popupLayout != null)
            {
                popupLayout.ClearBackground();
                popupLayout.LayoutParam.Align = Aligns.Center;
            }

            usbDetailInfoPopup.AddToCustom(contentLayout);
        }

        /// <summary>
        /// Each row is label 42 + colon 1 + value 42 = 85 wide, which equals LABEL_WIDTH, so every
        /// row fills the linear info column. The items go in as type row, name row, space label and
        /// then the progress bar. An empty label or value is simply not added, but its colon always
        /// is.
        /// </summary>
        private void CreateContents()
        {
            usbInfoLayout = new Layout(LayoutTypes.Linear);
            usbInfoLayout.UnitSize = new UnitSize(LABEL_WIDTH, CONTENT_LAYOUT_HEIGHT);
            usbInfoLayout.LayoutParam.ItemGap = 0;
            contentLayout.Add(usbInfoLayout);
            contentLayout.UpdateLayout();

            deviceTypeLabel = CreateLabel(usbDetailInfo.device_type.label);
            deviceTypeColon = CreateColon();
            deviceTypeValue = CreateValue(usbDetailInfo.device_type.value);
            deviceNameLabel = CreateLabel(usbDetailInfo.name.label);
            deviceNameColon = CreateColon();
            deviceNameValue = CreateValue(usbDetailInfo.name.value);
            spaceLabel = CreateLabel(usbDetailInfo.space.label);
        }

        /// <summary>
        /// Returns null, with nothing added to the layout, when the text is null or empty, so the
        /// matching field stays null.
        /// </summary>
        private SourceWidgetTextBox CreateLabel(string text)
        {
            if(text != null && text != string.Empty)
            {
                SourceWidgetTextBox label = new SourceWidgetTextBox(
                    "C_TextBoxSingleLine_01",
                    new UnitSize(42, LABEL_HEIGHT),
                    text
                );
                label.BindStyle("R_WHITETEXT_BODY1");
                usbInfoLayout.Add(label);
                return label;
            }
            return null;

        }

        private SourceWidgetTextBox CreateColon()
        {
            SourceWidgetTextBox colonLabel = new SourceWidgetTextBox(
                "C_TextBoxSingleLine_01",
                new UnitSize(1, LABEL_HEIGHT),
                ":"
            );
            colonLabel.BindStyle("R_WHITETEXT_BODY1");
            usbInfoLayout.Add(colonLabel);
            return colonLabel;
        }

        /// <summary>
        /// Same rule as CreateLabel for null or empty text. Values are right-aligned so they end at
        /// the column's right edge.
        /// </summary>
        private SourceWidgetTextBox CreateValue(string text)
        {
            if(text != null && text != string.Empty)
            {
                SourceWidgetTextBox value = new SourceWidgetTextBox(
                    "C_TextBoxSingleLine_01",
                    new UnitSize(42, LABEL_HEIGHT),
                    text
                );
                value.BindStyle("R_WHITETEXT_BODY1");
                value.HorizontalAlign = HorizontalAlignment.End;
                usbInfoLayout.Add(value);
                return value;   
            }
            return null;
        }

        /// <summary>
        /// The bar shows used/total as a truncated percentage. For example, used "8GB" and total
        /// "32GB" give 8·1024³·100 / (32·1024³) = 25. A total that parses to 0 yields 0 instead of
        /// dividing by zero. The raw strings are shown unchanged as the value captions.
        /// </summary>
        private void CreateProgressView()
        {
            float totalSize = StringToSize(usbDetailInfo.space.total_size);
            float usedSize = StringToSize(usbDetailInfo.space.used_size);
            progressView = new SourceWidgetProgressBarWide(
                "C_ProgressBarWide_01",
                new UnitSize(LABEL_WIDTH, LABEL_HEIGHT)
            )
            {
                CurrentValue = totalSize == 0 ? 0 : (int)(usedSize * 100 / totalSize),
                CurrentValueText = usbDetailInfo.space.used_size,
                TotalValueText = usbDetailInfo.space.total_size
            };
            usbInfoLayout.Add(progressView);
            progressView.Show();
            usbInfoLayout.UpdateLayout();
        }

        /// <summary>
        /// The last two characters select the multiplier: TB gives 1024⁴, GB 1024³, MB 1024², KB
        /// 1024. For example, "1.5GB" becomes 1.5 × 1073741824 = 1610612736. Any other ending has
        /// only its final character removed, and the number is used unscaled, so "512B" gives 512.
        /// Only FormatException is caught and turned into 0. A null string, or one shorter than two
        /// characters, throws out of this method.
        /// </summary>
        private float StringToSize(string strSize)
        {
            float cvKB = 0;
            try
            {
                string strSpecial = strSize.Substring(strSize.Length - 2);
                int specialValue = 0;
                switch (strSpecial)
                {
                    case "TB":
                        specialValue = 4;
                        break;
                    case "GB":
                        specialValue = 3;
                        break;
                    case "MB":
                        specialValue = 2;
                        break;
                    case "KB":
                        specialValue = 1;
                        break;
                }
                string num = string.Empty;
                if (specialValue == 0)
                {
                    num = strSize.Substring(0, strSize.Length - 1);
                }
                else
                {
                    num = strSize.Substring(0, strSize.Length - 2);
                }
                    // Convert.ToSingle parses with the current culture, so the decimal separator
                    // in the JSON must match it.
                    cvKB = Convert.ToSingle(num);
                for (int i = 0; i < specialValue; i++)
                {
                    cvKB *= 1024;
                }
            }
            catch (FormatException e)
            {
                cvKB = 0;
                FSLogger.ErrorC("strSize: %s1", strSize);
                FSLogger.Error(e);
            }
            return cvKB;
        }

        /// <summary>
        /// A 12×12 rounded plate holds a 10×10 image loaded from usb_icon, inside a 17-wide layout
        /// aligned left-centre.
        /// </summary>
        private void CreateUSBIcon()
        {
            usbIconLayout = new Layout();
            usbIconLayout.UnitSize = new UnitSize(ICON_LAYOUT_WIDTH, CONTENT_LAYOUT_HEIGHT);
            usbIconLayout.LayoutParam.ItemGap = 0;
            usbIconLayout.LayoutParam.Align = Aligns.LeftCenter;
            contentLayout.Add(usbIconLayout);

            uiPlateRound = new SourceWidgetUIPlateRound(new UnitSize(12, 12));
            usbIconLayout.Add(uiPlateRound);
            
            usbIcon = new SourceWidgetImageBox(usbDetailInfo.usb_icon, new UnitSize(10, 10));
            uiPlateRound.Add(usbIcon);
        }

        /// <summary>
        /// One button labelled with the JSON "ok" text. Focus starts on it, so it can be pressed at
        /// once.
        /// </summary>
        private void CreateButton()
        {
            usbDetailInfoPopup.ButtonCount = 1;
            usbDetailInfoPopup.SetButtonText(0, usbDetailInfo.ok);
            usbDetailInfoPopup.ButtonEvent += ButtonEventHandler;
            usbDetailInfoPopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Only the Button event type requests hiding. Every other event type is ignored.
        /// </summary>
        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e) {
            PopupBase.EventTypes eventType = e.EventType;
            switch(eventType) {
                case PopupBase.EventTypes.Button:
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.SPIMP_DIM_BACK);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Back and Home presses are consumed (return true) and request hiding. A null key, a key
        /// release and every other key return false, which leaves the event unhandled here.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e) {
            if (e.Key == null){
                FSLogger.ErrorC("key is null");
                return false;
            }

            if(e.Key.State == Key.StateType.Down) {
                FSLogger.InfoC("%s1 is pressed", e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "XF86Back" || e.Key.KeyPressedName == "XF86Home") {
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.SPIMP_DIM_BACK);; 
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only logs. The view is fully built in the constructor.
        /// </summary>
        public void OnShow() {
            FSLogger.InfoC("");
        }

        /// <summary>
        /// Disposes the view whenever the platform hides the widget, whatever the cause.
        /// </summary>
        public void OnHide() {
            FSLogger.InfoC("");
            Hide();
        }
        
    }
    /// <summary>
    /// Style names are decoded from the text after the last underscore, e.g. "R_WHITETEXT_BODY1"
    /// gives "BODY1". BindStyle applies weight, point size and colour in that order, so an unknown
    /// suffix throws at the first step.
    /// </summary>
    public static class TextLabelExtension
    {
        internal static void BindStyle(this SourceWidgetTextBox self, string type)
        {
            self.TextWeight = GetTextWeight(type);
            self.PointSize = GetPointSize(type);
            self.ColorTheme = GetColorTheme(type);
        }

        private static string GetTextWeight(string type)
        {
            // With no underscore, LastIndexOf returns -1, so the whole name is compared. Only
            // BODY1 and BODY2 are accepted.
            string weight = type.Substring(type.LastIndexOf('_') + 1);
            switch (weight)
            {
                case "BODY1":
                    return "QuavilorOneUI_500";
                case "BODY2":
                    return "QuavilorOneUI_600";
                default:
                    throw new Exception("There is no such TextFont whose type is " + type);
            }
        }

        /// <summary>
        /// BODY1 and BODY2 map to different colour themes. Any other suffix throws.
        /// </summary>
        private static string GetColorTheme(string type)
        {
            string color = type.Substring(type.LastIndexOf('_') + 1);
            switch (color)
            {
                case "BODY1":
                    return "FC_White01";
                case "BODY2":
                    return "FC_White04";
                default:
                    throw new Exception("There is no such TextFont whose type is " + type);
            }
        }

        /// <summary>
        /// Both BODY1 and BODY2 share the same point size, Constant.T28. Any other suffix throws.
        /// </summary>
        private static int GetPointSize(string type)
        {
            string color = type.Substring(type.LastIndexOf('_') + 1);
            switch (color)
            {
                case "BODY1":
                case "BODY2":
                    return Constant.T28;
                default:
                    throw new Exception("There is no such TextFont whose type is " + type);
            }
        }
    }
}
