using Bluetooth = Tizen.Network.Bluetooth;



using Bluezdevice = Tizen.Network.Bluetooth.BluetoothDevice;
using Tizen.TV.Network.BluetoothDevice;

namespace PairedDeviceManager
{
	/// <summary>
	/// Shadows any other Log class inside this namespace.
	/// </summary>
	internal static partial class Log
	{
		// Not to be localized
		internal const string Tag = "PairedDeviceManager";
	}
	/// <summary>
	/// PairedDeviceInfo treats every value other than HID as an audio device.
	/// </summary>
	public enum MajorType
	{
		HID,
		AUDIO
	}
	public enum MinorType
	{
		HID,
		KEYBOARD,
		MOUSE,
		GAMEPAD,
		AUDIO,
		QUAVILOR_SOUNDBAR,
		GALAXY_BUDS
	}
	public enum SoundBarType
	{
		QUAVILOR_2SPEAKER,              // Quavilor 2speaker
		QUAVILOR_AMBIENT,               // Quavilor ambient
		QUAVILOR_RADIENT360,            // Quavilor radient360
		QUAVILOR_VSPEAKER,              // Quavilor virtual speaker
		QUAVILOR_SOUNDFRAME,            // Quavilor soundframe
		QUAVILOR_SOUNDBAR,              // Quavilor sound bar
	}
}
