/*
 * Coordinates the app's popups: message boxes, toast popups and externally registered widgets,
 * plus the IPC requests that ask for them. Requests from other processes arrive through Received,
 * which turns a Bundle into a MessageBox or ToastPopup and hands it to the public Show methods;
 * most of these post the real view call to the event loop. A message box requested while
 * CurrentState.Shown is false is parked until CheckDelayedMessageBox runs. InitWidget and
 * DisposeWidget add and remove subscriptions on the singleton popup views, whose visibility
 * changes are rebroadcast as view events. Button presses in IPC-built boxes are reported back to
 * the sending process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class WidgetManager : IReceived
    {
        /// <summary>
        /// Registered external widgets, in registration order; ShowToastPopup drops non-custom
        /// toasts while this list is non-empty.
        /// </summary>
        private List<ExternalWidget> listWidget = new List<ExternalWidget>();

        /// <summary>
        /// Holds at most one pending box: a second request made while not shown overwrites the
        /// first.
        /// </summary>
        private MessageBox delayedMessageBox = null;

        /// <summary>
        /// Set once by InitWidgetLoader and never reset here.
        /// </summary>
        private WidgetLoader instanceLoader = null;

        /// <summary>
        /// Relays launcher toasts raised by ToastPopupView; with no subscriber the toast is
        /// silently dropped.
        /// </summary>
        internal event Action<PopupToast>
            ShowLauncherToastEvent = null;

        /// <summary>
        /// Same shape as ChangeVisible, which is what the popup views' VisibleChangeHandler events
        /// are given in InitWidget.
        /// </summary>
        public delegate void WidgetVisibleChangeHandler (
            bool bVisible,
            DimType dimType = DimType.FULL);

        /// <summary>
        /// Process name of the last IPC ShowMessageBox request; ButtonHandler sends every button
        /// press to this process, so it follows whichever sender came last.
        /// </summary>
        private string stubId = null;

        /// <summary>
        /// Registering with the IPC stub singleton is what makes Received get called for incoming
        /// requests.
        /// </summary>
        public WidgetManager()
        {
            Singleton<IPC_Stub>.GetInstance().RegisterListener(this);
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            FSLogger.DebugC("");

            // Contains uses the widget's equality, so registering the same widget twice throws
            // instead of adding a duplicate.
            if (listWidget.Contains(widget))
            {
                throw new Exception(
                    $"Widget({widget}) is already registered in BPI");
            }

            listWidget.Add(widget);
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            FSLogger.DebugC("");

            // An unknown widget is treated as a broken list: everything registered is cleared, not
            // just nothing removed.
            if (!listWidget.Contains(widget))
            {
                FSLogger.ErrorC("Widget isn't registered -> clear all widget list!");
                if (listWidget.Count > 0)
                {
                    listWidget.Clear();
                }
                return;
            }

            listWidget.Remove(widget);
        }

        internal void ChangeVisible(
            bool visible,
            DimType type = DimType.FULL)
        {
            // Becoming visible first hides any image toast so the two do not overlap; hiding skips
            // this step.
            if (visible == true)
            {
                FSLogger.DebugC("Remote Key guide dispose");
                HideImageToastPopup();
            }
            ViewEventHandler.GetInstance().SendViewEvent(
                ViewEvent.WIDGET_VISIBLE_CHANGCE,
                new ViewEventArgs(visible, type));
        }

        internal void HideExternalWidget()
        {
            // Works on a copy so a widget whose OnHide changes listWidget does not alter the list
            // being walked.
            List<ExternalWidget> listAllWidget
                = new List<ExternalWidget>(listWidget);

            listAllWidget.ForEach(
                (ExternalWidget item) => item.OnHide());
        }

        internal void InitWidget()
        {
            // Each call adds another subscription; DisposeWidget removes one per view, so calls
            // must be paired one to one.
            MessageBoxView.Instance.VisibleChangeHandler
                += ChangeVisible;

            ToastImagePopupView.Instance.VisibleChangeHandler
                += ChangeVisible;

            ToastInputTextPopupView.Instance.VisibleChangeHandler
                += ChangeVisible;

            ToastPopupView.Instance.ShowLauncherToastEvent
                += ShowLauncherToastPopup;
        }

        internal void InitWidgetLoader()
        {
            if (instanceLoader == null)
            {
                using (new CheckTime("Init WidgetLoader"))
                {
                    instanceLoader = Singleton<WidgetLoader>.GetInstance();
                }
            }
        }

        /// <summary>
        /// Unsubscribes before disposing each view; ToastDebugPopupView is only disposed because
        /// InitWidget never subscribed to it.
        /// </summary>
        internal void DisposeWidget()
        {
            MessageBoxView.Instance.VisibleChangeHandler
                -= ChangeVisible;
            MessageBoxView.Instance.Dispose();

            ToastPopupView.Instance.ShowLauncherToastEvent
                -= ShowLauncherToastPopup;
            ToastPopupView.Instance.Dispose();

            ToastImagePopupView.Instance.VisibleChangeHandler
                -= ChangeVisible;
            ToastImagePopupView.Instance.Dispose();

            ToastDebugPopupView.Instance.Dispose();

            ToastInputTextPopupView.Instance.VisibleChangeHandler
                -= ChangeVisible;
            ToastInputTextPopupView.Instance.Dispose();
        }

        public void HideWidget()
        {
            MessageBoxView.Instance.Hide();
            ToastImagePopupView.Instance.Hide();
            ToastInputTextPopupView.Instance.Hide();
            // Undoes the exit-key registration made when ShowMessageBox displays a box.
            KeyRegistrant.GetInstance().UnregisterExitKey();
        }

        internal void HideAll()
        {
            HideWidget();
            HideExternalWidget();
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            FSLogger.InfoC("");

            // When shown, display is posted to the event loop with the exit key registered first
            // and the window raised; otherwise the box waits in delayedMessageBox.
            if (CurrentState.Shown == true)
            {
                FSEventManager.Send(
                    (FSEventManager.Object o) => {
                        FSLogger.ErrorC("next loop");

                        KeyRegistrant.GetInstance().RegisterExitKey();
                        MessageBoxView.Instance.Show(msgBox);
                        Tizen.NUI.Window.Instance.Raise();
                    });
            }
            else
            {
                delayedMessageBox = msgBox;
                FSLogger.InfoC("now not shown. Delay message box");
            }
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            FSLogger.DebugC("");

            // CUSTOM-position toasts are shown at once on the calling thread; all others are
            // posted, and the widget check runs when the posted callback executes, not when it was
            // queued.
            if (toastPopup.ToastPosition() ==
                ToastPopup.Position.CUSTOM)
            {
                ToastPopupView.Instance.Show(toastPopup);
            }
            else
            {
                FSEventManager.Send(
                    (FSEventManager.Object o) => {
                        if (listWidget.Count > 0)
                        {
                            FSLogger.DebugC("Already widget exist");
                        }
                        else
                        {
                            ToastPopupView.Instance.Show(toastPopup);
                        }
                    });
            }
        }

        public void ShowLauncherToastPopup(PopupToast toast)
        {
            ShowLauncherToastEvent?.Invoke(toast);
        }
        
        internal void HideImageToastPopup()
        {
            ToastPopupView.Instance.HideImageToastPopup();
        }

        internal void HideToastPopup()
        {
            ToastPopupView.Instance.HideToastPopup();
        }

        internal void UpdateImageToastPopup(bool isPartial)
        {
            ToastPopupView.Instance.UpdateImageToastPopup(isPartial);
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            FSLogger.DebugC("");

            // Outside develop mode the toast is never shown, only its message logged.
            if (FSSystemProperty.IsDevelopMode)
            {
                FSEventManager.Send(
                    (FSEventManager.Object o) => {
                        // Only a null URL selects the debug view; an empty string still goes to
                        // the image view.
                        if (toastPopup.ImageUrl() == null)
                        {
                            ToastDebugPopupView.Instance.Show(toastPopup);
                        }
                        else
                        {
                            ToastImagePopupView.Instance.Show(toastPopup);
                        }
                    });
            }
            else
            {
                FSLogger.DebugC("It is not develope mode. Do not show error pop up");
                FSLogger.ErrorC("Error msg: %s1", toastPopup.Message());
            }
        }

        public void CheckDelayedMessageBox()
        {
            // Shows straight through MessageBoxView, without the event-loop hop or exit-key
            // registration done in ShowMessageBox, then clears the slot so the box is shown once.
            if (delayedMessageBox != null)
            {
                MessageBoxView.Instance.Show(delayedMessageBox);
                delayedMessageBox = null;
            }
        }

        internal void ShowPopupForAppRecorveryAtBoot()
        {
            using (new CheckTime("ShowPopupForAppRecorveryAtBoot"))
            {
                try
                {
                    int perfMode = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.COBA_OPTIMIZATION_MODE, out perfMode);
                    bool isFile = global::System.IO.File.Exists("/tmp/app_recovery_at_boot");
                    FSLogger.InfoC("perfmode = %d1, isFile = %s1", perfMode, isFile ? "T" : "F");
                    // Both conditions are needed: optimization mode must equal 1 and the marker
                    // file must exist; any exception from config or file access is logged and no
                    // box appears.
                    if ((1 == perfMode) && isFile)
                    {
                        // Show messagebox
                        List<MessageBox.Button> buttons = new List<MessageBox.Button> { new MessageBox.Button("Check") };

                        MessageBox popup = new MessageBox("App Recovery Mode Run", "", buttons);
                        ShowMessageBox(popup);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Compares only the runtime type's short name, without namespace, and stops at the first
        /// match.
        /// </summary>
        internal bool IsExternalMangoWidgetExist()
        {
            foreach (var wid in listWidget)
            {
                FSLogger.DebugC("%s1", wid.GetType().Name);
                if (wid.GetType().Name == "MangoAuthWidget")
                {
                    FSLogger.ErrorC("mango exists.");
                    return true;
                }
            }
            return false;
        }

        public void Received(string process,
            string funcName, Bundle data)
        {
            FSLogger.DebugC("%s1", funcName);
            // Requests with any other function name are ignored; both handled ones are skipped
            // while the given app id is in the foreground.
            switch (funcName)
            {
            case "ShowMessageBox":
                if (CommonApp.IsForeground("com.quavilor.tv.quicklaunch"))
                {
                    FSLogger.InfoC("QuickLaunch is running , Ignore MessageBox");
                    return;
                }
                // Recorded before parsing, so it is updated even if the Bundle turns out to be
                // malformed.
                this.stubId = process;
                ShowMessageBox(data);
                break;

            case "ShowToastPopup":
                if (CommonApp.IsForeground("com.quavilor.tv.quicklaunch"))
                {
                    FSLogger.InfoC("QuickLaunch is running , Ignore ToastPopup");
                    return;
                }
                ShowToastPopup(data);
                break;
            }
        }

        private void ButtonHandler()
        {
            // A negative index means no valid selection, and nothing is sent back.
            int selected = MessageBoxView.Instance.SelectedButtonIndex;
            int boxID = MessageBoxView.Instance.CurrentMsgBoxID;

            FSLogger.DebugC("%d1 : ", selected);
            if (selected < 0)
            {
                FSLogger.ErrorC("Wrong selected index");
                return;
            }

            Singleton<IPCManager>.GetInstance().InvokeMsgBoxButtonCB(boxID, selected, stubId);
        }

        private void ShowMessageBox(
            Bundle data)
        {
            try
            {
                data.TryGetItem("MSGTITLE", out string title);
                data.TryGetItem("MSGCONTENTS", out string contents);

                data.TryGetItem("MSGFOCUSINDEX", out string tempFocusIndex);
                // A missing key leaves the string null and int.Parse throws; the catch below logs
                // it and no box is shown.
                int focusIndex = int.Parse(tempFocusIndex, NumberStyles.Any, CultureInfo.InvariantCulture);

                data.TryGetItem("MSGIMG", out string imgPath);
                data.TryGetItem("MSGICON", out string iconPath);

                data.TryGetItem("MSGDIMTYPE", out string tempDimType);
                DimType dimType = (DimType)int.Parse(tempDimType, NumberStyles.Any, CultureInfo.InvariantCulture);

                data.TryGetItem("MSGBUTTONNUM", out string tempButtonNumber);
                int buttonNumber = int.Parse(tempButtonNumber, NumberStyles.Any, CultureInfo.InvariantCulture);
                List<MessageBox.Button> buttons = new List<MessageBox.Button>();

                // The count drives the key names: MSGBUTTONNUM "2" reads BUTTON0 and BUTTON1, each
                // wired to ButtonHandler.
                for (int i = 0; i < buttonNumber; i++)
                {
                    string bundleKeyNaem = "BUTTON" + i;
                    data.TryGetItem(bundleKeyNaem, out string button);
                    buttons.Add(new MessageBox.Button(button, ButtonHandler));
                }

                MessageBox messageBox = new MessageBox(
                    title, contents, buttons, focusIndex, dimType);

                data.TryGetItem("MsgBoxId", out string id);
                messageBox.ID = int.Parse(id, NumberStyles.Any, CultureInfo.InvariantCulture);

                data.TryGetItem("MsgBoxType", out string type);
                MessageBox.MsgType msgType
                    = (MessageBox.MsgType)(int.Parse(type, NumberStyles.Any, CultureInfo.InvariantCulture));
                messageBox.SetType(msgType);

                // Extra contents are optional: MsgExtraNum "3" reads MsgExtraContent0 to
                // MsgExtraContent2, while absent, zero or negative adds nothing.
                if (data.TryGetItem("MsgExtraNum", out tempButtonNumber))
                {
                    int extraNumber = int.Parse(tempButtonNumber, NumberStyles.Any, CultureInfo.InvariantCulture);
                    if (0 < extraNumber)
                    {
                        List<string> contentList = new List<string>();

                        for (int i = 0; i < extraNumber; i++)
                        {
                            string bundleKeyNaem = "MsgExtraContent" + i;
                            data.TryGetItem(bundleKeyNaem, out string content);
                            contentList.Add(content);
                        }

                        messageBox.SetExtraContents(contentList);
                    }
                }

                // Image and icon are applied only when non-empty, so absent keys keep the
                // MessageBox defaults.
                if (!string.IsNullOrEmpty(imgPath))
                {
                    messageBox.SetImage(imgPath);
                }

                if (!string.IsNullOrEmpty(iconPath))
                {
                    messageBox.SetIconImage(iconPath);
                }

                // Resolves to the public overload, which applies the shown or delayed rule.
                ShowMessageBox(messageBox);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private void ShowToastPopup(Bundle data)
        {
            try
            {
                data.TryGetItem("TOASTMSG", out string message);
                data.TryGetItem("TOASTIMG", out string imageUrl);
                data.TryGetItem("TOASTBGIMG", out string bgImageUrl);

                data.TryGetItem("TOASTTYPE", out string tempType);
                ToastPopup.Type type
                    = (ToastPopup.Type)int.Parse(tempType, NumberStyles.Any, CultureInfo.InvariantCulture);

                data.TryGetItem("TOASTPOS", out string tempPosition);
                ToastPopup.Position position
                    = (ToastPopup.Position)int.Parse(tempPosition, NumberStyles.Any, CultureInfo.InvariantCulture);

                data.TryGetItem("TOASTTIME", out string tempTime);
                // NumberStyles.Any accepts group separators, so "1,000" parses to 1000; a negative
                // value overflows uint and is caught below.
                uint time
                    = uint.Parse(tempTime, NumberStyles.Any, CultureInfo.InvariantCulture);

                ToastPopup toastPopup
                    = new ToastPopup(message, type, position, time);

                if (!string.IsNullOrEmpty(imageUrl))
                {
                    toastPopup.SetImageUrl(imageUrl);
                }

                if (!string.IsNullOrEmpty(bgImageUrl))
                {
                    toastPopup.SetBGImageUrl(bgImageUrl);
                }

                // The view state changes only if a ViewController resolves; the toast is shown
                // either way.
                Singleton.Resolve<ViewController>()?.ShowToastPopupState();
                ShowToastPopup(toastPopup);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

    }
}
