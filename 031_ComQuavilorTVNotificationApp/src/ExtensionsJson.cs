using LitJson;

namespace Com.Quavilor.TV.NotificationApp
{
    public static partial class Extensions
    {
        /// <summary>The value of a field of a JSON object (the caller checks ContainsKey first).</summary>
        public static JsonData GetValue(this JsonData jsData, string fieldName) => jsData[fieldName];
    }
}
