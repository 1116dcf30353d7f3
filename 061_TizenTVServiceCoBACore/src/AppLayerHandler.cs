using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// A base class that has IAppListHandler interface implemented
    /// </summary>
    /// <since_tizen> 6.5 </since_tizen>
    internal class AppLayerHandler : IAppListHandler
    {
        /// <summary>
        /// Both layers stay null until SetAppListComponent or SetLauncherLayer runs. While the app
        /// layer is null, each call falls back to the launcher manager.
        /// </summary>
        internal ComponentSystemLayerBase componentSystemLayer = null;
        internal ComponentAppLayerBase componentAppLayer = null;

        /// <summary>
        /// Set applist object
        /// </summary>
        /// <param name="componentFirstScreen">componentFirstScreen to set and search children's applist component</param>
        /// <since_tizen> 6.5 </since_tizen>
        public void SetAppListComponent(Component componentFirstScreen)
        {
            Common.FSLogger.DebugC();

            this.componentSystemLayer = (ComponentSystemLayerBase)componentFirstScreen.Child(ComponentSystemLayerBase.CLASS_ID);

            // An app layer that is already set, for example by SetLauncherLayer, is kept. The
            // system layer is always looked up again.
            if (null == this.componentAppLayer)
            {
                Common.FSLogger.DebugC();
                this.componentAppLayer = (ComponentAppLayerBase)componentFirstScreen.Child(ComponentAppLayerBase.CLASS_ID);
            }
        }

        /// <summary>
        /// Get AppList Component
        /// </summary>
        /// <param name="type">list type of applist component</param>
        /// <returns>Component that app list has</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public Component GetAppListComponent(AppListManager.Type type)
        {
            switch (type)
            {
                case AppListManager.Type.App:
                    return this.componentAppLayer;
                case AppListManager.Type.System:
                    return this.componentSystemLayer;
            }

            // Type.All and any other value end up here and return null.
            Common.FSLogger.ErrorC("%s1 is not supported component type", Common.FSLogger.GetEnumName(type));

            return null;
        }

        /// <summary>
        /// Add Component
        /// </summary>
        /// <param name="id">id of new component</param>
        /// <param name="move">bool value</param>
        /// <param name="userdata">left to other optons</param>
        /// <returns>true if it is success </returns>
        /// <since_tizen> 6.5 </since_tizen>
        public bool AddComponent(string id, bool move, object userdata = null)
        {
            // Without the app layer, the request goes to the launcher manager. False is still
            // returned, even if the launcher manager takes the entry.
            if (null == this.componentAppLayer)
            {
                Common.FSLogger.ErrorC("ComponentAppLayer is null");

                AppListManager.launcherManager?.Add(id, move, userdata);

                return false;
            }

            // An id that is already present raises an exception rather than returning false, so
            // callers must check or catch it.
            if (this.componentAppLayer.GetComponents(id, null, 9999))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }
            return this.componentAppLayer.AddComponent(id, move, userdata);
        }

        /// <summary>
        /// Insert Component to specified id
        /// </summary>
        /// <param name="previous">id of previous of specified component</param>
        /// <param name="id">app id</param>
        /// <param name="move">move flow</param>
        /// <param name="userdata">userdata except app id</param>
        /// <returns>Inserted Component object or null as error case</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public Component InsertComponent(string previous, string id, bool move, object userdata)
        {
            // Without the app layer, the insert goes to the launcher manager and null is returned,
            // so null does not always mean the insert failed.
            if (null == this.componentAppLayer)
            {
                Common.FSLogger.ErrorC("ComponentAppLayer is null");

                AppListManager.launcherManager?.Insert(previous, id, move, userdata);

                return null;
            }
            Common.FSLogger.ErrorC("ComponentAppLayer: %s1", this.componentAppLayer.ClassID);
            if (this.componentAppLayer.GetComponents(id, null, 9999))
            {
                throw new Exception("ID(" + id + ") is already existed in AppList");
            }
            return this.componentAppLayer.InsertComponent(previous, id, move, userdata);
        }

        /// <summary>
        /// Remove a component
        /// </summary>
        /// <param name="id">id of component to remove</param>
        /// <since_tizen> 6.5 </since_tizen>
        public void RemoveComponent(string id)
        {
            Common.FSLogger.DebugC("RemoveComponent [%s1]", id);

            // Without the app layer the launcher manager removes the entry. The null-conditional
            // call below then does nothing.
            if (null == this.componentAppLayer)
            {
                Common.FSLogger.ErrorC("ComponentAppLayer is null");

                AppListManager.launcherManager?.Remove(id);
            }

            this.componentAppLayer?.RemoveComponent(id);
        }

        /// <summary>
        /// Rename a component
        /// </summary>
        /// <param name="oldname">old name</param>
        /// <param name="newname">new name</param>
        /// <since_tizen> 6.5 </since_tizen>
        public void RenameComponent(string oldname, string newname)
        {
            Common.FSLogger.DebugC("RenameComponent [%s1] [%s2]", oldname, newname);

            if (null == this.componentAppLayer)
            {
                Common.FSLogger.ErrorC("ComponentAppLayer is null");

                AppListManager.launcherManager?.Rename(oldname, newname);
            }

            this.componentAppLayer?.RenameComponent(oldname, newname);
        }

        /// <summary>
        /// Move a component
        /// </summary>
        /// <param name="from">from value</param>
        /// <param name="to">to value</param>
        /// <returns>id of moved component</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public string MoveComponent(int from, int to)
        {
            if (null == this.componentAppLayer)
            {
                Common.FSLogger.ErrorC("ComponentAppLayer is null");

                AppListManager.launcherManager?.Move(from, to);

                return null;
            }
            List<Component> components = this.componentAppLayer.ChildAll();

            if (null == components)
            {
                throw new Exception("componentAppLayer.Components() should not be null in " + nameof(MoveComponent));
            }

            string retid = null;
            // The id is looked up before the move, so it names the entry at the old position. A
            // from value at or past the end gives a null id, but the move is still passed on.
            if (from < components.Count)
            {
                retid = components[from].ID;
            }

            Common.FSLogger.DebugC("MoveComponent from:%d1, to:%d2, id:%s1", from, to, retid);

            this.componentAppLayer.MoveComponent(from, to);

            return retid;
        }

        /// <summary>
        /// Check if the component exists one
        /// </summary>
        /// <param name="id">id of component to check</param>
        /// <returns>True if the component exists one</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public bool CheckComponent(string id)
        {
            Common.FSLogger.DebugC("CheckComponent : %s1", id);

            if (null == this.componentAppLayer)
            {
                Common.FSLogger.ErrorC("ComponentAppLayer is null, launcherManager is %s1",AppListManager.launcherManager == null ? "null" : "exist");
                // With no app layer and no launcher manager, the answer is false.
                return AppListManager.launcherManager?.IsExist(id) ?? false;
            }

            Component c = this.componentAppLayer.Child(id);

            bool ret = null != c;
            Common.FSLogger.DebugC("CheckComponent : %s1 ret:%s2", id, ret ? "T" : "F");

            return ret;
        }

        /// <summary>
        /// Get a list of components
        /// </summary>
        /// <returns>component list of AppList</returns>
        /// <since_tizen> 6.5 </since_tizen>
        public List<string> Components()
        {
            // This list always comes from the launcher manager, even when the app layer is loaded.
            // It is null when there is no launcher manager.
            if (null == AppListManager.launcherManager)
            {
                Common.FSLogger.ErrorC(nameof(AppListManager.launcherManager) + " is null");
            }

            return AppListManager.launcherManager?.GetCurrentList();
        }

        /// <summary>
        /// Get count of visible child component
        /// </summary>
        /// <param name="type">list type of applist component</param>
        /// <returns>Count of visible child component</returns>
        public int VisibleChildCount(AppListManager.Type type)
        {
            // A layer that is not set counts as 0 and does not cause an error.
            int applayercountValue = this.componentAppLayer?.VisibleChildCount() ?? 0;
            int systemlayercountValue = this.componentSystemLayer?.VisibleChildCount() ?? 0;

            Common.FSLogger.DebugC("VisibleChildCount: [SystemLayer:%d1|AppLayer:%d2]", systemlayercountValue, applayercountValue);
            switch (type)
            {
                case AppListManager.Type.All:
                    return applayercountValue + systemlayercountValue;
                case AppListManager.Type.App:
                    return applayercountValue;
                case AppListManager.Type.System:
                    return systemlayercountValue;
            }
            // Any other type value gives 0.
            return 0;
        }

        /// <summary>
        /// delete all applications which was installed by user such as webapps
        /// </summary>
        /// <since_tizen> 6.5 </since_tizen>
        public void LauncherReset()
        {
            using (new Common.CheckTime())
            {
                // Without the app layer nothing is removed. No launcher fallback is used here.
                if (null == this.componentAppLayer)
                {
                    return;
                }
                Common.FSLogger.DebugC("Delete all webapps.");
                // The ids are gathered first and removed afterwards, so the child list is not
                // changed while it is being walked.
                List<string> listTobeRemoved = new List<string>();
                foreach (var component in this.componentAppLayer.ChildAll())
                {
                    if (component.ClassID == "d/webapp" || component.ClassID == "org.tizen.browser" || component.ID == "s/livetv@TVPLUS")
                    {
                        listTobeRemoved.Add(component.ID);
                    }
                }

                foreach (string componentID in listTobeRemoved)
                {
                    Common.FSLogger.DebugC("RemoveComponent [%s1]", componentID);
                    this.componentAppLayer.RemoveComponent(componentID);
                    // The id is compared with a name used above as a ClassID. When it matches, the
                    // parent-app config entry is set to empty as well.
                    if (componentID == "org.tizen.browser")
                    {
                        Common.FSLogger.DebugC("Change for empty value");
                        Common.FSConfigAdapter.GetInstance().SetConfigStr(Common.FSConfigAdapter.StrKey.LAUNCHER_INTENT_PARENT_APP, "");
                    }
                }
            }
        }

        /// <summary>
        /// This replaces the app layer even when one is already set, and SetAppListComponent will
        /// then keep it.
        /// </summary>
        public void SetLauncherLayer(ComponentAppLayerBase appLayer)
        {
            this.componentAppLayer = appLayer;
        }

        public void ReloadAppLayer(List<string> list)
        {
            if (componentAppLayer == null)
            {
                Common.FSLogger.ErrorC("componentAppLayer is null");

                // Without the app layer, the list is handed to the launcher manager as an array. A
                // null list throws here.
                AppListManager.launcherManager?.SetLauncherList(list.ToArray());
                return;
            }

            this.componentAppLayer.ReloadAppLayer(list);
        }
    }
}
