/*
 * Builds an accessibility single-line text tile whose component area shows the tile's subtitle as
 * an end-aligned value beside the title. The value text box is created in CreateView, refreshed by
 * UpdateView, follows the tile's focus and is disposed in Destroy.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW;
using View = Tizen.NUI.BaseComponents.View;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    class VPAccessibilityTitleValueDownArrowTile : VPTextTileComplexSingleLine
    {
        TextBox valueTextBox;
        protected override void CreateView()
        {
            AccessibilityViewPlugin = true;
            base.CreateView();
            textTileComplex.InfoAreaItemGap = 1;
            // Half of the width left after the fixed gaps and the optional dot, with integer
            // division: a width of 60 with the dot gives (60-3-3-1-6)/2 = 23, and without the dot
            // gives (60-7)/2 = 26.
            int valueTextBoxArea = (TileViewModel.UIJson.Width - 3 - 3 - 1 - (this.AccessibilityDotVisible ? 6 : 0)) / 2;
            valueTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(valueTextBoxArea, 6),
                OverflowOption = FluxOverflowOption.OverflowIndicator
            };
            valueTextBox.VerticalAlign = VerticalAlignment.Center;
            valueTextBox.HorizontalAlign = HorizontalAlignment.End;
            // Touch and tap are turned off on the value text.
            FluxExternal.DisableTouchAndTap(valueTextBox);
            FontUtil.SetProperty(valueTextBox, FontUtil.FontType.MainTextTile, TileViewModel.MenuID, true);
            textTileComplex.ComponentAreaUnitSize = new UnitSize(valueTextBoxArea, 6);
            textTileComplex.ComponentAreaContent = valueTextBox;

            // Fills the new text box at once, because UpdateView writes into valueTextBox.
            UpdateView();
        }
        public override void Destroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref valueTextBox);
            base.Destroy();
        }
        /// <summary>
        /// Base update first, then the subtitle; it depends on CreateView having created
        /// valueTextBox.
        /// </summary>
        protected override void UpdateView()
        {
            base.UpdateView();
            valueTextBox.Text = TileViewModel.UIJson.SubTitle;
        }
        /// <summary>
        /// The value text follows the tile's focus state; the same holds for unfocus below.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            this.valueTextBox?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            this.valueTextBox?.KillFocus();
        }
    }
}
