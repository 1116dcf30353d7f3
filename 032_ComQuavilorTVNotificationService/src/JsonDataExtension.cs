using LitJson;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>The field read the payload and service-file parsers call GetValue.</summary>
    internal static class JsonDataExtension
    {
        /// <summary>The value of a field of a JSON object (callers check ContainsKey first).</summary>
        public static JsonData GetValue(this JsonData jsData, string fieldName)
        {
            return jsData[fieldName];
        }
    }
}
