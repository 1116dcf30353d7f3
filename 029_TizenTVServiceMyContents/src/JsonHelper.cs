using System.Text.Json;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>Serializes the request structs (public fields) to the JSON the content service reads.</summary>
    public static class JsonHelper
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string Convert2Json<T>(T value)
        {
            return JsonSerializer.Serialize(value, options);
        }
    }
}
