using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal static class FSVconfSetting
    {
        internal static void TurnOffPIP()
        {
            /* In the fullscreen menu scenario, it's necessary to maintain the PIP state by switching the sink instead of killing it. */
            if (CurrentState.CurrentShowState != "partial_menu")
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PipOnOff, out var PipOnOff);
                FSLogger.DebugC("PipOnOff %d1", PipOnOff);
                if (PipOnOff == 1)
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.PipOnOff, 0);
                }
            }
        }
    }
}
