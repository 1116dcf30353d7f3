/*
 * Records the timestamps of one start-up sequence and sends them once. Callers mark each start-up
 * stage through the Set methods, which fill a shared KPIManager.BootingInfo. SendBootingInfo then
 * hands that record to a background task, and every later call is ignored.
 */
using System.Threading.Tasks;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Data;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Shared through Singleton, so every caller marks stages on one BootingInfo record.
    /// </summary>
    class BootingKPI : Singleton<BootingKPI>
    {
        /// <summary>
        /// Stays true until SendBootingInfo runs; after that every Set method and any further send
        /// returns at once.
        /// </summary>
        internal bool firstboot = true;
        KPIManager.BootingInfo bootingInfo = new KPIManager.BootingInfo();

        /// <summary>
        /// The time is cast to int and then divided by 1000 with integer division, so a reading of
        /// 12345 is stored as 12.
        /// </summary>
        internal void SetMainStart() { if (firstboot == false) return; bootingInfo.MainStart = (int)FSLogger.CurrentTime() / 1000; }
        internal void SetMainEnd() { if (firstboot == false) return; bootingInfo.MainEnd = (int)FSLogger.CurrentTime() / 1000; }
        internal void SetCreateStart() { if (firstboot == false) return; bootingInfo.CreateStart = (int)FSLogger.CurrentTime() / 1000; }
        internal void SetCreateEnd() { if (firstboot == false) return; bootingInfo.CreateEnd = (int)FSLogger.CurrentTime() / 1000; }
        /// <summary>
        /// Ready and Extra get fixed values rather than a time reading.
        /// </summary>
        internal void SetReady() { if (firstboot == false) return; bootingInfo.Ready = 0; }
        internal void SetShow() { if (firstboot == false) return; bootingInfo.Show = (int)FSLogger.CurrentTime() / 1000; }
        internal void SetExtra() { if (firstboot == false) return; bootingInfo.Extra = ""; }

        internal void SendBootingInfo()
        {
            // Logs on every call, even ones that are then ignored because the record was already
            // sent.
            FSLogger.ErrorC();
            if (firstboot == false) return;
            // Cleared before the task is queued, so a second call made while the send is still
            // pending cannot queue it again.
            firstboot = false;
            FSParallelThread.Task((o) =>
            {
                // The lambda sends the field itself. Since the Set methods stop after the flag is
                // cleared, this class no longer changes it.
                KPIManager.SendBootingInfo(bootingInfo);
                return null;
            }, null, false, 5000);
        }
    }
}
