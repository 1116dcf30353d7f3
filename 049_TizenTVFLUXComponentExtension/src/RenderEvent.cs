/*
 * Describes one rendering request. requestType tags it, and nested struct fields hold the payload
 * for each kind, such as insert, remove, move, drag, bind or visibility options. All nested
 * payloads are value types and start zeroed, and arrays inside them are null until a sender
 * assigns them. Readers must look only at the payload that matches requestType, because the others
 * keep their defaults.
 */
using System;
using System.Linq;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class RenderEvent
    {
        public enum EType
        {
            /// <summary>
            /// INSERT is pinned to 0 and later members follow consecutively, so a new event whose
            /// requestType is never set reads as INSERT.
            /// </summary>
            INSERT = 0,
            REMOVE,
            UPDATE,
            MOVE,
            COMPLETE_BIND_COMPONENT,
            COMPLETE_BIND_GROUP_NAME,
            COMPLETE_BIND_GROUPDIVIDER,
            BIND_BRIDGE,
            UNBIND_BRIDGE,
            UPDATE_GROUPNAME,
            RESET_ITEMS,
            EDIT_MODE_PREPARE,
            EDIT_MODE_START,
            EDIT_MODE_END,
            UI_DIRECTION_CHANGED,
            RESET_FOCUS,
            UPDATE_FOCUSPOLICY,
            DRAG_PREPARE,
            DRAG_MOVED,
            DRAG_END,
            DRAG_IDLE,
            VISIBILITY_CHANGED,
            Collapse,
            LAYOUT_CHANGED,
            REQUEST_PAGE_MOVE,
            UPDATE_VISIBILITYCHANGE_OPTION,
            REFRESH_ITEMS,
            COMPLETE_BIND_GROUPBACKGROUND,
            SPAN_COUNT_CHANGED,
            SCALE_FACTOR_CHANGED,
            CONFIG_LISTTITLE,
            CONTAINER_SIZE_CHANGED,
            COMPLETE_BIND_ADDITIONAL_ITEM,
            INSERT_MULTI_GROUP,
            MOVE_PAGE,
            COMPLETE_BIND_GROUP_COMPONENTS
        }
        public EType requestType;

        // input paramters
        public int indexGroup;
        public int indexItem;
        public int linearIndex;
        public int uid;
        public int x;
        public int y;
        public bool enableMotion = false;
        public UIDirection uiDirection;
        /// <summary>
        /// Flags value. All equals 3, both bits, so test individual directions with a bit mask
        /// rather than equality.
        /// </summary>
        public UpdateLayoutType updateLayoutType;

        public Drag drag;
        public Bridge bridge;
        public Update update;
        public Insert insert;
        public InsertMultiGroup insertMultiGroup;
        public Remove remove;
        public Move move;

        #region Bridge only
        public struct Bridge
        {
            public int renderUID;
        }

        #endregion

        /// <summary>
        /// Shares its name with the EType member Collapse without conflict, since the enum member
        /// is reached only as EType.Collapse.
        /// </summary>
        public struct Collapse
        {
            public int groupIndex;
            public int[] itemIndex;
            public bool[] isCollapsed;
        }

        #region Drag n Drop only
        public struct Drag
        {
            public uint componentID;
            public float x;
            public float y;
            public float startItemPosX;
            public float startItemPosY;
            public float offsetX;
            public float offsetY;
        }
        #endregion


        /// <summary>
        /// The per-item arrays are indexed alongside count, and none of them are allocated here.
        /// </summary>
        public struct Insert
        {
            public int count;
            public int[] uid; // uid array
            public int[] width; // width array
            public int[] height; // height array
            public bool[] unbindable;
            public bool[] isCollapsed;
            public bool insertGroup;
            public int tabIndex;
            public int titleHeight;
        }

        /// <summary>
        /// Jagged arrays are indexed first by group and then by item, with itemCount giving each
        /// group's length.
        /// </summary>
        public struct InsertMultiGroup
        {
            public int needPushItem; // number of appropriately inserted group : check abandonedas
            public int count; //number of group
            public int[] itemCount;
            public int[][] uid; // uid array
            public int[] channelUID;
            public int[][] width; // width array
            public int[][] height; // height array
            public bool[][] unbindable; 
            public bool[][] isCollapsed; 
            public int[] tabIndex;
        }


        public struct Remove
        {
            public int groupIndex;
            public bool removeGroup;
            public int count;
        }

        /// <summary>
        /// Same shape as the move payload in MainEvent plus groupIndex and needMotion. Values are
        /// copied field by field, not shared.
        /// </summary>
        public struct Move
        {
            public int groupIndex;
            public int from;
            public int to;
            public bool isSwapMode;
            public bool needMotion;
        }
        public struct MovePage
        {
            public bool isHorizontal;
            public bool isToNext;
        }

        /// <summary>
        /// Carries component sizing and focus settings. morphType is a string and stays null until
        /// set.
        /// </summary>
        public struct Update
        {
            public uint compId;
            public int width;
            public int height;
            public bool morphingOn;
            public bool supportMotion; // MorphComponent
            public FocusPolicy focusPolicy;
            public int focusOffset;
            public string morphType;
        }

        [Flags]
        public enum UpdateLayoutType
        {
            None = 0,
            Horizontal = 1 << 0,
            Vertical = 1 << 1,
            All = Vertical | Horizontal
        }

        public int editModeGap = 0;
        public int spanCount = 0;

        #region edit mode only
        /// <summary>
        /// -1 marks an unset edit-mode range. Opacity defaults to fully opaque.
        /// </summary>
        public int editModeStartIndex = -1;
        public int editModeEndIndex = -1;
        public float editModeOpacity = 1.0f;
        #endregion

        public bool moveFocus = false;

        /// <summary>
        /// connectComponent and groupDivider share one struct type, so the meaning of each field
        /// depends on which of the two a reader uses.
        /// </summary>
        public ConnectComponent connectComponent;
        public ConnectComponent groupDivider;
        public DisconnectComponent disconnectComponent;
        public MovePage movePage;
        public ConnectGroupComponents connectGroupComponents;
        public Collapse collapse;

        public struct ConnectComponent
        {
            public uint componentId;
            public uint dividerId;
            public uint subItemId;
            public int width;
            public int height;
        }

        public struct ConnectGroupComponents
        {
            public uint[] componentIDs;
            public int[] uIDs;
            public int groupIndex;
        }

        public struct DisconnectComponent
        {
            /// <summary>
            /// Holds the item as a plain object, so readers must cast it to the type the sender
            /// stored.
            /// </summary>
            public object item;
            public Component component;
        }
        
        public bool visiblity = false; // visibility
        public bool isCloneItem = false;

        #region visibility change event
        public struct VisibilityChangeOption
        {
            public bool ConsiderVisibilityBasedOnAnimationCompletion;
            public bool ConsiderVisibleWhenFullyVisible;
            public int offsetStart;
            public int offsetEnd;
            public int itemIndex;
        }

        /// <summary>
        /// Null until assigned, with one option entry per item as identified by itemIndex.
        /// </summary>
        public VisibilityChangeOption[] visibilityChangeOptions;

        public bool needCheckLastVisibleItemBindRequest = false; // Don't include external interface support
        public bool flagBool = false;

        #endregion
    }
}
