using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Extension.SPhysics
{
    // json 형태의 value를 파싱하여 데이터를 떨구어주는 Reader 제공
    /// <summary>
    /// json형태의 value값을 파싱하여 object를 받아볼 수 있는 값 조회 기능을 제공하는 Reader Class
    /// <br>최상위 type이 Value 타입일 경우에는, 타입에 구성에 맞는 ToXXXX를 호출하면 되지만,
    /// <br>최상위 type이 Array나 Table 타입일 경우에는, 요소별로 타입을 파악하여 값을 떨궈야 한다.
    /// <br>Value의 타입 파악은 ValueType() 함수로 가능하다.
    /// <br>ToString() 함수는 현재 Value Reader의 타입에 맞는 값을 String으로 변환하여 제공하며,
    /// <br>All Type에 대해서 호출 가능한 함수이다.
    /// <br>Array에 대해서만, ToArray 함수 호출 가능하여, Array Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Array Value의 Index 번호에 해당하는 Value를 조회할 수 있다.
    /// <br>Table에 대해서만 ToDictionary 함수 호출 가능하여, Table Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Table Value의 Key에 해당하는 Value를 조회할 수 있다.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal class SPCValueReaderNumberImpl : SPCValueReaderNoneImpl
    {
        /// <summary>
        /// Each typed array is allocated with four slots in its Init helper, so a dimension of 2 to
        /// 4 always fits; a dimension above 4 throws IndexOutOfRangeException inside Init, which is
        /// caught and leaves the reader as None.
        /// </summary>
        private int[] iValue = null;
        private uint[] uValue = null;
        private float[] fValue = null;
        private double[] dValue = null;
        private bool[] bValue = null;
        /// <summary>
        /// Component count read from meta.dimension. Values below 2 are treated as a scalar stored
        /// in slot 0, and 2 or more as a JSON array of that many entries.
        /// </summary>
        private int dimension = 0;
        /// <summary>
        /// Stays None until one of the Init helpers sets it, so every To method falls through to
        /// its zero default when the meta type was not a numeric or bool type.
        /// </summary>
        SPCValueReaderUtil.ValueType valueType = SPCValueReaderUtil.ValueType.None;

        /// <summary>
        /// 정수형, bool형의 meta type data에서 값을 받아와 초기화해주는 함수
        /// </summary>
        /// <param name="node">json 데이터</param>
        /// <since_tizen> 3 </since_tizen>
        override
        public void Init(global::System.Text.Json.Nodes.JsonNode node)
        {
            // Reset first so that a reused reader whose new data fails to parse does not keep
            // reporting the previous type.
            valueType = SPCValueReaderUtil.ValueType.None;
            try
            {
                SPCValueReaderUtil.ValueType t = SPCValueReaderUtil.ToValueTypeFromString(node["meta"]["type"].ToString());
                // meta.dimension is required. A missing key makes the indexer return null, the
                // ToString call throws, and the catch leaves the reader as None.
                dimension = Convert.ToInt32(node["meta"]["dimension"].ToString());
                global::System.Text.Json.Nodes.JsonNode valueData = node["value"];
                // Type names other than the five numeric and bool kinds match no case, so
                // valueType stays None while IsNone still returns false.
                switch (t)
                {
                    case SPCValueReaderUtil.ValueType.Int: InitIntType(dimension, valueData); break;
                    case SPCValueReaderUtil.ValueType.UInt: InitUIntType(dimension, valueData); break;
                    case SPCValueReaderUtil.ValueType.Bool: InitBoolType(dimension, valueData); break;
                    case SPCValueReaderUtil.ValueType.Float: InitFloatType(dimension, valueData); break;
                    case SPCValueReaderUtil.ValueType.Double: InitDoubleType(dimension, valueData); break;
                }
            }
            catch (Exception e)
            {
                // The typed array may already be partly filled when a later element fails, for
                // example the third entry of a vector, so the type is forced back to None to hide
                // that partial data.
                valueType = SPCValueReaderUtil.ValueType.None;
                ELog.I(e.Message);
            }
        }

        /// <summary>
        /// Value Type이 무엇인지 반환하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public SPCValueReaderUtil.ValueType ValueType()
        {
            return valueType;
        }

        /// <summary>
        /// Array Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsArray()
        {
            return false;
        }

        /// <summary>
        /// HashMap Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsDictionary()
        {
            return false;
        }

        /// <summary>
        /// Value Reader Type이 None 인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsNone()
        {
            return false;
        }

        /// <summary>
        /// 정수형 Int의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public int ToInt()
        {
            try
            {
                // Every case reads only slot 0, so for a vector this returns the first component,
                // for example [3, 4] gives 3.
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return iValue[0];
                    case SPCValueReaderUtil.ValueType.UInt:
                        // The unchecked cast wraps, so a stored 4294967295 comes back as -1.
                        return (int)uValue[0];
                    case SPCValueReaderUtil.ValueType.Bool:
                        return bValue[0] ? 1 : 0;
                    case SPCValueReaderUtil.ValueType.Float:
                        // Casting float or double to int truncates toward zero, so 2.9 gives 2 and
                        // -2.9 gives -2.
                        return (int)fValue[0];
                    case SPCValueReaderUtil.ValueType.Double:
                        return (int)dValue[0];
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 정수형 UInt의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public uint ToUInt()
        {
            try
            {
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        // The unchecked cast wraps negative ints, so -1 becomes 4294967295.
                        return (uint)iValue[0];
                    case SPCValueReaderUtil.ValueType.UInt:
                        return uValue[0];
                    case SPCValueReaderUtil.ValueType.Bool:
                        return bValue[0] ? ((uint)1) : ((uint)0);
                    case SPCValueReaderUtil.ValueType.Float:
                        // A negative float or double cast to uint does not give a defined value
                        // here; only the range 0 to uint.MaxValue maps directly.
                        return (uint)fValue[0];
                    case SPCValueReaderUtil.ValueType.Double:
                        return (uint)dValue[0];
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 불리언 bool형 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool ToBool()
        {
            try
            {
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return iValue[0] == 0 ? false : true;
                    case SPCValueReaderUtil.ValueType.UInt:
                        return uValue[0] == 0 ? false : true;
                    case SPCValueReaderUtil.ValueType.Bool:
                        return bValue[0];
                    case SPCValueReaderUtil.ValueType.Float:
                        // Any nonzero value counts as true, including NaN and values like 0.0001.
                        return fValue[0] == 0 ? false : true;
                    case SPCValueReaderUtil.ValueType.Double:
                        return dValue[0] == 0.0 ? false : true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 부동소수점형 float의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public float ToFloat()
        {
            try
            {
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return iValue[0];
                    case SPCValueReaderUtil.ValueType.UInt:
                        return (float)uValue[0];
                    case SPCValueReaderUtil.ValueType.Bool:
                        return bValue[0] ? 1.0f : 0.0f;
                    case SPCValueReaderUtil.ValueType.Float:
                        return fValue[0];
                    case SPCValueReaderUtil.ValueType.Double:
                        return (float)dValue[0];
                }
                return 0.0f;
            }
            catch
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// 부동소수점형 double의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public double ToDouble()
        {
            try
            {
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return iValue[0];
                    case SPCValueReaderUtil.ValueType.UInt:
                        return (double)uValue[0];
                    case SPCValueReaderUtil.ValueType.Bool:
                        return bValue[0] ? 1.0 : 0.0;
                    case SPCValueReaderUtil.ValueType.Float:
                        return (double)fValue[0];
                    case SPCValueReaderUtil.ValueType.Double:
                        return dValue[0];
                }
                return 0.0;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// string의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public string ToString()
        {
            try
            {
                // Dimension 0 or 1 prints only slot 0. Otherwise the components are joined with ",
                // ", for example the int vector [1, 2, 3] gives "1, 2, 3".
                if (dimension < 2)
                {
                    switch (valueType)
                    {
                        case SPCValueReaderUtil.ValueType.Int: return $"{iValue[0]}";
                        case SPCValueReaderUtil.ValueType.UInt: return $"{uValue[0]}";
                        // bool interpolates as "True" or "False", which is different from the JSON
                        // literals.
                        case SPCValueReaderUtil.ValueType.Bool: return $"{bValue[0]}";
                        // Interpolation uses the current culture, so the decimal separator can
                        // differ by locale.
                        case SPCValueReaderUtil.ValueType.Float: return $"{fValue[0]}";
                        case SPCValueReaderUtil.ValueType.Double: return $"{dValue[0]}";
                    }
                    return "";
                }
                else
                {
                    string t = "";
                    for (int i = 0; i < dimension; i++)
                    {
                        switch (valueType)
                        {
                            case SPCValueReaderUtil.ValueType.Int: t += $"{iValue[i]}"; break;
                            case SPCValueReaderUtil.ValueType.UInt: t += $"{uValue[i]}"; break;
                            case SPCValueReaderUtil.ValueType.Bool: t += $"{bValue[i]}"; break;
                            case SPCValueReaderUtil.ValueType.Float: t += $"{fValue[i]}"; break;
                            case SPCValueReaderUtil.ValueType.Double: t += $"{dValue[i]}"; break;
                            // Reached when Init failed and the type is None, so a reader that
                            // failed to parse prints as an empty string even though it has a
                            // dimension.
                            default: return "";
                        }
                        if (i != dimension - 1)
                        {
                            t += ", ";
                        }
                    }
                    return t;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 2개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Vector2 ToVector2()
        {
            try
            {
                // Component counts are not checked against dimension. A scalar padded into the
                // four-slot array gives (value, 0), because the unused slots are still zero.
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return new Vector2((float)iValue[0], (float)iValue[1]);
                    case SPCValueReaderUtil.ValueType.UInt:
                        return new Vector2((float)uValue[0], (float)uValue[1]);
                    case SPCValueReaderUtil.ValueType.Bool:
                        return new Vector2(bValue[0] ? 1.0f : 0.0f, bValue[1] ? 1.0f : 0.0f);
                    case SPCValueReaderUtil.ValueType.Float:
                        return new Vector2(fValue[0], fValue[1]);
                    case SPCValueReaderUtil.ValueType.Double:
                        return new Vector2((float)dValue[0], (float)dValue[1]);
                }
                return new Vector2(0.0f, 0.0f);
            }
            catch
            {
                return new Vector2(0.0f, 0.0f);
            }
        }

        /// <summary>
        /// 3개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Vector3 ToVector3()
        {
            try
            {
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return new Vector3((float)iValue[0], (float)iValue[1], (float)iValue[2]);
                    case SPCValueReaderUtil.ValueType.UInt:
                        return new Vector3((float)uValue[0], (float)uValue[1], (float)uValue[2]);
                    case SPCValueReaderUtil.ValueType.Bool:
                        return new Vector3(bValue[0] ? 1.0f : 0.0f, bValue[1] ? 1.0f : 0.0f, bValue[2] ? 1.0f : 0.0f);
                    case SPCValueReaderUtil.ValueType.Float:
                        return new Vector3(fValue[0], fValue[1], fValue[2]);
                    case SPCValueReaderUtil.ValueType.Double:
                        return new Vector3((float)dValue[0], (float)dValue[1], (float)dValue[2]);
                }
                return new Vector3(0.0f, 0.0f, 0.0f);
            }
            catch
            {
                return new Vector3(0.0f, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// 4개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Vector4 ToVector4()
        {
            try
            {
                switch (valueType)
                {
                    case SPCValueReaderUtil.ValueType.Int:
                        return new Vector4((float)iValue[0], (float)iValue[1], (float)iValue[2], (float)iValue[3]);
                    case SPCValueReaderUtil.ValueType.UInt:
                        return new Vector4((float)uValue[0], (float)uValue[1], (float)uValue[2], (float)uValue[3]);
                    case SPCValueReaderUtil.ValueType.Bool:
                        return new Vector4(bValue[0] ? 1.0f : 0.0f,
                                           bValue[1] ? 1.0f : 0.0f,
                                           bValue[2] ? 1.0f : 0.0f,
                                           bValue[3] ? 1.0f : 0.0f);
                    case SPCValueReaderUtil.ValueType.Float:
                        return new Vector4(fValue[0], fValue[1], fValue[2], fValue[3]);
                    case SPCValueReaderUtil.ValueType.Double:
                        return new Vector4((float)dValue[0],
                                           (float)dValue[1],
                                           (float)dValue[2],
                                           (float)dValue[3]);
                }
                return new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            }
            catch
            {
                return new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// The first argument is the meta dimension. Below 2 the value node is read as a single
        /// scalar. Otherwise it must be a JSON array with at least valueCount entries, or the
        /// indexer throws and Init falls back to None.
        /// </summary>
        private void InitIntType(int valueCount, global::System.Text.Json.Nodes.JsonNode valueData)
        {
            // The type is set before parsing, so the catch in Init must reset it when a conversion
            // throws.
            valueType = SPCValueReaderUtil.ValueType.Int;
            iValue = new int[4];
            if (valueCount < 2)
            {
                // The node is converted through its text form. Convert.ToInt32 rejects text such
                // as "1.5", which throws FormatException and is caught in Init.
                iValue[0] = Convert.ToInt32(valueData.ToString());
            }
            else
            {
                for (int i = 0; i < valueCount; i++)
                {
                    iValue[i] = Convert.ToInt32(valueData[i].ToString());
                }
            }
        }

        private void InitUIntType(int valueCount, global::System.Text.Json.Nodes.JsonNode valueData)
        {
            valueType = SPCValueReaderUtil.ValueType.UInt;
            uValue = new uint[4];
            if (valueCount < 2)
            {
                // A negative number in the data makes Convert.ToUInt32 throw OverflowException,
                // which leaves the reader as None.
                uValue[0] = Convert.ToUInt32(valueData.ToString());
            }
            else
            {
                for (int i = 0; i < valueCount; i++)
                {
                    uValue[i] = Convert.ToUInt32(valueData[i].ToString());
                }
            }
        }

        private void InitBoolType(int valueCount, global::System.Text.Json.Nodes.JsonNode valueData)
        {
            valueType = SPCValueReaderUtil.ValueType.Bool;
            bValue = new bool[4];
            if (valueCount < 2)
            {
                // The text of the node is passed to the shared bool parser, so a JSON true prints
                // as "true" before it is parsed.
                bValue[0] = SPCValueReaderUtil.ToBoolValueFromString(valueData.ToString());
            }
            else
            {
                for (int i = 0; i < valueCount; i++)
                {
                    bValue[i] = SPCValueReaderUtil.ToBoolValueFromString(valueData[i].ToString());
                }
            }
        }

        private void InitFloatType(int valueCount, global::System.Text.Json.Nodes.JsonNode valueData)
        {
            valueType = SPCValueReaderUtil.ValueType.Float;
            fValue = new float[4];
            if (valueCount < 2)
            {
                // The value is parsed as double and then narrowed, so values outside the float
                // range become infinity.
                fValue[0] = (float)(Convert.ToDouble(valueData.ToString(), CultureInfo.InvariantCulture));
            }
            else
            {
                for (int i = 0; i < valueCount; i++)
                {
                    fValue[i] = (float)(Convert.ToDouble(valueData[i].ToString(), CultureInfo.InvariantCulture));
                }
            }
        }

        private void InitDoubleType(int valueCount, global::System.Text.Json.Nodes.JsonNode valueData)
        {
            valueType = SPCValueReaderUtil.ValueType.Double;
            dValue = new double[4];
            if (valueCount < 2)
            {
                dValue[0] = Convert.ToDouble(valueData.ToString(), CultureInfo.InvariantCulture);
            }
            else
            {
                for (int i = 0; i < valueCount; i++)
                {
                    dValue[i] = Convert.ToDouble(valueData[i].ToString(), CultureInfo.InvariantCulture);
                }
            }
        }
    }

    /// <summary>
    /// json형태의 value값을 파싱하여 object를 받아볼 수 있는 값 조회 기능을 제공하는 Reader Class
    /// <br>최상위 type이 Value 타입일 경우에는, 타입에 구성에 맞는 ToXXXX를 호출하면 되지만,
    /// <br>최상위 type이 Array나 Table 타입일 경우에는, 요소별로 타입을 파악하여 값을 떨궈야 한다.
    /// <br>Value의 타입 파악은 ValueType() 함수로 가능하다.
    /// <br>ToString() 함수는 현재 Value Reader의 타입에 맞는 값을 String으로 변환하여 제공하며,
    /// <br>All Type에 대해서 호출 가능한 함수이다.
    /// <br>Array에 대해서만, ToArray 함수 호출 가능하여, Array Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Array Value의 Index 번호에 해당하는 Value를 조회할 수 있다.
    /// <br>Table에 대해서만 ToDictionary 함수 호출 가능하여, Table Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Table Value의 Key에 해당하는 Value를 조회할 수 있다.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal class SPCValueReaderStringImpl : SPCValueReaderNoneImpl
    {
        /// <summary>
        /// Stays null if Init fails or the meta type is neither String nor WString. In that case
        /// ToString returns null and the numeric conversions give 0.
        /// </summary>
        private string value;

        /// <summary>
        /// 문자열형 string의 meta type data에서 값을 받아와 초기화해주는 함수
        /// </summary>
        /// <param name="node">json 데이터</param>
        /// <since_tizen> 3 </since_tizen>
        override
        public void Init(global::System.Text.Json.Nodes.JsonNode node)
        {
            try
            {
                SPCValueReaderUtil.ValueType t = SPCValueReaderUtil.ToValueTypeFromString(node["meta"]["type"].ToString());
                JsonNode valueData = node["value"];
                switch (t)
                {
                    // String and WString are both stored as the same .NET string with no
                    // conversion.
                    case SPCValueReaderUtil.ValueType.String: value = valueData.ToString(); break;
                    case SPCValueReaderUtil.ValueType.WString: value = valueData.ToString(); break;
                }
            }
            catch (Exception e)
            {
                ELog.I(e.Message);
            }
        }

        /// <summary>
        /// Value Type이 무엇인지 반환하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public SPCValueReaderUtil.ValueType ValueType()
        {
            // Always reports String, even for a WString source or when Init failed.
            return SPCValueReaderUtil.ValueType.String;
        }

        /// <summary>
        /// Array Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsArray()
        {
            return false;
        }

        /// <summary>
        /// HashMap Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsDictionary()
        {
            return false;
        }

        /// <summary>
        /// Value Reader Type이 None 인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsNone()
        {
            return false;
        }

        /// <summary>
        /// 정수형 Int의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public int ToInt()
        {
            try
            {
                // Convert.ToInt32 with a null string returns 0. Text that is not an integer throws
                // and is mapped to 0, so "abc" and "0" cannot be told apart.
                return Convert.ToInt32(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 정수형 UInt의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public uint ToUInt()
        {
            try
            {
                return Convert.ToUInt32(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 불리언 bool형 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool ToBool()
        {
            try
            {
                return SPCValueReaderUtil.ToBoolValueFromString(value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 부동소수점형 float의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public float ToFloat()
        {
            try
            {
                return (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0.0f;
            }
        }

        /// <summary>
        /// 부동소수점형 double의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public double ToDouble()
        {
            try
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// string의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public string ToString()
        {
            return value;
        }

        /// <summary>
        /// 2개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Vector2 ToVector2()
        {
            try
            {
                float px = 0.0f;
                float py = 0.0f;
                string[] splits = value.Split(",");
                if (splits.Length > 0)
                    px = (float)Convert.ToDouble(splits[0], CultureInfo.InvariantCulture);
                if (splits.Length > 1)
                    py = (float)Convert.ToDouble(splits[1], CultureInfo.InvariantCulture);
                // A single bad component makes the whole vector zero, not only that component.
                return new Vector2(px, py);
            }
            catch
            {
                return new Vector2(0.0f, 0.0f);
            }
        }

        /// <summary>
        /// 3개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Vector3 ToVector3()
        {
            try
            {
                float px = 0.0f;
                float py = 0.0f;
                float pz = 0.0f;
                string[] splits = value.Split(",");
                if (splits.Length > 0)
                    px = (float)Convert.ToDouble(splits[0], CultureInfo.InvariantCulture);
                if (splits.Length > 1)
                    py = (float)Convert.ToDouble(splits[1], CultureInfo.InvariantCulture);
                if (splits.Length > 2)
                    pz = (float)Convert.ToDouble(splits[2], CultureInfo.InvariantCulture);
                return new Vector3(px, py, pz);
            }
            catch
            {
                return new Vector3(0.0f, 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// 4개의 자리로 이루어진 Vector 형 데이터의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Vector4 ToVector4()
        {
            try
            {
                float px = 0.0f;
                float py = 0.0f;
                float pz = 0.0f;
                float pw = 0.0f;
                string[] splits = value.Split(",");
                if (splits.Length > 0)
                    px = (float)Convert.ToDouble(splits[0], CultureInfo.InvariantCulture);
                if (splits.Length > 1)
                    py = (float)Convert.ToDouble(splits[1], CultureInfo.InvariantCulture);
                if (splits.Length > 2)
                    pz = (float)Convert.ToDouble(splits[2], CultureInfo.InvariantCulture);
                if (splits.Length > 3)
                    pw = (float)Convert.ToDouble(splits[3], CultureInfo.InvariantCulture);
                return new Vector4(px, py, pz, pw);
            }
            catch
            {
                return new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// json형태의 value값을 파싱하여 object를 받아볼 수 있는 값 조회 기능을 제공하는 Reader Class
    /// <br>최상위 type이 Array 타입일 경우에는, 요소인 Value에 대한 배열을 구성받게 되고,
    /// <br>요소의 Index 번호에 맞는 값을 조회하여, Value Type에 맞는 ToXXXX를 호출하면 그 타입으로
    /// <br>만들어진 값을 조회할 수 있다.
    /// <br>Value의 타입 파악은 ValueType() 함수로 가능하다.
    /// <br>ToString() 함수는 현재 Value Reader의 타입에 맞는 값을 String으로 변환하여 제공하며,
    /// <br>All Type에 대해서 호출 가능한 함수이다.
    /// <br>Array에 대해서만, ToArray 함수 호출 가능하여, Array Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Array Value의 Index 번호에 해당하는 Value를 조회할 수 있다.
    /// <br>Table에 대해서만 ToDictionary 함수 호출 가능하여, Table Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Table Value의 Key에 해당하는 Value를 조회할 수 있다.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal class SPCValueReaderArrayImpl : SPCValueReaderNoneImpl
    {
        /// <summary>
        /// Owned by this reader and returned directly by ToArray, so callers that change the list
        /// change the reader.
        /// </summary>
        private List<SPCValueReaderImpl> array = new List<SPCValueReaderImpl>();

        /// <summary>
        /// 배열형 array의 meta type data에서 값을 받아와 초기화해주는 함수
        /// </summary>
        /// <param name="node">json 데이터</param>
        /// <since_tizen> 3 </since_tizen>
        override
        public void Init(global::System.Text.Json.Nodes.JsonNode node)
        {
            try
            {
                SPCValueReaderUtil.ValueType t = SPCValueReaderUtil.ToValueTypeFromString(node["meta"]["type"].ToString());
                JsonNode valueData = node["value"];
                if (t == SPCValueReaderUtil.ValueType.Array)
                {
                    InitArray(valueData);
                }
            }
            catch (Exception e)
            {
                ELog.I(e.Message);
            }
        }

        /// <summary>
        /// Value Type이 무엇인지 반환하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public SPCValueReaderUtil.ValueType ValueType()
        {
            return SPCValueReaderUtil.ValueType.Array;
        }

        /// <summary>
        /// Array Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsArray()
        {
            return true;
        }

        /// <summary>
        /// HashMap Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsDictionary()
        {
            return false;
        }

        /// <summary>
        /// Value Reader Type이 None 인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsNone()
        {
            return false;
        }

        /// <summary>
        /// string의 값으로 변환해주는 함수
        /// <br/>[value,value,...]
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public string ToString()
        {
            try
            {
                string t = "[";
                for (int i = 0; i < array.Count; i++)
                {
                    t += array[i].ToString();
                    // Elements are joined with "," and no space, unlike the ", " used between
                    // vector components in the number reader.
                    if (((i + 1) != array.Count))
                    {
                        t += ",";
                    }
                }
                t += "]";
                return t;
            }
            catch
            {
                return "[]";
            }
        }

        /// <summary>
        /// The local named array hides the field, so the catch clears the field only when the
        /// failure happened before the local was assigned. After that, the local JSON array is
        /// cleared and the field keeps the elements that were already added.
        /// </summary>
        private void InitArray(global::System.Text.Json.Nodes.JsonNode valueData)
        {
            array.Clear();
            try
            {
                global::System.Text.Json.Nodes.JsonArray array = valueData.AsArray();
                foreach (JsonNode node in array)
                {
                    // Each element is a full node with its own meta and value, built through the
                    // shared factory, so arrays can nest arrays and tables.
                    this.array.Add(SPCValueReaderUtil.CreateValueReaderImpl(node));
                }
            }
            catch
            {
                array.Clear();
            }
        }

        /// <summary>
        /// List 형태의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public List<SPCValueReaderImpl> ToArray()
        {
            return array;
        }
    }

    /// <summary>
    /// json형태의 value값을 파싱하여 object를 받아볼 수 있는 값 조회 기능을 제공하는 Reader Class
    /// <br>최상위 type이 Table 타입일 경우에는, Key와 Value로 이루어진 Table이 구성되어 있으며,
    /// <br>Key에 해당하는 String을 이용하여 Value를 받아볼 수 있다.
    /// <br>조회하고자 하는 Key에 해당하는 Value의 타입에 맞춰서 ToXXXX를 호출하면 되지만,
    /// <br>그 하위 요소별로 타입을 파악하여 값을 떨궈야 한다.
    /// <br>Value의 타입 파악은 ValueType() 함수로 가능하다.
    /// <br>ToString() 함수는 현재 Value Reader의 타입에 맞는 값을 String으로 변환하여 제공하며,
    /// <br>All Type에 대해서 호출 가능한 함수이다.
    /// <br>Array에 대해서만, ToArray 함수 호출 가능하여, Array Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Array Value의 Index 번호에 해당하는 Value를 조회할 수 있다.
    /// <br>Table에 대해서만 ToDictionary 함수 호출 가능하여, Table Type으로 만들어진 하위 Association을 조회하려면,
    /// <br>현재 Table Value의 Key에 해당하는 Value를 조회할 수 있다.
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    internal class SPCValueReaderTableImpl : SPCValueReaderNoneImpl
    {
        /// <summary>
        /// Key order follows insertion order while nothing is removed, which in practice gives the
        /// JSON source order for ToString.
        /// </summary>
        private Dictionary<string, SPCValueReaderImpl> table = new Dictionary<string, SPCValueReaderImpl>();

        /// <summary>
        /// 테이블형 table의 meta type data에서 값을 받아와 초기화해주는 함수
        /// </summary>
        /// <param name="node">json 데이터</param>
        /// <since_tizen> 3 </since_tizen>
        override
        public void Init(JsonNode node)
        {
            try
            {
                SPCValueReaderUtil.ValueType t = SPCValueReaderUtil.ToValueTypeFromString(node["meta"]["type"].ToString());
                JsonNode valueData = node["value"];
                if (t == SPCValueReaderUtil.ValueType.Table)
                {
                    InitTable(valueData);
                }
            }
            catch (Exception e)
            {
                ELog.I(e.Message);
            }
        }

        /// <summary>
        /// Value Type이 무엇인지 반환하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public SPCValueReaderUtil.ValueType ValueType()
        {
            return SPCValueReaderUtil.ValueType.Table;
        }

        /// <summary>
        /// Array Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsArray()
        {
            return false;
        }

        /// <summary>
        /// HashMap Type인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsDictionary()
        {
            return true;
        }

        /// <summary>
        /// Value Reader Type이 None 인지 판단하는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public bool IsNone()
        {
            return false;
        }

        /// <summary>
        /// string의 값으로 변환해주는 함수
        /// <br/>{key:value,key:value,...}
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public string ToString()
        {
            try
            {
                string t = "{";
                // Keys are written without quotes or escaping, so the output is not valid JSON.
                // For example {a:1,b:[2,3]}.
                Dictionary<string, SPCValueReaderImpl>.Enumerator enumerator = table.GetEnumerator();
                bool isFirstValue = true;
                while (enumerator.MoveNext())
                {
                    if (isFirstValue == true)
                    {
                        isFirstValue = false;
                    }
                    else
                    {
                        t += ",";
                    }
                    t += enumerator.Current.Key;
                    t += ":";
                    t += enumerator.Current.Value.ToString();
                }
                t += "}";
                return t;
            }
            catch
            {
                return "{}";
            }
        }

        /// <summary>
        /// Hash Map 형태의 값으로 변환해주는 함수
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        override
        public Dictionary<string, SPCValueReaderImpl> ToDictionary()
        {
            return table;
        }

        private void InitTable(global::System.Text.Json.Nodes.JsonNode valueData)
        {
            table.Clear();
            try
            {
                global::System.Text.Json.Nodes.JsonObject jsonTable = valueData.AsObject();
                IEnumerator<KeyValuePair<string, JsonNode>> enumerator = jsonTable.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Add throws on a duplicate key, and the catch then empties the whole table.
                    // JsonObject normally rejects duplicate keys earlier, when it is parsed.
                    table.Add(enumerator.Current.Key, SPCValueReaderUtil.CreateValueReaderImpl(enumerator.Current.Value));
                }
            }
            catch
            {
                // On any failure, such as a value that is not an object, the table is left empty
                // and no partial result remains.
                table.Clear();
            }
        }
    }
}
