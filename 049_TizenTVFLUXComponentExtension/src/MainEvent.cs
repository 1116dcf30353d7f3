/*
 * Holds one event request as a type tag plus payload fields. Each constructor fills only the
 * fields its event kinds use, and the rest keep their declared defaults. The class does no
 * validation, so which fields are meaningful depends entirely on the type value the sender chose
 * and the reader expects.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.UIFW;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class MainEvent
    {
        /// <summary>
        /// Members get consecutive implicit values from 0, so inserting one renumbers every member
        /// after it wherever values are stored or compared as numbers.
        /// </summary>
        public enum EType
        {
            BIND_COMPONENT,
            UNBIND_COMPONENT,
            BIND_GROUPNAME,
            UNBIND_GROUPNAME,
            BIND_GROUPDIVIDER,
            UNBIND_GROUPDIVIDER,
            LANDING_FINISH,
            PAGE_SIZE_CHANGED,
            RQ_MOVE,
            UNDEFINED,
            VISIBILITY_CHANGED,
            EDIT_MODE_ITEM_MOVED,
            FOCUSED_COLUMN_CHANGED,
            SCROLL,
            BIND_GROUPBACKGROUND,
            UNBIND_GROUPBACKGROUND,
            LOAD_ITEMS_FINISHED,
            UPDATE_ITEM_SIZE,
            UPDATE_GROUPNAME_SIZE,
            FOCUSED_ITEM_POSITION_CHANGED,
            BANNER_ITEM_SWITCH_FINISHED,
            BANNER_EXPAND_OR_REVERT_FINISHED,
            BIND_ADDITIONAL_ITEM,
            UNBIND_ADDITIONAL_ITEM,
            BIND_GROUP_COMPONENTS,
            MOVE_PAGE_FINISHED
        }

        public ulong inc;
        public EType type;
        public int renderUID;
        public int uid;
        /// <summary>
        /// Field initializers run before every constructor body, so groupIndex and itemIndex stay
        /// -1 unless the chosen constructor sets them.
        /// </summary>
        public int groupIndex = -1;
        public int itemIndex = -1;
        public int linearIndex;
        public int x;
        public int y;
        public int width;
        public int height;
        /// <summary>
        /// Only the parameterless constructor sets this to 1.0f. Every other constructor that takes
        /// no scale leaves it at 0.
        /// </summary>
        public float scale;
        public bool divider;
        public int dividerWidth;
        public int dividerHeight;
        public bool asyncBind;
        public bool isRemove;

        /// <summary>
        /// All three default to -1 and are filled only by the five-int edit-mode constructor.
        /// </summary>
        public int editModeGroupIndex = -1;
        public int editModeFromItemIndex = -1;
        public int editModeToItemIndex = -1;

        public struct Move
        {
            public int from;
            public int to;
            public bool isSwapMode;
        }

        public struct MovePage
        {
            public bool isHorizontal;
            public bool isToNext;
        }

        /// <summary>
        /// Struct field that starts zeroed. Assigning to its members changes this event directly,
        /// but copying it out gives an independent value.
        /// </summary>
        public Move move;

        public struct VisibilityChangeItems
        {
            public IList<int> incomingUID;
            public IList<int> outgoingUID;
        }

        public int totalColumnCount = 0;
        public int focusedColumnIndex = -1;
        public VisibilityChangeItems visibilityChangeItems;

        public struct Scroll
        {
            public int scrollAmountX;
            public bool motionEnabled;
            public int requestedFocusIndex;
            public bool setFocusFirst;
            public int currentItemCount;

            internal bool isDraggingMode;
        }

        public Scroll scroll;
        public MovePage movePage;
        public bool isScaleChanged = false;

        /// <summary>
        /// Null by default, and no constructor allocates it, so a sender must create the list
        /// before adding entries.
        /// </summary>
        public List<BindGroupComponents> bindGroupComponents;
        /// <summary>
        /// Each entry carries one item's values even though uids, widths and heights read as
        /// plural.
        /// </summary>
        public struct BindGroupComponents
        {
            public int groupIndex;
            public int uids;
            public int itemIndex;
            public int widths;
            public int heights;
            public bool isLastBindRequest;
        }
        public bool isLastBindRequest = false;
        public bool isCloneItem = false;
        public bool flagBool = false;

        /// <summary>
        /// The only constructor that sets defaults explicitly. The others leave uid, x, y, scale
        /// and the flags at zero or false unless they take them as parameters.
        /// </summary>
        public MainEvent()
        {
            type = EType.UNDEFINED;
            uid = 0;
            x = 0;
            y = 0;
            scale = 1.0f;
            divider = false;
            asyncBind = false;
        }

        public MainEvent(int _renderUID, EType _type)
        {
            this.renderUID = _renderUID;
            type = _type;
        }

        public MainEvent(int _renderUID, EType _type, int _uid, bool _isRemove)
        {
            this.renderUID = _renderUID;
            type = _type;
            uid = _uid;
            this.isRemove = _isRemove;
        }

        public MainEvent(int _renderUID, EType _type, int _uid, float _scale, bool _divider, bool _asyncBind = false)
        {
            this.renderUID = _renderUID;
            type = _type;
            uid = _uid;
            scale = _scale;
            divider = _divider;
            asyncBind = _asyncBind;
        }

        /// <summary>
        /// The parameters x and y shadow the fields, hence the this-qualified assignments.
        /// </summary>
        public MainEvent(int _renderUID, EType _type, int _uid, float _scale, int x, int y, bool _divider, bool _asyncBind = false, bool isClone = false)
        {
            this.renderUID = _renderUID;
            type = _type;
            uid = _uid;
            scale = _scale;
            divider = _divider;
            asyncBind = _asyncBind;
            this.x = x;
            this.y = y;
            this.isCloneItem = isClone;
        }

        /// <summary>
        /// Overloads are told apart only by count and type. Three ints after the type select this
        /// uid form. Four select groupIndex and itemIndex, five select the edit-mode indexes, and
        /// six select the size form.
        /// </summary>
        public MainEvent(int _renderUID, EType _type, int _uid)
        {
            this.renderUID = _renderUID;
            type = _type;
            uid = _uid;
        }

        public MainEvent(int _renderUID, EType _type, int _uid, int _groupIndex, int _itemIndex, bool _asyncBind)
        {
            this.renderUID = _renderUID;
            type = _type;
            uid = _uid;
            groupIndex = _groupIndex;
            itemIndex = _itemIndex;
            asyncBind = _asyncBind;
        }

        public MainEvent(int _renderUID, EType _type, int _groupIndex, int _itemIndex, int _width, int _height)
        {
            this.renderUID = _renderUID;
            type = _type;
            groupIndex = _groupIndex;
            itemIndex = _itemIndex;
            width = _width;
            height = _height;
        }

        public MainEvent(int _renderUID, EType _type, int _groupIndex, int _itemIndex)
        {
            this.renderUID = _renderUID;
            type = _type;
            groupIndex = _groupIndex;
            itemIndex = _itemIndex;
        }

        public MainEvent(int _renderUID, EType _type, int _editModeGroupIndex, int _editModeFromItemIndex, int _editModeToItemIndex)
        {
            this.renderUID = _renderUID;
            type = _type;
            this.editModeGroupIndex = _editModeGroupIndex;
            this.editModeFromItemIndex = _editModeFromItemIndex;
            this.editModeToItemIndex = _editModeToItemIndex;

        }
    }
}
