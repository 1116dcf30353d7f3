/*
 * Cached activity record; index defaults to -2, name to null, key map to one entry.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class MbrCacheEntry
    {
        public int ActivityIndex { get; set; } = -2;
        public string ActivityName { get; set; } = null;

        public bool[] SupportedKeyMap { get; set; } = new bool[1];
    }
}
