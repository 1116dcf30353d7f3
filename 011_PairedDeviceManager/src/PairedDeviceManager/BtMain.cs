namespace PairedDeviceManager
{
    /// <summary>
    /// The log tag of the paired-device library (the connection strategies and callbacks log under it).
    /// </summary>
    internal static class BtMain
    {
        internal const string LOG_TAG = Log.Tag;
    }

    /// <summary>
    /// The library's own Log class hides Tizen.Log inside this namespace; the log calls it takes are
    /// handed on to Tizen.Log.
    /// </summary>
    internal static partial class Log
    {
        internal static void Info(string tag, string message, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string func = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
            => global::Tizen.Log.Info(tag, message, file, func, line);

        internal static void Warn(string tag, string message, [global::System.Runtime.CompilerServices.CallerFilePath] string file = "", [global::System.Runtime.CompilerServices.CallerMemberName] string func = "", [global::System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
            => global::Tizen.Log.Warn(tag, message, file, func, line);
    }
}
