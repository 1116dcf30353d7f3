/*
 * Runs a four-digit PIN bottom popup. CreatePopup builds a PinPopupLayout, hooks PIN input,
 * visibility and TTS focus callbacks, and chooses title and message texts from the PinPopupKind it
 * receives. DisposePopup unhooks those same callbacks. Each PIN input event counts the filled
 * digits and compares the count with previousIndex to decide whether a digit was added or deleted,
 * then speaks that through TTS. When four digits are in, they are compared with the PIN string
 * read from vconf. A match hides the popup through a 100 ms one-shot timer on the main thread and
 * sends Hide with the kind; a mismatch clears the digits and shows a retry message.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.ChannelManagerTextResources;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    internal class PinPopupViewModel : CustomPopupViewModel
    {
        private PinPopupLayout? popupLayout = null;
        /// <summary>
        /// Used both to count entered digits and as the number filled into the spoken and displayed
        /// length hints.
        /// </summary>
        public const int PINLength = 4;
        /// <summary>
        /// Digit count seen at the previous input event. It starts at -1, so the first digit (count
        /// 1) is read as an addition, and it is set to 0 after each full four-digit entry.
        /// </summary>
        private int previousIndex;
        /// <summary>
        /// vconf key whose string value GetPin returns as the expected PIN.
        /// </summary>
        private string VCONF_KEY_PIN = "db/menu/system/change_pin";
        private OneShotTimer? oneShotTimer = null;
        /// <summary>
        /// Set by CreatePopup only when it receives a PinPopupKind; HidePinPopup sends it with the
        /// Hide event.
        /// </summary>
        private PinPopupKind kind;

        public PinPopupViewModel() : base(Event.PopupShown)
        {
            Logger.Debug("");
            previousIndex = -1;
        }

        private void OnPropertySet(object? sender, PropertyChangedEventArgs e)
        {
            Logger.Debug($"PinInputEvent {sender} PropertyChangedEventArgs:{e}");
        }

        private void OnPinPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            Logger.Debug($"PinInputEvent {sender} PropertyChangedEventArgs:{e}");
        }

        ~PinPopupViewModel()
        {
            Logger.Debug("");
            Dispose();
        }

        /// <summary>
        /// Releases base resources, then the popup layout and its handlers, then the hide timer if
        /// one was created.
        /// </summary>
        public override void Dispose()
        {
            Logger.Debug("");
            base.Dispose();
            DisposePopup();

            if (oneShotTimer != null)
            {
                oneShotTimer.Dispose();
            }
        }

        /// <summary>
        /// Handlers and the TTS callback are removed before the layout is disposed. Setting
        /// popupLayout to null makes any repeated call a no-op.
        /// </summary>
        public override void DisposePopup()
        {
            Logger.Debug("");

            if (popupLayout != null)
            {
                TTSManager.Instance.RemoveTSCallback(popupLayout.Pin.Name);
                popupLayout.Pin.PinInputEvent -= OnPinInputEvent;
                popupLayout.VisibilityChanged -= OnVisibilityChanged;
                popupLayout.Dispose();
                popupLayout = null;
            }
        }

        protected override void HandleOnButton0(object? eventData, object? userData)
        {
            Logger.Debug("");
            base.HandleOnButton0(eventData, userData);
        }

        /// <summary>
        /// Counts leading slots that are not -1, where -1 marks an empty slot, stopping at
        /// PINLength or at the first -1. For example, [3,7,-1,-1] gives 2. The array needs at least
        /// PINLength elements unless a -1 ends the scan earlier.
        /// </summary>
        private static int PinDigitsEntered(int[] digits)
        {
            int count = 0;

            while ((count < PINLength) && (digits[count] != -1))
            {
                count++;
            }

            return count;
        }

        private void OnPinInputEvent(object? sender, int index)
        {
            Logger.Debug($"PinInputEvent {sender} PIN:{index}");

            int[]? pinValue = null;

            if (sender is PinBase pinBase)
            {
                pinValue = pinBase.GetInputtedPins();
                if (pinValue is null)
                {
                    Logger.Error("Fail to GetInputtedPins");
                    return;
                }

                Logger.Debug($"pinValue={pinValue}");

                // The incoming index is replaced by the filled-digit count, so the event's own
                // value is used only in the log line above.
                index = PinDigitsEntered(pinValue);

                Logger.Debug($"PinInputEvent {sender} PinDigitsEntered:{index}");

                StringBuilder tmpBuilder = new StringBuilder();

                // A higher count means a digit was typed. The announcement uses the singular text
                // when the count is 1 and the plural text otherwise; for example, previousIndex 2
                // and count 3 gives the plural text formatted with 3.
                if (index > previousIndex)
                {
                    tmpBuilder.Append(string.Format((index == 1) ? ChannelManagerTextResources.TextResources.Resources.TV_SID_PRINCIPLE_MIX_CEJUL_STAR_ENTERED : ChannelManagerTextResources.TextResources.Resources.TV_SID_PRINCIPLE_MIX_CEJUL_STARS_ENTERED, index));
                    if (index == PINLength)
                    {
                        string pin = GetPin();
                        // Concatenates every element in order, for example [1,2,3,4] gives "1234".
                        // That string is then compared ordinally with the stored PIN.
                        string? strPinValue = PinToString(pinValue);

                        if (pin.Equals(strPinValue))
                        {
                            Logger.Debug("Pin is valid");
                            // The hide runs 100 ms later and is marshalled to the main thread
                            // through ChannelManagerApp.BeginInvokeOnMainThread.
                            oneShotTimer = new OneShotTimer(100, () => ChannelManagerApp.BeginInvokeOnMainThread(() => HidePinPopup()));
                            oneShotTimer.Start();
                            previousIndex = 0;
                            // Returning here skips the TTS announcement, so a correct PIN is not
                            // spoken.
                            return;
                        }

                        Logger.Debug("Pin is invalid");
                        // Clearing the digits and setting previousIndex to 0 below makes the next
                        // typed digit count as an addition again.
                        pinBase.ResetPins();

                        popupLayout!.PopupBottom.MessageText = TextResources.Resources.TV_SID_NAGSAM_PIN_ENTERED_INCORRECT_TRY_AGAIN_KR_PRINCIPLE;
                        tmpBuilder.Append($", {popupLayout.PopupBottom.MessageText}");
                        previousIndex = 0;
                    }
                    else
                    {
                        previousIndex = index;
                    }
                }
                else if (index < previousIndex)
                {
                    // A lower count means a digit was deleted. When the count reaches 0, the
                    // spoken text also states the required PIN length.
                    tmpBuilder.Append(ChannelManagerTextResources.TextResources.Resources.TV_SID_CMS_DELETED);
                    if (index == 0)
                    {
                        tmpBuilder.Append($". {string.Format(ChannelManagerTextResources.TextResources.Resources.COM_SID_PRINCIPLE_MIX_CDJUN_PIN_ENTERED_DELETED_PIN_MUST_DIGITS_LENGTH, PINLength)}");
                    }
                    previousIndex = index;
                }
                else
                {
                    Logger.Warning("");
                }

                // Speaks the text assembled above; when the count did not change, the builder is
                // empty.
                TTSManager.Instance.Speak(tmpBuilder.ToString());
            }
        }

        private string PinToString(int[] pinValue)
        {
            StringBuilder sb = new StringBuilder();

            for (int index = 0; index < pinValue.Length; index++)
            {
                sb.Append(pinValue[index].ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// TTS text for when the PIN view gets focus: the current message followed by the
        /// required-length hint.
        /// </summary>
        private string OnSetFocusPinPopup(Tizen.TV.FLUX.Component.Component component, object? data)
        {
            return $"{popupLayout!.PopupBottom.MessageText} {string.Format(TextResources.Resources.TV_SID_BIXBY_CLIENT_MIX_PIN_MUST_BE_DIGITS_IN_LENGTH, PINLength)}";
        }

        private string GetPin()
        {
            return Vconf.GetString(VCONF_KEY_PIN);
        }

        public override (Tizen.TV.FLUX.Component.Layout, PopupBase) CreatePopup(Layer popupLayer, object? additionalInformation)
        {
            Logger.Debug("");

            popupLayout = new PinPopupLayout(popupLayer, LayoutTypes.Bottom);
            popupLayout.BindingContext = this;
            popupLayout.Pin.PinInputEvent += OnPinInputEvent;

            TTSManager.Instance.AddTTSCallback(popupLayout.Pin.Name, OnSetFocusPinPopup);

            popupLayout.PopupBottom.FocusedButtonIndex = 1;
            popupLayout.PopupBottom.ButtonCount = 1;
            popupLayout.VisibilityChanged += OnVisibilityChanged;

            // PINLock and PINConfirmDelete get their own texts, and any other kind gets the unlock
            // texts. Information that is not a PinPopupKind sets only the lock title and leaves
            // kind unchanged.
            if (additionalInformation is PinPopupKind)
            {
                PinPopupKind? kind = (PinPopupKind?)additionalInformation;
                this.kind = (PinPopupKind)kind!;

                if (kind == PinPopupKind.PINLock)
                {

                    popupLayout.PopupBottom.TitleText = TextResources.Resources.SID_LOCK;
                    popupLayout.PopupBottom.MessageText = TextResources.Resources.COM_TV_SID_ENTER_PIN_LOCK_SELECTED_ITEM;
                }
                else if (kind == PinPopupKind.PINConfirmDelete)
                {

                    popupLayout.PopupBottom.TitleText = TextResources.Resources.SID_DELETE;
                    popupLayout.PopupBottom.MessageText = TextResources.Resources.TV_SID_TO_DELETE_LOCKED_CHANNEL_ENTER_PIN_MSG;
                }
                else
                {

                    popupLayout.PopupBottom.TitleText = TextResources.Resources.SID_UNLOCK;
                    popupLayout.PopupBottom.MessageText = TextResources.Resources.COM_TV_SID_ENTER_PIN_UNLOCK_SELECTED_ITEM;
                }
            }
            else
            {
                Logger.Error("Unknown additional information");
                popupLayout.PopupBottom.TitleText = TextResources.Resources.SID_LOCK;
            }
            popupLayout.PopupBottom.SetButtonText(0, TextResources.Resources.SID_CANCEL);

            return (popupLayout, popupLayout.PopupBottom);
        }

        /// <summary>
        /// Becoming visible moves focus to the PIN view so number input reaches it.
        /// </summary>
        private void OnVisibilityChanged(object? sender, View.VisibilityChangedEventArgs e)
        {
            Logger.Debug($"OnVisibilityChanged {e.Visibility}");

            if (e.Visibility == true)
            {
                Logger.Debug("SetFocus");
                FocusManager.Instance.SetCurrentFocusView(popupLayout!.Pin);
            }
        }

        internal void SetFocusToPinView()
        {
            Logger.Debug("SetFocus");
            FocusManager.Instance.SetCurrentFocusView(popupLayout!.Pin);
        }

        /// <summary>
        /// The number pad is hidden first, then the Hide event is sent with the kind this popup was
        /// created for.
        /// </summary>
        private void HidePinPopup()
        {
            Logger.Debug("call HideNumberPad");

            popupLayout!.Pin.HideNumberPad();

            Logger.Debug("after HideNumberPad");

            EventManager.Instance.SendEvent(Event.Hide, kind);
        }
    }
}
