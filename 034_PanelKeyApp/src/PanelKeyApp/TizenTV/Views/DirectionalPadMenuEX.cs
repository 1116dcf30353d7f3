/*
 * Wraps the generated directional-pad menu so callers can reach its seven bottom image tiles as a
 * list and set its two hint texts. Touching the image box pauses the shared duration timer while
 * pressed and restarts it otherwise.
 */
using PanelKeyApp.Core.Infrastructures;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    public class DirectionalPadMenuEx : DirectionalPadMenu
    {
        /// <summary>
        /// Returns the backing list itself, filled in InitializeAppLogic, so tile order matches the
        /// add order and caller changes affect this view.
        /// </summary>
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string Hint1Text
        {
            set => _componentC_TextBoxSingleLine_01_2956C889.Text = value;
        }

        public string Hint2Text
        {
            set => _componentC_TextBoxSingleLine_01_C72597A8.Text = value;
        }

        private readonly List<ImageTileBottom> _tiles = new List<ImageTileBottom>();

        private readonly ILogger _logger;
        private readonly ITimer _durationTimer;

        /// <summary>
        /// The view attaches to the window's default layer; the timer belongs to the caller and is
        /// only stopped and started here.
        /// </summary>
        public DirectionalPadMenuEx(ILogger logger, ITimer durationTimer) : base(Window.Instance.GetDefaultLayer())
        {
            _logger = logger;
            _durationTimer = durationTimer;
            _componentsC_ImageBox_01_41003D26.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic() //Do Not Delete this method line. This is auto-generated
        {
            //--------------------------- Start of Custom Area ---------------------//
            _tiles.Add(_componentC_ImageTileBottom_06_F5252DA2);
            _tiles.Add(_componentC_ImageTileBottom_06_CC93D643);
            _tiles.Add(_componentC_ImageTileBottom_06_83E4BC37);
            _tiles.Add(_componentC_ImageTileBottom_06_1A8C5169);
            _tiles.Add(_componentC_ImageTileBottom_06_71C46484);
            _tiles.Add(_componentC_ImageTileBottom_06_120D9A0A);
            _tiles.Add(_componentC_ImageTileBottom_06_69896F9A);
            //---------------------------- End of Custom Area ----------------------//
            _componentsC_ImageBox_01_41003D26.TouchEvent += (s, e) =>
            {
                // Only the first touch point is read: Down stops the timer, and every other state,
                // such as Up or Motion, restarts it.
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
                return true;
            };
        }
    }
}
