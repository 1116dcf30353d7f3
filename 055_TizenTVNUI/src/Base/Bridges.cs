using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The data side of a Banner (groups of items): the app derives from it, gives the counts, the
    /// item views and texts, and announces data changes through the Notify methods.
    /// </summary>
    public abstract class BannerViewBridge
    {
        public enum DataChangeEventType
        {
            Add,
            Insert,
            Remove,
            Reset,
        }

        public class DataChangeEventArgs : EventArgs
        {
            public DataChangeEventType ChangeType;
            public int[] param;
        }

        public event EventHandler<DataChangeEventArgs> DataChangeEvent;

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        public virtual int GetItemType(int groupIndex, int itemIndex) => 0;

        public abstract View GetItemView(int groupIndex, int itemIndex);

        public virtual string GetTextString(int groupIndex, int itemIndex) => null;

        public abstract Size GetNormalSize(int groupIndex, int itemIndex);

        public virtual void UpdateItem(int groupIndex, int itemIndex, View view) { }

        public virtual void UnloadItem(int groupIndex, int itemIndex, View view) { }

        public virtual void FocusChange(int groupIndex, int itemIndex, View view, bool focused) { }
    }

    /// <summary>
    /// The data side of a BannerView (one row of items): the app derives from it and gives the count,
    /// the item views and sizes.
    /// </summary>
    public abstract class BannerBridge
    {
        public enum DataChangeEventType
        {
            Add,
            AddAll,
            Insert,
            Remove,
            Load,
        }

        public class DataChangeEventArgs : EventArgs
        {
            public DataChangeEventType ChangeType;
            public int[] param;
            public object data;
        }

        public event EventHandler<DataChangeEventArgs> DataChangeEvent;

        public abstract int GetCount();

        public abstract View GetItemView(int index);

        public abstract Size GetNormalSize(int index);

        public virtual void UpdateItem(int index, View view) { }

        public virtual void UnloadItem(int index, View view) { }

        public virtual void FocusChange(int index, View view, bool focused) { }
    }
}
