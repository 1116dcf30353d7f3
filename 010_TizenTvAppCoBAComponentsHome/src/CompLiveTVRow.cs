/*
 * Home-screen row component for live TV whose child components follow an OnNow cache. The
 * constructor wraps a ComponentControl around a CompCacheLiveTVRow whose OnNow is given
 * OnCacheUpdated as its callback, and gives the row a single LiveTVRowElement. Run sets isValid
 * and OnExit clears it, so cache updates only reload children while the row is running.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLiveTVRow : Component
    {
        public const string CLASS_ID = "s/livetv.row";
        bool isValid = false;

        public CompLiveTVRow(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            this.m_control = new ComponentControl(this, new CompCacheLiveTVRow(new OnNow(OnCacheUpdated)));

            this.Elements = new LiveTVRowElement[] { new LiveTVRowElement(this) };
            this.CurrentElement = this.Elements[0];
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.DebugC(ID);
            isValid = true;
            // The caller's syncCount is not used; base.Run always receives 1.
            base.Run(1);
        }

        public override void OnExit()
        {
            FSLogger.DebugC(ID);
            base.OnExit();
            isValid = false;
        }

        public override void OnShow()
        {
            FSLogger.DebugC("{0} OnShow", ID);
            base.OnShow();
        }

        public void OnCacheUpdated(object obj)
        {
            using (new CheckTime(ID + " OnCacheUpdated " + isValid))
            {
                if (isValid)
                {
                    // After reloading its children, the row refreshes the elements and item of
                    // each child, except those whose instance ID contains the Recent PIG type
                    // name.
                    this.ReloadChild();

                    foreach (var comp in this.m_control.listComponent)
                    {
                        if (comp.InstanceID.Contains(PIGType.Recent.ToString()))
                        {
                            // do not update recent row
                        }
                        else
                        {
                            comp.UpdateElements();
                            comp.UpdateItem();
                        }
                    }
                }
            }
        }

        public override bool WantToFocus(ref int priority)
        {
            // Always asks for focus, with priority 10.
            priority = 10;
            return true;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLiveTVRow(parent, instanceId);
        }
    }
}
