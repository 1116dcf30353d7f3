using System;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Constant;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The text area of one banner: title, description, the PIN line, the progress line of a progress
    /// notification and, in the centre, the time the notification was posted. Like ButtonContent it
    /// owns the layout it is given and disposes it.
    /// </summary>
    public class BannerContent : IDisposable
    {
        private const int TextWidth = 38;
        private const int LineHeight = 4;

        public Layout RootLayout { get; private set; }

        public TextBox TitleText { get; private set; }
        public TextBox DescriptionText { get; private set; }
        private TextBox pinText;
        private TextBox progressText;
        private TextBox timestampText;

        public BannerContent(Layout bgLayout, NotificationInfo notification)
        {
            RootLayout = bgLayout ?? throw new ArgumentNullException("argument is null");
            RootLayout.LayoutParam.ItemGap = 0;

            TitleText = CreateText("Title", notification.TitleText, T24);
            DescriptionText = CreateText("Description", notification.DescriptionText, T20);
            if (notification.HasPinInfo)
            {
                pinText = CreateText("Pin", notification.PinText, T24);
            }
            if (notification.BannerType == BannerViewType.Progress)
            {
                progressText = CreateText("Progress", ProgressText(notification), T20);
            }
        }

        /// <summary>Height of the text lines in units.</summary>
        public int UnitHeight
        {
            get
            {
                int height = 0;
                foreach (TextBox text in new[] { TitleText, DescriptionText, pinText, progressText, timestampText })
                {
                    if (text != null && text.Visibility)
                    {
                        height += (int)text.UnitSizeHeight;
                    }
                }
                return height;
            }
        }

        /// <summary>
        /// Shows a changed title or description (and progress); updateLayoutNeeded tells the caller
        /// that a line appeared, went or changed its line count.
        /// </summary>
        public void Update(NotificationInfo notification, out bool updateLayoutNeeded)
        {
            updateLayoutNeeded = false;
            if (notification == null)
            {
                return;
            }
            updateLayoutNeeded |= SetText(TitleText, notification.TitleText);
            updateLayoutNeeded |= SetText(DescriptionText, notification.DescriptionText);
            if (pinText != null && notification.HasPinInfo)
            {
                updateLayoutNeeded |= SetText(pinText, notification.PinText);
            }
            if (progressText != null)
            {
                UpdateProgressBar(notification);
            }
        }

        /// <summary>Shows the current progress of a progress notification (percent or remaining time).</summary>
        public void UpdateProgressBar(NotificationInfo notification)
        {
            if (progressText == null)
            {
                progressText = CreateText("Progress", ProgressText(notification), T20);
                UpdateLayout();
                return;
            }
            progressText.Text = ProgressText(notification);
        }

        /// <summary>Adds the posting time of the notification (centre items).</summary>
        public void CreateTimestamp(long createTimeTicks)
        {
            string text = new DateTime(createTimeTicks).ToString("HH:mm");
            if (timestampText == null)
            {
                timestampText = CreateText("Timestamp", text, T20);
            }
            else
            {
                timestampText.Text = text;
            }
        }

        public void UpdateLayout()
        {
            if (RootLayout == null)
            {
                return;
            }
            RootLayout.UnitSize = new UnitSize(TextWidth, UnitHeight);
            RootLayout.UpdateLayout();
        }

        public void Dispose()
        {
            foreach (TextBox text in new[] { TitleText, DescriptionText, pinText, progressText, timestampText })
            {
                text?.UnparentAndDispose();
            }
            TitleText = DescriptionText = pinText = progressText = timestampText = null;
            RootLayout?.UnparentAndDispose();
            RootLayout = null;
        }

        private static string ProgressText(NotificationInfo notification)
        {
            if (notification.ItemValueType == NotificationInfo.ItemValueTypeEnum.Time)
            {
                return notification.ProgressTime;
            }
            int max = notification.MaxProgressValue;
            return (max <= 0 ? 0 : notification.CurrentProgressValue * 100 / max) + "%";
        }

        private TextBox CreateText(string name, string text, float pointSize)
        {
            var textBox = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = name,
                Text = text,
                PointSize = pointSize,
                UnitSize = new UnitSize(TextWidth, LineHeight * Math.Max(1, Lines(text))),
                MultiLine = Lines(text) > 1,
            };
            // An empty line takes no room.
            if (string.IsNullOrEmpty(text))
            {
                textBox.Hide();
            }
            RootLayout.Add(textBox);
            return textBox;
        }

        /// <summary>Sets the text; true when the line's room changed (shown, hidden or other line count).</summary>
        private static bool SetText(TextBox textBox, string text)
        {
            if (textBox == null || textBox.Text == text)
            {
                return false;
            }
            bool wasShown = textBox.Visibility;
            int oldHeight = (int)textBox.UnitSizeHeight;
            textBox.Text = text;
            textBox.UnitSizeHeight = LineHeight * Math.Max(1, Lines(text));
            textBox.MultiLine = Lines(text) > 1;
            if (string.IsNullOrEmpty(text))
            {
                textBox.Hide();
            }
            else
            {
                textBox.Show();
            }
            return wasShown != textBox.Visibility || oldHeight != (int)textBox.UnitSizeHeight;
        }

        private static int Lines(string text) => string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
    }
}
