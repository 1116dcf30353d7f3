using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// JsonMap's engine. Parse keeps the document; a node is a handle (IntPtr) into the table of
    /// nodes met so far, and IntPtr.Zero (JsonMap.RootNode) stands for the root.
    /// A path is keys joined by '.', where an array element is "[n]" or a number segment:
    /// "rsp.result.items[0].id" or "rsp.result.items.0.id".
    /// </summary>
    internal class JsonMapParser : IDisposable
    {
        private struct Node
        {
            public JsonElement element;
            public string key;
        }

        private JsonDocument document = null;
        private readonly List<Node> nodes = new List<Node>();
        private int memoryPoolSize = 0;

        public bool Parse(string strJsonBuffer)
        {
            Reset();
            try
            {
                document = JsonDocument.Parse(strJsonBuffer, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                FSLogger.ErrorC("Json parse error: %s1", s1: e.Message);
                return false;
            }
            nodes.Add(new Node { element = document.RootElement, key = string.Empty });
            return true;
        }

        public void Dispose()
        {
            Reset();
        }

        private void Reset()
        {
            nodes.Clear();
            document?.Dispose();
            document = null;
        }

        // ------------------------------------------------------------ static one-shot lookups
        public static string ParseGetValueStr(string strJsonBuffer, string strPath)
        {
            using (var p = new JsonMapParser())
            {
                return p.Parse(strJsonBuffer) ? p.GetValueStr(p.GetNode(strPath)) : string.Empty;
            }
        }

        public static bool? ParseGetValueBool(string strJsonBuffer, string strPath)
        {
            using (var p = new JsonMapParser())
            {
                return p.Parse(strJsonBuffer) ? p.GetValueBool(p.GetNode(strPath)) : null;
            }
        }

        public static int? ParseGetValueInt(string strJsonBuffer, string strPath)
        {
            using (var p = new JsonMapParser())
            {
                return p.Parse(strJsonBuffer) ? p.GetValueInt(p.GetNode(strPath)) : null;
            }
        }

        public static double? ParseGetValueDbl(string strJsonBuffer, string strPath)
        {
            using (var p = new JsonMapParser())
            {
                return p.Parse(strJsonBuffer) ? p.GetValueDbl(p.GetNode(strPath)) : null;
            }
        }

        /// <summary>The JSON text of the value at the path (an object or array as written), or empty.</summary>
        public static string ParseGetObjectStr(string strJsonBuffer, string strPath)
        {
            using (var p = new JsonMapParser())
            {
                if (p.Parse(strJsonBuffer) == false)
                {
                    return string.Empty;
                }
                IntPtr node = p.GetNode(strPath);
                return node != IntPtr.Zero && p.TryGet(node, out Node n) ? n.element.GetRawText() : string.Empty;
            }
        }

        // ------------------------------------------------------------ nodes
        public IntPtr GetRootNode() => nodes.Count > 0 ? (IntPtr)1 : IntPtr.Zero;

        private bool TryGet(IntPtr handle, out Node node)
        {
            node = default;
            if (nodes.Count == 0)
            {
                return false;
            }
            long i = handle == IntPtr.Zero ? 0 : (long)handle - 1;
            if (i < 0 || i >= nodes.Count)
            {
                return false;
            }
            node = nodes[(int)i];
            return true;
        }

        private IntPtr Add(JsonElement element, string key)
        {
            nodes.Add(new Node { element = element, key = key });
            return (IntPtr)nodes.Count;
        }

        public IntPtr GetNode(string strPath) => GetNode(IntPtr.Zero, strPath);

        public IntPtr GetNode(IntPtr parent, string strPath)
        {
            if (strPath == null || TryGet(parent, out Node start) == false)
            {
                return IntPtr.Zero;
            }
            JsonElement cur = start.element;
            string key = start.key;
            foreach (string raw in strPath.Replace("[", ".[").Split('.', StringSplitOptions.RemoveEmptyEntries))
            {
                string seg = raw.Trim('[', ']');
                if (cur.ValueKind == JsonValueKind.Object && raw.StartsWith("[") == false && cur.TryGetProperty(seg, out JsonElement child))
                {
                    cur = child;
                    key = seg;
                }
                else if (cur.ValueKind == JsonValueKind.Array && int.TryParse(seg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int idx) && idx >= 0 && idx < cur.GetArrayLength())
                {
                    cur = cur[idx];
                    key = string.Empty;
                }
                else
                {
                    return IntPtr.Zero;
                }
            }
            return Add(cur, key);
        }

        public IntPtr GetChildNode(IntPtr parent, int nIndex)
        {
            if (TryGet(parent, out Node p) == false || nIndex < 0)
            {
                return IntPtr.Zero;
            }
            if (p.element.ValueKind == JsonValueKind.Array)
            {
                return nIndex < p.element.GetArrayLength() ? Add(p.element[nIndex], string.Empty) : IntPtr.Zero;
            }
            if (p.element.ValueKind == JsonValueKind.Object)
            {
                int i = 0;
                foreach (JsonProperty prop in p.element.EnumerateObject())
                {
                    if (i++ == nIndex)
                    {
                        return Add(prop.Value, prop.Name);
                    }
                }
            }
            return IntPtr.Zero;
        }

        public int GetChildNodeCount(IntPtr parent)
        {
            if (TryGet(parent, out Node p) == false)
            {
                return 0;
            }
            switch (p.element.ValueKind)
            {
                case JsonValueKind.Array:
                    return p.element.GetArrayLength();
                case JsonValueKind.Object:
                    int n = 0;
                    foreach (var _ in p.element.EnumerateObject()) n++;
                    return n;
                default:
                    return 0;
            }
        }

        public JsonMapNodeType GetNodeType(IntPtr node)
        {
            if (TryGet(node, out Node n) == false)
            {
                return JsonMapNodeType.JSONMAP_NODE_TYPE_NONE;
            }
            switch (n.element.ValueKind)
            {
                case JsonValueKind.Array: return JsonMapNodeType.JSONMAP_NODE_TYPE_ARRAY;
                case JsonValueKind.Object: return JsonMapNodeType.JSONMAP_NODE_TYPE_OBJECT;
                case JsonValueKind.String: return JsonMapNodeType.JSONMAP_NODE_TYPE_STRING;
                case JsonValueKind.Number: return JsonMapNodeType.JSONMAP_NODE_TYPE_NUMBER;
                case JsonValueKind.True:
                case JsonValueKind.False: return JsonMapNodeType.JSONMAP_NODE_TYPE_BOOLEAN;
                case JsonValueKind.Null: return JsonMapNodeType.JSONMAP_NODE_TYPE_NULL;
                default: return JsonMapNodeType.JSONMAP_NODE_TYPE_NONE;
            }
        }

        public JsonMapValueType GetValueType(IntPtr node)
        {
            switch (GetNodeType(node))
            {
                case JsonMapNodeType.JSONMAP_NODE_TYPE_STRING: return JsonMapValueType.JSONMAP_VALUE_TYPE_STRING;
                case JsonMapNodeType.JSONMAP_NODE_TYPE_NUMBER: return JsonMapValueType.JSONMAP_VALUE_TYPE_NUMBER;
                case JsonMapNodeType.JSONMAP_NODE_TYPE_BOOLEAN: return JsonMapValueType.JSONMAP_VALUE_TYPE_BOOLEAN;
                case JsonMapNodeType.JSONMAP_NODE_TYPE_NULL: return JsonMapValueType.JSONMAP_VALUE_TYPE_NULL;
                default: return JsonMapValueType.JSONMAP_VALUE_TYPE_NONE;
            }
        }

        public string GetKeyStr(IntPtr node) => TryGet(node, out Node n) ? n.key : string.Empty;

        /// <summary>A string as is; a number or boolean as its JSON text; an object or array as its JSON text; null or a missing node as empty.</summary>
        public string GetValueStr(IntPtr node)
        {
            if (node == IntPtr.Zero || TryGet(node, out Node n) == false)
            {
                return string.Empty;
            }
            return ValueText(n.element);
        }

        private static string ValueText(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Null:
                case JsonValueKind.Undefined: return string.Empty;
                default: return e.GetRawText();
            }
        }

        public string GetValueStr(JsonMapNode parent, string strPath) => GetValueStr(GetNode(parent, strPath));

        public bool? GetValueBool(IntPtr node)
        {
            if (node == IntPtr.Zero || TryGet(node, out Node n) == false)
            {
                return null;
            }
            switch (n.element.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String when bool.TryParse(n.element.GetString(), out bool b): return b;
                default: return null;
            }
        }

        public int? GetValueInt(IntPtr node)
        {
            if (node == IntPtr.Zero || TryGet(node, out Node n) == false)
            {
                return null;
            }
            if (n.element.ValueKind == JsonValueKind.Number)
            {
                if (n.element.TryGetInt32(out int i)) return i;
                if (n.element.TryGetDouble(out double d) && d >= int.MinValue && d <= int.MaxValue) return (int)d;
                return null;
            }
            if (n.element.ValueKind == JsonValueKind.String && int.TryParse(n.element.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int s))
            {
                return s;
            }
            return null;
        }

        public double? GetValueDbl(IntPtr node)
        {
            if (node == IntPtr.Zero || TryGet(node, out Node n) == false)
            {
                return null;
            }
            if (n.element.ValueKind == JsonValueKind.Number && n.element.TryGetDouble(out double d))
            {
                return d;
            }
            if (n.element.ValueKind == JsonValueKind.String && double.TryParse(n.element.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double s))
            {
                return s;
            }
            return null;
        }

        public bool? CheckValueBool(IntPtr node, bool bValue) => GetValueBool(node) is bool b ? b == bValue : null;
        public bool? CheckValueInt(IntPtr node, int nValue) => GetValueInt(node) is int i ? i == nValue : null;
        public bool? CheckValueDbl(IntPtr node, double dValue) => GetValueDbl(node) is double d ? d == dValue : null;
        public bool CheckValueStr(IntPtr node, string value) => node != IntPtr.Zero && GetValueStr(node) == value;
        public bool CheckKeyStr(IntPtr node, string key) => node != IntPtr.Zero && GetKeyStr(node) == key;

        /// <summary>The managed parser needs no pool; the size is kept for callers that read it back.</summary>
        public bool SetMemoryPoolSize(int nAllocBytes)
        {
            if (nAllocBytes < 0)
            {
                return false;
            }
            memoryPoolSize = nAllocBytes;
            return true;
        }

        public int GetMemoryPoolSize() => memoryPoolSize;
    }
}
