/*
 * A home-screen category component gets its preview JSON from a PreviewManager and wraps it in one
 * element that supplies the title and focus priority. It builds its children through a list cache
 * that maps the preview manager's child IDs to component IDs. Run must come first: it loads the
 * data, creates the element and control, and registers for content-status and BPI callbacks, which
 * OnExit removes again. A matching OnUpdate posts a child reload, unless the first screen is in
 * show status and the subtree has leaves. In that case delayedUpdate defers the reload until a
 * FIRST_SCREEN_STATE_CHANGED event finds the screen hidden, and an extension.force_update value of
 * true bypasses the deferral.
 */
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompDHCategory : Component, IContentStatusListener, OnBPIListener
    {
        public static readonly string CLASS_ID = "d/dhcategory";

        private PreviewManager pm = new PreviewManager();
        /// <summary>
        /// Set when a child reload was held back because the first screen was showing; cleared by
        /// OnExit, by a forced update, or when the BPI event runs the deferred reload.
        /// </summary>
        private bool delayedUpdate = false;

        // If forceUpdate is on, this component will update CHILD even if HIDE.
        private bool forceUpdate = false;

        public CompDHCategory(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompDHCategory : %s", InstanceID);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategory(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            try
            {
                // The data is fetched once and reused for the element, UIJson and both flags
                // parsed below.
                string previewData = pm.DataWithPreloading(InstanceID);
                Elements = new Element[] { new CompDHCategoryElement(this, previewData) };
                CurrentElement = Elements[0];
                m_control = new ComponentControl(this, new CompDHCategoryList(this, InstanceID));

                // The listener is removed in OnExit; OnUpdate ignores callbacks whose id differs
                // from InstanceID.
                pm.RegisterContentStatusListener(this, InstanceID);

                CurrentElement.UIJson = previewData;

                SetForceUpdateFlag(CurrentElement.UIJson);
                // The caller's syncCount is replaced by extension.sync_count from the preview
                // JSON, or 0 when it is absent or the data is empty.
                syncCount = ParseSyncCount(CurrentElement.UIJson);

                BPIFactory.GetInstance().RegisterEvent(this);
            }
            catch (global::System.Exception e)
            {
                // Exceptions are logged and not rethrown, so base.Run still runs with whatever
                // syncCount had been reached; if parsing failed, that is the caller's value.
                FSLogger.Exception(e);
            }

            FSLogger.Debug("Run : %s / %d", InstanceID, syncCount);
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            FSLogger.Debug("OnExit:%s", InstanceID);

            base.OnExit();

            // Drops any pending deferred reload, so a later BPI event does nothing for this exited
            // component.
            delayedUpdate = false;

            Elements = null;
            CurrentElement = null;
            m_control = null;

            pm.UnregisterContentStatusListener(this, InstanceID);

            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        public void OnUpdate(string id)
        {
            FSLogger.Debug("OnUpdate %s vs %s", id, InstanceID);
            if (id != InstanceID)
            {
                return;
            }

            // This call may set delayedUpdate; the reload then comes from OnBPIEvent instead of
            // here.
            if (NeedToDelayUpdate())
            {
                return;
            }

            UpdateChild();
        }

        public override string VoiceName()
        {
            return ((CompDHCategoryElement)CurrentElement)?.CategoryTitle();
        }

        public override bool WantToFocus(ref int priority)
        {
            // A missing element or unparsed data gives -1. Any negative value declines focus and
            // reports priority 0; a parsed priority of 3 returns true with 3. Data without a
            // priority field defaults to 0, so it still wants focus.
            int priorityValue = ((CompDHCategoryElement)CurrentElement)?.Priority() ?? -1;
            if (priorityValue < 0)
            {
                priority = 0;
                return false;
            }

            priority = priorityValue;
            return true;
        }

        public void OnBPIEvent(BPIEvent e)
        {
            switch (e)
            {
                case BPIEvent.FIRST_SCREEN_STATE_CHANGED:
                    // Acts only when a reload was deferred. The flag is cleared first and set
                    // again inside the callback if the screen is still showing, so the next state
                    // change retries.
                    if (delayedUpdate)
                    {
                        delayedUpdate = false;
                        FSLogger.Debug($"[{ID}] Delayed update");

                        FSEventManager.Send<FSEventManager.Object>(o =>
                        {
                            // Show status is checked when the posted callback runs, not when the
                            // event arrived.
                            if (IsShowStatus())
                            {
                                FSLogger.Debug("[" + ID + "] FirstScreenState is 1(show). Do not reload child");
                                delayedUpdate = true;
                            }
                            else
                            {
                                ReloadChild();
                                UpdateAll();
                            }
                        });
                    }
                    break;
                default:
                    break;
            }
        }

        public void SetForceUpdateFlag(string previewData)
        {
            // Null or empty data resets the flag instead of keeping its previous value.
            if (string.IsNullOrEmpty(previewData))
            {
                forceUpdate = false;
                return;
            }

            using (var map = new JsonMap())
            {
                map.Parse(previewData);
                var node = (JsonMapNode)map.GetNode("extension.force_update");
                // A null result for extension.force_update becomes false.
                forceUpdate = map.GetValueBool(node) ?? false;
            }
        }

        private int ParseSyncCount(string previewData)
        {
            int syncCount = 0;
            if (string.IsNullOrEmpty(previewData))
            {
                return syncCount;
            }

            using (var map = new JsonMap())
            {
                map.Parse(previewData);
                var node = (JsonMapNode)map.GetNode("extension.sync_count");
                syncCount = map.GetValueInt(node) ?? 0;
                FSLogger.Debug($"[{InstanceID}] syncCount: {syncCount}");
            }

            return syncCount;
        }

        /// <summary>
        /// If return true, this component will delay to update child tiles.
        /// Delayed updating will be executed when update data from backend or first_screen event.
        /// </summary>
        private bool NeedToDelayUpdate()
        {
            // A forced update also discards any pending deferral and reloads at once.
            if (forceUpdate)
            {
                delayedUpdate = false;
                return false;
            }

            // While a reload is already deferred, further updates are absorbed, so the BPI event
            // posts only one reload.
            if (delayedUpdate)
            {
                FSLogger.Info($"[{ID}] will update child tiles on hide. Already set flag.");
                return true;
            }

            // Before Run or after OnExit, m_control is null and HasVisibleChildren returns true
            // for the component itself.
            if (IsShowStatus() && HasVisibleChildren(this))
            {
                FSLogger.Info($"[{ID}] has visible children and home is show status. Delay reload child");
                delayedUpdate = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// If return true, UHD has NO focused component (show status).
        /// </summary>
        private bool IsShowStatus()
        {
            // Only a config value of 1 counts as show status; every other value counts as hide.
            var UHD_FOCUSED = 1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_FIRST_SCREEN_STATUS, out int response);

            if (response == UHD_FOCUSED)
            {
                FSLogger.Debug("show status");
                return true;
            }

            FSLogger.Debug("hide status");
            return false;
        }

        private bool HasVisibleChildren(Component comp)
        {
            FSLogger.Debug($"Check child of {comp.ID}");

            // A component without a control counts as a visible leaf; its Visible property is not
            // consulted.
            if (comp.m_control == null)
            {
                FSLogger.Debug($"   [Found leaf node] {comp.ID}");
                return true;
            }

            // The search is depth-first over a copy of the child list, skips null children and
            // stops at the first leaf found.
            var childs = comp.m_control.listComponent.ToList();
            foreach (var child in childs)
            {
                FSLogger.Debug($" ...{child?.ID}");
                if (child != null && HasVisibleChildren(child))
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateChild()
        {
            // Reload and UpdateAll are posted through FSEventManager.Send, the same path as the
            // deferred reload in OnBPIEvent.
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                ReloadChild();
                UpdateAll();
            });
        }
    }


    /// <summary>
    /// Holds the category's preview JSON and the fields parsed from it. Update reads from the
    /// PreviewManager singleton, while Run uses the component's own pm instance.
    /// </summary>
    class CompDHCategoryElement : Element
    {
        private DHCategoryElementData elementData;
        public CompDHCategoryElement(Entity parent, string json) : base(parent, json) { }

        public override void Update()
        {
            // Each Update pulls fresh data and refreshes the parent's force flag, so a changed
            // force_update applies to the next OnUpdate.
            UIJson = PreviewManager.GetInstance().Data(Parent.InstanceID);
            FSLogger.Debug("Data:%s", UIJson);
            (Parent as CompDHCategory)?.SetForceUpdateFlag(UIJson);

            if (!string.IsNullOrEmpty(UIJson))
                elementData = JsonMap.Deserialize<DHCategoryElementData>(UIJson);
            else
            {
                // For empty data, a default record with an empty title is serialized, so UIJson is
                // not left empty. Its priority stays 0, so the component still wants focus.
                FSLogger.Error("[%s] Preview Data is null. (Data: %s)", Parent.InstanceID, UIJson);
                elementData = new DHCategoryElementData();
                elementData.title = "";
                UIJson = JsonMap.Serialize(elementData);
            }
            FSLogger.Debug("===> UIJson:%s", UIJson);
        }

        public string CategoryTitle()
        {
            return elementData?.title;
        }

        public int Priority()
        {
            return elementData?.priority ?? -1;
        }

        /// <summary>
        /// Property names match the preview JSON keys read by JsonMap.Deserialize.
        /// </summary>
        private class DHCategoryElementData
        {
            public string type { get; set; } = null;
            public string title { get; set; } = null;
            public string bg_color { get; set; } = null;
            public string focused_bg_icon { get; set; } = null;
            public string unfocused_bg_icon { get; set; } = null;
            public int priority { get; set; } = 0;
        }
    }

    /// <summary>
    /// Turns the preview manager's child IDs for one category into the component IDs it yields as
    /// items.
    /// </summary>
    class CompDHCategoryList : ComponentCache
    {
        public string InstanceID { get; set; }

        private Component parent = null;

        public CompDHCategoryList(Component component, string instanceId) : base(component)
        {
            InstanceID = instanceId;
            parent = component;
        }

        public override bool GetItems(out string[] items)
        {
            FSLogger.Debug("GetItems for %s", InstanceID);

            items = PreviewManager.GetInstance().Childs(InstanceID);

            // With no child list, it returns false and items stays null.
            if (items == null)
            {
                FSLogger.Error("%s has no child", InstanceID);
                return false;
            }

            var childs = new global::System.Collections.Generic.List<string>();

            int len = items.Length;
            FSLogger.Debug("Count : %d", len);
            for (int i = 0; i < len; i++)
            {
                var json = PreviewManager.GetInstance().DataWithPreloading(items[i]);
                if (string.IsNullOrEmpty(json))
                {
                    FSLogger.Error("%s has no data", items[i]);
                    // Children without preview data are dropped rather than failing the whole
                    // list.
                    continue;
                }

                string childID = "";

                // This is a plain substring test on the raw JSON. If it matches, the child ID is
                // the additional_section_id value. Otherwise, a child "c1" becomes
                // Component.ComponentID(CompDHCategoryLayer.CLASS_ID, "c1").
                if (json.Contains("additional_section_id"))
                {
                    // A parse failure yields an empty string, and the child is skipped below.
                    childID = ParseAdditionalSection(json);
                }
                else
                {
                    childID = Component.ComponentID(CompDHCategoryLayer.CLASS_ID, items[i]);
                }

                if (!string.IsNullOrEmpty(childID))
                {
                    childs.Add(childID);
                    FSLogger.Debug("item: %s", childID);
                }
            }

            // keep empty category
            // only for ONNOW because of its tile ratio
            if (InstanceID.ToUpperInvariant().Contains("ONNOW") && childs.Count == 0)
            {
                string test = PreviewManager.GetInstance().Data(InstanceID);
                FSLogger.Error("[%s] %s", InstanceID, test);
                FSLogger.Error("[%s] No Child.", InstanceID, items.Length);
                childs.Clear();
            }

            items = childs.ToArray();

            return true;
        }

        private string ParseAdditionalSection(string json)
        {
            string sectionId = "";

            try
            {
                sectionId = JsonMap.ParseGetValueStr(json, "additional_section_id");
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return sectionId;
        }

    }

}
