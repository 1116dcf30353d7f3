using System;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class MbrManager
    {
        /// <summary>The MBR service's activity callback: the change is handed to the event thread.</summary>
        private void OnMbrStateChanged(Tizen.TV.System.Mbr.ActivityModifyType modifyType, string source, string oldSource, IntPtr userData)
        {
            Common.FSLogger.DebugC("MBR activity %s1 [%s2 <- %s3]", Common.FSLogger.GetEnumName(modifyType), source, oldSource);
            Common.FSEventManager.Send<Common.FSEventManager.Object>(NotifyMbrStateChanged,
                new Common.FSEventManager.Object(null, modifyType, source, oldSource), Common.FSEventManager.Priority.HIGH);
        }
    }
}
