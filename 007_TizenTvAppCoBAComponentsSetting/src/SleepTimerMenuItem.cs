/*
 * Menu item for the sleep timer: selecting it opens the off-timer settings app when enabled, or
 * shows the disabled message otherwise. Update posts an event from a parallel task, and its
 * handler asks the owning element's parent component to refresh its items.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSLogger;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SleepTimerMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public SleepTimerMenuItem(Element parent) : base()
        {
            this.parent = parent;

            ID = "TimerSetting";
            SelectLoadingTime = 20;
        }

        public override void Update()
        {

            // The refresh goes through a background task and the event manager, and the Title
            // assignment below does not wait for it.
            FSParallelThread.Task((o) =>
             {
                 DebugC("Enable: %s1", Enable ? "T" : "F");
                 FSEventManager.Send<FSEventManager.Object>(OnUpdateEvent);
                 return null;
             }, null, false);

            Title = ResourceSleepTimer.Text(ResourceSleepTimer.TextType.CNF_SLEEP_TIMER);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EDEN_SETUP_OFF_TIMER";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // Selection is reported before the Enable check, so disabled selections are recorded
            // too.
            KPIManager.SendMenuSelect(this, parent);


            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("offtimer", CompSettingCommon.RelocateType.Below);
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
            }
        }

        private void OnUpdateEvent(FSEventManager.Object oo)
        {
            // If the element's parent is not a Component, the cast yields null and nothing
            // refreshes; exceptions from UpdateItem are logged and swallowed.
            try
            {
                (parent.Parent as Component)?.UpdateItem();
            }
            catch (Exception e)
            {
                Exception(e);
            }
        }

    }
}
