using System.IO;
using System;
using System.Globalization;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Opens the newest complete copy of filename.1 / filename.2, skips its version line, and hides
    /// the MAGIC_KEY end marker from callers.
    /// </summary>
    public class FSStreamReader : IDisposable
    {
        Stream stream = null;
        StreamReader reader = null;
        int version = 0;
        string cache = "";
        
        public FSStreamReader(string filename)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FileInfo finfo1 = new FileInfo(filename + ".1");
            FileInfo finfo2 = new FileInfo(filename + ".2");
            if (finfo1.Exists && finfo2.Exists)
            {
                // 두 파일 중 version이 큰게 뭐인지를 확인해야 한다
                int version1 = 0, version2 = 0;

                Stream stream1 = null;
                Stream stream2 = null;
                StreamReader sr1 = null;
                StreamReader sr2 = null;

                try
                {
                    using (stream1 = File.Open(filename + ".1", FileMode.Open))
                    using (sr1 = new StreamReader(stream1))
                    {
                        version1 = int.Parse(sr1.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        if (FSStreamWriter.CheckMagicKey(stream1) == false)
                            version1 = -1;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("Message:%s1", ex.Message);
                    // An unreadable copy is ranked lowest, so the other copy is chosen even if
                    // this one was last written.
                    version1 = -1; // 데이터 전송중이었을 경우 등으로 파일이 비정상적일 수 있어서 마지막 사용했던 파일이어야 하지만 무조건 손해보는 쪽으로 진행'
                }

                try
                {
                    using (stream2 = File.Open(filename + ".2", FileMode.Open))
                    using (sr2 = new StreamReader(stream2))
                    {
                        version2 = int.Parse(sr2.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        if (FSStreamWriter.CheckMagicKey(stream2) == false)
                            version2 = -1;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("Message:%s1", ex.Message);
                    version2 = -1; // 데이터 전송중이었을 경우 등으로 파일이 비정상적일 수 있어서 마지막 사용했던 파일이어야 하지만 무조건 손해보는 쪽으로 진행'
                }

                FSLogger.DebugC("Version %d1 / %d2 : %s1", version1, version2, filename);
                // On equal versions, including both -1, .2 is read.
                if (version1 > version2)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                    version = version1;
                }
                else
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                    version = version2;
                }

                reader = new StreamReader(stream);
                try
                {
                    // The version line is re-read from the reopened stream so following reads
                    // start at the first data line.
                    version = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            else
            {
                if (finfo1.Exists)
                {
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                else if (finfo2.Exists)
                {
                    stream = File.Open(filename + ".2", FileMode.Open);
                }
                else
                {
                    // With neither copy present this opens a missing .1, so FileMode.Open throws
                    // FileNotFoundException to the caller.
                    stream = File.Open(filename + ".1", FileMode.Open);
                }
                reader = new StreamReader(stream);
                // version 라인 스킵
                try
                {
                    version = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        public bool EndOfStream()
        {
            bool flag = reader.EndOfStream;
            if (flag)
                return true;

            // Only one line can be held ahead; calling this twice without ReadLine in between
            // throws instead of dropping the held line.
            if (string.IsNullOrEmpty(cache) == false)
            {
                throw new Exception("Please check whetner this function is called twice");
            }
            // A line is read ahead so the marker line counts as end of data; ReadLine then returns
            // the held line.
            cache = reader.ReadLine();
            if (cache?.Contains("EOFCOBA") ?? false)
                return true;
            else
                return reader.EndOfStream;
        }

        public string ReadLine()
        {
            string ret = "";
            // An empty line held ahead is indistinguishable from no line held, so the next line is
            // read directly instead.
            if (string.IsNullOrEmpty(cache) == false)
            {
                ret = cache;
                cache = "";
            }
            else
            {
                ret = reader.ReadLine();
            }

            if (ret?.Contains("EOFCOBA") ?? false)
                return "";
            else
                return ret;
        }

        public string ReadToEnd()
        {
            var ret = reader.ReadToEnd();
            // Removes the marker text but leaves its trailing line ending in the result.
            ret = ret.Replace("EOFCOBA", "");

            return ret;
        }



        bool disposedValue = false; // 중복 호출을 검색하려면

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
    }
}
