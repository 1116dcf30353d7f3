/*
 * Wraps the generated mobile-remote guide so callers can set its hint text, multi-line guide text
 * and QR code image, and read the QR box size. Touches on the guide's image box stop the shared
 * duration timer on press and restart it for any other touch state.
 */
using PanelKeyApp.Core.Infrastructures;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Prism.One;

namespace PanelKeyApp.TizenTV.Views
{
    public class MobileRemoteGuideEx : MobileRemoteGuide
    {
        public List<ImageTileBottom> ImageTiles => _tiles;

        public string HintText
        {
            set => _componentC_TextBoxSingleLine_01_B2BD75A1.Text = value;
        }

        public string GuideText
        {
            set => _componentC_TextBoxMultiLine_01_C49D061F.Text = value;
        }

        /// <summary>
        /// Parameter: QRcode URL
        /// </summary>
        public string QRcode
        {
            // Each assignment sets the image URL and reapplies the same styling: one unit of
            // padding, round corners and a white background behind the code.
            set
            {
                _componentC_ImageBox_01_4C0BE7B4.ResourceUrl = value;
                _componentC_ImageBox_01_4C0BE7B4.UnitPadding = 1;
                _componentC_ImageBox_01_4C0BE7B4.RoundCornerEnabled = true;
                _componentC_ImageBox_01_4C0BE7B4.BackgroundColor = Color.White;
            }
        }

        /// <summary>
        /// Reports the unit size of the same image box the QR code is drawn into.
        /// </summary>
        public UnitSize QRSize => _componentC_ImageBox_01_4C0BE7B4.UnitSize;

        private List<ImageTileBottom> _tiles = new List<ImageTileBottom>();

        private readonly ILogger _logger;
        private readonly ITimer _durationTimer;

        public MobileRemoteGuideEx(ILogger logger, ITimer durationTimer) : base(Window.Instance.GetDefaultLayer())
        {
            _logger = logger;
            _durationTimer = durationTimer;
            _componentsC_ImageBox_01_CE62CBB8.AutoTransparencyEnabled = true;
        }

        protected override void InitializeAppLogic() //Do Not Delete this method line. This is auto-generated
        {
            //--------------------------- Start of Custom Area ---------------------//
            LayoutParam.EnableRTL = false;
            //---------------------------- End of Custom Area ----------------------//
            _componentsC_ImageBox_01_CE62CBB8.TouchEvent += (s, e) =>
            {
                // Only the first touch point counts; Down pauses the timer, anything else restarts
                // it.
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
                // Returning true marks the touch as consumed, so it does not reach views behind
                // the guide.
                return true;
            };
        }
    }
}
