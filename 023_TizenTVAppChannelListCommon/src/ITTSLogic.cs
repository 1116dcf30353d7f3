/*
 * Exposes a DisabledText string and paired Init and UnInit calls.
 */
namespace Tizen.TV.App.ChannelList.Common
{
    public interface ITTSLogic
    {
        string DisabledText { get; }

        void Init();
        void UnInit();
    }
}
