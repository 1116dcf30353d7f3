/*
 * Wraps System.IO file and directory calls so that failures are logged through MCLogger instead of
 * thrown. Callers get false, 0 or no effect rather than an exception. DeleteFile relies on
 * FileExists, and DeletePath recurses over a directory tree, removing files before directories.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.MyContents
{
    public static class MCFileHelper
    {
        /// <summary>
        /// File.Exists already returns false for most invalid paths. Any exception that still
        /// occurs is logged, and the result stays false. Every lookup is logged, whatever its
        /// result.
        /// </summary>
        static public bool FileExists(string path)
        {
            bool exist = false;
            try
            {
                exist = File.Exists(path);
            }
            catch (Exception e)
            {
                MCLogger.E(" FileExists exception: [" + e.Message + "]");
            }
            MCLogger.E($"{path} exist? {exist}");
            return exist;
        }

        /// <summary>
        /// Returns the size in whole kilobytes by integer division, so 1500 bytes gives 1 and
        /// anything under 1024 bytes gives 0. A missing or unreadable file is logged and also
        /// yields 0.
        /// </summary>
        static public long GetFileLenth(string path)
        {
            long length = 0;
            try
            {
               FileInfo file  = new FileInfo(path);
               length = file.Length;
            }
            catch (Exception e)
            {
                MCLogger.E(" GetFileLenth exception: [" + e.Message + "]");
            }
            return length / 1024;
        }

        static public bool DirExists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Any failure, such as a permission error, is only logged, so the caller cannot tell
        /// whether the directory now exists.
        /// </summary>
        static public void CreateDirIfNotExists(string path)
        {
            try
            {
                if (!DirExists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("CreateDirIfNotExists exception e: [" + e.Message + "]");
            }
        }

        static public void DeleteFile(string path)
        {
            if (FileExists(path))
            {
                try
                {
                    MCLogger.E("delete file: " + path);
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    MCLogger.E("DeleteFile exception e: [" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// Deletes bottom-up: first this directory's files, then each subdirectory through
        /// recursion, and last the directory itself. Directory.Delete without the recursive flag
        /// needs the directory to be empty. If a file deletion throws, the loop stops there, and
        /// the final delete fails and is logged.
        /// </summary>
        static public void DeletePath(string path)
        {
	        MCLogger.E("DeletePath pathj: [" + path + "]");
	        if (DirExists(path))
            {
                try
                {
                    string[] files = Directory.GetFiles(path);
	                foreach (string item in files)
	                {
		                File.Delete(item);
	                }
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete files  exception e: [" + e.Message + "]");
                }

                try
                {
                    string[] paths = Directory.GetDirectories(path);
	                foreach (string item in paths)
	                {
		                DeletePath(item);
	                }
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete directory exception e: [" + e.Message + "]");
                }

                try
                {
                    Directory.Delete(path);
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete path exception e: [" + e.Message + "]");
                }
            }
        }
    }
}
