using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Base of every tile view plug-in. ViewPluginManager creates a plug-in through the DelegateFork that its
    /// package registered, then drives it with Create/Update/Show/Hide/SetFocus/OnSelected/Destroy.
    /// </summary>
    public abstract class ViewPluginBase
    {
        public ViewPluginBase(ViewPluginBase parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            InstanceID = instanceId;
        }

        public ViewPluginBase Parent { get; }

        public string ClassID { get; }

        public string InstanceID { get; }

        /// <summary>Plug-ins created inside this one; the manager destroys, shows and hides them first.</summary>
        public List<ViewPluginBase> Child { get; } = new List<ViewPluginBase>();

        /// <summary>The child that holds the focus inside this plug-in, null when the focus is on this plug-in itself.</summary>
        public ViewPluginBase FocusedChild { get; set; }

        public bool Focused { get; protected set; }

        /// <summary>Absolute height the host gives the plug-in (0: not given).</summary>
        public int ParentHeight { get; set; }

        public bool PortraitMode { get; set; }

        /// <summary>The FluxView the plug-in draws into (set by Create).</summary>
        public FluxView MyFluxView { get; protected set; }

        /// <summary>The plain NUI view the plug-in draws into (set by Create(View, Entity)).</summary>
        public View MyView { get; protected set; }

        public virtual void Create(FluxView myFluxView, Entity entity)
        {
            MyFluxView = myFluxView;
        }

        public virtual void Create(View myView, Entity entity)
        {
            MyView = myView;
        }

        public virtual void Update(Entity entity)
        {
        }

        public virtual void Destroy()
        {
            MyFluxView = null;
            MyView = null;
        }

        public virtual void Show()
        {
            MyFluxView?.Show();
            MyView?.Show();
        }

        public virtual void Hide()
        {
            MyFluxView?.Hide();
            MyView?.Hide();
        }

        /// <summary>Marks this plug-in focused and makes it its parent's focused child.</summary>
        public virtual void OnFocused(bool notifyEvent)
        {
            Focused = true;
            if (Parent != null)
            {
                Parent.FocusedChild = this;
            }
        }

        public virtual void OnUnfocused(bool selected, bool notifyEvent)
        {
            Focused = false;
        }

        public virtual void OnHovered(object source, HoverEventArgs e)
        {
        }

        public virtual void OnSelected()
        {
        }

        /// <summary>The preset the manager registers once before Create; none by default.</summary>
        public virtual void GetPresetInfo(out string key, out Type presetType)
        {
            key = null;
            presetType = null;
        }

        public virtual string Doxygen()
        {
            return ClassID;
        }

        public virtual UnitSize UnfocusedUnitSize()
        {
            return MyFluxView != null ? MyFluxView.UnitSize : new UnitSize(0, 0);
        }
    }
}
