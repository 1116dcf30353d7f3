/*
 * Describes a preview record (age, title, focused icon and string-typed extension fields) and
 * provides a generic helper that deserializes JSON into any class with a parameterless
 * constructor. The helper registers BoolToStringConverter, times the call with CheckTime, and logs
 * and rethrows every exception.
 */
using System;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSJson;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class DHPreviewData
    {
        /// <summary>
        /// The new T() default is replaced by the deserializer's result, and an exception leaves
        /// the method after logging.
        /// </summary>
        internal static T Deserializer<T>(string str) where T : class, new()
        {
            T result = new T();
            using (new CheckTime("Deserializer", "Deserializer"))
            {
                try
                {
                    // Fresh options per call with BoolToStringConverter registered; the Extension
                    // fields below are declared as strings.
                    JsonSerializerOptions options = new JsonSerializerOptions()
                    {
                        Converters = { new BoolToStringConverter() }
                    };
                    result = JsonMap.Deserialize<T>(str, options);
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("Exception: %s1", ex.Message);
                    throw ex;
                }
            }
            return result;
        }
        public class Extension
        {
            public string is_lock { get; set; } = null;
            public string display_from { get; set; } = null;
            public string display_until { get; set; } = null;
            public string is_progress { get; set; } = null;
        }
        public string age { get; set; } = null;
        public string title { get; set; } = null;
        public string focused_icon { get; set; } = null;
        /// <summary>
        /// Starts as an empty Extension, so it is non-null unless the JSON sets it to null.
        /// </summary>
        public Extension extension { get; set; } = new Extension();
    }
}
