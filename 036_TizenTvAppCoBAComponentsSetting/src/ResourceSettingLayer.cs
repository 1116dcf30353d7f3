using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the FS module.
    /// </summary>
    public sealed class ResourceSettingLayer
    {
        /// <summary>
        /// Create data for the node.
        /// </summary>
        public static string Data()
        {
            // This produces the same Layer node with an item separator as ResourceEditLayer.
            var common = new ResourceCommon();
            common.type = "Layer";
            common.item_separator = true;
            return JsonSerializer.Serialize(common);
        }
    }
}
