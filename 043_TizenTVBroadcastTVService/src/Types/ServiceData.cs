using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Broadcast.TVService.Core;

namespace Tizen.TV.Broadcast.TVService.Types
{
    /// <summary>
    /// One service (channel) record: the fields the service sent or the caller set, by tag.
    /// On the wire it is a branch of leaves, one per field: the leaf's tag is the ServiceDataTag,
    /// its payload a kind byte (0 = int, 1 = 64-bit id, 2 = UTF-8 text) and the value.
    /// </summary>
    public class ServiceData : ISpecialMarshal, IDisposable
    {
        private const byte KindInt = 0;
        private const byte KindLong = 1;
        private const byte KindText = 2;

        private readonly SortedDictionary<int, object> fields = new SortedDictionary<int, object>();

        public ServiceData()
        {
        }

        public ServiceData(ServiceData other)
        {
            if (other != null)
            {
                foreach (var field in other.fields)
                {
                    fields[field.Key] = field.Value;
                }
            }
        }

        /// <summary>
        /// The value of a field: an int (flags and enums as their number), the service id as a
        /// ulong, names as strings; null when the record does not hold the field.
        /// </summary>
        public object Get(ServiceDataTag tag)
        {
            object value;
            return fields.TryGetValue((int)tag, out value) ? value : null;
        }

        /// <summary>
        /// Sets a field; a bool is kept as 1 or 0 and an enum as its number.
        /// </summary>
        public void Set(ServiceDataTag tag, object value)
        {
            if (value is bool)
            {
                value = (bool)value ? 1 : 0;
            }
            else if (value is Enum)
            {
                value = Convert.ToInt32(value);
            }
            fields[(int)tag] = value;
        }

        public ulong GetServiceId()
        {
            object value = Get(ServiceDataTag.ServiceId);
            return value == null ? 0 : Convert.ToUInt64(value);
        }

        public int GetMajor()
        {
            return GetInt(ServiceDataTag.ServiceNumber);
        }

        public void SetMajor(int major)
        {
            Set(ServiceDataTag.ServiceNumber, major);
        }

        public int GetMinor()
        {
            return GetInt(ServiceDataTag.Minor);
        }

        public string GetServiceName()
        {
            return Get(ServiceDataTag.ServiceName) as string ?? "";
        }

        public ChannelType GetChannelType()
        {
            return (ChannelType)GetInt(ServiceDataTag.CHANNEL_TYPE);
        }

        public LockedMode GetLockedMode()
        {
            return (LockedMode)GetInt(ServiceDataTag.LockedMode);
        }

        public void SetLockedMode(LockedMode mode)
        {
            Set(ServiceDataTag.LockedMode, mode);
        }

        private int GetInt(ServiceDataTag tag)
        {
            object value = Get(tag);
            return value == null ? 0 : Convert.ToInt32(value);
        }

        void ISpecialMarshal.Serialize(Serializer serializer, TagAttribute tag)
        {
            serializer.WriteHeader(Formatter.TreeNodeType.BranchList, tag);
            long position = serializer.GetStreamPosition();
            serializer.WriteDummyLength();
            foreach (var field in fields)
            {
                serializer.WriteHeader(Formatter.TreeNodeType.LeafVariable, new TagAttribute((short)field.Key));
                long leaf = serializer.GetStreamPosition();
                serializer.WriteDummyLength();
                if (field.Value is string)
                {
                    serializer.WriteStructedObject(KindText);
                    serializer.WriteStringUTF8((string)field.Value);
                }
                else if (field.Value is ulong || field.Value is long)
                {
                    serializer.WriteStructedObject(KindLong);
                    serializer.WriteStructedObject(Convert.ToUInt64(field.Value));
                }
                else
                {
                    serializer.WriteStructedObject(KindInt);
                    serializer.WriteStructedObject(Convert.ToInt32(field.Value));
                }
                serializer.Writelenth(leaf, serializer.GetStreamLength() - (int)leaf - 4);
            }
            serializer.Writelenth(position, serializer.GetStreamLength() - (int)position - 4);
        }

        void ISpecialMarshal.Deserialize(Deserializer deserializer)
        {
            deserializer.DeserializeHeader();
            int len = deserializer.DeserializeLen();
            long end = deserializer.GetStreamPosition() + len;
            while (deserializer.GetStreamPosition() < end)
            {
                int tag = deserializer.GetTagFromHeader(deserializer.DeserializeHeader());
                int size = deserializer.DeserializeLen();
                long next = deserializer.GetStreamPosition() + size;
                byte kind = (byte)deserializer.DeserializeValue(typeof(byte));
                if (kind == KindText)
                {
                    fields[tag] = deserializer.DeserializeStringUTF8(size - 1);
                }
                else if (kind == KindLong)
                {
                    fields[tag] = (ulong)deserializer.DeserializeValue(typeof(ulong));
                }
                else
                {
                    fields[tag] = (int)deserializer.DeserializeValue(typeof(int));
                }
                deserializer.SetStreamPosition(next);
            }
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return "ServiceData(id=" + GetServiceId() + ", major=" + GetMajor() + ", name=" + GetServiceName() + ")";
        }
    }
}
