namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>Low-memory levels as the LOW_MEMORY config key carries them (PreviewManagerDBCache).</summary>
    internal enum MemoryLevel
    {
        CRITICAL = 2,
        FOREGROUND_KILL = 3,
    }
}
