/*
 * Writes objects into a stream as a tree of tagged nodes. Each node is a two-byte header holding a
 * node type and a tag, then a four-byte length, then a body. SerializeRunnerTypes picks the node
 * kind from the runtime type and recurses into lists, dictionaries, tuples, vectors and class
 * fields, while objects implementing ISpecialMarshal write themselves through this instance. Each
 * length is first written as four zero bytes and patched by Writelenth once the body is done, so
 * writes must go to the end of the stream. Disposing the serializer disposes the stream it was
 * given.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Tizen.TV.Broadcast.TVService.Types;


namespace Tizen.TV.Broadcast.TVService.Core
{
    internal class Serializer : IDisposable
    {
        /// <summary>
        /// All writes go to this stream; a copy made with the copy constructor shares it, and
        /// Dispose(true) closes it.
        /// </summary>
        private Stream stream;
        private bool disposed = false;
        /// <summary>
        /// Initializes a new instance of the Serializer class.
        /// </summary>
        /// <param name="stream">stream to write to</param>
        internal Serializer(Stream stream)
        {
            // Keeps the caller's stream itself rather than a copy, so the bytes land there, and
            // Formatter reads them back with ToArray after the serializer is disposed.
            this.stream = stream;
        }
        /// <summary>
        /// Enumerates the items of a two-item tuple.
        /// </summary>
        /// <param name="tuple">tuple object</param>
        private static IEnumerable<object> TupleToEnumerable(object tuple)
        {
            // Only a Tuple<,> yields items; any other type gives an empty sequence. Because the
            // method is an iterator, nothing here runs until the caller enumerates.
            Type tupleType = tuple.GetType();
            Logger.Debug(string.Format("tuple={0}, t={1}", tuple, tupleType));
            if (tupleType.IsGenericType)
            {
                if (tupleType.GetGenericTypeDefinition() == typeof(Tuple<,>))
                {
                    Logger.Debug("isTuple");
                    // For Tuple<,> the count is 2, so Item1 and then Item2 are read, in that
                    // order.
                    var count = tupleType.GetGenericArguments().Length;
                    for (var i = 0; i < count; i++)
                    {
                        var itemProperty = tupleType.GetProperty(string.Format("Item{0}", i + 1));
                        if (itemProperty != null)
                        {
                            var itemValue = itemProperty.GetValue(tuple);
                            Logger.Debug(string.Format("itemValue={0}", itemValue));
                            yield return itemValue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Releases resource unmanaged and optionally managed
        /// </summary>
        /// <param name="disposing">
        /// disposing = true, allow release resource unmanaged and managed
        /// disposing = false, allow release resource unmanaged
        /// </param>
        internal virtual void Dispose(bool disposing)
        {        
            // Repeat calls do nothing. Only the disposing path closes the stream; the finalizer
            // path does not touch it.
            if (disposed) return;

            if (disposing && stream != null)
            {
                stream.Dispose();
                stream = null;
            }

            disposed = true;
        }
        /// <summary>
        /// Releases resource unmanaged and managed
        /// </summary>
        /// <remarks>
        /// Once dispose is called, don't call API.
        /// </remarks>
        /// <seealso cref="IDisposable"/>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 
        /// Deconstructor is called by GC thread always 
        /// Resource release to call Dispose(false)
        /// 
        /// </summary>
        ~Serializer()
        {
            Dispose(false);
        }
        /// <summary>
        /// Copy constructor of the Serializer class.
        /// </summary>
        /// <param name="that">Serializer object</param>
        internal Serializer(Serializer that)
        {
            // A null argument leaves stream null, so any later write throws
            // NullReferenceException. Otherwise both serializers write to one stream, and
            // whichever is disposed first closes it for both.
            if (that != null)
            {
                stream = that.stream;
            }
        }
        /// <summary>
        /// 
        /// get stream position
        /// 
        /// </summary>
        /// <return>
        /// stream position
        /// </return>
        internal int GetStreamPosition()
        {
            // The cast to int means positions above int.MaxValue do not fit.
            return (int)stream.Position;
        }
        /// <summary>
        /// 
        /// get stream length
        /// 
        /// </summary>
        /// <return>
        /// stream length
        /// </return>
        internal int GetStreamLength()
        {
            return (int)stream.Length;
        }
        /// <summary>
        /// 
        /// write structed object to stream
        /// 
        /// </summary>
        /// <param name="obj">
        /// object data
        /// </param>
        internal void WriteStructedObject(object obj)
        {
            // Enums are first turned into a boxed Int32, so an enum that converts is written as
            // four bytes whatever its underlying type.
            Type type = obj.GetType();
            if (type.GetTypeInfo().IsEnum == true)
            {
                try
                {
                    obj = Convert.ToInt32(obj);
                }
                catch (InvalidCastException)
                {
                    // When the conversion fails, the type is logged, along with the value when it
                    // is a Profile, and the same exception is rethrown.
                    TypeInfo t = type.GetTypeInfo();
                    Logger.Debug(string.Format("{0} inherits from {1}.", t, t.BaseType));
                    Logger.Debug("full name=" + t.FullName + ".");
                    if (type == typeof(Profile))
                    {
                        Logger.Debug(string.Format("profile={0}", (Profile)obj));
                    }
                    throw;
                }
            }
            // Copies the object's unmanaged layout, as Marshal computes it, through a temporary
            // native buffer and appends those bytes. An int becomes four bytes in the machine's
            // byte order, and a sequential struct includes its padding.
            int length = Marshal.SizeOf(obj);
            byte[] buf = new byte[length];
            IntPtr bufPtr = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(obj, bufPtr, false);
            Marshal.Copy(bufPtr, buf, 0, length);
            Marshal.FreeHGlobal(bufPtr);
            stream.Write(buf, 0, length);
        }
        /// <summary>
        /// 
        /// write UTF8 string to stream
        /// 
        /// </summary>
        /// <param name="str">
        /// string data
        /// </param>
        internal void WriteStringUTF8(string str)
        {
            // No length prefix or terminator is added; the enclosing node's length field marks
            // where the text ends. For example, "abc" adds three bytes.
            byte[] buf = System.Text.Encoding.UTF8.GetBytes(str);
            stream.Write(buf, 0, buf.Length);
        }
        /// <summary>
        /// 
        /// write UTF16 string to stream
        /// 
        /// </summary>
        /// <param name="str">
        /// string data
        /// </param>
        internal void WriteStringUTF16(string str)
        {
            // BigEndianUnicode writes two bytes per UTF-16 unit, high byte first and without a
            // byte order mark, so "Ab" adds 00 41 00 62.
            byte[] buf = System.Text.Encoding.BigEndianUnicode.GetBytes(str);
            stream.Write(buf, 0, buf.Length);
        }

        /// <summary>
        /// 
        /// write dumy length to stream
        /// 
        /// </summary>
        internal void WriteDummyLength()
        {
            // Reserves the slot that Writelenth fills later. Callers record stream.Position just
            // before this call as the patch location.
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(0);
        }

        /// <summary>
        /// 
        /// write length on given position
        /// 
        /// </summary>
        /// <param name="position">
        /// position index in the bitstream
        /// </param>
        /// <param name="len">
        /// length value
        /// </param>
        internal void Writelenth(long position, int len)
        {
            // Boxes len so Marshal lays it out the same way WriteStructedObject does, giving four
            // bytes in native order.
            object boxedLen = len;
            int length = Marshal.SizeOf(boxedLen);
            byte[] buf = new byte[length];
            IntPtr bufPtr = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(boxedLen, bufPtr, false);
            Marshal.Copy(bufPtr, buf, 0, length);
            Marshal.FreeHGlobal(bufPtr);
            // Seeks back to the reserved slot, overwrites it, then returns to the end so later
            // writes append. Example: a slot at position 2 followed by an 8-byte body gives
            // stream.Length 14, and callers pass 14 - 2 - 4 = 8.
            stream.Position = position;
            stream.Write(buf, 0, length);
            stream.Position = stream.Length;
        }

        /// <summary>
        /// 
        /// write header on current position
        /// 
        /// </summary>
        /// <param name="nodeType">
        /// tree node type
        /// </param>
        /// <param name="tagAttr">
        /// tag attribute
        /// </param>
        internal void WriteHeader(Formatter.TreeNodeType nodeType, TagAttribute tagAttr)
        {
            byte[] output = new byte[2];

            if (tagAttr == null)
            {
                // Without a tag the tag bits are zero; for example, LeafVariable gives 0x04 and
                // 0x00.
                output[0] = (byte)(((short)nodeType & 0x3F) << 2);
                output[1] = 0;
            }
            else
            {
                // For node types 0 to 3, byte 0 carries the type in bits 2 and 3 and tag bits 8
                // and 9 in bits 4 and 5. Byte 1 carries the tag's low eight bits, so only ten tag
                // bits are kept. Example: BranchList (2) with tag 0x105 gives 0x08 | 0x10 = 0x18,
                // and 0x05.
                output[0] = (byte)(((((short)nodeType & 0x3F) << 2)) | (((tagAttr.Tag) & 0x0300) >> 4));
                output[1] = (byte)(tagAttr.Tag & 0xFF);
            }
            // The tag byte is written first, so the example above appears in the stream as 05 18.
            stream.WriteByte(output[1]);
            stream.WriteByte(output[0]);
        }

        internal void PrintMemoryStream()
        {
            // Works only on a MemoryStream; the cast throws for any other stream. Before each
            // byte, "| " is added every fourth byte and a line break every 32nd, so byte 0 is
            // preceded by both.
            string strOut = "MemoryStream: ";
            for (int i = 0; i < stream.Length; i++)
            {
                if (i % 4 == 0) strOut += "| ";
                if (i % 32 == 0) strOut += "\n";
                strOut += string.Format("{0:X2} ", ((MemoryStream)stream).ToArray()[i]);
            }
            Logger.Debug(strOut);
        }

        internal void PrintMemoryStream(string msg)
        {
            Logger.Debug(msg);
            PrintMemoryStream();
        }

        /// <summary>
        /// 
        /// write runner on current position
        /// 
        /// </summary>
        /// <param name="objTagData">
        /// tag attribute of the object
        /// </param>
        /// <param name="obj">
        /// object to write
        /// </param>
        internal void SerializeRunner(TagAttribute objTagData, object obj)
        {
            // An object implementing ISpecialMarshal writes its own node, and it receives this
            // serializer and the tag it would have been written under.
            if (obj is ISpecialMarshal)
            {
                ((ISpecialMarshal)obj).Serialize(this, objTagData);
            }
            else
            {
                // A null obj is not ISpecialMarshal, so it reaches obj.GetType() in
                // SerializeRunnerTypes and throws NullReferenceException.
                SerializeRunnerTypes(objTagData, obj);
            }
        }

        /// <summary>
        /// 
        /// write runner on current position
        /// 
        /// </summary>
        /// <param name="objTagData">
        /// tag attribute of the object
        /// </param>
        /// <param name="obj">
        /// object to write
        /// </param>
        internal void SerializeRunnerTypes(TagAttribute objTagData, object obj)
        {
            // The order of the checks matters: every value type, struct or enum takes the first
            // branch, so the name checks below only ever see reference types.
            Type type = obj.GetType();
            Logger.Debug("type=" + type.FullName);
            long position = stream.Position;
        
            if (type.GetTypeInfo().IsValueType == true)
            {
                Logger.Verbose("ValueType");
                WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                // position is taken after the header so that it points at the length slot, not at
                // the header.
                position = stream.Position;
                WriteDummyLength();
                WriteStructedObject(obj);
                // Example: an int with tag 5 writes 05 04, a length of 4 and the four value bytes,
                // ten bytes in all.
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else if (type.Equals(typeof(String)) == true)
            {
                Logger.Verbose("string");
                WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                position = stream.Position;
                WriteDummyLength();
                // The body is UTF-8, so the patched length counts bytes, not characters.
                WriteStringUTF8(obj as String);
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else if (type.Name == "StringUTF8Wrapper")
            {
                // Types are matched by short name. If the name matches but the cast fails, nothing
                // at all is written for the object, not even a header.
                Logger.Verbose("StringUTF8Wrapper");
                StringUTF8Wrapper str = obj as StringUTF8Wrapper;
                if (str != null)
                {
                    WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                    position = stream.Position;
                    WriteDummyLength();
                    WriteStringUTF8(str.Str);
                    Writelenth(position, (int)stream.Length - (int)position - 4);
                }
            }
            else if (type.Name == "StringUTF16Wrapper")
            {
                // Same layout as the UTF-8 wrapper, but the body is big-endian UTF-16.
                Logger.Verbose("StringUTF16Wrapper");
                StringUTF16Wrapper str = obj as StringUTF16Wrapper;
                if (str != null)
                {
                    WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                    position = stream.Position;
                    WriteDummyLength();
                    WriteStringUTF16(str.Str);
                    Writelenth(position, (int)stream.Length - (int)position - 4);
                }
            }
            else if (type.IsArray == true)
            {
                Logger.Verbose("Array");
                WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                position = stream.Position;
                WriteDummyLength();

                Type innerType = type.GetElementType();
                var array = ((Array)obj);

                // Can only write value types, not reference types
                if (innerType == null || innerType.GetTypeInfo().IsValueType == false)
                {
                    // The header and reserved length are already in the stream when this is
                    // thrown.
                    throw new ArgumentException("Only ValueType is supported");
                }

                // Elements are packed back to back with no header of their own, so the length is
                // count times element size; an int[3] gives 12.
                foreach (var item in array)
                {
                    WriteStructedObject(item);
                }
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else if (type.Name == "List`1")
            {
                Logger.Verbose("List");
                // Matched by short name, so any generic type called List`1 comes here. An empty
                // list is just the header and a length of 0.
                WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                position = stream.Position;
                WriteDummyLength();

                Type innerType = type.GetTypeInfo().GetGenericArguments()[0];
                var list = ((IList)obj);
                var collection = ((IEnumerable)obj);
                if (list.Count != 0)
                {
                    if (innerType.GetTypeInfo().IsValueType == true && innerType.Name == "SortOrderPair")
                    {
                        // Each SortOrderPair becomes its own untagged leaf with its own length.
                        Logger.Verbose("SortOrderPair");
                        foreach (var item in collection)
                        {
                            Logger.Verbose("SortOrderPair: item: " + item.ToString());
                            WriteHeader(Formatter.TreeNodeType.LeafVariable, null);
                            long positionForUnitLengh = stream.Position;
                            WriteDummyLength();
                            WriteStructedObject(item);
                            Writelenth(positionForUnitLengh, (int)stream.Length - (int)positionForUnitLengh - 4);
                        }
                    }
                    else if (innerType.GetTypeInfo().IsValueType == true)
                    {
                        // Other value-type elements share one untagged leaf. Example: a List<int>
                        // holding 1 and 2 gives an inner leaf of length 8 and an outer length of 2
                        // + 4 + 8 = 14.
                        Logger.Verbose("other innerType.Name = " + innerType.Name);
                        long positionForUnitLengh = stream.Position;
                        WriteHeader(Formatter.TreeNodeType.LeafVariable, null);
                        positionForUnitLengh = stream.Position;
                        WriteDummyLength();
                        foreach (var item in collection)
                        {
                            WriteStructedObject(item);
                        }
                        Writelenth(positionForUnitLengh, (int)stream.Length - (int)positionForUnitLengh - 4);
                    }
                    else
                    {
                        foreach (var item in collection)
                        {
                            // Reference-type elements become full nodes, each with tag 0 because
                            // no attribute is passed.
                            SerializeRunner(null, item);
                        }
                    }
                }
                // The outer length is patched last, so it covers every nested header, length and
                // body.
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else if (type.Name == "SortedDictionary`2" || type.Name == "Dictionary`2")
            {
                Logger.Verbose("start " + type.Name);
                // Dictionaries use the same BranchList node as lists. Keys and values alternate as
                // untagged child nodes in enumeration order, which for a SortedDictionary is key
                // order.
                WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                position = stream.Position;
                WriteDummyLength();

                var dictionary = ((IDictionary)obj);
                foreach (DictionaryEntry kvp in dictionary)
                {
                    SerializeRunner(null, kvp.Key);
                    SerializeRunner(null, kvp.Value);
                }
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else if (type.Name == "Tuple`2")
            {
                Logger.Verbose("Tuple");
                // A tuple is a single leaf, not a branch: value-type items are raw bytes inside
                // it, while other items are written as full nodes nested in the leaf's body.
                WriteHeader(Formatter.TreeNodeType.LeafVariable, objTagData);
                position = stream.Position;
                WriteDummyLength();
                
                var collection = TupleToEnumerable(obj);
                foreach (var item in collection)
                {
                    // A null item throws here, because GetType is called for this log message.
                    Logger.Verbose(string.Format("tuple.Item={0} t.GetType()={1}", item, item.GetType()));
                    
                    if (item.GetType().GetTypeInfo().IsValueType == true)
                    {
                        Logger.Verbose("ValueType");
                        WriteStructedObject(item);
                    } 
                    else
                    {
                        Logger.Verbose("Complex object");
                        SerializeRunner(null, item);
                    }
                }
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else if (type.Name == "Vector`1")
            {
                Logger.Verbose("vector");
                // Handled like a list of SortOrderPair: each value-type element becomes its own
                // untagged leaf with its own length.
                WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                position = stream.Position;
                WriteDummyLength();

                Type innerType = type.GetTypeInfo().GetGenericArguments()[0];
                var list = ((IList)obj);
                var collection = ((IEnumerable)obj);
                if (list.Count != 0)
                {
                    if (innerType.GetTypeInfo().IsValueType == true)
                    {
                        Logger.Verbose("Vector");
                        foreach (var item in collection)
                        {
                            Logger.Verbose("Vector: item: " + item.ToString());
                            WriteHeader(Formatter.TreeNodeType.LeafVariable, null);
                            long positionForUnitLengh = stream.Position;
                            WriteDummyLength();
                            WriteStructedObject(item);
                            Writelenth(positionForUnitLengh, (int)stream.Length - (int)positionForUnitLengh - 4);
                        }
                    }
                }
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
            else
            {
                Logger.Verbose("start else");
                // Any other type becomes a branch of its instance fields, public and non-public,
                // in the order reflection returns them. A field without a TagAttribute gets tag 0,
                // and a null field value throws in the recursive call.
                FieldInfo[] classMembers = type.GetTypeInfo().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                WriteHeader(Formatter.TreeNodeType.BranchList, objTagData);
                position = stream.Position;
                WriteDummyLength();
                foreach (FieldInfo classMember in classMembers)
                {
                    TagAttribute tagAttribute = classMember.GetCustomAttribute(typeof(TagAttribute), false) as TagAttribute;
                    object value = classMember.GetValue(obj);
                    SerializeRunner(tagAttribute, value);
                }
                Writelenth(position, (int)stream.Length - (int)position - 4);
            }
        }

        internal void Serialize(TagAttribute attr, object obj)
        {
            // The whole object becomes one node whose header carries attr, with children nested
            // inside its length.
            SerializeRunner(attr, obj);
        }
    }
}
