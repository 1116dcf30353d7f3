/*
 * Forwards CKT-level log events to Tracer as tag and message, but only when a marker file existed
 * when the logger was built.
 */
using System;
namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Class HWLogger
    /// </summary>
    internal class HWLogger : FSLogger.IInternalLogger
    {
        private bool enable = false;
        public HWLogger()
        {
            try
            {
                // Checked only once; if the check throws, logging stays disabled.
                enable = global::System.IO.File.Exists("/opt/etc/run_red_rabbit");
            }
            catch (Exception e)
            {
                Tracer.TraceValue(0, "HWLogger Exception : " + e.Message);
            }
        }

        public void Print(FSLogger.LogEvent ev)
        {
            if (!enable)
            {
                return;
            }
            if (ev.level == LogLevel.CKT)
            {
                Tracer.TraceValue(0, ev.tag + "/" + ev.s);
            }
        }
    }
}
