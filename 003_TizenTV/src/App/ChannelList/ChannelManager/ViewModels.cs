using System;
using Tizen.NUI;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Base of the popups a view model builds itself (PopupManager.CreateCustomPopup): the events its two buttons
    /// send (PopupManager sends them on a press); the first button's event is handled by HandleOnButton0.
    /// </summary>
    internal abstract class CustomPopupViewModel : ICustomPopupCreator
    {
        protected CustomPopupViewModel(Event button0Event, Event button1Event = Event.NotDefined)
        {
            Button0Event = button0Event;
            Button1Event = button1Event;
            EventManager.Instance.RegisterEvent(Button0Event, HandleOnButton0);
        }

        public Event Button0Event { get; protected set; }

        public Event Button1Event { get; protected set; }

        public abstract (Layout, PopupBase) CreatePopup(Layer popupLayer, object additionalInformation);

        public virtual void DisposePopup() { }

        public virtual void Dispose()
        {
            EventManager.Instance.UnregisterEvent(Button0Event, HandleOnButton0);
        }

        /// <summary>The first button (Cancel on a PIN popup) closes the popup.</summary>
        protected virtual void HandleOnButton0(object eventData, object userData)
        {
            ChannelManagerApp.PopupManager.Hide(true);
        }
    }

    /// <summary>The PIN popup at the bottom of the screen: a 4-digit PIN entry over a popup with title and message.</summary>
    internal class PinPopupLayout : RootLayout
    {
        public PinPopupLayout(Layer parent, LayoutTypes type) : base(parent, type)
        {
            Name = "PinPopupLayout";
            PopupBottom = new PopupBase("P_PopupBottom_01") { Name = "PopupBottom" };
            Pin = new Pin1Line((uint)PinPopupViewModel.PINLength) { Name = "PinPopupPin" };
            PopupBottom.Add(Pin);
            Add(PopupBottom);
        }

        public PopupBase PopupBottom { get; }

        public PinBase Pin { get; }
    }

    /// <summary>The programme information (title, time, description) of the focused channel beside the preview.</summary>
    public class ProgramInfoViewModel
    {
        private readonly LayoutManager layoutManager;

        public ProgramInfoViewModel(LayoutManager layoutManager)
        {
            this.layoutManager = layoutManager;
        }

        public void UpdateProgramInfo(ChannelItemData channelItemData)
        {
            var root = layoutManager?.MainLayout?.RootLayout;
            if (root == null)
            {
                return;
            }
            root._componentC_TextBoxSingleLine_01_AAA39C3F.Text = channelItemData == null ? string.Empty : $"{channelItemData.ChannelNumber} {channelItemData.ChannelName} {channelItemData.Title}".Trim();
            root._componentC_TextBoxMultiLine_01_D5AC46AC.Text = channelItemData?.ProgramDetailInfo ?? string.Empty;
        }
    }

    /// <summary>
    /// The satellite search popup: the search criteria are entered there and sent as SEARCH_EXECUTE_EVENT with a
    /// SatelliteSearchInfo.
    /// </summary>
    public class SearchPopupViewModel
    {
        public SearchPopupViewModel(LayoutManager layoutManager)
        {
        }

        public bool IsShown { get; private set; }

        public void ShowPopup()
        {
            IsShown = true;
            EventManager.Instance.SendEvent(Event.SEARCH_EXECUTE_EVENT, new SatelliteSearchInfo());
        }

        public void HidePopup() => IsShown = false;

        public void Dispose() => HidePopup();
    }

    /// <summary>What is spoken for the channel manager's items (screen reader).</summary>
    public class TTSLogic : ITTSLogic
    {
        public enum ReadContentOption
        {
            MainView,
            SwitchView,
        }

        public enum ReadContentSubOption
        {
            FirstEntry,
            NextEntry,
        }

        public static TTSLogic Instance { get; } = new TTSLogic();

        public static ReadContentOption readContentOption = ReadContentOption.MainView;
        public static ReadContentSubOption readContentSubOption = ReadContentSubOption.FirstEntry;
        public static ulong lastFocusedChannelServiceId;
        public static ChannelItemData FirstFilteredChannel;
        public static int FilteredChannelCount;
        public static string RenamedChannel;

        /// <summary>The event of the last button pressed (what is spoken after an action depends on it).</summary>
        public Event lastButtonClickedEvent = Event.NoEvent;

        public string DisabledText => ", disabled";

        public void Init() { }

        public void UnInit() { }

        public static string ChannelItemNumberAndName(ChannelItemData item) => item == null ? string.Empty : $"{item.ChannelNumber} {item.ChannelName}";

        public static string ChannelItemCheckoxCheckedUncheckedText(bool isChecked) => isChecked ? "checked" : "not checked";

        public static string ChannelItemText(ChannelItemData item, bool withCheckState = false)
        {
            if (item == null)
            {
                return string.Empty;
            }
            lastFocusedChannelServiceId = item.ServiceId;
            string text = ChannelItemNumberAndName(item);
            if (item.IsLocked)
            {
                text += ", locked";
            }
            if (withCheckState)
            {
                text += ", " + ChannelItemCheckoxCheckedUncheckedText(item.IsChecked);
            }
            return text;
        }
    }

    /// <summary>The voice-assistant link of the channel manager: no actions of its own; a reply is completed as is.</summary>
    public class BixbyControlForManager : BixbyControl
    {
        protected override void AddActionsExecutionsEvents() { }

        protected override void BixbySendResponseImpl(object eventData, object userData)
        {
            if (bixby != null && eventData is BixbyResponse data)
            {
                bixby.CompleteExecutionRequestHandler(data.responseKey,
                    data.status == BixbyResponseStatus.Success ? "{\"result_code\":\"SUCCESS\"}" : MakeFailureJson());
                EventManager.Instance.SendEvent(Event.BIXBY_AFTER_RESPONSE_SENT, data);
            }
        }
    }

    /// <summary>The channel-number entry box of the channel manager (over the generated keypad layout).</summary>
    public class NumberInputLayout : Tizen.TV.Prism.CHANNEL.MainNumberkeyCHListEx, INumberInputLayout
    {
        public NumberInputLayout(Layer layer) : base(layer, default(LayoutTypes), false)
        {
            TextBox = _componentC_TextBoxSingleLine_01_EFD52173;
            _componentC_ImageBox_01_CD05C6C4.ResourceUrl = CLResourceUtility.GetResourcePath(HighContrast.IsHighContrast
                ? CLResourceUtility.Resources.UniKeypadBackgroundNLHC : CLResourceUtility.Resources.UniKeypadBackgroundNL);
            Hide();
        }

        public TextBox TextBox { get; }

        public void CallDispose() => Dispose();

        public void ShowLayout() => Show();

        public void HideLayout() => Hide();
    }
}
