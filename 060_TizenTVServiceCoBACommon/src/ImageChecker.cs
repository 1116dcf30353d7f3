/*
 * Reads an image file's pixel dimensions by checking its first 24 bytes and handing off to a
 * reader for PNG, JPEG or SVG. GetImageInfo is the only public method. It calls
 * FSPrivilegeUtil.PrivilegeChecker, rejects missing files and files shorter than 24 bytes, and
 * tries the byte signatures before parsing the file as XML. Every failure path, including
 * exceptions thrown by the readers, ends in a fresh FSImageInfo with Validation false and both
 * sizes -1. Only the readers set Validation to true, and only once they have assigned both
 * dimensions.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The fields are public and mutable, but each call fills a fresh instance, so no state is
    /// shared between calls.
    /// </summary>
    internal class FSImageInfo
    {
        public bool Validation = false;
        public int Width = -1;
        public int Height = -1;
    }

    internal class ImageChecker
    {
        public static FSImageInfo GetImageInfo(string path)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            if (!File.Exists(path))
            {
                FSLogger.ErrorC("File not exist: %s1, %d1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, path);
                return new FSImageInfo();
            }
            byte[] buf = new byte[24];
            try
            {
                using (FileStream f = File.OpenRead(path))
                {
                    long length = f.Length;
                    // The 24-byte minimum covers the highest fixed offset read by the signature
                    // checks and the PNG reader, which is byte 23. Files shorter than this are
                    // rejected even when they are SVG.
                    if (length < 24)
                    {
                        string str = "GetImageSize strange file size, len = %s1, %d1";
                        string str_path = path;
                        FSLogger.DebugC(str, length, 9999999L, 9999999L, 9999999L, 9999999L, str_path);
                        return new FSImageInfo();
                    }
                    f.Read(buf, 0, 24);
                    // Order matters here. The byte checks run first, and only a file matching
                    // neither signature is loaded as XML; a failure in that XML parse throws into
                    // the catch below.
                    if (IsPngHeader(buf))
                    {
                        return CheckPngSize(f);
                    }
                    else if (IsJpegHeader(buf))
                    {
                        return CheckJpegSize(f);
                    }
                    else if (IsSvgHeader(path))
                    {
                        return CheckSvgSize(path);
                    }
                }
            }
            catch (Exception e)
            {
                // XML parse errors, viewBox numbers that do not parse, and I/O errors all land
                // here and fall through to the invalid result.
                FSLogger.DebugC(e.Message);
            }
            FSLogger.ErrorC("%s1 is invalid", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, path);
            return new FSImageInfo();
        }

        private static bool IsPngHeader(byte[] buf)
        {
            // Compares fixed values at offsets 0 to 7 and 12 to 15 and ignores bytes 8 to 11, so
            // files that differ only in those bytes still match.
            return buf[0] == 0x89 && buf[1] == 0x50 && buf[2] == 0x4E && buf[3] == 0x47 && buf[4] == 0x0D && buf[5] == 0x0A && buf[6] == 0x1A && buf[7] == 0x0A && buf[12] == 0x49 && buf[13] == 0x48 && buf[14] == 0x44 && buf[15] == 0x52;
        }

        private static FSImageInfo CheckPngSize(FileStream stream)
        {
            // Rewinds and rereads the same 24 bytes rather than reusing the caller's buffer.
            stream.Seek(0, SeekOrigin.Begin);
            byte[] buf = new byte[24];
            int len = stream.Read(buf, 0, buf.Length);
            FSImageInfo info = new FSImageInfo();
            if (len < 24)
            {
                FSLogger.ErrorC("GetImageSize, len = %d1", len);
                return info;
            }
            // Width and height are big-endian 32-bit values at offsets 16 and 20. For example,
            // bytes 00 00 01 E0 give 480.
            info.Width = (buf[16] << 24) + (buf[17] << 16) + (buf[18] << 8) + buf[19];
            info.Height = (buf[20] << 24) + (buf[21] << 16) + (buf[22] << 8) + buf[23];
            info.Validation = true;
            return info;
        }

        private static bool IsJpegHeader(byte[] buf)
        {
            return buf[0] == 0xFF && buf[1] == 0xD8 && buf[2] == 0xFF;
        }

        private static FSImageInfo CheckJpegSize(FileStream stream)
        {
            // Starts at offset 2, just past the two bytes matched by IsJpegHeader, so the first
            // read lands on the following marker.
            stream.Seek(2, SeekOrigin.Begin);
            FSImageInfo info = new FSImageInfo();
            int len = 0;
            byte[] buf = new byte[10];
            len = stream.Read(buf, 0, buf.Length);
            // Each pass reads 10 bytes at a marker: 0xFF, the marker code, a big-endian segment
            // length, then payload. The walk stops at end of file or at a position that does not
            // hold 0xFF.
            while (0 < len && 0xFF == buf[0])
            {
                int LEN = ((buf[2] << 8) | buf[3]);
                switch (buf[1])
                {
                    case 0xc0:
                    case 0xc1:
                    case 0xc2:
                    case 0xc3:
                    case 0xc5:
                    case 0xc6:
                    case 0xc7:
                    case 0xC9:
                    case 0xCA:
                    case 0xCB:
                    case 0xCD:
                    case 0xCE:
                    case 0xCF:
                        // For the listed marker codes, height is read from offsets 5 to 6 and
                        // width from offsets 7 to 8, both big-endian. For example, 02 D0 05 00
                        // gives height 720 and width 1280. The loop keeps walking after a match,
                        // so a later matching segment overwrites these values.
                        info.Height = ((((buf[5]) << 8) | (buf[6])));
                        info.Width = ((((buf[7]) << 8) | (buf[8])));
                        info.Validation = true;
                        break;
                    case 0xe1:
                        break;
                    case 0xc4: /* DHT:   Define Huffman Table			*/
                        break;
                    case 0xC8: /* JPG:   Reserved for Jpeg Extensions	*/
                        break;
                    case 0xCC: /* DAC:   Define Arithmetic Conditioning Table	*/
                        break;
                }
                // The segment length counts from its own two bytes, so the next marker sits LEN +
                // 2 bytes after this one. Having already read len bytes, the stream moves LEN + 2
                // - len. With LEN 16 and a full 10-byte read, it skips 8 and lands 18 bytes after
                // the marker start.
                stream.Seek(LEN - len + 2, SeekOrigin.Current);
                len = stream.Read(buf, 0, buf.Length);
            }
            return info;
        }

        private static bool IsSvgHeader(string path)
        {
            // Throws for any file that is not well-formed XML, and GetImageInfo's catch turns that
            // into an invalid result.
            XDocument rssFeedXml = XDocument.Load(path);
            var foo = rssFeedXml.Elements();
            string str = null;
            // Elements() on a document yields only the root element, so only the root's viewBox
            // counts. An absent or empty viewBox means the file is not treated as SVG.
            foreach (var f in foo)
            {
                var tmp = f.Attribute("viewBox");
                str = (tmp != null) ? tmp.Value : null;
            }
            return (!string.IsNullOrEmpty(str));
        }

        private static FSImageInfo CheckSvgSize(string path)
        {
            FSImageInfo info = new FSImageInfo();
            // The extension test is case-sensitive and has no dot. A file ending in ".SVG" is
            // rejected, while a name ending in "svg" without a dot passes.
            if (!path.EndsWith("svg"))
            {
                return info;
            }
            XDocument xmlData = XDocument.Load(path);
            var svgs = xmlData.Elements();
            string viewbox = null;
            foreach (var svg in svgs)
            {
                FSLogger.Debug($"{svg}");
                var tmp = svg.Attribute("viewBox");
                viewbox = (tmp != null) ? tmp.Value : null;
            }
            if (viewbox == null)
            {
                return info;
            }
            FSLogger.Debug(viewbox ?? "");
            // Splits on single spaces and takes the third and fourth entries, so "0 0 24 32" gives
            // width 24 and height 32. Commas, repeated spaces, fractional numbers or fewer than
            // four entries make int.Parse or the indexing throw, and GetImageInfo catches that.
            var str = viewbox.Split(' ');
            info.Width = int.Parse(str[2]);
            info.Height = int.Parse(str[3]);
            info.Validation = true;
            return info;
        }
    }
}
