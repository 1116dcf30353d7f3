/*
 * Defines the argument objects for page events. PageEventArgs holds an event type and a raw
 * parameter array. PageModelEventArgs refers to NSTile models, and PageViewModelEventArgs refers
 * to NSTileViewModel items. Both subclasses add a tile, its parent and a group and item position,
 * and the positions default to -1 when not given. Both subclasses always store exactly three
 * parameter slots, leaving null in any that are not passed.
 */
using System;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    public abstract class PageEventArgs : EventArgs
    {
        public enum ViewModelItemUpdateType
        {
            UpdateAll = 0,
            UpdateSubText = 1
        }

        /// <summary>
        /// Values after ModelDataChanged number upward from 1 in declaration order. ViewModelChange
        /// shares value 0, so it compares equal to ModelDataChanged, and a switch cannot hold
        /// separate cases for both.
        /// </summary>
        public enum PageEventType
        {
            ModelDataChanged = 0,

            ViewModelInsertItem,
            ViewModelUpdateItem,
            ViewModelRemoveItem,
            ViewModelCancelMoveItem,

            ViewModelInsertGroup,
            ViewModelUpdateGroup,
            ViewModelRemoveGroup,

            ViewModelDiffFinished,
            ViewModelReset,
            ViewModelFocusableChange,
            ViewModelUIJsonChange,
            ViewModelUpdateAllItem,
            // Name the list view model uses for a change of the model data.
            ViewModelChange = ModelDataChanged,
        }

        public PageEventType Type { get; private set; }

        public object[] Params { get; protected set; }

        /// <summary>
        /// When the subclasses call base(type) with no extra arguments, Params starts as an empty
        /// array and is then replaced by the subclass.
        /// </summary>
        public PageEventArgs(PageEventType type, params object[] args)
        {
            this.Type = type;
            this.Params = args;
        }

        override public string ToString()
        {
            // A null Params array prints an empty length instead of throwing, because of the
            // null-conditional access.
            return "Type=" + this.Type + ", Param Len=" + Params?.Length;
        }
    }

    public class PageModelEventArgs : PageEventArgs
    {
        public NSTile Tile { get; private set; }
        public NSTile Parent { get; private set; }
        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }

        public PageModelEventArgs(PageEventType type, object param1 = null, object param2 = null, object param3 = null,
            NSTile tile = null, NSTile parent = null, int groupIndex = -1, int itemIndex = -1)
            : base(type)
        {
            // Params always has three entries here, so ToString reports Param Len=3 even when no
            // parameter was passed.
            this.Params = new object[] { param1, param2, param3 };
            this.Tile = tile;
            this.Parent = parent;
            this.GroupIndex = groupIndex;
            this.ItemIndex = itemIndex;
        }

        override public string ToString()
        {
            // Example output: "Type=ViewModelInsertItem, Param Len=3(group,item)=(0,2)". No
            // separator comes before the parenthesis.
            return base.ToString() + "(group,item)=(" + this.GroupIndex.ToString() + "," + this.ItemIndex.ToString() + ")";
        }
    }

    internal class PageViewModelEventArgs : PageEventArgs
    {
        public NSTileViewModel Tile { get; private set; }
        public NSTileViewModel Parent { get; private set; }
        public int GroupIndex { get; private set; }
        public int ItemIndex { get; private set; }

        public PageViewModelEventArgs(PageEventType type, object param1 = null, object param2 = null, object param3 = null,
            NSTileViewModel tile = null, NSTileViewModel parent = null, int groupIndex = -1, int itemIndex = -1)
            : base(type)
        {
            this.Params = new object[] { param1, param2, param3 };
            this.Tile = tile;
            this.Parent = parent;
            this.GroupIndex = groupIndex;
            this.ItemIndex = itemIndex;

            // Every construction is logged. The two indices fill the numeric slots, and the type
            // name and the tile and parent MenuIDs fill the string slots. A missing tile or parent
            // logs a null ID.
            FSLogger.InfoC("type: %s1, tileID: %s2, parentID: %s3, groupIndex: %d1, itemIndex: %d2",
                           groupIndex, itemIndex, 9999999, 9999999, 9999999, FSLogger.GetEnumName(type), tile?.MenuID, parent?.MenuID);
        }
    }
}
