/*
 * Reads an image file's pixel size from its header bytes, without decoding the image. GetImageSize
 * reads the first 24 bytes and tries PNG, then JPEG, then WebP; each format pairs a header test
 * with a size reader that seeks the same open stream itself. If none matches, or a read throws
 * anything other than a missing file or directory, it falls back to reading an SVG viewBox. On
 * total failure both outputs are -1.
 */
namespace Tizen.TV.Service.ViewPlugin.Common
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Xml.Linq;
    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

    /// <summary>
    /// ImageInfo
    /// </summary>
    internal class ImageInfo
    {
        private static bool IsJpegHeader(byte[] buf)
        {
            return (buf[0] == 0xff && buf[1] == 0xd8 && buf[2] == 0xff);
        }

        /// <summary>
        /// Walks the marker segments one by one, starting just after the first two bytes. Each pass
        /// reads 10 bytes: byte 0 must be 0xff, byte 1 is the marker code and bytes 2-3 are the
        /// big-endian segment length, which counts the length bytes themselves.
        /// </summary>
        private static bool GetJpegSize(FileStream stream, out int x, out int y)
        {
            stream.Seek(2, SeekOrigin.Begin);

            bool foundX = false;
            bool foundE = false;
            x = y = -1;
            var length = 0;
            var buffer = new byte[10];
            length = stream.Read(buffer, 0, buffer.Length);
            // Stops at end of file or at the first byte that isn't 0xff. The loop does not stop at
            // the first size match, so a later matching segment overwrites x and y.
            while ((length > 0) && (buffer[0] == 0xff))
            {
                var block_length = (buffer[2] << 8) | buffer[3];

                switch (buffer[1])
                {
                    case 0xc0:
                    case 0xc1:
                    case 0xc2:
                    case 0xc3:
                    case 0xc5:
                    case 0xc6:
                    case 0xc7:
                    case 0xc9:
                    case 0xca:
                    case 0xcb:
                    case 0xcd:
                    case 0xce:
                    case 0xcf:
                        // Height comes first, big-endian. For example, bytes 5-6 of 0x01 0x68 give
                        // y = 360.
                        y = (buffer[5] << 8) | buffer[6];
                        x = (buffer[7] << 8) | buffer[8];
                        foundX = true;
                        break;

                    case 0xe1:
                        break;

                    case 0xc4:
                        break;

                    case 0xc8:
                        break;

                    case 0xcc:
                        break;
                }

                // Moves to the next marker. The stream sits 10 bytes into the segment, and the
                // segment ends 2 + block_length bytes from its start. For example, block_length 17
                // seeks 17 - 10 + 2 = 9 bytes forward.
                stream.Seek((block_length - length) + 2, SeekOrigin.Current);
                length = stream.Read(buffer, 0, buffer.Length);
            }

            if (foundX && foundE)
            {
                int temp = x;
                x = y;
                y = temp;
            }

            return foundX;
        }

        private static bool IsPngHeader(byte[] buf)
        {
            return (buf[0] == 137) && (buf[1] == 80) && (buf[2] == 78) && (buf[3] == 71) && (buf[4] == 13) && (buf[5] == 10) && (buf[6] == 26) && (buf[7] == 10) && (buf[12] == 73) && (buf[13] == 72) && (buf[14] == 68) && (buf[15] == 82);
        }

        /// <summary>
        /// Re-reads the first 24 bytes. Width is big-endian at 16-19 and height at 20-23.
        /// </summary>
        private static bool GetPngSize(FileStream stream, out int x, out int y)
        {
            stream.Seek(0, SeekOrigin.Begin);
            var buffer = new byte[24];
            var length = stream.Read(buffer, 0, buffer.Length);
            if (length >= 24)
            {
                // For example, bytes 00 00 07 80 give x = 1920.
                x = (buffer[16] << 24) + (buffer[17] << 16) + (buffer[18] << 8) + buffer[19];
                y = (buffer[20] << 24) + (buffer[21] << 16) + (buffer[22] << 8) + buffer[23];
                return true;
            }
            else
            {
                x = y = -1;
                return false;
            }
        }

        private static bool IsWebPHeader(byte[] buf)
        {
            // 52 49 46 46	"RIFF"
            // xx xx xx xx	File Size
            // 57 45 42 50	"WEBP"
            // 56 50 38 4c	"VP8L"

            return (buf[0] == 0x52) && (buf[1] == 0x49) && (buf[2] == 0x46) && (buf[3] == 0x46) && (buf[12] == 0x56) && (buf[13] == 0x50) && (buf[14] == 0x38) && (buf[15] == 0x4C);
        }

        private static bool GetWebpSize(FileStream stream, out int x, out int y)
        {
            // Reads the 4 bytes at offset 21 that hold the packed 14-bit width and height, each
            // stored as value minus one.
            stream.Seek(21, SeekOrigin.Begin);
            var buffer = new byte[4];
            var length = stream.Read(buffer, 0, buffer.Length);
            if (length >= 4)
            {
                int offset = 0;
                // Width is byte 0 plus the low 6 bits of byte 1, plus 1. For bytes 7F C7 0D 01:
                // 0x77F + 1 = 1920.
                x = (buffer[offset + 0] | ((buffer[offset + 1] & 0x3f) << 8)) + 1;
                // Height is the top 2 bits of byte 1, then byte 2, then the low 2 bits of byte 3,
                // plus 1. For 7F C7 0D 01: 3 + 52 + 1024 + 1 = 1080.
                y = (((buffer[offset + 1] & 0xC0) >> 6) | (buffer[offset + 2] << 2) | ((buffer[offset + 3] & 0x03) << 10)) + 1;
                return true;
            }
            else
            {
                x = y = -1;
                return false;
            }
        }

        /// <summary>
        /// Get image size.
        /// </summary>
        /// <param name="path">Image path</param>
        /// <param name="x">out x</param>
        /// <param name="y">out y</param>
        /// <returns>result</returns>
        internal static bool GetImageSize(string path, out int x, out int y)
        {
            x = y = 0;
            byte[] buffer = new byte[24];
            try
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    long length = fs.Length;
                    // Files shorter than 24 bytes return false with x and y still 0, before the
                    // SVG fallback is reached.
                    if (length < 24)
                    {
                        FSLogger.ErrorC("GetImageSize strange file size, len = {0}", length);
                        return false;
                    }

                    fs.Read(buffer, 0, 24);
                    // The checks run in order, and each reader repositions the stream itself, so a
                    // failed reader doesn't disturb the next check.
                    if (IsPngHeader(buffer) && GetPngSize(fs, out x, out y))
                    {
                        FSLogger.DebugC("GetImageSize is {0}x{1} for PNG {2}", x, y, path);
                        return true;
                    }

                    if (IsJpegHeader(buffer) && GetJpegSize(fs, out x, out y))
                    {
                        FSLogger.DebugC("GetImageSize is {0}x{1} for JPEG {2}", x, y, path);
                        return true;
                    }

                    if (IsWebPHeader(buffer) && GetWebpSize(fs, out x, out y))
                    {
                        FSLogger.DebugC("GetImageSize is {0}x{1} for webp {2}", x, y, path);
                        return true;
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.Error(e);
                throw;
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Error(e);
                throw;
            }
            catch (Exception e)
            {
                // Other read errors are only logged, and control falls through to the SVG attempt.
                FSLogger.Error(e);
            }

            try
            {
                // The path is checked only by its ending, with a case-sensitive match.
                if (path.EndsWith("svg"))
                {
                    XDocument xd = XDocument.Load(path);
                    IEnumerable<XElement> svgEl = xd.Elements();
                    string viewBoxSize = null;

                    // An XML document has one root, so this takes that root's viewBox, or null if
                    // it has none.
                    foreach (XElement svgElement in svgEl)
                    {
                        viewBoxSize = svgElement.Attribute("viewBox")?.Value;
                    }

                    if (viewBoxSize != null)
                    {
                        FSLogger.DebugC(viewBoxSize);
                        // Items 2 and 3 of a space-separated viewBox are the width and height, so
                        // "0 0 24 24" gives 24x24. A comma-separated box or a fractional value
                        // throws here and is caught below.
                        string[] splitInfo = viewBoxSize.Split(' ');
                        x = int.Parse(splitInfo[2], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                        y = int.Parse(splitInfo[3], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
                        FSLogger.InfoC("GetImageSize is {0}x{1} for SVG {2}", x, y, path);
                        return true;
                    }
                    else
                    {
                        FSLogger.DebugC("viewBox is null path: {0}", path);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.ErrorC("Unsupported file format for {0}", path);
            // Every failure path that reaches this point reports -1 for both sizes.
            y = x = -1;
            return false;
        }
    }
}
