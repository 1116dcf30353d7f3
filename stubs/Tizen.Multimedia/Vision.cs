// Stand-in for the platform's barcode generator (Tizen.Multimedia.Vision): writes the image file a QR code is
// asked for, holding the encoded text (no QR drawing).
using System;
using System.IO;

namespace Tizen.Multimedia.Vision
{
    public enum BarcodeImageFormat { Bmp = 0, Jpeg = 1, Png = 2 }

    public enum QrMode { Numeric = 0, AlphaNumeric = 1, Byte = 2, Utf8 = 3 }

    public enum ErrorCorrectionLevel { Low = 0, Medium = 1, Quartile = 2, High = 3 }

    public enum QrShape { Rectangle = 0, Circle = 1 }

    public class QrConfiguration
    {
        public QrConfiguration(QrMode mode, ErrorCorrectionLevel level, int version)
        {
            Mode = mode; ErrorCorrectionLevel = level; Version = version;
        }
        public QrMode Mode { get; }
        public ErrorCorrectionLevel ErrorCorrectionLevel { get; }
        public int Version { get; }
        public QrShape DataShape { get; set; }
        public QrShape FinderShape { get; set; }
        public string EmbedImagePath { get; set; }
    }

    public class BarcodeImageConfiguration
    {
        public BarcodeImageConfiguration(int width, int height, string path, BarcodeImageFormat imageFormat)
        {
            Width = width; Height = height; Path = path; Format = imageFormat;
        }
        public int Width { get; }
        public int Height { get; }
        public string Path { get; }
        public BarcodeImageFormat Format { get; }
    }

    public static class BarcodeGenerator
    {
        public static void GenerateImage(string message, QrConfiguration qrConfig, BarcodeImageConfiguration imageConfig)
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("The message is empty.", nameof(message));
            }
            string path = imageConfig.Path;
            if (!Path.HasExtension(path))
            {
                path += "." + imageConfig.Format.ToString().ToLowerInvariant();
            }
            File.WriteAllText(path, message);
        }
    }
}
