/*
 * Wraps the generated panel-button menu for smart monitors: it exposes five bottom image tiles as
 * an ordered list, sets the hint text and shows or hides a hint frame. RTL layout is turned off on
 * the root frame and two inner layouts. Touches on the main image box, and on the hint frame once
 * ShowHintArea has run, stop the shared duration timer on press and restart it for any other touch
 * state.
 */
using PanelKeyApp.Core.Infrastructures;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.Five;

namespace PanelKeyApp.TizenTV.Views
{
    public class PanelButtonMenuForSmartMonitorEx : PanelButtonMenuForSmartMonitor
    {
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string HintText
        {
            set => _componentsTextBoxC_TextBoxSingleLine_01_899F2CB7.Text = value;
        }

        private readonly List<ImageTileBottom> _tiles = new List<ImageTileBottom>();

        private readonly ILogger _logger;
        private readonly ITimer _durationTimer;

        public PanelButtonMenuForSmartMonitorEx(ILogger logger, ITimer durationTimer) : base(Window.Instance.GetDefaultLayer())
        {
            _logger = logger;
            _durationTimer = durationTimer;
            _componentsC_ImageBox_01_09018DBB.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic() //Do Not Delete this method line. This is auto-generated
        {
            //--------------------------- Start of Custom Area ---------------------//
            LayoutParam.EnableRTL = false;
            // RTL is switched off on the root and on each of these two nested layouts
            // individually.
            _layouts2L_Frame_A020AFF8.LayoutParam.EnableRTL = false;
            _layouts122L_FlexH_882725D5.LayoutParam.EnableRTL = false;
            // List order follows these calls, so this tile is index 0 of ImageTiles and the last
            // one added is index 4.
            _tiles.Add(_componentC_ImageTileBottom_06_A2E161A2);
            _tiles.Add(_componentC_ImageTileBottom_06_3DB51422);
            _tiles.Add(_componentC_ImageTileBottom_06_B97D9FB8);
            _tiles.Add(_componentC_ImageTileBottom_06_2541449A);
            _tiles.Add(_componentC_ImageTileBottom_06_80ADE712);
            //---------------------------- End of Custom Area ----------------------//
            _componentsC_ImageBox_01_09018DBB.TouchEvent += (s, e) =>
            {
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

        /// <summary>
        /// Shows the hint frame and gives its touches the same stop-on-press, restart-otherwise
        /// handling as the image box, so touching the hint area also pauses the duration timer.
        /// </summary>
        public void ShowHintArea()
        {
            _layouts1L_Frame_E1319375.Show();
            _layouts1L_Frame_E1319375.TouchEvent += (s, e) =>
            {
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

        /// <summary>
        /// Only hides the frame; the touch handler added in ShowHintArea stays attached.
        /// </summary>
        public void HideHintArea() => _layouts1L_Frame_E1319375.Hide();
    }
}
