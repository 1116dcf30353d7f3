/*
 * Bridges managed callers to the native Bluetooth device library. It copies native speaker records
 * into managed objects, writes speaker settings as JSON, and turns nonzero native return codes
 * into InvalidOperationException for most calls. All listener state is static, so every instance
 * shares the three managed events and the three native delegates behind them. For each event, the
 * first subscriber triggers native registration with a lambda that converts the native payload and
 * raises the event; removing the last subscriber unregisters natively and drops the delegate. List
 * queries walk a native list by index through the LibGlib helpers, convert the non-null entries,
 * then free the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using Tizen.TV.Security;

namespace Tizen.TV.Network.BluetoothDevice
{
    internal class BluetoothAudioImpl
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";
        /// <summary>
        /// The native delegates are kept in static fields so they stay reachable while native code
        /// may still call them; the garbage collector does not see references held by native code.
        /// </summary>
        static Interop.LibBluetootDevice.BlutoothSpeakerInfoChangedCallback blutoothSpeakerInfoChangedCallback;
        static Interop.LibBluetootDevice.LastBlutoothSpeakerInfoChangedCallback lastBlutoothSpeakerInfoChangedCallback;
        static Interop.LibBluetootDevice.LastBlutoothSpeakerConnectingStatusChangedCallback lastBlutoothSpeakerConnectingStatusChangedCallback;
        /// <summary>
        /// These static events are the only record of managed subscribers. Whether each one is null
        /// decides when native registration and unregistration happen.
        /// </summary>
        static event EventHandler<BtSpkInfoChangedEventArgs> bluetoothSpeakerInfoChangedEventHandler;
        static event EventHandler<LastBtSpkInfoChangedEventArgs> lastBluetoothSpeakerInfoChangedEventHandler;
        static event EventHandler<LastBtSpkConnectingStatusChangedEventArgs> lastBluetoothSpeakerConnectingStatusChangedEventHandler;

        internal void RegisterBluetoothSpeakerInfoChanged(EventHandler<BtSpkInfoChangedEventArgs> eventHandler)
        {
            // The lambda is rebuilt and stored in the static field on every call, but it is passed
            // to native code only when there are no subscribers yet.
            blutoothSpeakerInfoChangedCallback = (speaker, userData) =>
            {
                Log.Info(LogTag, "callbacks from native");

                StructConvertUtil structConv = new StructConvertUtil();

                BluetoothSpeaker bluetoothSpeaker = structConv.ConvertStructToBluetoothSpeaker((BluetoothSpeakerStruct)Marshal.PtrToStructure(speaker, typeof(BluetoothSpeakerStruct)));

                Log.Info(LogTag, bluetoothSpeaker.VsId + " " + bluetoothSpeaker.Info.Address + " " + bluetoothSpeaker.Info.Name + " " + bluetoothSpeaker.Info.IconType + " " + bluetoothSpeaker.Info.SpeakerType.ToString() + " ");
                // The sender is null because the event is static and not tied to any instance.
                bluetoothSpeakerInfoChangedEventHandler(null, new BtSpkInfoChangedEventArgs(bluetoothSpeaker));
            };

            // Example: adding handlers A and then B registers with native code once, while adding
            // A; B is only appended to the event.
            if (bluetoothSpeakerInfoChangedEventHandler == null)
            {
                Log.Info(LogTag, "Register capi callback for bluetooth speaker info changed");
                int ret = Interop.LibBluetootDevice.RegisterBluetoothSpeakerInfoChangedCallBack(blutoothSpeakerInfoChangedCallback, IntPtr.Zero);
                // On failure the method throws before the handler is added, so the event stays
                // null and the next add tries native registration again.
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to register bluetooth speaker info changed callback. ");
                    throw new InvalidOperationException("Fail to register bluetooth speaker info changed callback. ");
                }
            }
            bluetoothSpeakerInfoChangedEventHandler += eventHandler;
        }
        
        internal void UnRegisterBluetoothSpeakerInfoChanged(EventHandler<BtSpkInfoChangedEventArgs> eventHandler)
        {
            // The handler is removed first, and native unregistration runs only when that leaves
            // the event empty. With A and B added, removing A makes no native call and removing B
            // unregisters.
            bluetoothSpeakerInfoChangedEventHandler -= eventHandler;
            if (bluetoothSpeakerInfoChangedEventHandler == null)
            {
                Log.Info(LogTag, "Unregister capi callback for bluetooth speaker info changed");
                int ret = Interop.LibBluetootDevice.UnregisterBluetoothSpeakerInfoChangedCallBack();
                // The delegate is cleared whether or not native unregistration succeeded, and the
                // exception below is thrown after the handler is already gone.
                blutoothSpeakerInfoChangedCallback = null;
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to unregister bluetooth speaker info changed callback. ");
                    throw new InvalidOperationException("Fail to unregister bluetooth speaker info changed callback. ");
                }
            }
        }

        internal void GetConnectedSpeakerInfo(ref List<BluetoothSpeaker> BluetoothSpeakers)
        {
            // A null target list is rejected before any native call, so no native list is
            // allocated in that case.
            if (BluetoothSpeakers == null)
            {
                Log.Error(LogTag, "Wrong Input parameter");
                throw new ArgumentNullException("BluetoothSpeakers", "BluetoothSpeakers is null");
            }

            IntPtr pSpeakerList = IntPtr.Zero;
            IntPtr pSpeakerDataItem = IntPtr.Zero;
            // On a nonzero return the method throws before the loop, so there is no list to free.
            int ret = Interop.LibBluetootDevice.GetConnectedBtSpeakerInfo(out pSpeakerList);
            if (ret != 0)
            {
                Log.Error(LogTag, "Failt to get connected bt spk info");
                throw new InvalidOperationException("Fail to get connected bluetooth speaker list");
            }
            // GetLength is called again on each iteration. Entries that come back as IntPtr.Zero
            // are skipped, so the result can hold fewer items than the native list.
            for (int i = 0; i < Interop.LibGlib.GetLength(pSpeakerList); i++)
            {
                pSpeakerDataItem = Interop.LibGlib.GetDataByIndex(pSpeakerList, i);
                if (IntPtr.Zero != pSpeakerDataItem)
                {
                    BluetoothSpeakerStruct speaker = (BluetoothSpeakerStruct)Marshal.PtrToStructure(pSpeakerDataItem, typeof(BluetoothSpeakerStruct));
                    StructConvertUtil structConv = new StructConvertUtil();
                    BluetoothSpeaker btSpk = structConv.ConvertStructToBluetoothSpeaker(speaker);

                    // Items are appended, so anything already in the caller's list stays ahead of
                    // the new speakers.
                    BluetoothSpeakers.Add(btSpk);
                    Log.Info(LogTag, btSpk.VsId + " " + btSpk.Info.Address + " " + btSpk.Info.Name + " " + btSpk.Info.IconType + " " + btSpk.Info.SpeakerType.ToString() + " ");
                }
                pSpeakerDataItem = IntPtr.Zero;
            }
            // The native list is released only after every entry has been copied with
            // PtrToStructure and converted.
            Interop.LibBluetootDevice.FreeConnectedBtSpeakerInfo(out pSpeakerList);
        }
        
        internal void SetConnectedBtSpeakerInfo(string vsId,SpeakerInfo speakerInfo)
        {

            // Indented output means the JSON string passed to native code spans several lines.
            var options = new JsonWriterOptions { Indented = true };

            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, options))
                {
                    writer.WriteStartObject();
                    writer.WriteString("address", speakerInfo.Address);
                    writer.WriteString("name", speakerInfo.Name);
                    writer.WriteString("iconType", speakerInfo.IconType);
                    // Convert.ToInt32 writes the enum's underlying number, so a SpeakerType whose
                    // value is 2 is written as "audioType": 2, not as its name.
                    writer.WriteNumber("audioType", Convert.ToInt32(speakerInfo.SpeakerType));
                    writer.WriteString("vsid", vsId);
                    writer.WriteEndObject();
                }

                // The stream is read only after the writer's using block ends, because disposing
                // the writer flushes its buffered bytes; reading it earlier could give incomplete
                // JSON.
                string jsonString = Encoding.UTF8.GetString(stream.ToArray());

                Log.Info(LogTag, jsonString);
                // No argument is null-checked in this method; BluetoothAudio checks both before it
                // calls. A nonzero result throws.
                int ret = Interop.LibBluetootDevice.SetConnectedBtSpeakerInfo(jsonString);
                if (ret != 0)
                {
                    throw new InvalidOperationException("fail to SetConnectedBtSpeakerInfo");
                }
            }
        }
        
        internal void RegisterLastBluetoothSpeakerInfoChanged(EventHandler<LastBtSpkInfoChangedEventArgs> eventHandler)
        {
            // Unlike the single-speaker callback, this one receives a whole native list, rebuilds
            // it as a managed list, and raises the event once with every converted entry.
            lastBlutoothSpeakerInfoChangedCallback = (list, userData) =>
            {
                List<LastBluetoothSpeaker> LastBluetoothSpeakers = new List<LastBluetoothSpeaker>();
                IntPtr pLastSpeakerDataItem = IntPtr.Zero;
                Log.Info(LogTag, "callbacks from native");
                // Null entries are skipped, so the event can carry fewer speakers than the native
                // list holds, or an empty list.
                for (int i = 0; i < Interop.LibGlib.GetLength(list); i++)
                {
                    pLastSpeakerDataItem = Interop.LibGlib.GetDataByIndex(list, i);
                    if (IntPtr.Zero != pLastSpeakerDataItem)
                    {
                        LastBluetoothSpeakerStruct lastSpeaker = (LastBluetoothSpeakerStruct)Marshal.PtrToStructure(pLastSpeakerDataItem, typeof(LastBluetoothSpeakerStruct));
                        StructConvertUtil structConv = new StructConvertUtil();
                        LastBluetoothSpeaker lastBtSpk = structConv.ConvertStructToLastBluetoothSpeaker(lastSpeaker);
                        LastBluetoothSpeakers.Add(lastBtSpk);
                        Log.Info(LogTag, lastBtSpk.Info.Address + " " + lastBtSpk.Info.Name + " " + lastBtSpk.Info.IconType + " " + lastBtSpk.Info.SpeakerType.ToString() + " ");
                    }
                    pLastSpeakerDataItem = IntPtr.Zero;
                }
                lastBluetoothSpeakerInfoChangedEventHandler(null, new LastBtSpkInfoChangedEventArgs(LastBluetoothSpeakers));
            };

            // Same first-subscriber rule as the speaker info event: native registration happens
            // only while this event has no handlers.
            if (lastBluetoothSpeakerInfoChangedEventHandler == null)
            {
                Log.Info(LogTag, "Register capi callback for bluetooth speaker info changed");
                int ret = Interop.LibBluetootDevice.RegisterLastBluetoothSpeakerInfoChangedCallBack(lastBlutoothSpeakerInfoChangedCallback, IntPtr.Zero);
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to register bluetooth speaker info changed callback. ");
                    throw new InvalidOperationException("Fail to register bluetooth speaker info changed callback. ");
                }
            }
            lastBluetoothSpeakerInfoChangedEventHandler += eventHandler;
        }

        internal void UnRegisterLastBluetoothSpeakerInfoChanged(EventHandler<LastBtSpkInfoChangedEventArgs> eventHandler)
        {
            // Works like UnRegisterBluetoothSpeakerInfoChanged: native unregistration and clearing
            // the delegate happen only when the last handler is removed.
            lastBluetoothSpeakerInfoChangedEventHandler -= eventHandler;
            if (lastBluetoothSpeakerInfoChangedEventHandler == null)
            {
                Log.Info(LogTag, "Unregister capi callback for bluetooth speaker info changed");
                int ret = Interop.LibBluetootDevice.UnregisterLastBluetoothSpeakerInfoChangedCallBack();
                lastBlutoothSpeakerInfoChangedCallback = null;
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to unregister bluetooth speaker info changed callback. ");
                    throw new InvalidOperationException("Fail to unregister bluetooth speaker info changed callback. ");
                }
            }
        }
        
        internal void GetLastSpeakerInfos(ref List<LastBluetoothSpeaker> LastBluetoothSpeakers)
        {
            if (LastBluetoothSpeakers == null)
            {
                Log.Error(LogTag, "Wrong Input parameter");
                throw new ArgumentNullException("LastBluetoothSpeakers", "LastBluetoothSpeakers is null");
            }

            IntPtr pSpeakerList = IntPtr.Zero;
            IntPtr pSpeakerDataItem = IntPtr.Zero;
            // Follows the same read, convert and free steps as GetConnectedSpeakerInfo, using the
            // last-connected speaker list and its own free function.
            int ret = Interop.LibBluetootDevice.GetLastBtSpeakerInfo(out pSpeakerList);
            if (ret != 0)
            {
                Log.Error(LogTag, "Failt to get connected bt spk info");
                throw new InvalidOperationException("Fail to get connected bluetooth speaker list");
            }

            for (int i = 0; i < Interop.LibGlib.GetLength(pSpeakerList); i++)
            {
                pSpeakerDataItem = Interop.LibGlib.GetDataByIndex(pSpeakerList, i);
                if (IntPtr.Zero != pSpeakerDataItem)
                {
                    LastBluetoothSpeakerStruct speaker = (LastBluetoothSpeakerStruct)Marshal.PtrToStructure(pSpeakerDataItem, typeof(LastBluetoothSpeakerStruct));
                    StructConvertUtil structConv = new StructConvertUtil();
                    LastBluetoothSpeaker btSpk = structConv.ConvertStructToLastBluetoothSpeaker(speaker);

                    LastBluetoothSpeakers.Add(btSpk);
                    Log.Info(LogTag, btSpk.Info.Address + " " + btSpk.Info.Name + " " + btSpk.Info.IconType + " " + btSpk.Info.SpeakerType.ToString() + " ");
                }
                pSpeakerDataItem = IntPtr.Zero;
            }
            Interop.LibBluetootDevice.FreeLastBtSpeakerInfo(out pSpeakerList);
        }

        internal void ConnectToLastBluetoothSpeakers(bool showConnectingUi)
        {
            // The result code is logged but never checked, so a failure is not reported to the
            // caller.
            int ret = Interop.LibBluetootDevice.ConnectLastBluetoothSpeaker(showConnectingUi);
            Log.Info(LogTag, "result is " + ret.ToString());
        }
        
        internal void DisconnectToLastBluetoothSpeakers()
        {
            // As with connect, a nonzero result is only logged.
            int ret = Interop.LibBluetootDevice.DisconnectLastBluetoothSpeaker();
            Log.Info(LogTag, "result is " + ret.ToString());
        }

        internal void RegisterLastBluetoothSpeakerConnectingStatusChanged(EventHandler<LastBtSpkConnectingStatusChangedEventArgs> eventHandler)
        {
            // This callback passes the native status straight into the event args, with no
            // conversion or logging.
            lastBlutoothSpeakerConnectingStatusChangedCallback = (status, userData) =>
            {
                lastBluetoothSpeakerConnectingStatusChangedEventHandler(null, new LastBtSpkConnectingStatusChangedEventArgs(status));
            };

            // Registration and removal follow the same first-add, last-remove pattern as the two
            // speaker info events.
            if (lastBluetoothSpeakerConnectingStatusChangedEventHandler == null)
            {
                Log.Info(LogTag, "Register capi callback for bluetooth speaker info changed");
                int ret = Interop.LibBluetootDevice.RegisterLastBluetoothSpeakerConnectingStatusChangedCallBack(lastBlutoothSpeakerConnectingStatusChangedCallback, IntPtr.Zero);
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to register bluetooth speaker connecting status changed callback. ");
                    throw new InvalidOperationException("Fail to register bluetooth speaker info changed callback. ");
                }
            }
            lastBluetoothSpeakerConnectingStatusChangedEventHandler += eventHandler;
        }

        internal void UnRegisterLastBluetoothSpeakerConnectingStatusChanged(EventHandler<LastBtSpkConnectingStatusChangedEventArgs> eventHandler)
        {
            lastBluetoothSpeakerConnectingStatusChangedEventHandler -= eventHandler;
            if (lastBluetoothSpeakerConnectingStatusChangedEventHandler == null)
            {
                Log.Info(LogTag, "Unregister capi callback for bluetooth speaker connecting status changed");
                int ret = Interop.LibBluetootDevice.UnregisterLastBluetoothSpeakerConnectingStatusChangedCallBack();
                lastBlutoothSpeakerConnectingStatusChangedCallback = null;
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to unregister bluetooth speaker connecting status changed callback. ");
                    throw new InvalidOperationException("Fail to unregister bluetooth speaker connecting status changed callback. ");
                }
            }
        }

        /// <summary>
        /// address is passed on as given, with no null or format check; a nonzero result is logged
        /// and then throws.
        /// </summary>
        internal void ReplaceCurrentSpeaker(string address)
        {
            int ret = Interop.LibBluetootDevice.ReplaceCurrentSpeaker(address);
            Log.Info(LogTag, "result is " + ret.ToString());
            if(ret != 0)
            {
                throw new InvalidOperationException("Fail to ReplaceCurrentSpeaker");
            }
        }
    }
}
