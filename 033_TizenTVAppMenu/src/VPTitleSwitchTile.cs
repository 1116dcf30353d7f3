/*
 * Single-line text tile with an on/off switch whose checked state follows the tile's Value, where
 * "1" means on. For the grayscale, highcontrast and color-inversion entries, a static ID shared by
 * every instance records which entry is on. UpdateView sets or clears that ID from Value,
 * DestroyView releases it, and OnSelected ignores selecting another of the three while one holds
 * it.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.ViewPlugin.Common;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Sub Tile for DetailCustom Switch Tile
    /// </summary>
    internal class VPTitleSwitchTile : VPTextTileComplexSingleLine
    {
        #region public member variable
        #endregion

        #region private member variable
        /// <summary>
        /// Created only when the tile complex exposes a "ComponentArea" element, so it can stay
        /// null; UpdateView then skips it and DestroyView operates on a null switch.
        /// </summary>
        Switch stateSwitch = null;
        #endregion

        #region private static variable
        /// <summary>
        /// Empty means that none of the three entries is on. Writes go through the property below
        /// so that each change is logged.
        /// </summary>
        private static string currentTurnOnID = global::System.String.Empty;
        private static string CurrentTurnOnID
        {
            get
            {
                return currentTurnOnID;
            }
            set
            {
                FSLogger.InfoC("Set %s1 -> %s2", currentTurnOnID, value);
                currentTurnOnID = value;
            }
        }
        #endregion

        #region private member function
        protected override void CreateView()
        {
            base.CreateView();

            // The area is sized 6 by 6 to match the switch's unit size.
            textTileComplex.ComponentAreaUnitSize = new UnitSize(6, 6);
            ComponentBase ComponentArea = textTileComplex.GetElement("ComponentArea");
            if (ComponentArea != null)
            {
                stateSwitch = new Switch("C_Switch_01")
                {
                    UnitSize = new UnitSize(6, 6)
                };
                stateSwitch.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseSiblingX;
                stateSwitch.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseSiblingY;
                ComponentArea.Add(stateSwitch);
            }

            // Brings the new switch and the shared ID in line with the current Value right away.
            UpdateView();
        }

        protected override void UpdateView()
        {
            base.UpdateView();

            switch (TileViewModel.MenuID)
            {
            case "grayscale":
            case "highcontrast":
            case "color-inversion":
            {
                // Value "1" claims the slot. Any other value releases the slot only if this entry
                // held it, so turning one entry off cannot clear another entry's claim.
                if (TileViewModel.UIJson.Value == "1")
                {
                    CurrentTurnOnID = TileViewModel.MenuID;
                }
                else if (currentTurnOnID == TileViewModel.MenuID)
                {
                    CurrentTurnOnID = String.Empty;
                }
            }
            break;

            default:
                break;
            }

            if (stateSwitch != null)
            {
                // Checked is true only for exactly "1"; "0", null or any other text shows the
                // switch as off.
                FluxExternal.UpdateChecked(stateSwitch, TileViewModel.UIJson.Value == "1");

                stateSwitch.UpdateLayout();
            }
        }

        protected override void DestroyView()
        {
            switch (TileViewModel.MenuID)
            {
            case "grayscale":
            case "highcontrast":
            case "color-inversion":
            {
                // Releases the slot on teardown so that a destroyed tile cannot keep the others
                // blocked.
                if (currentTurnOnID == TileViewModel.MenuID)
                {
                    CurrentTurnOnID = String.Empty;
                }
            }
            break;

            default:
                break;
            }

            EraseUtil.DisposeAndEraseComponent<Switch>(ref stateSwitch);
            base.DestroyView();
        }

        public override void OnSelected()
        {
            switch (TileViewModel.MenuID)
            {
                case "grayscale":
                case "highcontrast":
                case "color-inversion":
                {
                    if (!TileViewModel.UIJson.Enable)
                    {
                        FSLogger.InfoC("Disabled Item, Skip");
                        // break leaves only the switch statement, so base.OnSelected still runs
                        // for a disabled item; only the slot handling is skipped.
                        break;
                    }

                    if (!global::System.String.IsNullOrEmpty(currentTurnOnID))
                    {
                        if (currentTurnOnID != TileViewModel.MenuID)
                        {
                            FSLogger.InfoC("CurrentTurnOnID: %s1, MenuID: %s2", CurrentTurnOnID, TileViewModel.MenuID);
                            // Returning skips base.OnSelected, so the selection is dropped.
                            return;
                        }
                    }
                    else
                    {
                        // If no entry is on and this one is off, the slot is claimed before the
                        // base handles the selection.
                        if (TileViewModel.UIJson.Value == "0")
                        {
                            CurrentTurnOnID = TileViewModel.MenuID;
                        }
                    }
                }

                break;

                default:
                    break;
            }

            base.OnSelected();
        }


        #endregion
    }
}
