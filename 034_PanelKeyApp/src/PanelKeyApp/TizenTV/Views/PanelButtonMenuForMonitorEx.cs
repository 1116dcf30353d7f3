/*
 * Adapts the generated monitor panel-button menu: it turns off right-to-left mirroring on the root
 * and three nested layouts and lists its five bottom image tiles in on-screen order. The layout
 * fields and the first four tile fields carry the same generated names as in PanelButtonMenuEx;
 * only the fifth tile differs.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.Five;
using System.Collections.Generic;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend PanelButtonMenuForMonitor to apply app logic
    /// </summary>
    public class PanelButtonMenuForMonitorEx : PanelButtonMenuForMonitor
    {
        private List<ImageTileBottom> _tiles = new List<ImageTileBottom>();
        public List<ImageTileBottom> ImageTiles => _tiles;

        public PanelButtonMenuForMonitorEx() : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_09018DBB.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
            ((FluxLayoutParam)LayoutParam).EnableRTL = false;
            // Each layout level is left unmirrored, so tile indexes keep matching the layout in
            // right-to-left languages.
            _panelL_FlexH_BDA045DE.LayoutParam.EnableRTL = false;
            _layouts1L_Frame_A020AFF8.LayoutParam.EnableRTL = false;
            _layouts112L_FlexH_882725D5.LayoutParam.EnableRTL = false;

            // The order is same with ImageTileBottom's order in UI
            _tiles.Add(_componentC_ImageTileBottom_06_A2E161A2);
            _tiles.Add(_componentC_ImageTileBottom_06_3DB51422);
            _tiles.Add(_componentC_ImageTileBottom_06_B97D9FB8);
            _tiles.Add(_componentC_ImageTileBottom_06_2541449A);
            _tiles.Add(_componentC_ImageTileBottom_06_80ADE712);
        }
    }
}
