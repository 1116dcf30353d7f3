/*
 * Main settings layer component: its children come from CompSettingLayerList and its look from
 * SettingLayerElement. The constructor registers with CompSettingListManager and with the
 * maintenance-mode vconf key. Run adds three FSConfigAdapter listeners, which OnExit removes along
 * with the list-manager listener, while the vconf hook is dropped only in the finalizer. Order
 * changes and maintenance-mode changes reload the children; multiview-related config changes
 * toggle individual children's visibility in place.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingLayer : Component, IConfigStrListener, IConfigIntListener, ILayerChanged
    {
        public static readonly string CLASS_ID = "s/setting.layer";
        /// <summary>
        /// Vconf key watched for changes; CompSettingLayerList and CompSettingList read the same
        /// key literal when building their child lists.
        /// </summary>
        private string maintenanceModeVconf = "db/menu/maintenance_mode";
        public CompSettingLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Constructor");

            Elements = new Element[] { new SettingLayerElement(this) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingLayerList());

            Singleton<CompSettingListManager>.GetInstance().RegisterListener(this);
            // IntPtr.Zero is passed as user data, and the callback never reads its data argument.
            Tizen.TV.System.Vconf.NotifyKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback, IntPtr.Zero);
        }

        /// <summary>
        /// Marshals the native key node only to log its name and integer value, then reloads the
        /// children so the child list is rebuilt for the new mode.
        /// </summary>
        private void MaintenanceModeChangedCallback (IntPtr keyNode, IntPtr data)
        {
            Tizen.TV.System.VconfKeyNode node = global::System.Runtime.InteropServices.Marshal.PtrToStructure<Tizen.TV.System.VconfKeyNode>(keyNode);
            string keyName = global::System.Runtime.InteropServices.Marshal.PtrToStringAnsi(node.keyname);
            int value = node.intValue;
            
            FSLogger.InfoC ("MaintenanceModeVconf Changed :: Key: %s1, Value: %d1", keyName, value);
            ReloadChild();
        }
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.GAME_DETAIL_SETTING_REFRESH, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.CHANGED_FOR_INPUTDEVICE, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MWV_STATE, this);
        }

        public override void OnExit()
        {
            base.OnExit();
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.GAME_DETAIL_SETTING_REFRESH, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.CHANGED_FOR_INPUTDEVICE, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MWV_STATE, this);
            Singleton<CompSettingListManager>.GetInstance().UnregisterListener(this);

        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingLayer(parent, instanceId);
        }

        #region IConfigIntListener
        /// <summary>
        /// Only MWV_STATE is registered for int changes, so key is not examined. A value of 0
        /// triggers CompSettingCommon's delayed action; any other value does nothing.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            // MWV_STATE will be 0 when multiview for staturation is off. Hide particilar values in that case.
            if (changedValue == 0)
            {
                CompSettingCommon.InvokeDelayedAction();
            }
        }
        #endregion
        #region IConfigStrListener
        /// <summary>
        /// Handles both registered string keys the same way and never reads changedValue. Each
        /// child that CompSettingMultiviewVisible reports as disabled is shown when IsMultiViewOff
        /// returns true, or set to its DefaultVisible if it is a CompSettingAcceleratorBase, and
        /// hidden when it returns false. Other children are left untouched.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            List<Component> childs = ChildAll();
            if (childs == null || childs.Count == 0)
            {
                FSLogger.InfoC("Child does not exist");
                return;
            }
            bool visible = CompSettingCommon.IsMultiViewOff();
            FSLogger.InfoC("visible: %s1", visible ? "T" : "F");
            foreach (Component child in childs)
            {
                FSLogger.DebugC("comp ID: %s1", child.ID);
                if (Singleton<CompSettingMultiviewVisible>.GetInstance().IsDisable(child.ID))
                {
                    FSLogger.DebugC("Disable comp ID: %s1", child.ID);
                    if (visible)
                    {
                        child.Visible = true;
                        CompSettingAcceleratorBase tmp = child as CompSettingAcceleratorBase;
                        if (tmp != null)
                        {
                            FSLogger.DebugC("Default Visible: %s1", tmp.DefaultVisible() ? "T" : "F");
                            child.Visible = tmp.DefaultVisible();
                        }
                    }
                    else
                    {
                        child.Visible = false;
                    }
                    child.UpdateElements();
                    child.UpdateItem();
                }
            }
        }
        #endregion
        /// <summary>
        /// After the base move, the same from and to indices are forwarded to
        /// CompSettingListManager so its current list matches the new order.
        /// </summary>
        public override void OnMove(int from, int to)
        {
            base.OnMove(from, to);
            FSLogger.ErrorC("RequestMove : %d1 %d2", from, to);
            Singleton<CompSettingListManager>.GetInstance().UpdateCurrentList(from, to);
        }

        /// <summary>
        /// Only SETTING_CHILD_SELECTED is handled: the selected component goes to
        /// CompSettingContextAwareManager through FSParallelThread.Task rather than inline, and the
        /// task returns null.
        /// </summary>
        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            FSLogger.DebugC("%s1, %s2", FSLogger.GetEnumName(type), comp.ID);
            if (type == ChildEvent.SETTING_CHILD_SELECTED)
            {
                FSParallelThread.Task((o)=>
                {
                    (Singleton<CompSettingContextAwareManager>.GetInstance()).MarkSelectedToCAF(comp);
                    return null;
                }, null, false, 5000);
            }
        }

        /// <summary>
        /// Order-change callback; reloading the children lets CompSettingLayerList pick up
        /// CompSettingListManager's updated current list.
        /// </summary>
        public void OnOrderChanged()
        {
            FSLogger.ErrorC();
            ReloadChild();
        }

        ~CompSettingLayer()
        {
            FSLogger.DebugC("Destructor");
            Tizen.TV.System.Vconf.IgnoreKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback);
         }
    }
}
