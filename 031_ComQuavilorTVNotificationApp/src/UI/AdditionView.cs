/*
 * Shows a notification's addition message as one text box inside a layout that the view is given
 * and owns. Create must run before UpdateLayout. Each Create replaces the earlier text box, aligns
 * the layout by the notification's pair type and adds the new box. Dispose releases both the box
 * and the layout.
 */
using System;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Constant;
namespace Com.Quavilor.TV.NotificationApp.UI
{
    public class AdditionView : IDisposable
    {
        internal AdditionView(Layout bgFlexVLayout)
        {
            rootLayout = bgFlexVLayout ?? throw new ArgumentNullException("argument is null");
        }

        /// <summary>
        /// Owned by this view: Dispose unparents and disposes it and then sets it to null, so
        /// Create or UpdateLayout after Dispose would dereference null.
        /// </summary>
        public Layout rootLayout { get; set; }
        private TextBox textBox;

        public void Create(NotificationInfo notification)
        {
            // A non-empty layout means an earlier Create added a box, so that box is disposed
            // before its replacement is built.
            if (rootLayout.ChildCount != 0)
            {
                textBox?.Dispose();
                textBox = null;
            }

            int pairType = notification.GetPairInfo.PairType;

            switch (pairType)
            {
                case 2://down
                    rootLayout.LayoutParam.Align = Aligns.Top;
                    break;
                case 3://side
                    rootLayout.LayoutParam.Align = Aligns.VerticalCenter;
                    break;
            }

            textBox = CreateTextBox(pairType, notification.AdditionMessage);

            textBox.EnableMarkup = true;
            rootLayout.Add(textBox);
        }

        private static TextBox CreateTextBox(int pairType, string content)
        {
            var textBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(38, 5),
                PointSize = T20,
                TextWeight = "QuavilorOneUI_500",
                ThemeTextColorPreset = "CP_Info1100",
                OverflowOption = TextOverflowType.Marquee,
                Text = content,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center
            };

            // Pair type 3 widens the box from 38 to 44 units. Every other type keeps the 38 by 5
            // size.
            if (pairType == 3)
            {
                textBox.UnitSizeWidth = 44;
            }

            return textBox;
        }

        public void Dispose()
        {
            // The text box goes first, then the layout is unparented and disposed. Both are set to
            // null, so a second Dispose does nothing.
            if (textBox != null)
            {
                textBox.Dispose();
                textBox = null;
            }

            if (rootLayout != null)
            {
                rootLayout.UnparentAndDispose();
                rootLayout = null;
            }
        }

        internal void UpdateLayout()
        {
            rootLayout.UpdateLayout();
        }
    }
}
