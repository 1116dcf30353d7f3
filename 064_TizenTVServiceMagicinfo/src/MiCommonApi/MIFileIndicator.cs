/*
 * Wraps a single file path string in its own struct type.
 */
namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public struct MIFileIndicator
    {
        public string strPath;
    }
}
