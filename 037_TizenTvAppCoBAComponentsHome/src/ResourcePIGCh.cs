using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>The UI JSON of a PIG (preview) tile.</summary>
    public static class ResourcePIGCh
    {
        /// <summary>Tile data are plain fields: these options write (and read) them.</summary>
        public static readonly JsonSerializerOptions FieldOptions = new JsonSerializerOptions { IncludeFields = true };

        public static string GeneratePIGCh(UIDataPIGCh uiData)
        {
            return JsonMap.Serialize(uiData, FieldOptions);
        }
    }
}
