/*
 * Adapts the generated rotated-screen control menu: it lists its seven bottom image tiles in
 * on-screen order and sets two write-only hint texts. The constructor attaches it to the default
 * layer with auto transparency on its image box. Unlike the screen menu it takes no timer or
 * logger.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.One;
using Tizen.TV.FLUX;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend ControlMenuForScreenForRotation to apply app logic
    /// </summary>
    public class ControlMenuForScreenForRotationEx : ControlMenuForScreenForRotation
    {
        /// <summary>
        /// Empty until InitializeAppLogic runs; afterwards index 0 to 6 follows the on-screen tile
        /// order.
        /// </summary>
        private readonly List<ImageTileBottom> _tiles = new List<ImageTileBottom>();
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string Hint1Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_C1C8E01A.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_A8BA1057.Text = value;
            }
        }

        public ControlMenuForScreenForRotationEx()
            : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_CF6DA924.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
            // The order is same with ImageTileBottom's order in UI
            _tiles.Add(_componentC_ImageTileBottom_06_ACD32CF8);
            _tiles.Add(_componentC_ImageTileBottom_06_CCA53A0B);
            _tiles.Add(_componentC_ImageTileBottom_06_602A36F9);
            _tiles.Add(_componentC_ImageTileBottom_06_BC0E7F9A);
            _tiles.Add(_componentC_ImageTileBottom_06_EE6B918C);
            _tiles.Add(_componentC_ImageTileBottom_06_E5C7D590);
            // Seven entries, one more than the non-rotated screen menu.
            _tiles.Add(_componentC_ImageTileBottom_06_01F813AC);
        }
    }
}
