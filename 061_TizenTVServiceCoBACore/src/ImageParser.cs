/*
 * Extracts one image URL from a JSON string, trying the "image" key before "focused_icon".
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ImageParser
    {
        public static bool GetImage(string str, out string[] lists)
        {
            if (str == null)
            {
                FSLogger.DebugC("str is null");
                lists = null;
                return false;
            }

            try
            {
                FSLogger.DebugC("GetImage str:%s1", str);
                using (JsonMap map = new JsonMap())
                {
                    map.Parse(str);
                    // Order sets priority: the first key with a non-blank value wins, so
                    // {"image":" ","focused_icon":"a.png"} yields ["a.png"].
                    string[] itemList = { "image", "focused_icon" };
                    foreach (string item in itemList)
                    {
                        string value = map.GetValueStr(map.GetNode(item));
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            lists = new string[] { value };
                            return true;
                        }
                    }


                }
            }
            catch (Exception e)
            {
                // The raw input is appended to a log file under DB.PATH_DATA;
                // BinaryWriter.Write(string) stores it with a length prefix, not as plain text.
                Stream stream = File.Open(DB.PATH_DATA + "log", FileMode.Append);
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(str + "\n");
                }

                FSLogger.Exception(e);
            }

            // Null input, a parse failure and both keys blank all end here with lists null and a
            // false result.
            lists = null;
            return false;
        }
    }
}
