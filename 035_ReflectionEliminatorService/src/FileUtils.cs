/*
 * File helpers used by the commands: a delete that acts only when the file exists, a move that
 * swallows any failure, and a copy that overwrites.
 */
using System.IO;

namespace ReflectionEliminatorService
{
    class FileUtils
    {
        public static void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Any exception is discarded, including one for a missing source or an existing target, so
        /// the caller gets no signal.
        /// </summary>
        public static void TryMoveFile(string originalFilePath, string targetFilePath)
        {
            try
            {
                File.Move(originalFilePath, targetFilePath);
            }
            catch
            {
                // no action
            }
        }

        public static void CopyFile(string originalFilePath, string targetFilePath)
        {
            File.Copy(originalFilePath, targetFilePath, overwrite: true);
        }
    }
}
