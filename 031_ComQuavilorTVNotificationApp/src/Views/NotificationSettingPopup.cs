using System;
using System.Collections.Generic;
using Com.Quavilor.TV.NotificationApp.Common;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Voice;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Constant;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// The notification settings popup: one switch (a check tile) per registered service and a close
    /// button. OK on a service switches it on or off (NotificationSetting.SetServiceOnOff); a notification
    /// of a service that is off is refused. The popup opens focused on ServiceNameToFocus (service name
    /// or id) when given. Back, Exit, the close button or the timeout close it.
    /// </summary>
    internal class NotificationSettingPopup : NotificationView
    {
        private Layout rootLayout;
        private ButtonBasicText closeButton;
        private readonly Dictionary<TextTileSingleLine, ServiceInfo> tiles = new Dictionary<TextTileSingleLine, ServiceInfo>();
        private string serviceNameToFocus;

        public NotificationSettingPopup() : base("SettingPopup", 60000, false)
        {
        }

        /// <summary>The service to focus; set while the popup is shown, it moves the focus there.</summary>
        public string ServiceNameToFocus
        {
            get => serviceNameToFocus;
            set
            {
                serviceNameToFocus = value;
                if (State == InstanceState.Created && ViewManager.Instance.Current == this)
                {
                    LastFocused = null;
                    SetFocus();
                }
            }
        }

        public override View GetUIView() => rootLayout;

        protected override void OnCreate()
        {
            AppStatus.CurrentStatus = Status.Setting;

            rootLayout = new Layout(LayoutTypes.FlexV) { Name = "NotificationSettingPopup" };
            rootLayout.LayoutParam.Align = Aligns.TopCenter;
            rootLayout.LayoutParam.ItemGap = 1;
            rootLayout.LayoutParam.Padding = new Padding(4, 4, 4, 4);
            rootLayout.Add(new TextBox("C_TextBoxSingleLine_01") { Name = "Title", Text = NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION, PointSize = T24, UnitSize = new UnitSize(44, 6) });

            foreach (ServiceInfo service in NotificationSetting.Services)
            {
                var tile = new TextTileSingleLine("C_TextTileSingleLine_01")
                {
                    Name = service.service_id,
                    MainText = string.IsNullOrEmpty(service.service_name) ? service.service_id : service.service_name,
                    Checked = service.service_onoff_option,
                    UnitSize = new UnitSize(44, 6),
                };
                tile.Execute += OnServiceTileExecuted;
                tiles.Add(tile, service);
                rootLayout.Add(tile);
            }

            closeButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Text = NotificationAppTextResources.Resources.COM_SID_CLOSE,
                UnitSize = new UnitSize(44, 6),
            };
            closeButton.Execute += (s, e) => Destroy(KPILogger.CloseType.ClickButton);
            rootLayout.Add(closeButton);

            rootLayout.UnitSize = new UnitSize(52, 8 + 6 + tiles.Count * 7 + 7);
            NotificationApp.Instance.RootView.Add(rootLayout);
            rootLayout.UpdateLayout();
            NotificationApp.Instance.RootView.UpdateLayout();
        }

        private void OnServiceTileExecuted(object sender, Component.ExecuteEventArgs e)
        {
            if (!(sender is TextTileSingleLine tile) || !tiles.TryGetValue(tile, out ServiceInfo service))
            {
                return;
            }
            bool on = !service.service_onoff_option;
            NotificationSetting.SetServiceOnOff(service, on);
            tile.Checked = on;
            NotiLogger.Info($"{service.service_id} -> {on}");
            KPILogger.SendKPILog(KPILogger.CategoryType.ON_OFF_SETTING, new Dictionary<string, string>
            {
                { "svc_id", service.service_id },
                { "value", on ? "on" : "off" },
            });
            if (SystemConfig.IsTTSON)
            {
                TtsHelper.Instance.PlayVoiceGuide(TtsHelper.Instance.BuildVoiceGuideSelectionText(tile.MainText, on));
            }
        }

        protected override void OnFocusGained()
        {
            AppStatus.CurrentStatus = Status.Setting;
            ViewManager.Instance.RegisterUsedKeys();
            View target = null;
            foreach (var pair in tiles)
            {
                if (target == null || pair.Value.service_name == serviceNameToFocus || pair.Value.service_id == serviceNameToFocus)
                {
                    target = pair.Key;
                    if (pair.Value.service_name == serviceNameToFocus || pair.Value.service_id == serviceNameToFocus)
                    {
                        break;
                    }
                }
            }
            FocusManager.Instance.SetCurrentFocusView(target ?? closeButton);
        }

        protected override void OnDestroy(object hint = null)
        {
            var closeType = hint is KPILogger.CloseType type ? type : KPILogger.CloseType.Etc;
            KPILogger.SendKPILog(KPILogger.CategoryType.NOTI_SETTING, new Dictionary<string, string>
            {
                { "du", KPILogger.Util.GetDurationSec(creationTime).ToString() },
                { "ct", closeType.ToString() },
            });
            foreach (TextTileSingleLine tile in tiles.Keys)
            {
                tile.Execute -= OnServiceTileExecuted;
            }
            tiles.Clear();
            rootLayout?.UnparentAndDispose();
            rootLayout = null;
            closeButton = null;

            // Over the centre, the centre comes back; alone, the app goes to the background.
            if (ViewManager.Instance.NotiCenter == null)
            {
                AppStatus.CurrentStatus = Status.Destroyed;
                ViewManager.Instance.UnregisterUsedKeys();
                Window.Instance.SetAcceptFocus(false);
                AppStatus.TryExitAfter(3);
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
