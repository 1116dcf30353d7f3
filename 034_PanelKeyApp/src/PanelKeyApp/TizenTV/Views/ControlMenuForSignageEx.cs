/*
 * Adapts the generated signage control menu: it lists its two bottom image tiles in on-screen
 * order, sets two write-only hint texts, and attaches to the default layer with auto transparency
 * on its image box.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend ControlMenuForSignage to apply app logic
    /// </summary>
    public class ControlMenuForSignageEx : ControlMenuForSignage
    {
        /// <summary>
        /// Filled by InitializeAppLogic with two tiles, index 0 first on screen; empty before that
        /// call.
        /// </summary>
        private readonly List<ImageTileBottom> _tiles = new List<ImageTileBottom>();
        public List<ImageTileBottom> ImageTiles => _tiles;

        /// <summary>
        /// Write-only, so callers cannot read a hint back through this class.
        /// </summary>
        public string Hint1Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_300F3899.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_174ECD3A.Text = value;
            }
        }

        public ControlMenuForSignageEx()
            : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _componentsC_ImageBox_01_A99FBCB2.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
            // The order is same with ImageTileBottom's order in UI
            _tiles.Add(_componentC_ImageTileBottom_06_C9EAE359);
            _tiles.Add(_componentC_ImageTileBottom_06_0515B16B);
        }
    }
}
