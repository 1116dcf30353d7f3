// FLUX core additions for part 029 (My Contents): the members and types its screens use that the core lacked.
using System;

namespace Tizen.TV.FLUX
{
    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public interface IWidget { }

    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public class MenuList { }

    /// <summary>Imported with "using static" by 029's option view; it uses none of its members.</summary>
    public class FluxWindow { }

    /// <summary>Drag state of a slider's pan gesture (0 dragging, 1 dropped, 2 tapped).</summary>
    public static class PanGestureState
    {
        public enum DragAndDropMode
        {
            DRAGGING = 0,
            DROPPED = 1,
            TAPPED = 2,
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public abstract partial class Bridge
    {
        /// <summary>Number of groups of the list; the list asks before it lays out.</summary>
        public virtual int GetGroupCount() => 1;

        /// <summary>Number of items of a group.</summary>
        public virtual int GetItemCount(int groupIndex) => 0;

        /// <summary>Size of an item in layout units for a state; null keeps the item view's own size.</summary>
        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => null;

        /// <summary>Title shown above a group; null for none.</summary>
        public virtual string GetTitleText(int groupIndex) => null;

        /// <summary>Whether a divider is drawn after the item.</summary>
        public virtual bool IsNeedItemDivider(int groupIndex, int itemIndex) => false;

        /// <summary>Binds the item view to the item at the place (the overload without a data object).</summary>
        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex) { }
    }

    public partial class Tab
    {
        public enum EventTypes
        {
            OnFocused,
            OnSelected,
        }

        /// <summary>A tab item took focus: data is object[] { item view focus came from, item view focus went to }.</summary>
        public class TabEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            public object data;
        }

        public event EventHandler<TabEventArgs> TabEvent;
    }

    public partial class RootLayout
    {
        public class AngleChangeEventArgs : EventArgs
        {
            public UnitSize RotatedUnitSize { get; set; }
        }

        public event EventHandler<AngleChangeEventArgs> AngleChangeEventHandler;
    }
}
