/*
 * Adapts the generated panel-button menu: when InitializeAppLogic runs, it turns off right-to-left
 * mirroring for the root and three nested layouts. It then collects the five bottom image tiles in
 * on-screen order, which callers read through ImageTiles.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.Five;
using System.Collections.Generic;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend PanelButtonMenu to apply app logic
    /// </summary>
    public class PanelButtonMenuEx : PanelButtonMenu
    {
        /// <summary>
        /// Only InitializeAppLogic adds to this list, so it is empty before that call.
        /// </summary>
        private List<ImageTileBottom> _tiles = new List<ImageTileBottom>();
        public List<ImageTileBottom> ImageTiles => _tiles;

        public PanelButtonMenuEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_09018DBB.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
            ((FluxLayoutParam)LayoutParam).EnableRTL = false;
            // Mirroring is off at every layout level, so tile positions do not flip for
            // right-to-left languages and list indexes keep matching the layout.
            _panelL_FlexH_BDA045DE.LayoutParam.EnableRTL = false;
            _layouts1L_Frame_A020AFF8.LayoutParam.EnableRTL = false;
            _layouts112L_FlexH_882725D5.LayoutParam.EnableRTL = false;

            // The order is same with ImageTileBottom's order in UI
            _tiles.Add(_componentC_ImageTileBottom_06_A2E161A2);
            _tiles.Add(_componentC_ImageTileBottom_06_3DB51422);
            _tiles.Add(_componentC_ImageTileBottom_06_B97D9FB8);
            _tiles.Add(_componentC_ImageTileBottom_06_2541449A);
            _tiles.Add(_componentC_ImageTileBottom_06_BB254808);
        }
    }
}
