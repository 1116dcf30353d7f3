/*
 * Wraps the generated rotation variant of the remote-less control menu, exposing its nine bottom
 * image tiles as an ordered list and setting two hint texts. It takes no logger or timer and adds
 * no touch handling.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    public class RemoteLessControlMenuForScreenForRotationEx : RemoteLessControlMenuForScreenForRotation
    {
        /// <summary>
        /// Empty until InitializeAppLogic adds the nine tiles; list order is the add order.
        /// </summary>
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string Hint1Text
        {
            set => _componentC_TextBoxSingleLine_01_C1C8E01A.Text = value;
        }

        public string Hint2Text
        {
            set => _componentC_TextBoxSingleLine_01_A8BA1057.Text = value;
        }

        private List<ImageTileBottom> _tiles = new List<ImageTileBottom>();

        /// <summary>
        /// Needs no arguments; the view attaches to the window's default layer.
        /// </summary>
        public RemoteLessControlMenuForScreenForRotationEx() : base(Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_CF6DA924.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic() //Do Not Delete this method line. This is auto-generated
        {
            //--------------------------- Start of Custom Area ---------------------//
            _tiles.Add(_componentC_ImageTileBottom_06_ACD32CF8);
            _tiles.Add(_componentC_ImageTileBottom_06_0E0B2C19);
            _tiles.Add(_componentC_ImageTileBottom_06_A51B34B1);
            _tiles.Add(_componentC_ImageTileBottom_06_CCA53A0B);
            _tiles.Add(_componentC_ImageTileBottom_06_602A36F9);
            _tiles.Add(_componentC_ImageTileBottom_06_BC0E7F9A);
            _tiles.Add(_componentC_ImageTileBottom_06_EE6B918C);
            _tiles.Add(_componentC_ImageTileBottom_06_E5C7D590);
            // Last tile added, so it sits at index 8 of ImageTiles.
            _tiles.Add(_componentC_ImageTileBottom_06_01F813AC);
            //---------------------------- End of Custom Area ----------------------//
        }
    }
}
