/*
 * Checks for and deletes the two-copy files named filename + ".1" and filename + ".2". Exists
 * returns true only when a copy is non-empty and its last text line contains the marker "EOFCOBA".
 * A copy that is missing, empty or lacks the marker does not count.
 */
using System;
using System.IO;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSFile
    {
        public static bool Exists(string filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            bool file1Exist = File.Exists(filename + ".1");
            bool file2Exist = File.Exists(filename + ".2");

            bool file1Curruption = false;
            bool file2Curruption = false;

            string lastStr = "";

            if (file1Exist)
            {
                var fi = new FileInfo(filename + ".1");
                // The length check skips empty files, on which Last would throw because the
                // sequence of lines is empty.
                if (fi.Length != 0)
                {
                    lastStr = File.ReadLines(filename + ".1").Last();
                    if (lastStr.Contains("EOFCOBA"))
                    {
                        file1Curruption = true;
                    }
                }
            }

            if (file2Exist)
            {
                var fi = new FileInfo(filename + ".2");
                if (fi.Length != 0)
                {
                    lastStr = File.ReadLines(filename + ".2").Last();
                    if (lastStr.Contains("EOFCOBA"))
                    {
                        file2Curruption = true;
                    }
                }
            }

            // Example: an empty ".1" and a ".2" whose last line holds the marker give true from
            // the second branch.
            if (file1Exist && file1Curruption)
            {
                return true;
            }
            else if (file2Exist && file2Curruption)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each copy is deleted in its own try block, so a failure on ".1" is logged and ".2" is
        /// still removed. Missing copies are skipped.
        /// </summary>
        public static void Remove(string filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {

                var fi1 = new FileInfo(filename + ".1");
                if (fi1.Exists)
                {
                    fi1.Delete();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Message:%s1", e.Message);
            }

            try
            {
                var fi2 = new FileInfo(filename + ".2");
                if (fi2.Exists)
                {
                    fi2.Delete();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Message:%s1", e.Message);
            }
        }
    }
}
