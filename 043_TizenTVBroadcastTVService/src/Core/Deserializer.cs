/*
 * Reads a tagged binary format from a stream into objects that already exist. Every element starts
 * with a 2-byte header, whose low 10 bits hold a tag and whose upper bits hold a node type, then a
 * 4-byte byte length, then the payload. Deserialize hands an object to DeserializeRunner, which
 * either lets an ISpecialMarshal object read itself or goes to DeserializeRunnerTypes. That method
 * picks a branch by runtime type and recurses into nested objects, lists, dictionaries and arrays.
 * Scalars go through DeserializeValue, which copies raw bytes through unmanaged memory, so
 * multi-byte numbers are read in the machine's native byte order. All methods share one stream
 * position, so each read must consume exactly the bytes the next read expects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.Core
{
    internal class Deserializer : IDisposable
    {
        private Stream stream;
        private bool disposed = false;
        /// <summary>
        /// False only for a deserializer copied from another one, so disposing the copy leaves the
        /// shared stream open for the original.
        /// </summary>
        private bool ownsStream = true;

        internal Deserializer(Stream stream)
        {
            this.stream = stream;
        }

        internal Deserializer(Deserializer that)
        {
            // A null source leaves stream null and ownsStream true, so any later read throws a
            // NullReferenceException.
            if(that != null) {
                this.stream = that.stream;
                this.ownsStream = false;
            }
        }


        /// <summary>
        /// Runs only once, and the disposing flag is never consulted, so an owned stream is
        /// disposed even when this is reached from the finalizer.
        /// </summary>
        internal virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (this.stream != null && this.ownsStream) {
                this.stream.Dispose();
                this.stream = null;
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~Deserializer()
        {
            Dispose(false);
        }

        internal long GetPosition()
        {
            return this.stream.Position;
        }

        internal long GetStreamLength()
        {
            return this.stream.Length;
        }

	    /// <summary>
	    /// Accepts 0 through Length inclusive, where Length puts the stream at its end;
	    /// SetStreamPosition below does no such check.
	    /// </summary>
	    internal void SetPosition(long position)
        {
			if (position > this.stream.Length || position < 0) {
				throw new ArgumentOutOfRangeException();
			}
			this.stream.Position = position;
        }

		internal void PrintMemoryStream()
		{
			Logger.Debug($"stream.Length={this.stream.Length}");
			// The cast needs a MemoryStream; any other stream type throws InvalidCastException
			// here.
			byte[] buffer = ((MemoryStream)this.stream).ToArray();
			Logger.Debug("buffer hex: " + BitConverter.ToString(buffer));
		}

        /// <summary>
        /// Reads Marshal.SizeOf(type) bytes and turns them into a boxed value by copying them into
        /// an unmanaged block and letting PtrToStructure read it back. Enums are read as a 4-byte
        /// int, so the caller gets an int, not the enum value.
        /// </summary>
        internal object DeserializeValue(Type type)
        {
            if (type.GetTypeInfo().IsEnum)
            {
                 type = typeof(int); /* Marshal doesn't know enums, forcing the type into int. */
            }
            int size = Marshal.SizeOf(type);
            // Marshal.SizeOf reports 4 for bool, while the stream holds a single byte, so the read
            // size is cut to 1.
            if (type.IsPrimitive && type.Equals(typeof(bool)))
            {
                Logger.Verbose($"Marshal.SizeOf(type) == {size} but type is bool. So it need to be forced == 1");
                size = 1;
            }

            byte[] array = new byte[size];
            stream.Read(array, 0, size);
            if (size == 1 && type.Equals(typeof(bool)))
            {
                // The marshaller reads a bool as 4 bytes, so the one byte read is converted here.
                return array[0] != 0;
            }
            // The block can be freed right after PtrToStructure, because that call returns a boxed
            // copy of the value.
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(array, 0, ptr, size);
            object obj = Marshal.PtrToStructure(ptr, type);
            Marshal.FreeHGlobal(ptr);

            return obj;
        }

        /// <summary>
        /// Copies size raw bytes straight into the memory at the address held by value.Value; that
        /// memory must have room for at least size bytes.
        /// </summary>
        internal unsafe void DeserializeValueWrapper(ValueWrapper value, int size)
        {
            byte[] array = new byte[size];
            stream.Read(array, 0, size);
            System.IntPtr ptr = new System.IntPtr(value.Value);
            Marshal.Copy(array, 0, ptr, size);
        }

        /// <summary>
        /// The node type is the header shifted right by 10, so header 0x0C05 gives type 3.
        /// </summary>
        internal Core.Formatter.TreeNodeType GetNodeTypeFromHeader(short header)
        {
            short tmp = (short)(header >> 10);
            return (Core.Formatter.TreeNodeType)tmp;
        }

        /// <summary>
        /// Masks with 0x3ff to keep the low 10 bits, so 0x0C05 gives tag 5 and tags range from 0 to
        /// 1023.
        /// </summary>
        internal short GetTagFromHeader(short header)
        {
            return (short)(header & 0x3ff);
        }

        /// <summary>
        /// The header takes 2 bytes and the length that follows takes 4, which is why callers
        /// rewind by 2 or 6 bytes to read them again.
        /// </summary>
        internal short DeserializeHeader()
        {
            return (short)DeserializeValue(typeof(short));
        }

        internal int DeserializeLen()
        {
            return (int)DeserializeValue(typeof(int));
        }

		internal long GetStreamPosition()
		{
			return stream.Position;
		}

		internal void SetStreamPosition(long pos)
		{
			stream.Position = pos;
		}

        /// <summary>
        /// Reads exactly len bytes as UTF-8, with len taken from the element's length field.
        /// </summary>
        internal string DeserializeStringUTF8(int len)
        {
            byte[] array = new byte[len];
            this.stream.Read(array, 0, array.Length);
            return Encoding.UTF8.GetString(array);

        }

        /// <summary>
        /// Decodes big-endian UTF-16, so len counts bytes at two per character: 6 bytes give 3
        /// characters.
        /// </summary>
        internal string DeserializeStringUTF16(int len)
        {
            byte[] array = new byte[len];
            this.stream.Read(array, 0, array.Length);
            return Encoding.BigEndianUnicode.GetString(array);

        }

        /// <summary>
        /// Reads a whole element itself: the header (ignored), the byte length, then big-endian
        /// UTF-16 text with trailing NUL characters trimmed, so bytes 00 41 00 42 00 00 give "AB".
        /// </summary>
        internal string DeserializeT_WString()
        {
            DeserializeHeader();
            int stringLength = DeserializeLen();
            byte[] array = new byte[stringLength];
			Logger.Debug($"stringLength={stringLength}");
            this.stream.Read(array, 0, stringLength);
            string res = Encoding.BigEndianUnicode.GetString(array).TrimEnd('\0');
			Logger.Debug($"res=[{res}]");
            return res;
        }

        /// <summary>
        /// Consumes the header and length. Enums come back as int and value types are read by their
        /// marshal size, ignoring len, while strings use len as the UTF-8 byte count. Any other
        /// type returns null after the header and length, leaving the payload unread.
        /// </summary>
        internal object DeserializePremitive(Type type)
        {
            DeserializeHeader();
            int len = DeserializeLen();

            if (type.GetTypeInfo().IsEnum)
            {
                return DeserializeValue(typeof(int));
            }
            else if (type.GetTypeInfo().IsValueType)
            {
                return DeserializeValue(type);
            }
            else if (type.Equals(typeof(string)))
            {
                return DeserializeStringUTF8(len);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// ISpecialMarshal objects read their own bytes, header included, from this deserializer;
        /// everything else goes through the type-driven reader.
        /// </summary>
        internal void DeserializeRunner(object obj)
        {
            if (obj is ISpecialMarshal)
            {
                ((ISpecialMarshal)obj).Deserialize(this);
            }
            else
            {
                DeserializeRunnerTypes(obj);
            }
        }

        /// <summary>
        /// Most branches compare the runtime type's Name, which carries no namespace or type
        /// arguments, so List&lt;int&gt; and List&lt;string&gt; both have the name List`1.
        /// </summary>
        internal void DeserializeRunnerTypes(object obj)
        {
			Type type = obj.GetType();

			DeserializeHeader();
			int len = DeserializeLen();
            Logger.Debug("type.Name=" + type.Name);
			// A zero length ends the element after its 6 header bytes and leaves obj unchanged.
			if (len == 0) {
				return;
			}
            else if (type.Name == "ValueWrapper")
            {
                DeserializeValueWrapper((ValueWrapper)obj, len);
            }
            else if (type.Name == "StringUTF8Wrapper")
            {
                ((StringUTF8Wrapper)obj).Str = this.DeserializeStringUTF8(len).ToString();
            }
            else if (type.Name == "StringUTF16Wrapper")
            {
                ((StringUTF16Wrapper)obj).Str = this.DeserializeStringUTF16(len).ToString();
            }
            else if (type.IsArray)
            {
                // pos marks the end of this element's payload, and values are read until the
                // stream reaches it. The array must already have room for len divided by the
                // element size, so 12 bytes of int need 3 slots.
                long pos = stream.Position + len;
                Type typ = type.GetElementType();
                int i = 0;
                if( typ == null || !typ.GetTypeInfo().IsValueType )
                {
                    throw new ArgumentException("Only ValueType is supported");
                }
                while (stream.Position < pos)
                {
                    object tmp = DeserializeValue(typ);
                    ((Array)obj).SetValue(tmp, i);
                    i++;
                }
            }
            else if (type.Name == "List`1")
            {
                long pos = stream.Position + len;
                IList objList = (IList)obj;
                Type innerType = type.GetTypeInfo().GetGenericArguments()[0];

                // A List<object> gives no type to create, so its existing items act as templates
                // and are filled in place, in order. An empty list throws ArgumentNullException,
                // and this branch does not compare the stream against pos.
                if (innerType.Equals(typeof(object)))
                {
                    if (objList.Count == 0)
                    {
                        throw new ArgumentNullException();
                    }
                    else
                    {
                        IEnumerable objEnum = (IEnumerable)obj;
                        foreach (object item in objEnum)
                        {
                            if (item is ISpecialMarshal)
                            {
                                ((ISpecialMarshal)item).Deserialize(this);
                            }
                            else
                            {
                                DeserializeRunner(item);
                            }
                        }
                    }
                }
                else
                {
                    // Value-type items sit inside one nested element, so a second header and
                    // length are read and values are taken until that inner length is used up.
                    if (innerType.GetTypeInfo().IsValueType)
                    {
                        DeserializeHeader();
                        int valuesLen = DeserializeLen();
                        long posValueType = stream.Position + valuesLen;
                        while (stream.Position < posValueType)
                        {
                            object val = DeserializeValue(innerType);
                            objList.Add(val);
                        }
                    }
                    else
                    {
                        while (stream.Position < pos)
                        {
                            object item;
                            // Strings carry their own header and are read as primitives. Other
                            // items need a parameterless constructor for Activator and are filled
                            // recursively, and null results are not added.
                            if (innerType.Equals(typeof(string)))
                            {
                                item = DeserializePremitive(innerType);
                            }
                            else
                            {
                                item = Activator.CreateInstance(innerType);
                                DeserializeRunner(item);
                            }
                            if (item != null)
                                objList.Add(item);
                        }
                    }
                }
            }
            else if (type.Name == "SortedDictionary`2" || type.Name == "Dictionary`2")
            {
                // Each entry is a key element followed by a value element, each read as a
                // primitive or created and filled recursively. A key that is read again overwrites
                // the earlier value through the indexer.
                long pos = stream.Position + len;
                IDictionary dict = (IDictionary)obj;
                Type keyType = type.GetTypeInfo().GetGenericArguments()[0];
                Type valueType = type.GetTypeInfo().GetGenericArguments()[1];
                while (stream.Position < pos)
                {
                    object key;
                    object val;
                    if (keyType.Equals(typeof(string)) || keyType.GetTypeInfo().IsValueType)
                    {
                        key = DeserializePremitive(keyType);
                    }
                    else
                    {
                        key = Activator.CreateInstance(keyType);
                        DeserializeRunner(key);
                    }

                    if (valueType.Equals(typeof(string)) || valueType.GetTypeInfo().IsValueType)
                    {
                        val = DeserializePremitive(valueType);
                    }
                    else
                    {
                        val = Activator.CreateInstance(valueType);
                        DeserializeRunner(val);
                    }

                    dict[key] = val;
                }
            }
            else if (type.Name == "HashSet`1")
            {
                Type innerType = type.GetTypeInfo().GetGenericArguments()[0];
                Logger.Debug($"valueType={innerType}");
                // Only sets of AntennaConnectionStatus are read: the payload holds one or more
                // nested header-and-length blocks, each full of values. Other element types are
                // only logged.
                if (innerType.Equals(typeof(AntennaConnectionStatus)))
                {
                    long pos = stream.Position + len;
                    HashSet<AntennaConnectionStatus> hashSetObj = (HashSet<AntennaConnectionStatus>)obj;
                    if (innerType.GetTypeInfo().IsValueType)
                    {
                        while (stream.Position < pos)
                        {
                            DeserializeHeader();
                            int valuesLen = DeserializeLen();
                            long posval = stream.Position + valuesLen;
                            while (stream.Position < posval)
                            {
                                object val = DeserializeValue(innerType);
                                hashSetObj.Add((AntennaConnectionStatus)val);
                            }
                        }
                    }
                }
                else
                {
                    Logger.Fatal($"HashSet of {innerType} is not supported");
                }
            }
            else
            {
                // Any other object is filled field by field, in the order GetFields returns the
                // fields. A header is read, and fields without a TagAttribute or with a different
                // tag are passed over while that header waits for the next field.
                FieldInfo[] fields = type.GetTypeInfo().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                bool new_header = true;
                short header = 0;
                short tag = 0;

                foreach (FieldInfo field in fields)
                {
					if( new_header ) {
	                    header = DeserializeHeader();
	                    tag = GetTagFromHeader(header);
					}

                    TagAttribute attr = Attribute.GetCustomAttribute(field, typeof(TagAttribute), false) as TagAttribute;

                    // On a mismatch new_header becomes false, so the next field is compared
                    // against the same tag and no bytes are read.
                    if (attr == null || tag != attr.Tag) {
                        Logger.Debug($"Parsing header. Skip field");
                        new_header = false;
                        continue;
                    }
                    new_header = true;

                    Type fieldType = field.FieldType;

                    // Rewinds over the 2-byte header just read, because every branch below reads
                    // the element again starting from its header.
                    stream.Position -= 2;
                    if (fieldType.GetTypeInfo().IsValueType || fieldType.Equals(typeof(string)))
                    {
                        field.SetValue(obj, DeserializePremitive(fieldType));
                    }
                    else if (fieldType.IsArray)
                    {
                        // Reads the header and length only to size the array, then rewinds all 6
                        // bytes so the recursive call sees the whole element; 8 bytes of short
                        // make 4 elements.
                        header = DeserializeHeader();
                        len = DeserializeLen();
                        stream.Position -= 6;
                        Type typ = fieldType.GetElementType();
                        if( typ == null || !typ.GetTypeInfo().IsValueType )
                        {
                            throw new ArgumentException("Only ValueType is supported");
                        }
                        Array array = Array.CreateInstance(typ, len / Marshal.SizeOf(typ));
                        field.SetValue(obj, array);
                        DeserializeRunner(array);
                    }
                    else
                    {
                        // Reference-type fields get a fresh instance, which needs a parameterless
                        // constructor and is stored in the field before being filled.
                        object item = Activator.CreateInstance(fieldType);
                        field.SetValue(obj, item);
                        DeserializeRunner(item);
                    }
                }
            }
        }

        /// <summary>
        /// obj must already exist; it and its nested values are filled starting from the current
        /// stream position.
        /// </summary>
        internal void Deserialize(object obj)
        {
            DeserializeRunner(obj);
        }
    }
}
