using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Constant;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The top bar of the notification centre: the title with the number of notifications, and the
    /// setting and delete-all icons. OK on an icon raises its click event; the delete-all icon is
    /// shown only while there are notifications.
    /// </summary>
    internal class NotificationCenterHeader : Layout
    {
        private readonly TextBox titleText;
        public ImageBox settingIcon;
        public ImageBox deleteAllIcon;
        private int notificationCount;

        public event Action SettingIconClick;
        public event Action DeleteIconClick;

        public NotificationCenterHeader() : base(LayoutTypes.FlexH)
        {
            Name = "NotificationCenterHeader";
            UnitSize = new UnitSize(52, 6);
            LayoutParam.ItemGap = 1;
            LayoutParam.Align = Aligns.CenterLeft;

            titleText = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "Title",
                UnitSize = new UnitSize(40, 6),
                PointSize = T24,
                Text = NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION,
            };
            Add(titleText);

            settingIcon = CreateIcon("SettingIcon", Resource.IconSetting, () => SettingIconClick?.Invoke());
            deleteAllIcon = CreateIcon("DeleteAllIcon", Resource.IconDeleteAll, () => DeleteIconClick?.Invoke());
        }

        /// <summary>The number in the title; with none left the delete-all icon goes away.</summary>
        public int NotificationCount
        {
            get => notificationCount;
            set
            {
                notificationCount = value;
                titleText.Text = NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION + (value > 0 ? $" ({value})" : string.Empty);
                if (value > 0)
                {
                    deleteAllIcon?.Show();
                }
                else
                {
                    deleteAllIcon?.Hide();
                }
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            settingIcon?.UnparentAndDispose();
            settingIcon = null;
            deleteAllIcon?.UnparentAndDispose();
            deleteAllIcon = null;
            base.Dispose(type);
        }

        private ImageBox CreateIcon(string name, string url, Action click)
        {
            var icon = new ImageBox
            {
                Name = name,
                UnitSize = new UnitSize(5, 5),
                ResourceUrl = url,
                Focusable = true,
            };
            icon.KeyEvent += (s, e) =>
            {
                if (e.IsPressed() && (e.Key.KeyPressedName == Resource.OKKey || e.Key.KeyPressedName == Resource.KeyPadEnterKey))
                {
                    ViewManager.Instance.ResetHideTimer();
                    click();
                    return true;
                }
                return false;
            };
            Add(icon);
            return icon;
        }
    }
}
