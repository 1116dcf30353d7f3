/*
 * Builds a settings tile with a title and a check box whose state comes from the Visible flag of
 * an AccessibilityCheckTileUIJson. Items in the font-size group also get a centred "·" text inside
 * the main image area. Selecting the tile flips the check locally and passes the MenuID to
 * ShortcutController. UpdateView sets the check from Visible again, so a later update can override
 * the local flip.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    class VPCheckBoxTile : VPTextTileComplexSingleLine
    {
        /// <summary>
        /// Created only for font-size group items; it stays null otherwise.
        /// </summary>
        TextBox accessibilityTextPoint;

        protected override void CreateView()
        {
            FSLogger.InfoC("create VPCheckBoxTile");
            base.CreateView();

            FluxExternal.UpdateMainText(textTileComplex, TileViewModel.UIJson.Title);

            textTileComplex.CheckBoxVisibility = true;
            // When UIJson is not an AccessibilityCheckTileUIJson, the `as` cast yields null and
            // the box starts unchecked.
            textTileComplex.Checked = (TileViewModel.UIJson as AccessibilityCheckTileUIJson)?.Visible ?? false;
            textTileComplex.InfoAreaItemGap = 1;
            CheckBox CheckElement = textTileComplex.GetElement("Selection") as CheckBox;
            if (CheckElement != null)
                CheckElement.UnitSize = new UnitSize(5, 5);

            //for large text;
            if (Singleton<DataProvider>.GetInstance().GetItemGroupId(TileViewModel.MenuID) == (int)DataProvider.GroupType.FontSize)
            {
                textTileComplex.ImageBoxVisibility = true;
                ImageBox mainImage = textTileComplex.GetElement("MainImage") as ImageBox;

                if (mainImage != null)
                {
                    mainImage.UnitSize = new UnitSize(4, 8);
                    mainImage.EnablePropagateState = true;
                    // The dot is 4x8 like the image that holds it and is centred horizontally
                    // within it.
                    accessibilityTextPoint = new TextBox("C_TextBoxSingleLine_01")
                    {
                        UnitSize = new UnitSize(4, 8),
                        Text="·",
                        PointSize=Constant.T40
                    };
                    accessibilityTextPoint.HorizontalAlign = HorizontalAlignment.Center;
                    mainImage.Add(accessibilityTextPoint);
                    mainImage.UpdateLayout();
                }
            }

            textTileComplex.UpdateLayout();
        }

        protected override void UpdateView()
        {
            base.UpdateView();

            FluxExternal.UpdateCheck(textTileComplex, (TileViewModel.UIJson as AccessibilityCheckTileUIJson)?.Visible ?? false);
        }

        public override void Destroy()
        {
            if (accessibilityTextPoint != null)
            {
                // The dot text box is disposed before the base tears down the tile that contains
                // it.
                EraseUtil.DisposeAndEraseComponent(ref accessibilityTextPoint);
            }
            base.Destroy();
        }

        public override void OnSelected()
        {
            // Toggles the current check state without reading UIJson.
            textTileComplex.Checked = !textTileComplex.Checked;
            Singleton<ShortcutController>.GetInstance().OnEditItemClicked(TileViewModel.MenuID);
        }
    }
}
