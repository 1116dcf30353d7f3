/*
 * Saves any object to a file as JSON and reads it back. Both directions share one options instance
 * with IncludeFields set, so public fields such as those of CSFJsonExtension are included.
 */
using System.IO;
using System.Text.Json;

namespace Tizen.TV.Service.MyContents
{
    public static class MCSerializationHelper
    {
        private static readonly JsonSerializerOptions serializerOptions = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Despite the name, this writes JSON text. Create truncates an existing file, while append
        /// adds the new JSON after the existing content.
        /// </summary>
        public static void WriteBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                JsonSerializer.Serialize(stream, objectToWrite, serializerOptions);
            }
        }

        /// <summary>
        /// File.Open throws when the file is missing, and that exception is not caught here. A file
        /// holding the JSON literal null yields default(T).
        /// </summary>
        public static T ReadBinaryFile<T>(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                if (stream == null)
                {
                    MCLogger.E("null stream, return");
                    return default(T);
                }
                var objAll = JsonSerializer.Deserialize<T>(stream, serializerOptions);
                if(objAll == null)
                {
                    MCLogger.E("null obj, return");
                    return default(T);
                }
                T t = objAll;
                return t;
            }
        }
    }
}
