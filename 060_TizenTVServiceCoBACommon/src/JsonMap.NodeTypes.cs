/*
 * Byte-sized tags for JSON map nodes and values. Node kinds also include array, object, comma and
 * root, and both enums end with a MAX member after their real kinds.
 */
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    internal enum JsonMapNodeType : byte
    {
        JSONMAP_NODE_TYPE_NONE,
        JSONMAP_NODE_TYPE_ARRAY,
        JSONMAP_NODE_TYPE_STRING,
        JSONMAP_NODE_TYPE_OBJECT,
        JSONMAP_NODE_TYPE_BOOLEAN,
        JSONMAP_NODE_TYPE_NUMBER,
        JSONMAP_NODE_TYPE_NULL,
        JSONMAP_NODE_TYPE_COMMA,
        JSONMAP_NODE_TYPE_ROOT,
        JSONMAP_NODE_TYPE_MAX
    };

    internal enum JsonMapValueType : byte
    {
        JSONMAP_VALUE_TYPE_NONE,
        JSONMAP_VALUE_TYPE_STRING,
        JSONMAP_VALUE_TYPE_BOOLEAN,
        JSONMAP_VALUE_TYPE_NUMBER,
        JSONMAP_VALUE_TYPE_NULL,
        JSONMAP_VALUE_TYPE_MAX
    };
}
