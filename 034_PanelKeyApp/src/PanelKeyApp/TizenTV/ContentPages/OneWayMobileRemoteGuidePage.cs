/*
 * Shows the mobile remote guide with a QR code. OnShow sets the hint and guide texts and reads the
 * TTS text. It then asks CBleExtended for the remote-less URL and renders it with BarcodeGenerator
 * as a PNG, sized in pixels from the view's QR size. The file path goes to the view, and if any
 * step fails the QR stays empty while the texts remain shown. Pressing OK quits the app, and so
 * does the 30000 ms lifecycle running out.
 */
using System;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;
using PanelKeyApp.Core.ViewModels;
using PanelKeyApp.TizenTV.Infrastructures;
using PanelKeyApp.TizenTV.Views;
using Tizen.Applications;
using Tizen.Multimedia.Vision;
using Tizen.TV.Connectivity.Datamgr;
using Tizen.TV.FLUX;

namespace PanelKeyApp.TizenTV.ContentPages
{
    public class OneWayMobileRemoteGuidePage : ContentPage
    {
        /// <summary>
        /// This is the page lifetime handed to the base constructor, and when it ends
        /// OnDurationTimeOut quits the app.
        /// </summary>
        private const uint LIFECYCLE_DURATION_IN_MS = 30000;


        private OneWayMobileRemoteGuidanceViewModel _model;
        private MobileRemoteGuideEx _view;

        /// <summary>
        /// Constructor
        /// </summary>
        public OneWayMobileRemoteGuidePage(ILogger logger, ISystemInfoManager sysMgr, ITtsService tts, INavigation navi)
            : base(logger, sysMgr, tts, navi, LIFECYCLE_DURATION_IN_MS)
        {
        }

        protected override void OnCreate()
        {
            _model = new OneWayMobileRemoteGuidanceViewModel(_logger, _navi);
            _view = new MobileRemoteGuideEx(_logger, _durationTimer);
        }

        protected override void OnDestroy()
        {
            _view.Dispose();
        }

        protected override void OnShow()
        {
            _view.HintText = _model.HintText;
            _view.GuideText = _model.GuideText;
            _tts.Read(_model.TTSText);

            try
            {
                // The texts and speech are set before this try, so they survive a failed QR
                // generation.
                var bleExtended = new CBleExtended();
                bleExtended.GetRemotelessQrUrl(out string qrUrl);
                _logger.Info($"qrUrl {qrUrl}");
                // The generator writes to this relative path, and the same string is then handed
                // to the view as its image.
                var tempQrPath = "tmp/mr_qr.png";

                // Byte mode with high error correction; the third argument is passed as given.
                var qrConfig = new QrConfiguration(QrMode.Byte, ErrorCorrectionLevel.High, 10);
                qrConfig.DataShape = QrShape.Circle;
                qrConfig.FinderShape = QrShape.Circle;
                // BarcodeGenerator.GenerateImage needs the full path of the embedded image.
                qrConfig.EmbedImagePath = Application.Current.DirectoryInfo.Resource + "images/1way_image_logo_qr.png";

                // Change Unit to Pixel with image
                int imgWidth = DisplayMetrics.Instance.UnitToPixel(_view.QRSize.Width);
                int imgHeight = DisplayMetrics.Instance.UnitToPixel(_view.QRSize.Height);
                _logger.Info($"ImgWidth {imgWidth}, ImgHeight {imgHeight}");

                var barcodeImageConfig = new BarcodeImageConfiguration(imgWidth, imgHeight, tempQrPath, BarcodeImageFormat.Png);
                BarcodeGenerator.GenerateImage(qrUrl, qrConfig, barcodeImageConfig);

                _view.QRcode = tempQrPath;
            }
            catch (Exception e)
            {
                // Sometimes generating fails due to wifi off.
                _logger.Error("Exception : " + e.Message);
                // An empty path leaves the view without a QR image, but the page stays usable and
                // OK still quits.
                _view.QRcode = "";
            }
        }

        protected override void OnHide()
        {
            _tts.Stop();
        }

        protected override void OnKeyReleased(PanelKeyId keyId)
        {
            if (keyId == PanelKeyId.KEY_VK_OK)
            {
                _sysMgr.QuitApp();
            }
        }

        public override object GetLayout()
        {
            return _view;
        }

        protected override void OnDurationTimeOut()
        {
            _sysMgr.QuitApp();
        }
    }
}
