/*
 * Keeps a single text banner at the top of the default window layer, held in static fields.
 * OnCreate builds the linear root layout and its label once, guarded by labelCreatedTag.
 * UpdateLabelText creates them on demand before setting the text. OnDestroy disposes both and
 * clears the flag, so a later call builds them again.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.App.Menu
{
    internal class TopLabel
    {
        private static RootLayout rootLayout;
        private static TextBox label;
        /// <summary>
        /// True from a completed OnCreate until the next OnDestroy; this makes repeated calls to
        /// either method do nothing.
        /// </summary>
        private static bool labelCreatedTag = false;

        public static void OnCreate()
        {
            if (labelCreatedTag)
            {
                return;
            }
            FSLogger.InfoC("Create Top Label");

            rootLayout = new RootLayout(Window.Default.GetDefaultLayer(), LayoutTypes.LINEAR_LAYOUT)
            {
                LayoutParam = {
                    HeightResizePolicy = ResizePolicyTypes.HEIGHT_MAXIMUM,
                    WidthResizePolicy = ResizePolicyTypes.WIDTH_MAXIMUM,
                    Align = Aligns.ALIGN_TOP
                }
            };

            // Debug mode uses a taller label, 16 height units instead of 6; all other label
            // settings are the same.
            if (GUIConfig.DebugMode) {
                label = new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new UnitSize(120, 16),
                    PointSize = Tizen.TV.FLUX.Component.Constant.T16,
                    BackgroundColor = new Color(255, 0, 0, 0.5f),
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.Center
                };
            } else {
                label = new TextBox("C_TextBoxMultiLine_01")
                {
                    UnitSize = new UnitSize(120, 6),
                    PointSize = Tizen.TV.FLUX.Component.Constant.T16,
                    BackgroundColor = new Color(255, 0, 0, 0.5f),
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.Center
                };
            }
            rootLayout.Add(label);

            rootLayout.UpdateLayout();
            labelCreatedTag = true;
        }

        public static void OnDestroy()
        {
            if (!labelCreatedTag)
            {
                return;
            }
            // The label is disposed before the layout that holds it, and both fields are passed by
            // ref to the erase helpers.
            EraseUtil.DisposeAndEraseComponent(ref label);
            EraseUtil.DisposeAndEraseLayout(ref rootLayout);
            labelCreatedTag = false;
        }

        public static void UpdateLabelText(string labelText)
        {
            // Ensures the label exists, so callers need not call OnCreate first.
            OnCreate();
            label.Text = labelText;
            // Null or empty text hides the label rather than showing an empty bar.
            if(string.IsNullOrEmpty(labelText))
                label.Hide();
            else
            {
                // Non-empty text re-lays out the label and shows it, which undoes any earlier
                // Hide.
                label.UpdateLayout();
                label.Show();
            }
        }
    }
}
