// Stand-in for the TV platform's USB sound service (Tizen.TV.Accessory.Usbsound.UsbSoundApi): the USB audio devices
// (headsets, speakers) plugged into the TV. Their product names come from TV_USB_SOUND_DEVICES (comma-separated;
// default none). Nothing is plugged in or out while a program runs, so UsbSoundStateChanged is not raised.
using System;
using System.Linq;

namespace Tizen.TV.Accessory.Usbsound
{
    public class UsbSoundStateChangeEvent : EventArgs
    {
    }

    public static class UsbSoundApi
    {
        public struct UsbSoundDeviceListInfo
        {
            public string Product;
        }

        public static event EventHandler<UsbSoundStateChangeEvent> UsbSoundStateChanged;

        public static UsbSoundDeviceListInfo[] UsbSoundServiceGetDeviceListInfo(out int count)
        {
            string[] products = (Environment.GetEnvironmentVariable("TV_USB_SOUND_DEVICES") ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            count = products.Length;
            return products.Select(product => new UsbSoundDeviceListInfo { Product = product }).ToArray();
        }
    }
}
