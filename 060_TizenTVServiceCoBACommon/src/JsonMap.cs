/*
 * Puts a null-tolerant wrapper around JsonMapParser. An instance creates its parser lazily on the
 * first Parse and forwards node queries to it. The static ParseGetValue* and ParseGetObjectStr
 * methods check their inputs and then call JsonMapParser's static one-shot lookups. Nodes are
 * IntPtr handles issued by the parser, and JsonMapNode is a thin wrapper that converts to and from
 * IntPtr. Before Parse has been called, and again after Dispose, the parser-backed instance
 * queries return zero, IntPtr.Zero, a NONE type, an empty string, null or false instead of
 * throwing. The class also repeats FSJson's System.Text.Json helpers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Holds one parser node handle. The implicit conversions let an IntPtr be passed straight to a
    /// JsonMapNode parameter, as in GetValueStr(JsonMapNode, string), and back again.
    /// </summary>
    internal struct JsonMapNode
    {
        private IntPtr node;


        public JsonMapNode(IntPtr value)
        {
            this.node = value;
        }

        public IntPtr Value
        {
            get { return node; }
            set { node = value; }
        }

        public static implicit operator IntPtr(JsonMapNode jmnode)
        {
            return jmnode.Value;
        }

        public static implicit operator JsonMapNode(IntPtr jmnode)
        {
            return new JsonMapNode(jmnode);
        }
    }

    internal class JsonMap : IDisposable
    {
        public static string jsonmap_ver = "1.031 (24.07.04)";
        /// <summary>
        /// RootNode equals IntPtr.Zero, the same value the instance node methods return when no
        /// parser exists or the path is null.
        /// </summary>
        public static readonly IntPtr RootNode = IntPtr.Zero;
        private JsonMapParser m_parser = null;

        public JsonMap()
        {

        }

        /// <summary>
        /// Runs only if Dispose was not called, because Dispose suppresses finalization. In that
        /// case it disposes the parser from the finalizer.
        /// </summary>
        ~JsonMap()
        {
            if (m_parser != null)
                m_parser.Dispose();
        }

        /// <summary>
        /// Nulling the field makes repeated Dispose calls harmless and lets a later Parse create a
        /// fresh parser.
        /// </summary>
        public void Dispose()
        {
            if (m_parser != null)
            {
                m_parser.Dispose();
                m_parser = null;
            }

            GC.SuppressFinalize(this);
        }

        public bool Parse(string strJsonBuffer)
        {
            if (strJsonBuffer == null)
            {
                return false;
            }

            // Later calls reuse the existing parser, so one JsonMap can parse several buffers in
            // turn.
            if (m_parser == null)
                m_parser = new JsonMapParser();

            return m_parser.Parse(strJsonBuffer);
        }

        /// <summary>
        /// Returns string.Empty for a null or empty buffer or path without calling the parser. The
        /// typed siblings below return null in that case instead.
        /// </summary>
        public static string ParseGetValueStr(string /*[In]*/ strJsonBuffer, string /*[In]*/ strPath)
        {
            if (strJsonBuffer == null || strJsonBuffer == string.Empty || strJsonBuffer.Length == 0)
                return string.Empty;

            if (strPath == null || strPath == string.Empty || strPath.Length == 0)
                return string.Empty;

            return JsonMapParser.ParseGetValueStr(strJsonBuffer, strPath);
        }

        public static bool? ParseGetValueBool(string /*[In]*/ strJsonBuffer, string /*[In]*/ strPath)
        {
            if (strJsonBuffer == null || strJsonBuffer == string.Empty || strJsonBuffer.Length == 0)
                return null;

            if (strPath == null || strPath == string.Empty || strPath.Length == 0)
                return null;

            return JsonMapParser.ParseGetValueBool(strJsonBuffer, strPath);
        }

        public static int? ParseGetValueInt(string /*[In]*/ strJsonBuffer, string /*[In]*/ strPath)
        {
            if (strJsonBuffer == null || strJsonBuffer == string.Empty || strJsonBuffer.Length == 0)
                return null;

            if (strPath == null || strPath == string.Empty || strPath.Length == 0)
                return null;

            return JsonMapParser.ParseGetValueInt(strJsonBuffer, strPath);
        }

        public static double? ParseGetValueDbl(string /*[In]*/ strJsonBuffer, string /*[In]*/ strPath)
        {
            if (strJsonBuffer == null || strJsonBuffer == string.Empty || strJsonBuffer.Length == 0)
                return null;

            if (strPath == null || strPath == string.Empty || strPath.Length == 0)
                return null;

            return JsonMapParser.ParseGetValueDbl(strJsonBuffer, strPath);
        }

        /// <summary>
        /// Logs the buffer in 90-character chunks with CR and LF removed. Each chunk that continues
        /// gets a start sign (0x18 then a quote) appended, and each later chunk is prefixed with
        /// the mirrored end sign. For nLen 200, the loop logs characters 0–89 and 90–179 and the
        /// final call logs 180–199.
        /// </summary>
        private static unsafe void PrintJsonString(char* pszJsonBuffer, int nLen)
        {
            char[] tmpchars = new char[2] { (char)0x18, '"' };
            char[] resulttmpchars = new char[2] { '"', (char)0x18 };

            string strStartSign = new string(tmpchars);
            string strEndSign = new string(resulttmpchars);
            int i = 0;
            bool isFirst = true;

            // The strict < keeps a length that is an exact multiple of 90 from ending in an empty
            // last chunk. For nLen 180, the loop logs 0–89 and the final call logs 90–179.
            for (i = 0; (i + 1) * 90 < nLen; ++i)
            {
                if (isFirst)
                {
                    FSLogger.ErrorC("%s1%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, _GetString(pszJsonBuffer + (i * 90), 90).Replace("\r", "").Replace("\n", ""), strStartSign);
                    isFirst = false;
                }
                else
                {
                    FSLogger.ErrorC("%s1%s2%s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, strEndSign, _GetString(pszJsonBuffer + (i * 90), 90).Replace("\r", "").Replace("\n", ""), strStartSign);
                }
            }
            FSLogger.ErrorC("%s1%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, strEndSign, _GetString(pszJsonBuffer + (i * 90), nLen - (i * 90)).Replace("\r", "").Replace("\n", ""));
        }

        private unsafe static string _GetString(char* pszText, int nLen)
        {
            // Guards the final chunk call. ParseGetObjectStr never passes an empty buffer, so the
            // last piece of a non-empty input has at least one character.
            if (pszText == null || nLen <= 0)
                return string.Empty;

            return new string(pszText, 0, nLen);
        }

        public static unsafe string ParseGetObjectStr(string /*[In]*/ strJsonBuffer, string /*[In]*/ strPath)
        {
            if (strJsonBuffer == null || strJsonBuffer == string.Empty || strJsonBuffer.Length == 0)
                return string.Empty;

            if (strPath == null || strPath == string.Empty || strPath.Length == 0)
                return string.Empty;

            // A buffer that does not start with '{', such as an array, text with leading
            // whitespace, or non-JSON, is dumped to the error log first. It is still handed to the
            // parser afterwards.
            if (strJsonBuffer[0] != '{')
            {
                // fixed pins the string, so the char pointer stays valid while PrintJsonString
                // reads through it.
                fixed (char* pszJsonBuffer = strJsonBuffer)
                {
                    PrintJsonString(pszJsonBuffer, strJsonBuffer.Length);
                }
            }
            return JsonMapParser.ParseGetObjectStr(strJsonBuffer, strPath);
        }

        public int GetChildNodeCount(IntPtr parent)
        {
            if (m_parser == null)
                return 0;

            return m_parser.GetChildNodeCount(parent);
        }

        public IntPtr GetRootNode()
        {
            if (m_parser == null)
                return IntPtr.Zero;

            return m_parser.GetRootNode();
        }

        public JsonMapNodeType GetNodeType(IntPtr node)
        {
            if (m_parser == null)
                return JsonMapNodeType.JSONMAP_NODE_TYPE_NONE;

            return m_parser.GetNodeType(node);
        }

        public JsonMapValueType GetValueType(IntPtr node)
        {
            if (m_parser == null)
                return JsonMapValueType.JSONMAP_VALUE_TYPE_NONE;

            return m_parser.GetValueType(node);
        }

        public IntPtr GetNode(string /*[In]*/ strPath)
        {
            if (strPath == null)
                return IntPtr.Zero;

            if (m_parser == null)
                return IntPtr.Zero;

            return m_parser.GetNode(strPath);
        }

        public IntPtr GetNode(IntPtr parent, string strPath)
        {
            if (strPath == null)
                return IntPtr.Zero;

            if (m_parser == null)
                return IntPtr.Zero;

            return m_parser.GetNode(parent, strPath);
        }

        public IntPtr GetChildNode(IntPtr parent, int nIndex)
        {
            if (m_parser == null)
                return IntPtr.Zero;

            return m_parser.GetChildNode(parent, nIndex);
        }

        public string GetKeyStr(IntPtr node)
        {
            if (m_parser == null)
                return string.Empty;

            return m_parser.GetKeyStr(node);
        }

        public string GetValueStr(IntPtr node)
        {
            if (m_parser == null)
                return string.Empty;

            return m_parser.GetValueStr(node);
        }

        public string GetValueStr(JsonMapNode parent, string /*[In]*/ strPath)
        {
            if (strPath == null)
                return string.Empty;

            if (m_parser == null)
                return string.Empty;

            return m_parser.GetValueStr(parent, strPath);
        }

        public bool? GetValueBool(IntPtr node)
        {
            if (m_parser == null)
                return null;

            return m_parser.GetValueBool(node);
        }

        public int? GetValueInt(IntPtr node)
        {
            if (m_parser == null)
                return null;

            return m_parser.GetValueInt(node);
        }

        public double? GetValueDbl(IntPtr node)
        {
            if (m_parser == null)
                return null;

            return m_parser.GetValueDbl(node);
        }

        public bool? CheckValueBool(IntPtr node, bool bValue)
        {
            if (m_parser == null)
                return null;

            return m_parser.CheckValueBool(node, bValue);
        }

        public bool? CheckValueInt(IntPtr node, int nValue)
        {
            if (m_parser == null)
                return null;

            return m_parser.CheckValueInt(node, nValue);
        }

        public bool? CheckValueDbl(IntPtr node, double dValue)
        {
            if (m_parser == null)
                return null;

            return m_parser.CheckValueDbl(node, dValue);
        }

        /// <summary>
        /// Unlike the nullable checks above, which return null without a parser, the string and key
        /// checks return plain false. A missing parser and a mismatch therefore look the same.
        /// </summary>
        public bool CheckValueStr(IntPtr node, string value)
        {
            if (value == null)
                return false;

            if (m_parser == null)
                return false;

            return m_parser.CheckValueStr(node, value);
        }

        public bool CheckKeyStr(IntPtr node, string key)
        {
            if (key == null)
                return false;

            if (m_parser == null)
                return false;

            return m_parser.CheckKeyStr(node, key);
        }

        /// <summary>
        /// The pool size can be set only after the first Parse has created the parser. Calling this
        /// earlier returns false and changes nothing.
        /// </summary>
        public bool SetMemoryPoolSize(int nAllocBytes)
        {
            if (m_parser == null)
                return false;

            return m_parser.SetMemoryPoolSize(nAllocBytes);
        }
        public int GetMemoryPoolSize()
        {
            if (m_parser == null)
                return 0;

            return m_parser.GetMemoryPoolSize();
        }

        /// <summary>
        /// Behaves like FSJson.Serialize and FSJson.Deserialize: null or blank input
        /// short-circuits, and options that are not a JsonSerializerOptions fall back to the
        /// defaults.
        /// </summary>
        public static string Serialize(object instance, object options = null)
        {
            return instance == null ? null : JsonSerializer.Serialize(instance, options as JsonSerializerOptions);
        }

        public static T Deserialize<T>(string json, object options = null)
        {
            return !string.IsNullOrWhiteSpace(json) ? JsonSerializer.Deserialize<T>(json, options as JsonSerializerOptions) : default(T);
        }


        /// <summary>
        /// Returns the static jsonmap_ver field, which is public and writable. Any assignment to it
        /// changes what every instance reports.
        /// </summary>
        public string GetVersion()
        {
            return jsonmap_ver;
        }
    }
}
