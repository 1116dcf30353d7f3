// Stand-in for the TV's HTTP helper (Tizen.TV.Network.Curl): the server address ("info link") and the firmware code
// the apps put into their requests. The address is the setting TV_INFOLINK_URL (empty when unset); the firmware
// code is TV_FIRMWARE_CODE (else "T-STANDIN-0000"). Requests themselves go through the apps' own HTTP code.
using System;
using System.Text;

namespace Tizen.TV.Network.Curl
{
    public static class CurlManager
    {
        public static void GetInfoLinkFirmcodeout(out StringBuilder infoLink, out StringBuilder firmwareCode)
        {
            infoLink = new StringBuilder(Environment.GetEnvironmentVariable("TV_INFOLINK_URL") ?? "");
            firmwareCode = new StringBuilder(Environment.GetEnvironmentVariable("TV_FIRMWARE_CODE") ?? "T-STANDIN-0000");
        }
    }
}
