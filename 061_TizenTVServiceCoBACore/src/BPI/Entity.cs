using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// A node of the tree the presentation shows (a Component is one). Its ID is "class@instance"
    /// (the class ID alone when there is no instance). It holds its visual states (Elements) and the
    /// one shown now (CurrentElement).
    /// </summary>
    public abstract partial class Entity
    {
        public string ClassID { get; set; }

        public string InstanceID { get; set; }

        public string ID => string.IsNullOrEmpty(InstanceID) ? ClassID : ClassID + "@" + InstanceID;

        public bool Visible { get; set; } = true;

        public Element[] Elements { get; set; }

        public Element CurrentElement { get; set; }

        /// <summary>Sets the instance part of the ID.</summary>
        public virtual void SetID(string instanceId)
        {
            InstanceID = instanceId;
        }

        /// <summary>The entity is about to be shown for the first time.</summary>
        public virtual void OnPrepare()
        {
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        /// <summary>Focus came to the element; it becomes the current element.</summary>
        public virtual void OnFocused(Element element)
        {
            if (element != null)
            {
                CurrentElement = element;
            }
        }

        public virtual void OnUnfocused(Element element)
        {
        }

        public virtual void OnSelected(Element element)
        {
        }

        /// <summary>The presentation moved the child at index from to index to (a layer's move mode).</summary>
        public virtual void OnMove(int from, int to)
        {
        }

        /// <summary>The presentation removed the child entity (a layer's remove menu).</summary>
        public virtual void OnRemove(Entity entity)
        {
        }
    }
}
