/*
 * Builds the calibration window JSON from two message texts joined by a newline, a device name
 * line and a QR code image path.
 */
using Tizen.TV.System;

namespace Tizen.TV.App.Menu
{
    internal class ResourceCalibrationPage
    {
        public static MenuPageUIJsonBase Data()
        {
            // The <<A>> placeholder in this template, and in the device name template below, is
            // replaced with another text resource or with the TV name.
            var calibrationText1 = TextResourceHelper.GetText(MessageType.CalibrationContent1)
                .Replace("<<A>>", TextResourceHelper.GetText(TextType.SmartThings));
            var calibrationText2 = TextResourceHelper.GetText(MessageType.CalibrationContent2);
            var calibrationTextcontent = calibrationText1 + "\n" + calibrationText2;
            // The TV name is read from vconf on every call, so the page shows the name current at
            // build time.
            var deviceName = Vconf.GetString("db/menu/network/devicename/tv_name");
            var deviceNameText = TextResourceHelper.GetText(TextType.DeviceName).Replace("<<A>>", deviceName);

            CalibrationUIJson CalibrationUIJsonBase = new CalibrationUIJson
            {
                Title = TextResourceHelper.GetText(TextType.SmartCalibration),
                ContentText = calibrationTextcontent,
                DeviceNameText = deviceNameText,
                ImagePath = QrcodeUtil.GetQRCodeImage()
            };
            return CalibrationUIJsonBase;
        }
    }
}
