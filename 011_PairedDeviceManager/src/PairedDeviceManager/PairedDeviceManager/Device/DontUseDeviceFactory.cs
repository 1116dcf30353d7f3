/*
 * Converts a BtSettingsApiWrapper.DontUseDevice into a PairedDevice typed as an audio soundbar,
 * with a soundbar connection strategy bound to the same address.
 */
namespace PairedDeviceManager.PairedDeviceManager.Device
{
    class DontUseDeviceFactory
    {
        internal PairedDevice CreatePairedDevice(BtSettingsApiWrapper.DontUseDevice device)
        {
            // The name passes through the soundbar name modifier, Provider is copied, and
            // IsConnected always starts false.
            return new PairedDevice(address: device.Address, connectionStrategy_: new QuavilorSoundbarConnectionStrategy(device.Address))
            {
                DeviceType = new DeviceType{MajorType = MajorType.AUDIO, MinorType = MinorType.QUAVILOR_SOUNDBAR},
                Name = QuavilorSoundbarNameModifier.GetModifiedName(device.Name),
                Address = device.Address,
                IsConnected = false,
                Provider = device.Provider
            };
        }
    }
}
