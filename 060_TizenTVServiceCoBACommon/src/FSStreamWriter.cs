/*
 * Writes a text file into two alternating slots, filename.1 and filename.2, so the other slot
 * keeps the previous copy while a new one is written. Each slot's first line is a version number
 * and its last line is MAGIC_KEY, which Dispose appends to mark the file complete. The constructor
 * reads the existing slots, chooses which one to overwrite, and writes the next version as the new
 * header. WriteLine then appends content lines until Dispose adds the marker and closes the file.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text.Json;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSStreamWriter : IDisposable
    {
        /// <summary>
        /// Written as the final line on Dispose; a slot whose tail lacks it gets version -1 when
        /// both slots exist, so it is the one overwritten.
        /// </summary>
        public const string MAGIC_KEY = "EOFCOBA";
        Stream stream1 = null;
        Stream stream2 = null;
        Stream stream = null;
        StreamWriter writer = null;
        /// <summary>
        /// Header of the new file; stays 0 when no slot exists or a header can't be parsed.
        /// </summary>
        int version = 0;
        string name = "";
        public FSStreamWriter(string filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FileInfo finfo1 = new FileInfo(filename + ".1");
            FileInfo finfo2 = new FileInfo(filename + ".2");
            this.name = filename;

            StreamReader sr = null;
            StreamReader sr2 = null;
            // Both slots exist: read both headers and overwrite the slot with the lower version.
            if (finfo1.Exists && finfo2.Exists)
            {
                // 두 파일 중 version이 큰게 뭐인지를 확인해야 한다
                int version1 = 0, version2 = 0;

                FSLogger.DebugC(".");

                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                {
                    // A file no longer than the marker can't hold both header and marker, so its
                    // version stays 0.
                    if (stream1.Length > MAGIC_KEY.Length)
                    {
                        try
                        {
                            using (sr = new StreamReader(stream1))
                            {
                                // A parse failure is logged and leaves version1 at 0.
                                version1 = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                                // Parsable header but no marker means an incomplete write, so -1
                                // makes this slot lose the comparison below.
                                if (CheckMagicKey(stream1) == false)
                                    version1 = -1;
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.ErrorC("Message:%s1", ex.Message);
                        }
                    }
                    stream1.Dispose();
                    stream1.Close();
                }

                using (stream2 = File.Open(filename + ".2", FileMode.Open))
                {
                    if (stream2.Length > MAGIC_KEY.Length)
                    {
                        try
                        {
                            using (sr2 = new StreamReader(stream2))
                            {
                                version2 = int.Parse(sr2.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                                if (CheckMagicKey(stream2) == false)
                                    version2 = -1;
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.ErrorC("Message:%s1", ex.Message);
                        }
                    }
                    stream2.Dispose();
                    stream2.Close();
                }

                // version1이 더 크다면, version2 에 쓰기시작
                if (version1 > version2)
                {
                    // Example: .1 has version 7 with marker, .2 has 8 without marker, so version2
                    // is -1, 7 > -1, and .2 is overwritten with header 8.
                    version = version1 + 1;
                    stream = File.Open(filename + ".2", FileMode.Create);
                    FSLogger.DebugC(".");
                }
                else
                {
                    // Ties also land here, e.g. both headers unreadable (0 and 0) means .1 is
                    // overwritten with header 1.
                    version = version2 + 1;
                    stream = File.Open(filename + ".1", FileMode.Create);
                    FSLogger.DebugC(".");
                }
                writer = new StreamWriter(stream);
                writer.WriteLine(version);
            }
            else
            {
                // At most one slot exists: read its header and write into the other slot; with
                // neither, .1 is created with header 0.
                StreamReader sr1 = null;
                string nextFilename = "";
                if (finfo1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    nextFilename = filename + ".2";
                    FSLogger.DebugC(".");
                }
                else if (finfo2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    nextFilename = filename + ".1";
                    FSLogger.DebugC(".");
                }
                else
                {
                    nextFilename = filename + ".1";
                }

                if (stream != null)
                {
                    try
                    {
                        using (sr1 = new StreamReader(stream))
                        {
                            // Example: only .2 exists with header 4, so .1 is created with header
                            // 5; no marker check is made in this branch.
                            version = int.Parse(sr1.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture) + 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("Message:%s1", ex.Message);
                    }
                    // The existing slot is only read and closed; FileMode.Create below truncates
                    // just the other slot.
                    stream.Dispose();
                }
                stream = File.Open(nextFilename, FileMode.Create);
                FSLogger.DebugC(" Create:%s1", nextFilename);
                writer = new StreamWriter(stream);
                writer.WriteLine(version);
            }
        }

        /// <summary>
        /// Reads the last MAGIC_KEY.Length+1 bytes, i.e. the marker followed by a one-character
        /// newline such as "\n", and reports whether that line contains the marker.
        /// </summary>
        internal static bool CheckMagicKey(Stream stream)
        {
            stream.Seek(-(MAGIC_KEY.Length + 1), SeekOrigin.End);
            using (StreamReader sr = new StreamReader(stream))
            {
                string last = sr.ReadLine();
                return last?.Contains(MAGIC_KEY) ?? false;
            }
        }

        /// <summary>
        /// Appended after the header; the content counts as complete only once Dispose writes the
        /// marker.
        /// </summary>
        public void WriteLine(string value)
        {
            writer.WriteLine(value);
        }

        /// <summary>
        /// Dispose(bool) only flips this flag; the writer and stream are released in Dispose().
        /// </summary>
        bool disposedValue = false; // 중복 호출을 검색하려면
                                    // IDisposable 구현
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }
        /// <summary>
        /// The marker is written before the writer is disposed so it is flushed into the file; any
        /// exception is logged rather than thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                writer?.WriteLine(MAGIC_KEY);
                FSLogger.DebugC("Dispose : %s1", name);
                writer?.Dispose();
                stream?.Dispose();
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
