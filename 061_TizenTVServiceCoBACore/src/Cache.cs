/*
 * Reads and writes whole text files for cache subclasses. Load returns a file's full contents, or
 * an empty string when the file or its directory is absent. Save replaces a file with the given
 * text and reports failure as false instead of throwing.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class Cache
    {
        //Template function to load the entity information.
        protected string Load(string filename)
        {
            FSLogger.DebugC("Load:%s", filename);
            string json = null;
            // A missing file and a missing directory both give an empty string rather than null,
            // so callers can't tell an absent file from an empty one; any other error is logged
            // and rethrown.
            try
            {
                FileInfo info = new FileInfo(filename);
                using (FileStream stream = info.Open(FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        json = reader.ReadToEnd();
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.DebugC("> %s", e.Message);
                return "";
            }
            catch(FileNotFoundException e)
            {
                FSLogger.DebugC("> %s", e.Message);
                return "";
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
                throw e;
            }
            return json;
        }

        //Template function to save the entity information.
        protected bool Save(string filename, string data)
        {
            try
            {
                FileInfo info = new FileInfo(filename);
                // FileMode.Create truncates an existing file, so the old contents are replaced
                // rather than appended to; the writer flushes when it is disposed after the
                // return.
                using (FileStream stream = info.Open(FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(data);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
    }
}
