/*
 * Backs a default PIG home tile. The constructor creates DefaultPIGData, fills it from the
 * instance ID, wraps it in the tile's single element and then registers for events. When the
 * tile's source is TV, service-list changes and manual channel-lock changes refresh that data and
 * redraw the view, and OnExit removes those registrations. Selection KPI reports are filled with
 * title, channel and action info and sent from a parallel task.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Core.KPIManager;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompPIGDefault : CompPIGBase, IServiceListChangedListener
    {
        public new const string CLASS_ID = "s/livetv.default_pig";

        public CompPIGDefault(Component parent, string instanceId) : base(parent, CompPIGDefault.CLASS_ID, instanceId)
        {
            // tileData must exist and be filled before the element is built, because the element
            // receives this same object; RegisterEvent comes last because it reads
            // tileData.SourceType.
            tileData = new DefaultPIGData();
            UpdateTileData();
            this.Elements = new Element[] {
                new DefaultPIGElement(this, tileData),
            };
            this.CurrentElement = this.Elements[0];

            RegisterEvent();
        }

        public override void OnExit()
        {
            // The base exit runs first, then this tile's service-list and lock registrations are
            // removed.
            base.OnExit();
            UnregisterEvent();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPIGDefault(parent, instanceId);
        }

        public string GetActionData()
        {
            // Returns null when tileData is not a DefaultPIGData.
            return (tileData as DefaultPIGData)?.ActionData;
        }

        public void UpdateTileData()
        {
            (tileData as DefaultPIGData)?.UpdateChannelData(this.InstanceID);
        }

        /// <summary>
        /// TVServiceManager calls this once RegisterEvent has registered the tile. Channel data is
        /// refreshed first so the element update and UpdateItem both see the new values.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.DebugC("[%s1] ServiceCount: %d1", this.InstanceID, eventArgs.TotalServiceData);
            FSLogger.InfoC("update channel number. %s1", this.ID);
            this.UpdateTileData();
            this.CurrentElement?.Update();
            UpdateItem();
        }

        protected override void RegisterEvent()
        {
            base.RegisterEvent();
            if(tileData.SourceType == SourceType.TV)
            {
                TVServiceManager.GetInstance().RegisterServiceListChangedHandler(this);
                // The delegate is kept in a field so that UnregisterEvent can pass the very same
                // instance back to LockUpdater.
                delegateManualLockUpdate = UpdateChannelLock;
                LockUpdater.GetInstance().RegisterLockUpdateCallback(delegateManualLockUpdate);
            }
        }

        protected override void UnregisterEvent()
        {
            base.UnregisterEvent();
            if (tileData.SourceType == SourceType.TV)
            {
                TVServiceManager.GetInstance().UnregisterServiceListChangedHandler(this);
                LockUpdater.GetInstance().UnregisterLockUpdateCallback(delegateManualLockUpdate);
                delegateManualLockUpdate = null;
            }
        }

        private void UpdateChannelLock()
        {
            // Redraws only when UpdateManualLock reports a change, and the redraw goes through
            // UpdateViewWithMainThread.
            if (tileData.UpdateManualLock())
            {
                FSLogger.InfoC("Channel Lock Changed. %s1", tileData.ChannelName);
                UpdateViewWithMainThread();
            }
        }

        protected override void SendSelectKPI(PIGInfo info)
        {
            // Sending runs as a parallel task so selection does not wait on it; any exception is
            // logged and dropped, and the task returns null.
            FSParallelThread.Task((o) =>
            {
                try
                {
                    Singleton<ContentKPIManager>.GetInstance().SendClickContent(this, info);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return null;
            });
        }

        protected override void MakePIGInfoForKPI(ref PIGInfo info)
        {
            SetTitle(ref info);
            SetChannelInfo(ref info);
            SetActionInfo(ref info);
        }

        /// <summary>
        /// Null while the tile is not registered; it is set and cleared only on the TV-source path.
        /// </summary>
        ChannelLockUpdate delegateManualLockUpdate = null;
    }
}
