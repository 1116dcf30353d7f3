/*
 * Wraps the generated remote-less control menu for screens so callers can reach its eight bottom
 * image tiles as an ordered list and set two hint texts. The image box's touch handler stops the
 * shared duration timer on press and restarts it for any other touch state.
 */
using PanelKeyApp.Core.Infrastructures;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    public class RemoteLessControlMenuForScreenEx : RemoteLessControlMenuForScreen
    {
        /// <summary>
        /// Exposes the same list instance filled in InitializeAppLogic, eight tiles with the first
        /// added at index 0.
        /// </summary>
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string Hint1Text
        {
            set => _componentC_TextBoxSingleLine_01_3BF6676F.Text = value;
        }

        public string Hint2Text
        {
            set => _componentC_TextBoxSingleLine_01_E7ED61C4.Text = value;
        }

        private readonly List<ImageTileBottom> _tiles = new List<ImageTileBottom>();

        private readonly ILogger _logger;
        private readonly ITimer _durationTimer;

        /// <summary>
        /// Logger and timer come from the caller; the view attaches to the window's default layer.
        /// </summary>
        public RemoteLessControlMenuForScreenEx(ILogger logger, ITimer durationTimer) : base(Window.Instance.GetDefaultLayer())
        {
            _logger = logger;
            _durationTimer = durationTimer;
            _componentsC_ImageBox_01_0B481CD8.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic() //Do Not Delete this method line. This is auto-generated
        {
            //--------------------------- Start of Custom Area ---------------------//
            _tiles.Add(_componentC_ImageTileBottom_06_F0D3E74E);
            _tiles.Add(_componentC_ImageTileBottom_06_8944F427);
            _tiles.Add(_componentC_ImageTileBottom_06_C7E91CA3);
            _tiles.Add(_componentC_ImageTileBottom_06_CD9B4814);
            _tiles.Add(_componentC_ImageTileBottom_06_AFC7BFD9);
            _tiles.Add(_componentC_ImageTileBottom_06_1C29F7A0);
            _tiles.Add(_componentC_ImageTileBottom_06_C0BA7D0C);
            _tiles.Add(_componentC_ImageTileBottom_06_3A0D1E08);
            //---------------------------- End of Custom Area ----------------------//
            _componentsC_ImageBox_01_0B481CD8.TouchEvent += (s, e) =>
            {
                // GetState(0) reads the first touch point only, so other fingers do not affect the
                // timer.
                if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Down)
                {
                    _logger.Info("Touch on Panel Key OSD");
                    _durationTimer.Stop();
                }
                else
                {
                    _logger.Info("Restart timer");
                    _durationTimer.Start();
                }
                // True tells NUI the touch is handled, so it is not passed further.
                return true;
            };
        }
    }
}
