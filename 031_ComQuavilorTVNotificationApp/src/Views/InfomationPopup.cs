using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Constant;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// A dialog over the notification centre made from a PopupViewModel: title, message and a row of
    /// buttons. A button closes the dialog and then runs its action (e.g. delete all); Back, Exit or the
    /// timeout close it without action.
    /// </summary>
    internal class InfomationPopup : NotificationView
    {
        private readonly PopupViewModel model;
        private Layout rootLayout;
        private readonly List<ButtonBasicText> buttons = new List<ButtonBasicText>();

        public InfomationPopup(PopupViewModel model) : base("InfomationPopup", 60000, false)
        {
            this.model = model ?? new PopupViewModel();
        }

        public override View GetUIView() => rootLayout;

        protected override void OnCreate()
        {
            rootLayout = new Layout(LayoutTypes.FlexV)
            {
                Name = "InfomationPopup",
                UnitSize = new UnitSize(52, 28),
            };
            rootLayout.LayoutParam.Align = Aligns.TopCenter;
            rootLayout.LayoutParam.ItemGap = 2;
            rootLayout.LayoutParam.Padding = new Padding(4, 4, 4, 4);
            rootLayout.Add(new TextBox("C_TextBoxSingleLine_01") { Name = "Title", Text = model.Title, PointSize = T24, UnitSize = new UnitSize(44, 5) });
            rootLayout.Add(new TextBox("C_TextBoxMultiLine_01") { Name = "Message", Text = model.Message, PointSize = T20, MultiLine = true, UnitSize = new UnitSize(44, 8) });

            var buttonLayout = new Layout(LayoutTypes.FlexH) { Name = "Buttons", UnitSize = new UnitSize(44, 6) };
            buttonLayout.LayoutParam.ItemGap = 2;
            buttonLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.Add(buttonLayout);
            for (int i = 0; i < model.ButtonCount; i++)
            {
                PopupViewModel.Button info = model.GetButton(i);
                var button = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    Text = info.Text,
                    UnitSize = new UnitSize(model.ButtonCount == 1 ? 44 : 21, 6),
                };
                button.Execute += (s, e) => OnButtonExecuted(info);
                buttons.Add(button);
                buttonLayout.Add(button);
            }

            NotificationApp.Instance.RootView.Add(rootLayout);
            rootLayout.UpdateLayout();
            NotificationApp.Instance.RootView.UpdateLayout();
        }

        private void OnButtonExecuted(PopupViewModel.Button info)
        {
            NotiLogger.Info("button : " + info.Text);
            Destroy(KPILogger.CloseType.ClickButton);
            info.ClickAction?.Invoke();
        }

        protected override void OnDestroy(object hint = null)
        {
            buttons.Clear();
            rootLayout?.UnparentAndDispose();
            rootLayout = null;
        }

        protected override void OnFocusGained()
        {
            ViewManager.Instance.RegisterUsedKeys();
            if (buttons.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(buttons[0]);
            }
        }

        public override void OnExitKeyReceived(string key)
        {
            Destroy(key == Resource.ExitKey ? KPILogger.CloseType.Exit : KPILogger.CloseType.Return);
        }

        public override void OnTimeOut() => Destroy(KPILogger.CloseType.Timeout);

        protected override void OnUpdate() { }

        public override void OnNotificationAdded(NotificationInfo info) { }

        public override void OnNotificationUpdated(NotificationInfo info) { }

        public override void OnNotificationDeleted(int uniqueID) { }
    }
}
