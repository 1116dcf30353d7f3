/*
 * Keeps a file as two alternating copies, filename + ".1" and filename + ".2". Each copy starts
 * with an Int32 version number, followed by payload. FSBinaryWriter reads both headers and
 * overwrites the copy with the lower version, writing one past the higher, so the other copy stays
 * intact while the new one is written. FSBinaryReader opens the copy with the higher header, moves
 * past that header and then hands out payload values, which the caller must read with the same
 * types and in the same order they were written.
 */
using System;
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Use: construct, call Write once for each value, then Dispose. The constructor has already
    /// truncated the target copy and written its version header.
    /// </summary>
    public class FSBinaryWriter : IDisposable
    {
        private Stream stream1 = null;
        private Stream stream2 = null;
        /// <summary>
        /// Target copy, opened with FileMode.Create and owned by this object until Dispose closes
        /// it along with writer.
        /// </summary>
        private Stream stream = null;
        private BinaryWriter writer = null;
        private int version = 0;
        /// <summary>
        /// Base file name without suffix, used only in the Dispose log message. The constructor's
        /// else branch declares a local of the same name for the target path, and that local leaves
        /// this field unchanged.
        /// </summary>
        private string name = "";

        public FSBinaryWriter(string filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("BinaryWriter : %s1", filename);

            var fi1 = new FileInfo(filename + ".1");
            var fi2 = new FileInfo(filename + ".2");
            name = filename;

            BinaryReader br1 = null;
            BinaryReader br2 = null;

            if (fi1.Exists && fi2.Exists)
            {
                int v1 = 0;
                int v2 = 0;

                // A header that cannot be read, for example from an empty file, leaves its version
                // at 0, so the other copy counts as newer.
                try
                {
                    using (stream1 = File.Open(filename + ".1", FileMode.Open))
                    {
                        using (br1 = new BinaryReader(stream1))
                        {
                            v1 = br1.ReadInt32();
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Message:%s1", e.Message);
                }

                try
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    {
                        using (br2 = new BinaryReader(stream2))
                        {
                            v2 = br2.ReadInt32();
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Message:%s1", e.Message);
                }

                // The older copy is overwritten. With v1 = 4 and v2 = 3, version 5 goes to ".2";
                // on a tie, such as both 0, ".1" is written with v2 + 1.
                if (v1 > v2)
                {
                    version = v1 + 1;
                    stream = File.Open(filename + ".2", FileMode.Create);
                }
                else
                {
                    version = v2 + 1;
                    stream = File.Open(filename + ".1", FileMode.Create);
                }

                writer = new BinaryWriter(stream);
                writer.Write(version);
            }
            else
            {
                // With zero or one copy present, the new copy goes to the missing slot, e.g. only
                // ".1" exists so ".2" is written, and it takes one past the existing copy's
                // version, or 0 when there is none.
                BinaryReader br = null;
                string name = "";
                if (fi1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    name = filename + ".2";
                }
                else if (fi2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    name = filename + ".1";
                }
                else
                {
                    name = filename + ".1";
                }

                // stream is null here only when neither copy exists, so version stays 0. A failed
                // header read below also leaves it at 0.
                if (stream != null)
                {
                    try
                    {
                        using (br = new BinaryReader(stream))
                        {
                            version = br.ReadInt32() + 1;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Message:%s1", e.Message);
                    }
                    stream.Dispose();
                }

                stream = File.Open(name, FileMode.Create);
                writer = new BinaryWriter(stream);
                writer.Write(version);
            }
        }

        /// <summary>
        /// BinaryWriter length-prefixes strings, so FSBinaryReader.ReadString must read them back
        /// at the same position in the sequence.
        /// </summary>
        public void Write(string value)
        {
            writer.Write(value);
        }

        public void Write(int value)
        {
            writer.Write(value);
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records that disposal happened; the public Dispose releases the stream and writer.
        /// </summary>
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
        /// Flush(true) on the FileStream asks the OS to push buffered data to disk before the
        /// writer and stream are closed. Any exception in this sequence is logged, not rethrown, so
        /// the caller is not told if closing failed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                FSLogger.DebugC("Dispose : %s1", name);
                if (writer != null)
                {
                    FSLogger.DebugC($". : {writer.BaseStream}");
                    if (writer.BaseStream is FileStream)
                    {
                        FSLogger.DebugC("Flush");
                        (writer.BaseStream as FileStream).Flush(true);
                    }
                }
                stream?.Flush();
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
        #endregion
    }

    /// <summary>
    /// Opens the newest copy and leaves its reader positioned just past the version header, ready
    /// for payload reads.
    /// </summary>
    public class FSBinaryReader : IDisposable
    {
        private Stream stream = null;
        private BinaryReader reader = null;
        private int version = 0;

        public FSBinaryReader(string filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("FSBinaryReader : %s1", filename);

            var fi1 = new FileInfo(filename + ".1");
            var fi2 = new FileInfo(filename + ".2");

            // Both headers are probed while both files are open. A failed read is logged and
            // counts as version 0.
            if (fi1.Exists && fi2.Exists)
            {
                Stream stream1 = null;
                Stream stream2 = null;
                BinaryReader br1 = null;
                BinaryReader br2 = null;
                int v1 = 0;
                int v2 = 0;

                using (stream1 = File.Open(filename + ".1", FileMode.Open))
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    {
                        try
                        {
                            using (br1 = new BinaryReader(stream1))
                            {
                                v1 = br1.ReadInt32();
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("Message:%s1", e.Message);
                        }

                        try
                        {
                            using (br2 = new BinaryReader(stream2))
                            {
                                v2 = br2.ReadInt32();
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("Message:%s1", e.Message);
                        }
                    }
                }

                FSLogger.DebugC("Version %d1 / %d2", v1, v2);
                // The newer copy wins. On a tie ".2" is read, for example v1 = v2 = 0 when both
                // header reads fail; the writer resolves the same tie by writing ".1", so the next
                // read picks that copy.
                if (v1 > v2)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    version = v1;
                }
                else
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    version = v2;
                }

                reader = new BinaryReader(stream);
                try
                {
                    // The header is read again from the reopened stream only to move past it, so
                    // the first ReadInt32 or ReadString call returns payload.
                    var v = reader.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                // With one copy present, that copy is read. With none, File.Open on ".1" with
                // FileMode.Open throws FileNotFoundException out of the constructor.
                if (fi1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (fi2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }

                reader = new BinaryReader(stream);
                try
                {
                    // Reading the header also advances past it. An empty file makes this throw;
                    // the exception is logged and version stays 0.
                    version = reader.ReadInt32();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Returns the next payload value and throws EndOfStreamException once the copy has no more
        /// data.
        /// </summary>
        public int ReadInt32()
        {
            return reader.ReadInt32();
        }

        public string ReadString()
        {
            return reader.ReadString();
        }

        #region IDisposable Support
        private bool disposedValue = false;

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

        public void Dispose()
        {
            reader?.Dispose();
            stream?.Dispose();

            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
