/*
 * Copies marshalled native structs field by field into the public speaker and device classes, and
 * copies one SpeakerInfo back into its struct. Each method builds a new object from its argument
 * alone, and the class holds no state. Integer speaker types are cast straight to SpeakerType, so
 * a value with no named member passes through unchanged.
 */
using System;

namespace Tizen.TV.Network.BluetoothDevice
{
    internal class StructConvertUtil
    {
        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal BluetoothSpeaker ConvertStructToBluetoothSpeaker(BluetoothSpeakerStruct speakerStruct)
        {
            BluetoothSpeaker resultSpeaker = new BluetoothSpeaker();
            // The nested speakerInfo is copied inline into a new SpeakerInfo.
            // ConvertStructToSpeakerInfo maps the same four fields the same way.
            resultSpeaker.Info = new SpeakerInfo() { Address = speakerStruct.speakerInfo.Address, Name = speakerStruct.speakerInfo.Name, SpeakerType = (SpeakerType)speakerStruct.speakerInfo.SpeakerType, IconType = speakerStruct.speakerInfo.IconType };
            resultSpeaker.VsId = speakerStruct.VsId;

            return resultSpeaker;
        }

        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal SpeakerInfo ConvertStructToSpeakerInfo(SpeakerInfoStruct speakerStruct)
        {
            SpeakerInfo resultSpeaker = new SpeakerInfo();

            resultSpeaker = new SpeakerInfo() { Address = speakerStruct.Address, Name = speakerStruct.Name, SpeakerType = (SpeakerType)speakerStruct.SpeakerType, IconType = speakerStruct.IconType };

            return resultSpeaker;
        }

        internal SpeakerInfoStruct ConvertSpeakerInfoToStruct(SpeakerInfo Info)
        {
            SpeakerInfoStruct sInfoStruct;

            // SpeakerType goes back as its underlying int, the reverse of the casts in the
            // struct-to-object methods.
            sInfoStruct.SpeakerType = (int)Info.SpeakerType;
            sInfoStruct.IconType = Info.IconType;
            sInfoStruct.Address = Info.Address;
            sInfoStruct.Name = Info.Name;

            return sInfoStruct;
        }

        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal LastBluetoothSpeaker ConvertStructToLastBluetoothSpeaker(LastBluetoothSpeakerStruct speakerStruct)
        {
            LastBluetoothSpeaker resultSpeaker = new LastBluetoothSpeaker();
            resultSpeaker.Info = new SpeakerInfo() { Address = speakerStruct.speakerInfo.Address, Name = speakerStruct.speakerInfo.Name, SpeakerType = (SpeakerType)speakerStruct.speakerInfo.SpeakerType, IconType = speakerStruct.speakerInfo.IconType };
            // Connected is copied as is. It is the only field LastBluetoothSpeaker has besides
            // Info.
            resultSpeaker.Connected = speakerStruct.Connected;

            return resultSpeaker;
        }

        /// <exception cref="InvalidOperationException">when internal error</exception>
        internal BluetoothInternalDevice ConvertStructToBluetoothInternalDevice(BluetoothInternalDeviceStruct deviceStruct)
        {
            // Connect and Profile from the native struct are not carried over, because
            // BluetoothInternalDevice has no properties to hold them.
            var device = new BluetoothInternalDevice()
            {
                Address = deviceStruct.Address,
                Name = deviceStruct.Name,
                UseDontUseStatus = deviceStruct.UseDontUseStatus,
                DeviceType = deviceStruct.DeviceType,
                ServiceName = deviceStruct.ServiceName,
                ProviderName = deviceStruct.ProviderName,
                Vid = deviceStruct.Vid,
                Pid = deviceStruct.Pid
        };
            return device;
        }

        internal BluetoothInternalDevice ConvertStructToBluetoothInternalDevice(InfosyncDeviceStruct deviceStruct)
        {
            // An infosync record supplies only the address and name. UseDontUseStatus is fixed at
            // true, DeviceType at -1, and Vid and Pid at 0, while ServiceName and ProviderName
            // stay null.
            var device = new BluetoothInternalDevice()
            {
                Address = deviceStruct.Address,
                Name = deviceStruct.Name,
                UseDontUseStatus = true,
                DeviceType = -1,
                Vid = 0,
                Pid = 0
            };
            return device;
        }
    }
}
