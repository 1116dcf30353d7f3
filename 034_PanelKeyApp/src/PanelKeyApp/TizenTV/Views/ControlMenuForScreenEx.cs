/*
 * Adapts the generated screen control menu: it lists its six bottom image tiles in on-screen
 * order, sets two write-only hint texts, and pauses a duration timer while the OSD background is
 * touched. The logger and timer come from the constructor. The tile list is filled only when
 * InitializeAppLogic runs and is empty before that.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Prism.One;
using Tizen.TV.FLUX;
using PanelKeyApp.Core.Infrastructures;

namespace PanelKeyApp.TizenTV.Views
{
    /// <summary>
    /// Extend ControlMenuForScreen to apply app logic
    /// </summary>
    public class ControlMenuForScreenEx : ControlMenuForScreen
    {
        private readonly ILogger _logger;
        private readonly ITimer _durationTimer;
        /// <summary>
        /// Index 0 to 5 follows the on-screen tile order once InitializeAppLogic has run.
        /// </summary>
        private readonly List<ImageTileBottom> _tiles = new();
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string Hint1Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_AB4F410B.Text = value;
            }
        }

        public string Hint2Text
        {
            set
            {
                _componentC_TextBoxSingleLine_01_FC1A4E28.Text = value;
            }
        }

        public ControlMenuForScreenEx(ILogger logger, ITimer durationTimer)
            : base(Tizen.NUI.Window.Instance.GetDefaultLayer())
        {
            _logger = logger;
            _durationTimer = durationTimer;
            _componentsC_ImageBox_01_0D8EE62D.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic()
        {
            // The order is same with ImageTileBottom's order in UI
            _tiles.Add(_componentC_ImageTileBottom_06_17B9F151);
            _tiles.Add(_componentC_ImageTileBottom_06_43809E4B);
            _tiles.Add(_componentC_ImageTileBottom_06_7F9A1B45);
            _tiles.Add(_componentC_ImageTileBottom_06_98389D49);
            _tiles.Add(_componentC_ImageTileBottom_06_75442CF5);
            _tiles.Add(_componentC_ImageTileBottom_06_ADC6EC76);

            // ignore OSD background touch
            _componentsC_ImageBox_01_0D8EE62D.TouchEvent += (s, e) =>
            {
                // A Down on the first touch point stops the timer; every other state restarts it,
                // including motion while the finger is still down.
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
                // Returning true consumes the touch, so it never passes to views beneath the
                // background.
                return true;
            };
        }
    }
}
