// Own piece of 049 (missing from the first commit): the extension's logger, written from its callers.
// Placeholders %d1..%d5, %s1..%s5, %f1..%f5 (printf-like, fixed slots) or {0}.. (string.Format).
using global::System;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal static class FluxExLogger
    {
        private const string Tag = "FLUX.Extension";

        /// <summary>The value of an unused number slot.</summary>
        public const int NULL = 9999999;

        internal static string Format(string format, long d1, long d2, long d3, long d4, long d5, string s1, string s2, string s3, string s4, string s5, double f1, double f2, double f3, double f4, double f5)
        {
            if (format == null)
            {
                return null;
            }
            var sb = new global::System.Text.StringBuilder(format);
            long[] d = { d1, d2, d3, d4, d5 };
            string[] s = { s1, s2, s3, s4, s5 };
            double[] f = { f1, f2, f3, f4, f5 };
            for (int i = 4; i >= 0; i--)
            {
                sb.Replace("%d" + (i + 1), d[i].ToString());
                sb.Replace("%s" + (i + 1), s[i]);
                sb.Replace("%f" + (i + 1), f[i].ToString());
            }
            return sb.ToString();
        }

        private static string Format(string format, object[] args)
        {
            if (format != null && args != null && args.Length > 0 && format.Contains("{0"))
            {
                return string.Format(format, args);
            }
            return FluxLogger.Format(format, args);
        }

        public static void InfoP(string format, long d1 = NULL, long d2 = NULL, long d3 = NULL, long d4 = NULL, long d5 = NULL, string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null, double f1 = NULL, double f2 = NULL, double f3 = NULL, double f4 = NULL, double f5 = NULL, string tag = null, string file = null, string func = null, int line = 0)
            => Tizen.Log.Info(tag ?? Tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5));

        public static void DebugP(string format, long d1 = NULL, long d2 = NULL, long d3 = NULL, long d4 = NULL, long d5 = NULL, string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null, double f1 = NULL, double f2 = NULL, double f3 = NULL, double f4 = NULL, double f5 = NULL, string tag = null, string file = null, string func = null, int line = 0)
            => Tizen.Log.Debug(tag ?? Tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5));

        public static void WarnP(string format, long d1 = NULL, long d2 = NULL, long d3 = NULL, long d4 = NULL, long d5 = NULL, string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null, double f1 = NULL, double f2 = NULL, double f3 = NULL, double f4 = NULL, double f5 = NULL, string tag = null, string file = null, string func = null, int line = 0)
            => Tizen.Log.Warn(tag ?? Tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5));

        public static void ErrorP(string format, long d1 = NULL, long d2 = NULL, long d3 = NULL, long d4 = NULL, long d5 = NULL, string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null, double f1 = NULL, double f2 = NULL, double f3 = NULL, double f4 = NULL, double f5 = NULL, string tag = null, string file = null, string func = null, int line = 0)
            => Tizen.Log.Error(tag ?? Tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5));

        public static void FatalP(string format, long d1 = NULL, long d2 = NULL, long d3 = NULL, long d4 = NULL, long d5 = NULL, string s1 = null, string s2 = null, string s3 = null, string s4 = null, string s5 = null, double f1 = NULL, double f2 = NULL, double f3 = NULL, double f4 = NULL, double f5 = NULL, string tag = null, string file = null, string func = null, int line = 0)
            => Tizen.Log.Fatal(tag ?? Tag, Format(format, d1, d2, d3, d4, d5, s1, s2, s3, s4, s5, f1, f2, f3, f4, f5));

        /// <summary>Five numbers and one float (the float fills %f1).</summary>
        public static void InfoP(string format, long d1, long d2, long d3, long d4, long d5, double formatarg5)
            => InfoP(format, d1, d2, d3, d4, d5, f1: formatarg5);

        public static void InfoCP(string tag, string format, params object[] args) => Tizen.Log.Info(tag ?? Tag, Format(format, args));

        public static void InfoP(string format, params object[] args) => Tizen.Log.Info(Tag, Format(format, args));
        public static void DebugP(string format, params object[] args) => Tizen.Log.Debug(Tag, Format(format, args));
        public static void WarnP(string format, params object[] args) => Tizen.Log.Warn(Tag, Format(format, args));
        public static void ErrorP(string format, params object[] args) => Tizen.Log.Error(Tag, Format(format, args));
        public static void Info(string format, params object[] args) => Tizen.Log.Info(Tag, Format(format, args));
        public static void Debug(string format, params object[] args) => Tizen.Log.Debug(Tag, Format(format, args));
        public static void Error(string format, params object[] args) => Tizen.Log.Error(Tag, Format(format, args));
        public static string EnumToString<T>(T value) => Convert.ToString(value);
    }
}

// Folder namespaces of this part, named by ImmersiveBanner.cs (the folders hold no classes).
namespace Tizen.TV.FLUX.Component.Extension.src.Preset { }
namespace Tizen.TV.FLUX.Component.Extension.src.Pattern.ListBase { }
namespace Tizen.TV.FLUX.Component.Extension.src.Pattern.ScrollableBase { }
