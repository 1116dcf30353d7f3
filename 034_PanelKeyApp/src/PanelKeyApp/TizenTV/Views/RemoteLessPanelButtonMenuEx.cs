/*
 * Wraps the generated remote-less panel-button menu, collecting five bottom image tiles and one
 * text button into a single ordered list of Component so they can be handled together. RTL layout
 * is turned off on the root and three nested layouts.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Prism.Five;
using Tizen.TV.FLUX.Component;

namespace PanelKeyApp.TizenTV.Views
{
    public class RemoteLessPanelButtonMenuEx : RemoteLessPanelButtonMenu
    {
        /// <summary>
        /// The element type is Component rather than ImageTileBottom because the list also holds a
        /// button.
        /// </summary>
        public List<Component> comps => _tiles;

        private List<Component> _tiles = new List<Component>();

        public RemoteLessPanelButtonMenuEx() : base(Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_09018DBB.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic() //Do Not Delete this method line. This is auto-generated
        {
            //--------------------------- Start of Custom Area ---------------------//
            LayoutParam.EnableRTL = false;
            _panelL_FlexH_BDA045DE.LayoutParam.EnableRTL = false;
            _layouts1L_Frame_A020AFF8.LayoutParam.EnableRTL = false;
            _layouts112L_FlexH_882725D5.LayoutParam.EnableRTL = false;

            _tiles.Add(_componentC_ImageTileBottom_06_A2E161A2);
            _tiles.Add(_componentC_ImageTileBottom_06_3DB51422);
            _tiles.Add(_componentC_ImageTileBottom_06_B97D9FB8);
            _tiles.Add(_componentC_ImageTileBottom_06_2541449A);
            _tiles.Add(_componentC_ImageTileBottom_06_BB254808);
            // The button is added last, so it is at index 5, after the five tiles.
            _tiles.Add(_componentC_ButtonBasicText_01_0287B9FD);
            //---------------------------- End of Custom Area ----------------------//
        }
    }
}
