/*
 * Builds a QR code payload for device setup or app launch and renders it to a PNG file.
 * GetQRCodeImage goes through GetSmartThingsQRCodePath, which first assembles the payload text and
 * then passes it to CreateQRCodeImage. The payload depends on the sign-up state read through
 * CommonUtil. A device that is not signed up gets a setup link built from a setup ID, a Bluetooth
 * MAC or the TV name, and a fresh PIN. A signed-up device gets an app link carrying its device ID.
 * Building a setup payload also writes the new PIN to a vconf key, so each such call replaces the
 * previously stored PIN.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Tizen.TV.System;
using Tizen.TV.System.Information;
using Tizen.TV.Service.CoBA.Common;
using ImageType = Tizen.Multimedia.Vision.BarcodeImageFormat;
using Tizen.NUI;
using Tizen.Multimedia.Vision;
using Tizen.TV.System.Config;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.App.Menu
{
    public static class QrcodeUtil
    {
        public static string GetQRCodeImage()
        {
            return GetSmartThingsQRCodePath();
        }

        /// <summary>
        /// Any exception from building the payload or writing the image is logged and turned into
        /// an empty-string result.
        /// </summary>
        static string GetSmartThingsQRCodePath()
        {
            string imagePath;
            try
            {
                imagePath = CreateQRCodeImage(GetSmartThingsQRCodeString());
                return imagePath;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return string.Empty;
        }

        public static string GetSmartThingsQRCodeString()
        {
            var qrCodeData = new global::System.Text.StringBuilder();

            bool isSignupFlag = false;
            string strDeviceId = "";
            // The sign-up flag selects the payload: false leads to the setup link, and true leads
            // to the app link that uses strDeviceId.
            CommonUtil.CheckSignUpInfo(out isSignupFlag, out strDeviceId);
            if (isSignupFlag == false)
            {

                string qrHttpHead = "https://qr.quaviloriots.com/?m=0AJK";
                int language = -1;
                Tizen.TV.System.Information.SystemSettings.GetValueInt((SystemSettingsKey)SystemSettingsKey_NotPublishedAPI.LocaleLanguage, out language);
                // Language values 50 and 29 switch the link to the alternate host. Any other value
                // keeps the default host.
                if (language == 50 || language == 29)
                {
                    qrHttpHead = "https://qr.quaviloriots.cn/?m=0AJK";
                }
                string qrSetupHead = "&s=";
                string qrDevicenameHead = "&d=";
                string qrBTMacHead = "&b=";
                string qrPinHead = "&pn=";
                string bMac = GetBTMAC();
                // This runs before validation, so a new PIN is generated and stored even when the
                // payload is later rejected.
                string strpin = GetRandomNumberWith8Digits();
                string setupId = GetSetupID();
                string tvName = Vconf.GetString("memory/easysetup/ble_tvname");

                // All four values must be non-empty, even though only one of the MAC or the TV
                // name ends up in the link.
                if (string.IsNullOrEmpty(bMac) || string.IsNullOrEmpty(strpin) || string.IsNullOrEmpty(setupId) || string.IsNullOrEmpty(tvName))
                {
                    FSLogger.Error("Cannot generate qrcode, invalid parameters");
                    return null;
                }
                qrCodeData.Append(qrHttpHead).Append(qrSetupHead).Append(setupId);
                // Example: setup ID 123, BLE supported, MAC 001122334455 and PIN 12345678 give the
                // host followed by &s=123&b=001122334455&pn=12345678.
                if (IsBLESupport())
                {
                    qrCodeData.Append(qrBTMacHead).Append(bMac).Append(qrPinHead).Append(strpin);
                }
                else
                {
                    qrCodeData.Append(qrDevicenameHead).Append(tvName).Append(qrPinHead).Append(strpin);
                }
            }
            else
            {
                qrCodeData.Append("https://www.smartthings.com/applink?action=plugin_launcher&deviceid=")
                                    .Append(strDeviceId).Append("&extraParam=smartcalibration");
            }
            FSLogger.Info($"qrCodeData length : {qrCodeData.Length}");

            return qrCodeData.ToString();
        }

        public static string CreateQRCodeImage(string url)
        {
            var imagePath = "";
            try
            {
                imagePath = $"/tmp/qrcode.png";
                FSLogger.Info("QRcode path: " + imagePath + "  ==========");
                // Removes any image left by an earlier call, so the File.Exists test below
                // reflects only this run.
                File.Delete(imagePath);
                int version = 5;
                // this must be less than 21 because this is limit.
                while (!File.Exists(imagePath) && version <= 20)
                {
                    // Tries QR versions 5 through 20 in turn and stops at the first one whose
                    // generation leaves the file on disk. Higher versions hold more data, so a
                    // longer payload ends at a higher version.
                    var gQRConfig = new QrConfiguration(QrMode.Byte, ErrorCorrectionLevel.Low, version);
                    var gImageConfig = new BarcodeImageConfiguration(408, 408, imagePath, ImageType.Png);
                    BarcodeGenerator.GenerateImage(url, gQRConfig, gImageConfig);
                    version++;

                }

                if (File.Exists((imagePath)))
                {
                    FSLogger.Info("qr image path : " + imagePath);
                }
                else
                {
                    FSLogger.Error("qr image create failed.");
                }
                // The same fixed path is returned whether or not the image was written.
                return imagePath;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                return imagePath;
            }
        }


        public static string GetBTMAC()
        {
            string macddress = BluetoothAdapter.Address;
            if (string.IsNullOrEmpty(macddress))
            {
                FSLogger.Error("Cannot generate qrcode, invalid btMAC");
            }
            else
            {
                FSLogger.Info("btMAC : " + macddress);
                // Colons are stripped, so 00:11:22:33:44:55 becomes 001122334455. A null or empty
                // address is returned as is.
                macddress = macddress.Replace(":", "");
            }

            return macddress;
        }

        public static string GetRandomNumberWith8Digits()
        {
            try
            {
                // GetInt32(90000000) yields 0 to 89999999, so adding 10000000 gives 10000000 to
                // 99999999, which always has eight digits.
                int randomnum = RandomNumberGenerator.GetInt32(90000000) + 10000000;
                // Each call overwrites the stored PIN with the newly generated one.
                Vconf.SetString("memory/easysetup/qr_string", randomnum.ToString());
                FSLogger.Info("pin generated");
                return randomnum.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception message : " + e.Message);
            }
            return null;
        }

        public static string GetSetupID()
        {
            string setupID = string.Empty;
            try
            {
                int tmpNum = 0;
                tmpNum = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/easysetup.setupid");
                FSLogger.Info($"setupID: {tmpNum}");
                // On any exception the result stays empty, which makes GetSmartThingsQRCodeString
                // return null.
                setupID = tmpNum.ToString();
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to get easysetup.setupid: " + e.Message + "\n " + e.StackTrace);
            }

            return setupID;
        }

        public static bool IsBLESupport()
        {
            // Only a value of exactly 1 counts as support.
            return Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/ble_support") == 1;
        }



    }
}
