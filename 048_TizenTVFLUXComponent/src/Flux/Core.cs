// FLUX core (own code, namespace Tizen.TV.FLUX): logging, units, display metrics and the process-wide
// managers the components use, written plainly over the NUI stand-in (values, focus and keys; no drawing).
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    /// <summary>Log lines with the printf-like placeholders %d1..%d5, %s1..%s5, %f1..%f5 (filled in order of kind).</summary>
    public static class FluxLogger
    {
        private const string Tag = "FLUX";

        /// <summary>The value of an unused number slot in the fixed-slot log calls.</summary>
        public const int NULL = 9999999;

        internal static string Format(string format, object[] args)
        {
            if (format == null || args == null || args.Length == 0)
            {
                return format;
            }
            var ints = new List<object>();
            var strings = new List<object>();
            var floats = new List<object>();
            foreach (object arg in args)
            {
                if (arg is string || arg is Enum || arg == null)
                {
                    strings.Add(arg);
                }
                else if (arg is float || arg is double || arg is decimal)
                {
                    floats.Add(arg);
                }
                else
                {
                    ints.Add(arg);
                }
            }
            var sb = new StringBuilder(format);
            for (int i = 5; i >= 1; i--)
            {
                if (i <= ints.Count) sb.Replace("%d" + i, Convert.ToString(ints[i - 1]));
                if (i <= strings.Count) sb.Replace("%s" + i, Convert.ToString(strings[i - 1]));
                if (i <= floats.Count) sb.Replace("%f" + i, Convert.ToString(floats[i - 1]));
            }
            return sb.ToString();
        }

        public static void InfoP(string format, params object[] args) => Tizen.Log.Info(Tag, Format(format, args));
        public static void WarnP(string format, params object[] args) => Tizen.Log.Warn(Tag, Format(format, args));
        public static void ErrorP(string format, params object[] args) => Tizen.Log.Error(Tag, Format(format, args));
        public static void FatalP(string format, params object[] args) => Tizen.Log.Fatal(Tag, Format(format, args));
        /// <summary>The fixed-slot form: numbers fill %d1.., strings %s1.., floats %f1.. (unused slots are skipped).</summary>
        public static void InfoP(string format, long d1 = NULL, long d2 = NULL, long d3 = NULL, long d4 = NULL, long d5 = NULL, string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null, double f1 = NULL, double f2 = NULL, double f3 = NULL, double f4 = NULL, double f5 = NULL)
            => Tizen.Log.Info(Tag, FormatSlots(format, new long[] { d1, d2, d3, d4, d5 }, new[] { s1, s2, s3, s4, s5 }, new[] { f1, f2, f3, f4, f5 }));

        internal static string FormatSlots(string format, long[] d, string[] s, double[] f)
        {
            if (format == null)
            {
                return null;
            }
            var sb = new StringBuilder(format);
            for (int i = 4; i >= 0; i--)
            {
                if (d[i] != NULL) sb.Replace("%d" + (i + 1), d[i].ToString());
                if (s[i] != null) sb.Replace("%s" + (i + 1), s[i]);
                if (f[i] != NULL) sb.Replace("%f" + (i + 1), f[i].ToString());
            }
            return sb.ToString();
        }

        public static void Info(string format, params object[] args) => Tizen.Log.Info(Tag, Format(format, args));
        public static void Debug(string format, params object[] args) => Tizen.Log.Debug(Tag, Format(format, args));
        public static void Warn(string format, params object[] args) => Tizen.Log.Warn(Tag, Format(format, args));
        public static void Error(string format, params object[] args) => Tizen.Log.Error(Tag, Format(format, args));
        public static string EnumToString<T>(T value) => Convert.ToString(value);
    }

    /// <summary>A size in layout units (one unit is DisplayMetrics.FloatPPU pixels).</summary>
    public class UnitSize
    {
        public UnitSize() { }

        public UnitSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public override string ToString() => $"{Width},{Height}";
    }

    /// <summary>A position in layout units.</summary>
    public class UnitPosition
    {
        public UnitPosition() { }

        public UnitPosition(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>Units to pixels: a unit is 4 pixels at the 1920-wide reference screen, scaled with the window width.</summary>
    public class DisplayMetrics
    {
        public const float ReferenceWidth = 1920f;
        public const float PixelsPerUnit = 4f;

        public static DisplayMetrics Instance { get; } = new DisplayMetrics();

        public float ScaleFactor
        {
            get
            {
                float width = Window.Instance.WindowSize?.Width ?? 0;
                return width > 0 ? width / ReferenceWidth : 1f;
            }
        }

        public float FloatPPU => PixelsPerUnit * ScaleFactor;

        /// <summary>The user's UI scale (1 = none); applies to scalable views only.</summary>
        public float UIScaleFactor { get; set; } = 1f;

        public int UnitToPixel(float unit) => UnitToPixel(unit, true);

        public int UnitToPixel(float unit, bool isScalable) => (int)Math.Round(unit * FloatPPU * (isScalable ? UIScaleFactor : 1f));

        public int PixelToUnit(float pixel) => PixelToUnit(pixel, true);

        public int PixelToUnit(float pixel, bool isScalable) => (int)Math.Round(pixel / (FloatPPU * (isScalable ? UIScaleFactor : 1f)));
    }
}
