/*
 * Title-value tile that places a small down arrow in the component area of its text tile complex
 * and disposes of it on teardown; focus changes are passed straight to the base.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Sub Tile for DetailDefault Tile
    /// </summary>
    internal class VPTitleValueDownArrowTile : VPTitleValueTile
    {
        #region public member variable
        #endregion

        #region private member variable
        Arrow arrow = null;
        #endregion

        #region private member function
        protected override void CreateView()
        {
            // The base CreateView in VPTitleValueTile already runs UpdateView, so the arrow is
            // added after the first content update.
            base.CreateView();

            arrow = new Arrow("I_ButtonArrow_Down")
            {
                UnitSize = new UnitSize(3, 3),
                CellVerticalAlignment = Tizen.NUI.VerticalAlignmentType.Top
            };

            arrow.ThemeColor["OverlayColor"].ColorPreset = "CP_Info150";
            FluxExternal.DisableTouchAndTap(arrow); //override tap on inner childs
            // The component area is sized 3 by 3 to match the arrow's unit size.
            textTileComplex.ComponentAreaUnitSize = new UnitSize(3, 3);
            textTileComplex.ComponentAreaContent = arrow;
        }

        protected override void DestroyView()
        {
            // The arrow is disposed of before base.DestroyView tears down the text tile complex
            // that holds it.
            EraseUtil.DisposeAndEraseComponent<Arrow>(ref arrow);
            base.DestroyView();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
        }
        #endregion
    }
}
