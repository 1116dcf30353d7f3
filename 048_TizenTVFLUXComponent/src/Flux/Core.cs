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
        public static void DebugP(string format, params object[] args) => Tizen.Log.Debug(Tag, Format(format, args));
        public static void WarnP(string format, params object[] args) => Tizen.Log.Warn(Tag, Format(format, args));
        public static void ErrorP(string format, params object[] args) => Tizen.Log.Error(Tag, Format(format, args));
        public static void FatalP(string format, params object[] args) => Tizen.Log.Fatal(Tag, Format(format, args));
        public static void Info(string message) => Tizen.Log.Info(Tag, message);
        public static void Debug(string message) => Tizen.Log.Debug(Tag, message);
        public static void Warn(string message) => Tizen.Log.Warn(Tag, message);
        public static void Error(string message) => Tizen.Log.Error(Tag, message);
        public static void Fatal(string message) => Tizen.Log.Fatal(Tag, message);
        public static string EnumToString<T>(T value) => Convert.ToString(value);
    }

    /// <summary>A size in layout units (one unit is DisplayMetrics.FloatPPU pixels).</summary>
    public class UnitSize
    {
        public UnitSize() { }

        public UnitSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }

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

        public int PPU => (int)FloatPPU;

        public int UnitToPixel(float unit) => (int)Math.Round(unit * FloatPPU);

        public float UnitToPixelF(float unit) => unit * FloatPPU;

        public float PixelToUnit(float pixel) => pixel / FloatPPU;
    }
}
