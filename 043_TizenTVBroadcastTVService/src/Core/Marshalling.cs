using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Tizen.TV.Broadcast.TVService.Core
{
    /// <summary>
    /// Tag of a node on the wire: the function code of a request, or the field number of a member
    /// (10 bits, see Serializer.WriteHeader).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct)]
    internal class TagAttribute : Attribute
    {
        internal short Tag { get; set; }

        internal TagAttribute()
        {
        }

        internal TagAttribute(short tag)
        {
            Tag = tag;
        }
    }

    /// <summary>
    /// An out slot bound to a local of the caller: the reply's bytes for this slot are copied to
    /// Value (Deserializer.DeserializeValueWrapper). The local must live until Run returns.
    /// </summary>
    internal unsafe class ValueWrapper
    {
        internal void* Value { get; }
        internal Type Type { get; }

        internal ValueWrapper(void* value, Type type)
        {
            Value = value;
            Type = type;
        }
    }

    /// <summary>
    /// A type that writes and reads its own node instead of the reflection rules.
    /// </summary>
    internal interface ISpecialMarshal
    {
        void Serialize(Serializer serializer, TagAttribute tag);
        void Deserialize(Deserializer deserializer);
    }

    internal class StringUTF8Wrapper
    {
        internal string Str { get; set; } = "";
    }

    internal class StringUTF16Wrapper
    {
        internal string Str { get; set; } = "";
    }

    /// <summary>
    /// A UTF-8 string sent or received as one leaf.
    /// </summary>
    internal class MarshalableStringUTF8 : ISpecialMarshal
    {
        internal string Str { get; set; }

        internal MarshalableStringUTF8() : this("")
        {
        }

        internal MarshalableStringUTF8(string str)
        {
            Str = str ?? "";
        }

        public void Serialize(Serializer serializer, TagAttribute tag)
        {
            serializer.WriteHeader(Formatter.TreeNodeType.LeafVariable, tag);
            long position = serializer.GetStreamPosition();
            serializer.WriteDummyLength();
            serializer.WriteStringUTF8(Str);
            serializer.Writelenth(position, serializer.GetStreamLength() - (int)position - 4);
        }

        public void Deserialize(Deserializer deserializer)
        {
            deserializer.DeserializeHeader();
            int len = deserializer.DeserializeLen();
            Str = deserializer.DeserializeStringUTF8(len).TrimEnd('\0');
        }

        public override string ToString()
        {
            return Str;
        }
    }
}
