namespace Tizen.TV.Service.StandardSeal
{
    /// <summary>
    /// Log of the Standard Seal client: D for the flow, E for failures.
    /// </summary>
    internal static class SealLogger
    {
        private const string LogTag = "StandardSeal";

        public static void D(string message) => Tizen.Log.Debug(LogTag, message);
        public static void E(string message) => Tizen.Log.Error(LogTag, message);
    }
}
