using System;
using System.Collections.Generic;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// Static registry of per-address volume handlers behind one native callback; not synchronized,
    /// so callers must serialize register and unregister.
    /// </summary>
    internal class BluetoothAudioVolumeImpl
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";

        /// <summary>
        /// Holds the combined handlers of each address; null until the first registration and reset
        /// to null when the last one is removed.
        /// </summary>
        static Dictionary<string, EventHandler<VolumeChangedEvnetArgs>> volumeChangeEventHandlerMap = null;
        /// <summary>
        /// Kept in a static field so the delegate handed to native code stays reachable for as long
        /// as it is registered.
        /// </summary>
        static Interop.LibBluetootDevice.VolumeChangedCallback voluemChangedCallback = null;

        /// <exception cref="Exception">when fail to Initialize</exception>
        internal static void RegisterVolumeChangedEvent(string address, EventHandler<VolumeChangedEvnetArgs> eventHandler)
        {
            //check valid address
            CheckAddressValidation(address);

            // The native callback is registered only once, on the first subscription; later
            // addresses reuse it and only add a map entry.
            if (voluemChangedCallback == null)
            {
                voluemChangedCallback = (string addressFromNative, int volume, IntPtr userData) =>{
                    Log.Info(LogTag, "voluemChangedCallback from native");
                    // Volume changes for addresses with no registered handler are dropped.
                    if (!volumeChangeEventHandlerMap.ContainsKey(addressFromNative) == true)
                    {
                        //some addr register..
                        return;
                    }
                    // The sender passed to the handler is always null; only the event args carry
                    // the address.
                    volumeChangeEventHandlerMap[addressFromNative](null, new VolumeChangedEvnetArgs(addressFromNative, volume));
                };
                // If registration fails, the map is not created or filled, so the caller sees the
                // exception and no handler is stored.
                int ret = Interop.LibBluetootDevice.RegisterVolumeChangedCallback(voluemChangedCallback, IntPtr.Zero);
                if(ret != (int)Tizen.Internals.Errors.ErrorCode.None)
                {
                    Log.Error(LogTag, "Fail to register volume changed callback. ");
                    throw new InvalidOperationException("Fail to register volume changed callback. ");
                }
            }
            // The map is created after the native registration, so the callback must not fire
            // before this point.
            if (volumeChangeEventHandlerMap == null)
            {
                volumeChangeEventHandlerMap = new Dictionary<string, EventHandler<VolumeChangedEvnetArgs>>();
            }
            // A handler for an address that already has one is combined with the existing handler.
            EventHandler<VolumeChangedEvnetArgs> existingHandler;
            volumeChangeEventHandlerMap.TryGetValue(address, out existingHandler);
            volumeChangeEventHandlerMap[address] = existingHandler + eventHandler;
        }

        /// <exception cref="Exception">when fail to Initialize</exception>
        internal static void UnregisterVolumeChangedEvent(string address, EventHandler<VolumeChangedEvnetArgs> eventHandler)
        {
            //check valid address
            CheckAddressValidation(address);

            // Only the given handler is removed; the address goes once it has no handler left.
            EventHandler<VolumeChangedEvnetArgs> remainingHandler;
            volumeChangeEventHandlerMap.TryGetValue(address, out remainingHandler);
            remainingHandler -= eventHandler;
            if (remainingHandler == null)
            {
                volumeChangeEventHandlerMap.Remove(address);
            }
            else
            {
                volumeChangeEventHandlerMap[address] = remainingHandler;
            }
            // Native unregistration happens only when the last address is removed; both statics
            // are then cleared so the next register starts fresh.
            if (volumeChangeEventHandlerMap.Count == 0)
            {
                //when change events are removed..
                int ret = Interop.LibBluetootDevice.UnregisterVolumeChangedCallback();
                if(ret != (int)Tizen.Internals.Errors.ErrorCode.None)
                {
                    Log.Error(LogTag, "Fail to unregister volume changed callback. ");
                    throw new InvalidOperationException("Fail to unregister volume changed callback. ");
                }
                // These are cleared only after native unregistration succeeds; on failure the
                // empty map and callback remain.
                voluemChangedCallback = null;
                volumeChangeEventHandlerMap = null;
            }
        }


        /// <exception cref="Exception">when fail to Initialize</exception>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal static int GetVolume(string address)
        {
            //check valid address
            CheckAddressValidation(address);
            int ret, volume = 0;

            // Volume is filled by native code; if the call fails, an exception is thrown and the
            // value is not used.
            ret = Interop.LibBluetootDevice.GetVolume(address, out volume);
            if ((int)Tizen.Internals.Errors.ErrorCode.None != ret)
            {
                Log.Error(LogTag, "Fail to GetVolume of " + address);
                throw new InvalidOperationException("Fail to GetVolume");
            }
            return volume;
        }

        /// <exception cref="Exception">when fail to Initialize</exception>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal static void SetVolume(string address, int volume)
        {
            //check valid address
            CheckAddressValidation(address);
            int ret;
            ret = Interop.LibBluetootDevice.SetVolume(address, volume);
            if ((int)Tizen.Internals.Errors.ErrorCode.None != ret)
            {
                Log.Error(LogTag, "Fail to SetVolume to " + address);
                throw new InvalidOperationException("Fail to SetVolume");
            }
        }


        /// <exception cref="Exception">when fail to Initialize</exception>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal static bool IsVolumeControllable(string address)
        {
            //check valid address
            CheckAddressValidation(address);
            int ret;
            bool controllable = false;;

            // The controllable value is used only when the native call returns ErrorCode.None.
            ret = Interop.LibBluetootDevice.IsVolumeControllable(address, out controllable);
            if ((int)Tizen.Internals.Errors.ErrorCode.None != ret)
            {
                Log.Error(LogTag, "Fail to controllable of " + address);
                throw new InvalidOperationException("Fail to IsVolumeControllable");
            }

            return controllable;
        }


        /// <summary>
        /// Only null is rejected; empty or malformed addresses go through to native code.
        /// </summary>
        private static void CheckAddressValidation(string address)
        {
            //check valid address
            if (address == null)
            {
                Log.Error(LogTag, "Wrong Input parameter");
                throw new ArgumentNullException("address", "address is null");
            }
        }

    }
}
