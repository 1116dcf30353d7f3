/*
 * Implements the home screen's edit button, which is visible only while its own AppListManager
 * reports at least one component. Selecting it finds the first launcher layer registered with the
 * shared AppListManager and shows an edit toast. It then asks the BPI extension to open the menu
 * on that layer's last child and tags the KPI reference as "editbutton". Add, remove, reset and
 * child-ready launcher events re-run the visibility check; on B2B products that check is skipped
 * unless the TV UX config is on. The IChangeApp callbacks do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The component of button for opening edit launcer layer.
    /// </summary>
    public class CompEdit : Component, ILauncherChange, IChangeApp
    {
        /// <summary> Class ID of edit launcer layer button. </summary>
        public static readonly string CLASS_ID = "d/edit";
        /// <summary>
        /// Nullable so the B2B system-info lookup runs only once, on the first ChangeVisibility
        /// call; later calls reuse the cached value.
        /// </summary>
        private bool? isB2B = null;
        /// <summary>
        /// Per-instance manager built with this component. Its Components() list decides
        /// visibility, both here in the constructor and in ChangeVisibility.
        /// </summary>
        private AppListManager alm = null;

        /// <summary>
        /// CompEdit Constructor
        /// </summary>
        public CompEdit(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            m_control = new ComponentControl(this, null);
            Elements = new Element[1] { new CompEditElement(this) };
            CurrentElement = Elements[0];

            alm = new(this);
            // Sets the initial visibility: hidden when Components() is null or empty, shown
            // otherwise. Unlike ChangeVisibility, this step skips the B2B check and does not call
            // UpdateItem.
            if(alm.Components() == null || alm.Components().Count == 0)
            {
                this.Visible = false;
            }
            else
            {
                this.Visible = true;
            }
        }

        ~CompEdit()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompEdit(parent, instanceId);
        }

        /// <summary>
        /// Called when the event of closing CompEdit is occur.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Function that progress after loading CompEdit is complete.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        /// <summary>
        /// Called when CompEdit is visible.
        /// </summary>
        public override void OnShow()
        {
            FSLogger.DebugC("CompEdit OnShow");
            base.OnShow();
        }

        /// <summary>
        /// Called when CompEdit preparation is completed.
        /// </summary>
        public override void OnPrepare()
        {
            FSLogger.DebugC("CompEdit OnPrepare");
            base.OnPrepare();
        }

        /// <summary>
        /// Called when CompEdit is selected in the home.
        /// </summary>
        /// <param name="element">Element of CompEdit.</param>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.ErrorC("%s1 Selected", s1: ID);

            // A null Parent means the component is not attached yet, so the selection is ignored
            // after logging.
            if (Parent == null)
            {
                FSLogger.ErrorC("Load not completed");
                return;
            }

            var comps = new List<Component>();
            // Collects every component of the launcher layer class into comps. This uses the
            // shared AppListManager instance, not the per-instance alm field.
            AppListManager.GetInstance().GetComponents(CompLauncherLayer.CLASS_ID, ref comps);

            if (comps.Count == 0)
            {
                FSLogger.ErrorC("No Launcher");
                return;
            }

            // If several launcher layers are registered, only the first is used; the count check
            // above guarantees it is non-null.
            Component dependentComp = comps.FirstOrDefault();

            List<Component> children = dependentComp.ChildAll();
            if (children.Count == 0)
            {
                FSLogger.ErrorC("No childs");
                return;
            }

            // The toast appears only once a launcher layer with at least one child exists.
            new ToastPopup(ResourceLauncher.Text(ResourceLauncher.TextType.HomeLauncher_ToastEdit), ToastPopup.Type.Default, ToastPopup.Position.Bottom).Show();

            // The menu request targets the layer's last child. If the extension instance is null,
            // the request is skipped but the KPI reference is still set.
            Component last = children.Last();
            FSLogger.ErrorC("%s1", s1: last.ID);
            BPIFactory.GetExtInstance()?.RequestMenu(last.Node);
            Singleton<KPILogger>.GetInstance().SetExtraReference("editbutton");
        }

        public void ChangeVisibility()
        {
            bool isTVUX = false;
            // isTVUX stays false if the config read does not set it.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ENABLE_TV_UX, out isTVUX);

            if (isB2B == null)
            {
                isB2B = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
            }

            // On B2B products with TV UX off, visibility is left as it is. For example, isB2B true
            // and isTVUX false returns here, while isB2B false always continues.
            if ((bool)isB2B && isTVUX == false)
            {
                return;
            }

            bool isVisible = (alm.Components() == null || alm.Components().Count == 0 ? false : true);
            
            // UpdateItem runs only when visibility actually flips, so repeated events with an
            // unchanged app list cause no refresh.
            if(this.Visible != isVisible)
            {
                this.Visible = isVisible;
                this.UpdateItem();
            }
        }

        public void OnAddApp(string id)
        {
        }

        public void OnRemoveApp(string id)
        {
        }
		
        public void OnMoveApp(string id)
        {
        }
        
        public void OnLauncherChanged(LauncherChangedEventArgs arg)
        {
            FSLogger.DebugC("%s1, %s2", s1: FSLogger.GetEnumName(arg.type), s2: arg.id);

            // Other change types, such as moves, do not trigger a visibility recheck.
            switch (arg.type)
            {
                case ChangeType.Add:
                case ChangeType.Remove:
                case ChangeType.Reset:
                case ChangeType.ChildReadyDone:
                    ChangeVisibility();
                    break;
                default:
                    break;
            }
        }
    }
}
