/*
 * Wraps a JSON node that describes a typed value, and exposes it through typed accessors that
 * delegate to an implementation chosen from the node's meta.type string. SPCValueReaderUtil parses
 * that string ignoring case, unwraps Value nodes by recursing into their value key, and maps
 * number, string, array and table kinds to their implementations. Any other kind, and any failure,
 * maps to a None implementation that returns zeros, false, empty strings and empty collections. A
 * reader starts with that None implementation and can be reset to it, so its accessors can be
 * called before any data is set.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Extension;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Extension.SPhysics
{
    internal class SPCValueReader
    {
        /// <summary>
        /// Starts as None so that, before SetJsonData, every accessor returns a default instead of
        /// failing.
        /// </summary>
        SPCValueReaderImpl impl = new SPCValueReaderNoneImpl();
        
        public SPCValueReader()
        {
        }

        /// <summary>
        /// A null node keeps the current implementation rather than clearing it; Clear is what
        /// resets it.
        /// </summary>
        public void SetJsonData(JsonNode nativeNode)
        {
            if (nativeNode == null) return;
            try
            {
                this.impl = SPCValueReaderUtil.CreateValueReaderImpl(nativeNode);
            }
            catch (Exception ex)
            {
                ELog.I(ex.Message);
            }
        }

        public SPCValueReaderUtil.ValueType ValueType { get { return this.impl.ValueType(); } }
        public bool IsArray() { return this.impl.IsArray(); }
        public bool IsDictionary() { return this.impl.IsDictionary(); }
        public bool IsNone() { return this.impl.IsNone(); }
        public int ToInt() { return this.impl.ToInt(); }
        public float ToFloat() { return this.impl.ToFloat(); }
        public uint ToUInt() { return this.impl.ToUInt(); }
        public bool ToBool() { return this.impl.ToBool(); }
        public double ToDouble() { return this.impl.ToDouble(); }
        public override string ToString() { return this.impl.ToString(); }
        public Tizen.NUI.Vector2 ToVector2() { return this.impl.ToVector2(); }
        public Tizen.NUI.Vector3 ToVector3() { return this.impl.ToVector3(); }
        public Tizen.NUI.Vector4 ToVector4() { return this.impl.ToVector4(); }

        /// <summary>
        /// The elements are implementation objects, not SPCValueReader wrappers.
        /// </summary>
        public List<SPCValueReaderImpl> ToArray() { return this.impl.ToArray(); }

        public Dictionary<string, SPCValueReaderImpl> ToDictionary() { return this.impl.ToDictionary(); }

        public void Clear()
        {
            this.impl = new SPCValueReaderNoneImpl();
        }
    }

    internal static class SPCValueReaderUtil
    {
        public static SPCValueReaderImpl CreateValueReaderImpl(JsonNode node)
        {
            try
            {
                // A node with no meta or meta.type throws here and falls into the catch, which
                // yields a None implementation.
                var type = SPCValueReaderUtil.ToValueTypeFromString(node["meta"]["type"].ToString());
                // for simple structure
                if(type == ValueType.Value)
                {
                    // A Value wrapper holds the real typed node under value; the recursion treats
                    // nested wrappers the same way.
                    return CreateValueReaderImpl(node["value"]);
                }

                SPCValueReaderImpl impl = null;

                switch (type)
                {
                    // All five numeric and boolean kinds share one implementation, which gets the
                    // node through Init below.
                    case ValueType.Int:
                    case ValueType.UInt:
                    case ValueType.Bool:
                    case ValueType.Double:
                    case ValueType.Float:
                        impl = new SPCValueReaderNumberImpl();
                        break;
                    case ValueType.String:
                    case ValueType.WString:
                        impl = new SPCValueReaderStringImpl();
                        break;
                    case ValueType.Array:
                        impl = new SPCValueReaderArrayImpl();
                        break;
                    case ValueType.Table:
                        impl = new SPCValueReaderTableImpl();
                        break;
                    // Object falls to default here along with Matrix and unknown kinds; numeric
                    // text such as "99" parses to an undefined value and also lands in default.
                    case ValueType.None:
                    case ValueType.Matrix:
                    default:
                        impl = new SPCValueReaderNoneImpl();
                        break;
                }
                impl.Init(node);
                return impl;
            }
            catch (Exception ex)
            {
                ELog.I(ex.ToString());
                return new SPCValueReaderNoneImpl();
            }
        }

        /// <summary>
        /// Ignores case, so "FALSE" and "N" give false, while any other text, including "2" and the
        /// empty string, gives true; a null string throws.
        /// </summary>
        public static bool ToBoolValueFromString(string str)
        {
            str = str.ToLowerInvariant();
            switch (str)
            {
                case "0":
                case "no":
                case "false":
                case "f":
                case "x":
                case "n":
                    return false;
                default:
                    return true;
            }
        }

        public static ValueType ToValueTypeFromString(string str)
        {
            try
            {
                var type = ValueType.None;
                // Ignores case, so "float" gives Float, and numeric text such as "3" gives Bool;
                // text that names no member throws and yields None.
                type = (ValueType)Enum.Parse(typeof(ValueType), str, true);
                return type;
            }
            catch
            {
                return ValueType.None;
            }
        }

        /// <summary>
        /// Value is handled before the switch in CreateValueReaderImpl, so it never reaches an
        /// implementation's Init.
        /// </summary>
        public enum ValueType
        {
            None = 0,
            Int = 1,
            UInt = 2,
            Bool = 3,
            Double = 4,
            Float = 5,
            String = 6,
            WString = 7,
            Array = 8,
            Table = 9,
            Object = 10,
            Matrix = 11,
            Value = 12,
        }

    }

    /// <summary>
    /// Null-object implementation: Init ignores the node, and every accessor returns a fixed
    /// default.
    /// </summary>
    internal class SPCValueReaderNoneImpl : SPCValueReaderImpl
    {
        public virtual void Init(JsonNode node) { }
        public virtual SPCValueReaderUtil.ValueType ValueType() { return SPCValueReaderUtil.ValueType.None; }
        public virtual bool IsArray() { return false; }
        public virtual bool IsDictionary() { return false; }
        public virtual bool IsNone() { return true; }
        public virtual int ToInt() { return 0; }
        public virtual uint ToUInt() { return 0; }
        public virtual bool ToBool() { return false; }
        public virtual float ToFloat() { return 0.0f; }
        public virtual double ToDouble() { return 0.0; }
        public override string ToString() { return ""; }
        /// <summary>
        /// Each call returns a new vector, so a caller can change it without affecting later
        /// results.
        /// </summary>
        public virtual Tizen.NUI.Vector2 ToVector2() { return new Tizen.NUI.Vector2(0.0f, 0.0f); }
        public virtual Tizen.NUI.Vector3 ToVector3() { return new Tizen.NUI.Vector3(0.0f, 0.0f, 0.0f); }
        public virtual Tizen.NUI.Vector4 ToVector4() { return new Tizen.NUI.Vector4(0.0f, 0.0f, 0.0f, 0.0f); }

        /// <summary>
        /// Each call returns new empty collections, so anything a caller adds is not kept.
        /// </summary>
        public virtual List<SPCValueReaderImpl> ToArray() { return new List<SPCValueReaderImpl>(); }
        public virtual Dictionary<string, SPCValueReaderImpl> ToDictionary() { return new Dictionary<string, SPCValueReaderImpl>(); }
    }
}
