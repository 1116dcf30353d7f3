namespace Tizen.TV.Service.Ambient.Util
{
    /// <summary>Error-level log lines under the caller's tag.</summary>
    internal static class SerialLog
    {
        internal static void E(string message, string tag) => Log.Error(tag, message);
    }

    /// <summary>Info-level log lines under the caller's tag.</summary>
    internal static class StandardLog
    {
        internal static void I(string message, string tag) => Log.Info(tag, message);
    }

    /// <summary>Hardware-trace log lines.</summary>
    internal static class HWLog
    {
        internal static void H(string message) => Log.Info("HWLog", message);
    }
}
