using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// LinearView: a horizontal list of groups of items whose data and views come from a LinearBridge.
    /// Items are laid out one after another (itemSpace between items, groupSpace between groups) inside
    /// itemGroup, which scrolls inside scrollArea. Only the items in the visible part are loaded; the others
    /// go to the recycle bin. Left/Right move the focus item by item, the page keys move by a page,
    /// Return clicks the focused item.
    /// </summary>
    public partial class LinearView : Control
    {
        private const int BASIC_DURATION = 333;
        private const float EPSINON = 0.0001f;

        /// <summary>The attributes of a LinearView: spaces, paddings, divider and arrow images, fixed first group.</summary>
        public new class Attributes : Control.Attributes
        {
            public Attributes() { }

            public Attributes(Attributes attrs) : base(attrs)
            {
                ItemSpace = attrs.ItemSpace;
                GroupSpace = attrs.GroupSpace;
                ListLeftPadding = attrs.ListLeftPadding;
                ListRightPadding = attrs.ListRightPadding;
                HasFixArea = attrs.HasFixArea;
                IsLastItemDividerEnable = attrs.IsLastItemDividerEnable;
                ItemDividerURL = attrs.ItemDividerURL;
                GroupDividerURL = attrs.GroupDividerURL;
                LeftArrowURL = attrs.LeftArrowURL;
                RightArrowURL = attrs.RightArrowURL;
            }

            public int ItemSpace { get; set; }
            public int GroupSpace { get; set; }
            public float ListLeftPadding { get; set; }
            public float ListRightPadding { get; set; }
            /// <summary>The first group stays in place while the other groups scroll.</summary>
            public bool HasFixArea { get; set; }
            public bool IsLastItemDividerEnable { get; set; }
            public string ItemDividerURL { get; set; }
            public string GroupDividerURL { get; set; }
            public string LeftArrowURL { get; set; }
            public string RightArrowURL { get; set; }

            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        /// <summary>The state of the list: Moving while an item is being moved (move mode).</summary>
        public new enum States
        {
            Normal,
            Focused,
            Moving,
        }

        /// <summary>What a list event reports.</summary>
        public enum ListEventType
        {
            FocusChanged,
            ItemClicked,
            PageMoveSuccess,
            PageToEnd,
            AppearFinished,
            MoveModeCanceled,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
            /// <summary>For page moves: 1 to the right, -1 to the left.</summary>
            public int Param { get; set; }
        }

        /// <summary>Focus changes, clicks, page moves and animation ends of the list.</summary>
        public event EventHandler<ListEventArgs> ListEvent;

        /// <summary>One item: its place (rect, in item-group coordinates from the leading edge), its view while loaded, its divider.</summary>
        public class Item
        {
            public int index;
            public int groupIndex;
            public Rect rect = new Rect(0, 0, 0, 0);
            public View itemView;
            public View divider;
            public ImageView dividerContent;
            public Animation dividerPosXAni;
            public Animation itemPosXAni;

            public void ShowDivider() => divider?.Show();

            public void HideDivider() => divider?.Hide();
        }

        /// <summary>One group: its items, its place, its divider and title.</summary>
        public class Group
        {
            private readonly LinearView owner;
            private readonly List<Item> itemList = new List<Item>();

            public int index;
            public Rect rect = new Rect(0, 0, 0, 0);
            public View divider;
            public ImageView dividerContent;
            public TextLabel title;

            internal Group(LinearView owner, int index)
            {
                this.owner = owner;
                this.index = index;
            }

            public List<Item> ItemList => itemList;
            public int ItemCount => itemList.Count;
            public int LastItemIndex => itemList.Count - 1;
            public Item LastItem => itemList.LastOrDefault();
            public float EndPos => rect.X + rect.W;

            public Item GetItem(int itemIndex) => (itemIndex >= 0 && itemIndex < itemList.Count) ? itemList[itemIndex] : null;

            public void AddItem(Item item) => itemList.Add(item);

            public void InsertItem(int itemIndex, Item item) => itemList.Insert(itemIndex, item);

            public void RemoveItem(Item item) => itemList.Remove(item);

            /// <summary>Places the divider: before the group, or after it for the fixed first group.</summary>
            public void ResetDividerPosition(float offset, bool withAni, bool isRTL, bool isFocusMove)
            {
                if (divider == null)
                {
                    return;
                }
                float x = owner.IsGroupDividerRight(index) ? EndPos + owner.groupSpace / 2.0f : rect.X - owner.groupSpace / 2.0f;
                divider.PositionX = PlaceX(divider, x + offset, isRTL);
            }

            /// <summary>Places the title above the group's first item.</summary>
            public void ResetTitlePosition(float offset, bool withAni, bool isRTL)
            {
                if (title != null)
                {
                    title.PositionX = PlaceX(title, rect.X + offset, isRTL);
                }
            }

            /// <summary>Places the loaded item views; items after fromIndex (all for -1) get the offset.</summary>
            public void ResetItemsPosition(float offset, bool withAni, int fromIndex, bool isRTL, bool isFocusMove)
            {
                foreach (Item item in itemList)
                {
                    if (item.itemView != null)
                    {
                        float delta = (item.index > fromIndex) ? offset : 0.0f;
                        item.itemView.PositionX = PlaceX(item.itemView, item.rect.X + delta, isRTL);
                    }
                }
            }

            private static float PlaceX(View view, float x, bool isRTL)
            {
                view.ParentOrigin = isRTL ? Tizen.NUI.ParentOrigin.TopRight : Tizen.NUI.ParentOrigin.TopLeft;
                return isRTL ? -view.SizeWidth - x : x;
            }
        }

        /// <summary>A run of items from (startGroupIndex, startItemIndex) to (endGroupIndex, endItemIndex).</summary>
        private class Range
        {
            public int startGroupIndex;
            public int startItemIndex;
            public int endGroupIndex;
            public int endItemIndex;
        }

        private LinearBridge itemBridge;
        private readonly List<Group> groupList = new List<Group>();
        private readonly HashSet<Item> loadedItemSet = new HashSet<Item>();
        private readonly Dictionary<View, Item> viewItemMap = new Dictionary<View, Item>();
        private readonly TapGestureDetector itemTapDetector = new TapGestureDetector();
        private readonly TapGestureDetector arrowTapDetector = new TapGestureDetector();

        private readonly View scrollArea = new View() { Name = "LinearViewScrollArea" };
        private readonly View itemGroup = new View() { Name = "LinearViewItemGroup" };
        private Rect itemGroupRect = new Rect(0, 0, 0, 0);
        private Rect scrollRange = new Rect(0, 0, 0, 0);

        private States CurrentState { get; set; } = States.Normal;
        private int curFocusGroupIndex = 0;
        private int curFocusItemIndex = 0;
        private int tagFocusGroupIndex = 0;
        private int tagFocusItemIndex = 0;
        private int NextFocusGroupIndex { get; set; }
        private int NextFocusItemIndex { get; set; }
        private Item curFocusItem;
        private Item jumpToItem;
        private int originalGroupIndex = -1;
        private int originalItemIndex = -1;
        private int deleteNextGroupIndex = -1;
        private int deleteNextItemIndex = -1;
        private View deleteAniView;
        private int deleteViewType;

        private int itemSpace;
        private int groupSpace;
        private int fixAreaItemSpace;
        private float listLeftPadding;
        private float listRightPadding;
        private bool hasFixArea;
        private bool isLastItemdividerEnable;
        private string itemDividerURL;
        private string highContrastItemDividerURL;
        private Size itemDividerSize = new Size(2, 0);
        private float itemDividerPosY;
        private string groupDividerURL;
        private string highContrastGroupDividerURL;
        private string leftArrowURL;
        private string rightArrowURL;
        private string highContrastLeftArrowURL = "";
        private string highContrastRightArrowURL = "";
        private ImageView leftArrow;
        private ImageView rightArrow;
        private View movingIndicator;

        private bool isAnimationEnable = true;
        private bool isPageMoved;
        private bool isNeedScrollAni;
        private bool isMoveEnabled;
        private bool isAppearAnimationPlayed;
        private float itemGroupScrollOffset;
        private int focusOutDuration = BASIC_DURATION;
        private AlphaFunction focusOutAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2);

        private int viewTypeCount = 0;
        private List<View>[] recycledViews = new List<View>[0];
        private readonly List<View> recycledDividers = new List<View>();

        private readonly Animation scrollAni = new Animation(BASIC_DURATION);
        private readonly Animation itemAni = new Animation(BASIC_DURATION);
        private readonly PhysicsAnimation bounceAni = new PhysicsAnimation();
        private readonly AnimationPlayer remindAni = new AnimationPlayer(BASIC_DURATION, AnimatorType.NUIAnimator);
        private readonly Animation leadFloatingAni = new Animation(BASIC_DURATION);
        private readonly Animation floatingAni = new Animation(BASIC_DURATION);
        private readonly Animation scrollBarOpacityAni = new Animation(BASIC_DURATION);
        private readonly Animation jumpFocusAni = new Animation(BASIC_DURATION);
        private readonly Animation appearAnimation = new Animation(Constants.DURATION_APPEAR_OPACITY);
        private Animation ambientAppearAnimation;
        private readonly Animation cancelMovingAni = new Animation(BASIC_DURATION);
        private readonly AnimationPlayer deleteAnimation = new AnimationPlayer(BASIC_DURATION, AnimatorType.NUIAnimator);
        private readonly AnimationPlayer toHomeAnimation = new AnimationPlayer(BASIC_DURATION, AnimatorType.NUIAnimator);
        private readonly Timer remindTimer = new Timer(3000);
        private readonly Timer loopRemindTimer = new Timer(5000);

        public LinearView(Attributes attrs = null) : base(attrs, "LinearView")
        {
            Focusable = true;
            Add(scrollArea);
            scrollArea.Add(itemGroup);
            SetViewTypeCount(1);

            itemTapDetector.Detected += OnItemTapGestureDetected;
            arrowTapDetector.Detected += OnArrowTapGestureDetected;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            Relayout += OnListRelayout;
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
            AccessibilityManager.Instance.HighContrastChanged += OnHighContrastChanged;

            scrollAni.Finished += OnScrollAniFinished;
            itemAni.Finished += OnItemAniFinished;
            bounceAni.Finished += OnBounceAniFinished;
            remindAni.Finished += OnRemindAniFinished;
            leadFloatingAni.Finished += OnLeadFloatingAniFinished;
            floatingAni.Finished += OnFloatingAniFinished;
            scrollBarOpacityAni.Finished += OnScrollBarOpacityAniFinished;
            jumpFocusAni.Finished += OnJumpFocusAniFinished;
            appearAnimation.Finished += OnAppearAnimationFinished;
            cancelMovingAni.Finished += OnCancelMovingAniFinished;
            deleteAnimation.Finished += OnDeleteAnimationFinished;
            toHomeAnimation.Finished += OnToHomeAnimationFinished;
            remindTimer.Tick += OnReminderTimer;
            loopRemindTimer.Tick += OnLoopReminderTimer;

            IsRTL = SystemProperty.Instance.UIDirection == UIDirection.RTL;
            IsHighContrast = SystemProperty.Instance.HighContrast;
        }

        protected override void OnUpdate(Control.Attributes attrs)
        {
            if (!(attrs is Attributes listAttrs))
            {
                return;
            }
            itemSpace = listAttrs.ItemSpace;
            fixAreaItemSpace = listAttrs.ItemSpace;
            groupSpace = listAttrs.GroupSpace;
            listLeftPadding = listAttrs.ListLeftPadding;
            listRightPadding = listAttrs.ListRightPadding;
            hasFixArea = listAttrs.HasFixArea;
            isLastItemdividerEnable = listAttrs.IsLastItemDividerEnable;
            itemDividerURL = listAttrs.ItemDividerURL;
            groupDividerURL = listAttrs.GroupDividerURL;
            leftArrowURL = listAttrs.LeftArrowURL;
            rightArrowURL = listAttrs.RightArrowURL;
        }

        /// <summary>Width kept free of focus at both ends of the list.</summary>
        public float FocusRangeWidth { get; set; }

        /// <summary>The group of the focused item.</summary>
        public int FocusedGroupIndex => curFocusGroupIndex;

        /// <summary>The focused item within its group.</summary>
        public int FocusedItemIndex => curFocusItemIndex;

        /// <summary>Gives the list its data; the list is loaded again from it.</summary>
        public void SetBridge(LinearBridge bridge)
        {
            if (itemBridge != null)
            {
                itemBridge.DataChangeEvent -= OnDataChange;
                UnloadAllItem();
                ClearRecycleBin();
            }
            itemBridge = bridge;
            curFocusGroupIndex = curFocusItemIndex = 0;
            if (itemBridge == null)
            {
                return;
            }
            itemBridge.DataChangeEvent += OnDataChange;
            SetViewTypeCount(itemBridge.GetItemTypeCount());
            InitLoad();
        }

        /// <summary>Ends move mode; MoveModeCanceled follows when the cancel animation ends.</summary>
        public void CancelMoveMode()
        {
            if (CurrentState != States.Moving)
            {
                return;
            }
            isMoveEnabled = false;
            originalGroupIndex = originalItemIndex = -1;
            movingIndicator?.Hide();
            CurrentState = HasFocus() ? States.Focused : States.Normal;
            cancelMovingAni.Clear();
            cancelMovingAni.Play();
        }

        public override bool OnKey(Key key)
        {
            if (key == null || key.State != Key.StateType.Down || itemBridge == null || GetGroupCount() == 0)
            {
                return false;
            }
            switch (key.KeyPressedName)
            {
                case "Left":
                    return MoveFocusByKey(IsRTL);
                case "Right":
                    return MoveFocusByKey(!IsRTL);
                case "XF86UpPage":
                    PageMove(IsRTL);
                    return true;
                case "XF86DownPage":
                    PageMove(!IsRTL);
                    return true;
                case "Return":
                    if (CurrentState == States.Moving)
                    {
                        CancelMoveMode();
                    }
                    else
                    {
                        SendListEvent(ListEventType.ItemClicked, curFocusGroupIndex, curFocusItemIndex);
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>One step to the next (or previous) item, crossing groups; at the list ends the list bounces and the key is not used.</summary>
        private bool MoveFocusByKey(bool toNext)
        {
            if (!HasFocused() || isPageMoved || !IsNeedFocusMove())
            {
                return HasFocused();
            }
            int groupIndex = curFocusGroupIndex;
            int itemIndex = curFocusItemIndex;
            if (toNext)
            {
                if (IsLast(groupIndex, itemIndex))
                {
                    PlayBounceAni();
                    return false;
                }
                if (itemIndex < GetItemCount(groupIndex) - 1)
                {
                    itemIndex++;
                }
                else
                {
                    groupIndex++;
                    itemIndex = 0;
                }
            }
            else
            {
                if (IsFirst(groupIndex, itemIndex))
                {
                    PlayBounceAni();
                    return false;
                }
                if (itemIndex > 0)
                {
                    itemIndex--;
                }
                else
                {
                    groupIndex--;
                    itemIndex = GetItemCount(groupIndex) - 1;
                }
            }
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);
            float x = itemGroupRect.X;
            if (IsNeedScroll(false, groupIndex, itemIndex, out Position pos, true))
            {
                x = pos.X;
            }
            MoveFocusTo(groupIndex, itemIndex, isAnimationEnable, x);
            return true;
        }

        private bool IsNeedFocusMove()
        {
            return !isAppearAnimationPlayed && deleteAnimation.State != AnimationPlayer.States.Playing;
        }

        private void PlayBounceAni()
        {
            StopRemindTimer();
            bounceAni.Clear();
            bounceAni.Play();
        }

        private void OnFocusGained(object source, EventArgs e)
        {
            if (CurrentState != States.Normal)
            {
                return;
            }
            CurrentState = States.Focused;
            if (!IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                curFocusGroupIndex = curFocusItemIndex = 0;
            }
            SetCurFocusIndex(curFocusGroupIndex, curFocusItemIndex);
            ScaleItem(curFocusGroupIndex, curFocusItemIndex, true, false, false);
            MoveRightItems(curFocusGroupIndex, curFocusItemIndex, GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex), false, false);
            ShowArrow();
            ResetRemindTimer();
        }

        private void OnFocusLost(object source, EventArgs e)
        {
            if (CurrentState == States.Moving)
            {
                CancelMoveMode();
            }
            StopRemindTimer();
            StopRemindAni();
            ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, false, false);
            MoveRightItems(curFocusGroupIndex, curFocusItemIndex, 0.0f, false, false);
            CurrentState = States.Normal;
            leftArrow?.Hide();
            rightArrow?.Hide();
        }

        private void OnHighContrastChanged(object sender, EventArgs e)
        {
            HighContrastChanged();
        }

        private bool HasFocused() => CurrentState == States.Focused || CurrentState == States.Moving;

        private void SendListEvent(ListEventType type, int groupIndex, int itemIndex, int param = 0)
        {
            ListEvent?.Invoke(this, new ListEventArgs { EventType = type, GroupIndex = groupIndex, ItemIndex = itemIndex, Param = param });
        }

        #region Groups and items
        private int GetGroupCount() => groupList.Count;

        private Group GetGroup(int groupIndex) => (groupIndex >= 0 && groupIndex < groupList.Count) ? groupList[groupIndex] : null;

        private int GetItemCount(int groupIndex) => GetGroup(groupIndex)?.ItemCount ?? 0;

        private Item GetItem(int groupIndex, int itemIndex) => GetGroup(groupIndex)?.GetItem(itemIndex);

        private bool IsItemIndexValid(int groupIndex, int itemIndex) => GetItem(groupIndex, itemIndex) != null;

        private bool IsFirst(int groupIndex, int itemIndex) => groupIndex == 0 && itemIndex == 0;

        private bool IsLast(int groupIndex, int itemIndex) => groupIndex == groupList.Count - 1 && itemIndex == GetGroup(groupIndex).LastItemIndex;

        private bool IsGroupDividerRight(int groupIndex) => hasFixArea && groupIndex == 0;

        /// <summary>Whether the item stands after (g, i) in list order.</summary>
        private static bool IsAfter(Item item, int groupIndex, int itemIndex) =>
            item.groupIndex > groupIndex || (item.groupIndex == groupIndex && item.index > itemIndex);

        private void SetCurFocusIndex(int groupIndex, int itemIndex)
        {
            curFocusGroupIndex = groupIndex;
            curFocusItemIndex = itemIndex;
            curFocusItem = GetItem(groupIndex, itemIndex);
        }

        private Size GetEnlargeSize(int groupIndex, int itemIndex) => itemBridge?.GetFocusedSize(groupIndex, itemIndex);

        /// <summary>How far the items after the focused item move while it has its focused size.</summary>
        private float GetPositionMoveOffset(int groupIndex, int itemIndex)
        {
            Item item = GetItem(groupIndex, itemIndex);
            Size focused = GetEnlargeSize(groupIndex, itemIndex);
            if (item == null || focused == null || !HasFocused())
            {
                return 0.0f;
            }
            return focused.Width - item.rect.W;
        }

        /// <summary>The offset of an item's divider: items from the focused one on move by the focus offset.</summary>
        private float GetItemPositionOffset(Item item)
        {
            if (!HasFocused() || (item.groupIndex == curFocusGroupIndex && item.index < curFocusItemIndex) || item.groupIndex < curFocusGroupIndex)
            {
                return 0.0f;
            }
            return GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
        }

        /// <summary>Builds the groups and items from the bridge and lays them out (rects only).</summary>
        private void BuildGroups()
        {
            groupList.Clear();
            int groupCount = itemBridge.GetGroupCount();
            for (int g = 0; g < groupCount; g++)
            {
                Group group = new Group(this, g);
                int itemCount = itemBridge.GetItemCount(g);
                for (int i = 0; i < itemCount; i++)
                {
                    Size size = itemBridge.GetNormalSize(g, i);
                    group.AddItem(new Item() { index = i, groupIndex = g, rect = new Rect(0, 0, size.Width, size.Height) });
                }
                groupList.Add(group);
            }
            LayoutGroups();
        }

        /// <summary>Places groups and items one after another from their widths; the fixed group has its own place.</summary>
        private void LayoutGroups()
        {
            float x = 0;
            for (int g = 0; g < groupList.Count; g++)
            {
                Group group = groupList[g];
                group.index = g;
                if (hasFixArea && g == 1)
                {
                    x = 0;
                }
                else if (g > 0)
                {
                    x += groupSpace;
                }
                group.rect.X = x;
                group.rect.H = SizeHeight;
                int space = (hasFixArea && g == 0) ? fixAreaItemSpace : itemSpace;
                float start = x;
                foreach (Item item in group.ItemList)
                {
                    item.groupIndex = g;
                    item.index = group.ItemList.IndexOf(item);
                    item.rect.X = x;
                    x += item.rect.W + space;
                }
                if (group.ItemCount > 0)
                {
                    x -= space;
                }
                group.rect.W = x - start;
            }
            Group last = groupList.LastOrDefault();
            itemGroupRect.W = (last == null || (hasFixArea && groupList.Count == 1)) ? 0 : last.EndPos;
            itemGroupRect.H = SizeHeight;
            itemGroup.Size = new Size(itemGroupRect.W, SizeHeight);
        }

        /// <summary>Loads the list from the bridge: groups, items, the visible views, the focus.</summary>
        private void InitLoad()
        {
            if (itemBridge == null)
            {
                return;
            }
            StopRemindTimer();
            UnloadAllItem();
            BuildGroups();
            scrollArea.Size = new Size(SizeWidth, SizeHeight);
            if (hasFixArea && groupList.Count > 0)
            {
                scrollArea.SizeWidth = Math.Max(0, SizeWidth - (GetGroup(0).EndPos + groupSpace));
                scrollArea.PositionX = IsRTL ? 0 : GetGroup(0).EndPos + groupSpace;
            }
            scrollRange = new Rect(FocusRangeWidth, 0.0f, scrollArea.SizeWidth - FocusRangeWidth * 2.0f, SizeHeight);
            foreach (Group group in groupList)
            {
                AddGroupDecorations(group);
            }
            if (!IsItemIndexValid(tagFocusGroupIndex, tagFocusItemIndex))
            {
                tagFocusGroupIndex = tagFocusItemIndex = 0;
            }
            SetCurFocusIndex(tagFocusGroupIndex, tagFocusItemIndex);
            itemGroupRect.X = 0;
            if (IsNeedScroll(false, curFocusGroupIndex, curFocusItemIndex, out Position pos, true))
            {
                itemGroupRect.X = pos.X;
            }
            Load();
            AdjustElementsPosition(false);
            if (HasFocused())
            {
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, true, false, false);
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex), false, false);
            }
        }

        /// <summary>Drops the current layout, so that the next load builds it again from the bridge.</summary>
        private void RequestLayout()
        {
            StopRemindTimer();
            UnloadAllItem();
        }

        private void AddGroupDecorations(Group group)
        {
            View parent = (hasFixArea && group.index == 0) ? this : itemGroup;
            string titleText = itemBridge.GetGroupTitle(group.index);
            if (titleText != null && group.title == null)
            {
                group.title = new TextLabel(titleText) { Name = "LinearViewGroupTitle" };
                parent.Add(group.title);
            }
            bool needDivider = (group.index > 0 && !(hasFixArea && group.index == 1)) || IsGroupDividerRight(group.index);
            if (groupDividerURL != null && needDivider && group.divider == null)
            {
                group.divider = new View() { Size = new Size(groupSpace, SizeHeight) };
                group.dividerContent = new ImageView() { Size = new Size(itemDividerSize.Width, SizeHeight) };
                group.dividerContent.SetImage((IsHighContrast && highContrastGroupDividerURL != null) ? highContrastGroupDividerURL : groupDividerURL);
                group.divider.Add(group.dividerContent);
                (IsGroupDividerRight(group.index) ? this : itemGroup).Add(group.divider);
            }
        }

        /// <summary>Unloads every item view (they go back to the bridge) and drops the groups.</summary>
        private void UnloadAllItem()
        {
            foreach (Item item in loadedItemSet.ToList())
            {
                UnloadItem(item, false);
            }
            foreach (Group group in groupList)
            {
                group.divider?.Unparent();
                group.divider?.Dispose();
                group.title?.Unparent();
                group.title?.Dispose();
            }
            groupList.Clear();
            curFocusItem = null;
        }

        /// <summary>The items whose rect meets the area (in item-group coordinates).</summary>
        private Range GetNextLoadedRange(Rect area, bool includePartial)
        {
            Range range = null;
            for (int g = 0; g < groupList.Count; g++)
            {
                if (hasFixArea && g == 0)
                {
                    continue;
                }
                foreach (Item item in groupList[g].ItemList)
                {
                    float start = item.rect.X;
                    float end = item.rect.X + item.rect.W;
                    bool inside = includePartial ? (end > area.X && start < area.X + area.W) : (start >= area.X && end <= area.X + area.W);
                    if (!inside)
                    {
                        continue;
                    }
                    if (range == null)
                    {
                        range = new Range() { startGroupIndex = g, startItemIndex = item.index };
                    }
                    range.endGroupIndex = g;
                    range.endItemIndex = item.index;
                }
            }
            return range ?? new Range();
        }

        /// <summary>The first and last items that are on screen now.</summary>
        private void GetOnScreenRange(out int startGroupIndex, out int startItemIndex, out int endGroupIndex, out int endItemIndex)
        {
            Range range = GetNextLoadedRange(new Rect(-itemGroupRect.X, 0, scrollArea.SizeWidth, SizeHeight), true);
            startGroupIndex = range.startGroupIndex;
            startItemIndex = range.startItemIndex;
            endGroupIndex = range.endGroupIndex;
            endItemIndex = range.endItemIndex;
        }

        /// <summary>Loads the views of the items that are on screen (the fixed group always) and recycles the others.</summary>
        private void Load()
        {
            if (itemBridge == null)
            {
                return;
            }
            float left = -itemGroupRect.X;
            float right = left + scrollArea.SizeWidth;
            foreach (Group group in groupList)
            {
                foreach (Item item in group.ItemList)
                {
                    bool fixedItem = hasFixArea && group.index == 0;
                    bool visible = fixedItem || (item.rect.X + item.rect.W > left && item.rect.X < right) || item == curFocusItem;
                    if (visible)
                    {
                        LoadItem(item);
                    }
                    else if (item.itemView != null)
                    {
                        UnloadItem(item, true);
                    }
                }
            }
        }

        /// <summary>Gives the item its view (a recycled one filled again, or a new one from the bridge) and places it.</summary>
        private void LoadItem(Item item)
        {
            if (item == null || itemBridge == null)
            {
                return;
            }
            View parent = (hasFixArea && item.groupIndex == 0) ? this : itemGroup;
            if (item.itemView == null)
            {
                View view = GetRecycleView(item.groupIndex, item.index);
                if (view != null)
                {
                    itemBridge.UpdateItem(item.groupIndex, item.index, view);
                }
                else
                {
                    view = itemBridge.GetItemView(item.groupIndex, item.index);
                }
                if (view == null)
                {
                    return;
                }
                item.itemView = view;
                if (view.GetParent() != parent)
                {
                    view.Unparent();
                    parent.Add(view);
                }
                loadedItemSet.Add(item);
                viewItemMap[view] = item;
                itemTapDetector.Attach(view);
                item.itemPosXAni = new Animation(BASIC_DURATION) { DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2) };
                if (view is Control control)
                {
                    control.VoiceIndex.TargetControl = this;
                    control.VoiceIndex.IndexOfYAxis = item.index;
                }
            }
            bool focused = HasFocused() && item == curFocusItem;
            Size size = focused ? (GetEnlargeSize(item.groupIndex, item.index) ?? new Size(item.rect.W, item.rect.H)) : new Size(item.rect.W, item.rect.H);
            item.itemView.Size = size;
            float delta = (HasFocused() && IsAfter(item, curFocusGroupIndex, curFocusItemIndex)) ? GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex) : 0.0f;
            item.itemView.Position = new Position(GetElementPositionX(item.itemView, item.rect.X + delta), item.rect.Y);
            if (item.divider == null)
            {
                AddItemDivider(item);
            }
        }

        /// <summary>Takes the view from the item: to the recycle bin, to the delete animation, or back to the bridge.</summary>
        private void UnloadItem(Item item, bool isRecycle, bool withAni = false)
        {
            if (item?.itemView == null)
            {
                return;
            }
            View view = item.itemView;
            loadedItemSet.Remove(item);
            viewItemMap.Remove(view);
            itemTapDetector.Detach(view);
            if (item.divider != null)
            {
                item.divider.Unparent();
                AddRecycleDivider(item.divider);
                item.divider = null;
                item.dividerContent = null;
            }
            item.itemPosXAni?.Stop();
            item.itemPosXAni = null;
            if (withAni)
            {
                deleteAniView = view;
                deleteViewType = itemBridge.GetItemType(item.groupIndex, item.index);
            }
            else if (isRecycle && itemBridge.GetItemType(item.groupIndex, item.index) < viewTypeCount)
            {
                AddRecycleView(item.groupIndex, item.index, view);
            }
            else
            {
                view.Unparent();
                itemBridge.UnloadItemByViewType(itemBridge.GetItemType(item.groupIndex, item.index), view);
            }
            item.itemView = null;
        }

        private void UpdateItem(int groupIndex, int itemIndex)
        {
            Item item = GetItem(groupIndex, itemIndex);
            if (item?.itemView != null)
            {
                itemBridge.UpdateItem(groupIndex, itemIndex, item.itemView);
            }
        }

        /// <summary>Places every loaded view, divider and title again; with needUpdateItem the bridge fills the views again.</summary>
        private void AdjustElementsPosition(bool needUpdateItem)
        {
            LayoutGroups();
            float offset = HasFocused() ? GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex) : 0.0f;
            foreach (Group group in groupList)
            {
                if (group.divider == null || group.title == null)
                {
                    AddGroupDecorations(group);
                }
                bool afterFocus = HasFocused() && group.index > curFocusGroupIndex;
                group.ResetDividerPosition(afterFocus ? offset : 0.0f, false, IsRTL, false);
                group.ResetTitlePosition(afterFocus ? offset : 0.0f, false, IsRTL);
                foreach (Item item in group.ItemList)
                {
                    if (item.itemView == null)
                    {
                        continue;
                    }
                    if (needUpdateItem)
                    {
                        itemBridge.UpdateItem(item.groupIndex, item.index, item.itemView);
                    }
                    float delta = (HasFocused() && IsAfter(item, curFocusGroupIndex, curFocusItemIndex)) ? offset : 0.0f;
                    item.itemView.PositionX = GetElementPositionX(item.itemView, item.rect.X + delta);
                    if (item.divider != null)
                    {
                        item.divider.PositionX = GetElementPositionX(item.divider, item.rect.X + item.rect.W + GetItemPositionOffset(item));
                    }
                }
            }
            itemGroup.SizeWidth = itemGroupRect.W;
            itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
            UpdateMovingIndicator();
            ShowArrow();
        }

        /// <summary>Moves the groups after groupIndex (and their items) by delta.</summary>
        private void ShiftRightGroups(int groupIndex, float delta)
        {
            for (int g = groupIndex + 1; g < groupList.Count; g++)
            {
                Group group = groupList[g];
                group.rect.X += delta;
                foreach (Item item in group.ItemList)
                {
                    item.rect.X += delta;
                }
            }
            itemGroupRect.W += delta;
            itemGroup.SizeWidth = itemGroupRect.W;
        }

        /// <summary>Appends an item of the given size to the group (a new group when groupIndex is the group count).</summary>
        private void AddItemToLast(float width, float height, int groupIndex)
        {
            Group group = GetGroup(groupIndex);
            if (group == null)
            {
                group = new Group(this, groupList.Count);
                groupList.Add(group);
            }
            int space = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
            float x = group.ItemCount == 0 ? group.rect.X : group.EndPos + space;
            float delta = group.ItemCount == 0 ? width : width + space;
            group.AddItem(new Item() { index = group.ItemCount, groupIndex = groupIndex, rect = new Rect(x, 0, width, height) });
            group.rect.W += delta;
            ShiftRightGroups(groupIndex, delta);
        }

        /// <summary>Inserts an item from the bridge at (g, i): the items after it move right and the focus index follows its item.</summary>
        private void CommonInsert(int groupIndex, int itemIndex)
        {
            Group group = GetGroup(groupIndex);
            Item next = group.GetItem(itemIndex);
            Size size = itemBridge.GetNormalSize(groupIndex, itemIndex);
            int space = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
            float delta = size.Width + space;
            group.InsertItem(itemIndex, new Item() { index = itemIndex, groupIndex = groupIndex, rect = new Rect(next.rect.X, 0, size.Width, size.Height) });
            for (int i = itemIndex + 1; i < group.ItemCount; i++)
            {
                Item item = group.GetItem(i);
                item.index = i;
                item.rect.X += delta;
                if (item.itemView is Control control)
                {
                    control.VoiceIndex.IndexOfYAxis = i;
                }
            }
            group.rect.W += delta;
            ShiftRightGroups(groupIndex, delta);
            if (curFocusGroupIndex == groupIndex && itemIndex <= curFocusItemIndex)
            {
                curFocusItemIndex++;
            }
            tagFocusGroupIndex = curFocusGroupIndex;
            tagFocusItemIndex = curFocusItemIndex;
        }

        /// <summary>Inserts a group from the bridge at groupIndex.</summary>
        private void InsertGroup(int groupIndex, bool needUpdateItem)
        {
            Group group = new Group(this, groupIndex);
            int itemCount = itemBridge.GetItemCount(groupIndex);
            for (int i = 0; i < itemCount; i++)
            {
                Size size = itemBridge.GetNormalSize(groupIndex, i);
                group.AddItem(new Item() { index = i, groupIndex = groupIndex, rect = new Rect(0, 0, size.Width, size.Height) });
            }
            groupList.Insert(Math.Min(Math.Max(groupIndex, 0), groupList.Count), group);
            if (curFocusGroupIndex >= groupIndex && groupList.Count > 1)
            {
                curFocusGroupIndex++;
            }
            tagFocusGroupIndex = curFocusGroupIndex;
            LayoutGroups();
            Load();
            AdjustElementsPosition(needUpdateItem);
        }

        /// <summary>Removes the group at groupIndex with its views; the focus stays on its item or moves to the nearest one.</summary>
        private void DeleteGroup(int groupIndex, bool needUpdateItem)
        {
            Group group = GetGroup(groupIndex);
            if (group == null)
            {
                return;
            }
            foreach (Item item in group.ItemList.ToList())
            {
                UnloadItem(item, true);
            }
            group.divider?.Unparent();
            group.title?.Unparent();
            groupList.Remove(group);
            if (curFocusGroupIndex > groupIndex)
            {
                curFocusGroupIndex--;
            }
            else if (curFocusGroupIndex == groupIndex)
            {
                curFocusGroupIndex = Math.Min(groupIndex, groupList.Count - 1);
                curFocusItemIndex = 0;
            }
            if (curFocusGroupIndex < 0)
            {
                curFocusGroupIndex = 0;
            }
            SetCurFocusIndex(curFocusGroupIndex, curFocusItemIndex);
            tagFocusGroupIndex = curFocusGroupIndex;
            tagFocusItemIndex = curFocusItemIndex;
            LayoutGroups();
            Load();
            AdjustElementsPosition(needUpdateItem);
        }

        /// <summary>Adds an item to the group and plays the to-home animation on it.</summary>
        private void AddToHome(int groupIndex)
        {
            AddItem(groupIndex);
            PlayToHomeAnimation(GetGroup(groupIndex)?.LastItem);
        }

        /// <summary>Inserts an item at (g, i) and plays the to-home animation on it.</summary>
        private void InsertToHome(int groupIndex, int itemIndex)
        {
            InsertItem(groupIndex, itemIndex, true);
            PlayToHomeAnimation(GetItem(groupIndex, itemIndex));
        }

        private void PlayToHomeAnimation(Item item)
        {
            toHomeAnimation.Clear();
            if (item?.itemView != null)
            {
                item.itemView.Opacity = 0.0f;
                toHomeAnimation.AnimateTo(item.itemView, "Opacity", 1.0f);
            }
            toHomeAnimation.Play();
        }

        private void PlayDeleteAnimation()
        {
            deleteAnimation.Clear();
            if (deleteAniView != null)
            {
                deleteAnimation.AnimateTo(deleteAniView, "Opacity", 0.0f);
            }
            deleteAnimation.Play();
        }

        private void StopDeleteAni()
        {
            if (deleteAnimation.State == AnimationPlayer.States.Playing)
            {
                deleteAnimation.Stop();
                OnDeleteAnimationFinished(deleteAnimation, EventArgs.Empty);
            }
        }
        #endregion

        #region Focus moves and scrolling
        /// <summary>
        /// Whether the item at (g, i) needs the list to scroll so that it is inside the focus range; pos is the
        /// item group's new X. useNormalSize measures the item at its normal width (else at its focused width);
        /// keepInList keeps the list's ends from leaving the scroll area.
        /// </summary>
        private bool IsNeedScroll(bool useNormalSize, int groupIndex, int itemIndex, out Position pos, bool keepInList)
        {
            pos = new Position(itemGroupRect.X, itemGroupRect.Y);
            Item item = GetItem(groupIndex, itemIndex);
            if (item == null || (hasFixArea && groupIndex == 0))
            {
                return false;
            }
            Size focused = GetEnlargeSize(groupIndex, itemIndex);
            float width = (useNormalSize || focused == null) ? item.rect.W : focused.Width;
            float left = Math.Max(scrollRange.X, listLeftPadding);
            float right = Math.Min(scrollRange.X + scrollRange.W, scrollArea.SizeWidth - listRightPadding);
            float start = item.rect.X + itemGroupRect.X;
            float end = start + width;
            float x = itemGroupRect.X;
            if (start < left)
            {
                x += left - start;
            }
            else if (end > right)
            {
                x -= end - right;
            }
            if (keepInList)
            {
                float contentWidth = itemGroupRect.W + (width - item.rect.W);
                float min = Math.Min(0.0f, scrollArea.SizeWidth - listRightPadding - contentWidth);
                x = Math.Max(min, Math.Min(0.0f, x));
            }
            pos = new Position(x, itemGroupRect.Y);
            return Math.Abs(x - itemGroupRect.X) > EPSINON;
        }

        /// <summary>Scrolls the item group to X, loads what came into view and recycles what left it.</summary>
        private void ScrollTo(float x, bool withAni)
        {
            itemGroupRect.X = x;
            Load();
            scrollAni.Clear();
            if (withAni)
            {
                scrollAni.AnimateTo(itemGroup, "PositionX", GetViewPositionX(itemGroup, x));
                scrollAni.Play();
            }
            else
            {
                itemGroup.PositionX = GetViewPositionX(itemGroup, x);
            }
        }

        /// <summary>Moves the focus from the current item to (g, i) with the item group at X.</summary>
        private void MoveFocusTo(int groupIndex, int itemIndex, bool withAni, float destX)
        {
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                return;
            }
            StopRemindAni();
            StopRemindTimer();
            bool focused = HasFocused();
            if (focused)
            {
                ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, withAni, false);
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, 0.0f, withAni, false);
            }
            SetCurFocusIndex(groupIndex, itemIndex);
            tagFocusGroupIndex = groupIndex;
            tagFocusItemIndex = itemIndex;
            ScrollTo(destX, withAni);
            if (focused)
            {
                ScaleItem(groupIndex, itemIndex, true, withAni, false);
                MoveRightItems(groupIndex, itemIndex, GetPositionMoveOffset(groupIndex, itemIndex), withAni, false);
                ResetRemindTimer();
            }
            UpdateMovingIndicator();
            ShowArrow();
            SendListEvent(ListEventType.FocusChanged, groupIndex, itemIndex);
        }

        /// <summary>Gives the item its focused (focusIn) or normal size and tells the bridge; isPageJump also stops the floating motion.</summary>
        private void ScaleItem(int groupIndex, int itemIndex, bool focusIn, bool withAni, bool isPageJump)
        {
            Item item = GetItem(groupIndex, itemIndex);
            if (item?.itemView == null)
            {
                return;
            }
            Size size = focusIn ? (GetEnlargeSize(groupIndex, itemIndex) ?? new Size(item.rect.W, item.rect.H)) : new Size(item.rect.W, item.rect.H);
            itemAni.Clear();
            if (withAni)
            {
                itemAni.AnimateTo(item.itemView, "Size", size);
                itemAni.Play();
            }
            else
            {
                item.itemView.Size = size;
            }
            if (focusIn)
            {
                curFocusItem = item;
                leadFloatingAni.Clear();
                leadFloatingAni.Play();
            }
            else if (isPageJump)
            {
                leadFloatingAni.Stop();
                floatingAni.Stop();
            }
            itemBridge.FocusChange(groupIndex, itemIndex, item.itemView, focusIn);
        }

        /// <summary>Places the views after (g, i) offset by offset (the focused item's growth), and the dividers from the item on.</summary>
        private void MoveRightItems(int groupIndex, int itemIndex, float offset, bool withAni, bool isFocusMove)
        {
            foreach (Item item in loadedItemSet)
            {
                bool after = IsAfter(item, groupIndex, itemIndex);
                if (after)
                {
                    float x = GetElementPositionX(item.itemView, item.rect.X + offset);
                    if (withAni && item.itemPosXAni != null)
                    {
                        item.itemPosXAni.Clear();
                        item.itemPosXAni.AnimateTo(item.itemView, "PositionX", x);
                        item.itemPosXAni.Play();
                    }
                    else
                    {
                        item.itemView.PositionX = x;
                    }
                }
                if (item.divider != null && (after || (item.groupIndex == groupIndex && item.index == itemIndex)))
                {
                    item.divider.PositionX = GetElementPositionX(item.divider, item.rect.X + item.rect.W + offset);
                }
            }
            foreach (Group group in groupList)
            {
                if (group.index > groupIndex)
                {
                    group.ResetDividerPosition(offset, withAni, IsRTL, isFocusMove);
                    group.ResetTitlePosition(offset, withAni, IsRTL);
                }
            }
        }

        /// <summary>Shows the arrows at the ends where more items lie beyond the scroll area.</summary>
        private void ShowArrow()
        {
            if (leftArrow == null && leftArrowURL != null)
            {
                leftArrow = new ImageView(leftArrowURL) { Name = "LinearViewLeftArrow", Size = new Size(40, SizeHeight) };
                Add(leftArrow);
                arrowTapDetector.Attach(leftArrow);
            }
            if (rightArrow == null && rightArrowURL != null)
            {
                rightArrow = new ImageView(rightArrowURL) { Name = "LinearViewRightArrow", Size = new Size(40, SizeHeight) };
                rightArrow.PositionX = SizeWidth - rightArrow.SizeWidth;
                Add(rightArrow);
                arrowTapDetector.Attach(rightArrow);
            }
            bool moreBefore = itemGroupRect.X < -EPSINON;
            bool moreAfter = itemGroupRect.X + itemGroupRect.W > scrollArea.SizeWidth + EPSINON;
            SetArrowVisible(IsRTL ? rightArrow : leftArrow, HasFocused() && moreBefore);
            SetArrowVisible(IsRTL ? leftArrow : rightArrow, HasFocused() && moreAfter);
            scrollBarOpacityAni.Clear();
            scrollBarOpacityAni.Play();
        }

        private static void SetArrowVisible(View arrow, bool visible)
        {
            if (visible)
            {
                arrow?.Show();
            }
            else
            {
                arrow?.Hide();
            }
        }

        /// <summary>A tapped arrow moves the focus a page towards it.</summary>
        private void OnArrowTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (e?.View == null || isPageMoved)
            {
                return;
            }
            bool towardsEnd = (e.View == rightArrow) != IsRTL;
            isPageMoved = true;
            if (towardsEnd)
            {
                MoveToNextPage();
            }
            else
            {
                MoveToPreviousPage();
            }
            FinishPageJump();
        }

        /// <summary>Scrolls by the page offset that PlayPageMoveAnimation planned; the jump animation's end focuses the new item.</summary>
        private void FinishPageJump()
        {
            if (!isNeedScrollAni)
            {
                return;
            }
            isNeedScrollAni = false;
            ScrollTo(itemGroupRect.X + (IsRTL ? -itemGroupScrollOffset : itemGroupScrollOffset), true);
            jumpFocusAni.Clear();
            jumpFocusAni.Play();
            SendListEvent(ListEventType.FocusChanged, curFocusGroupIndex, curFocusItemIndex);
        }

        private void UpdateMovingIndicator()
        {
            if (movingIndicator == null)
            {
                return;
            }
            Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (CurrentState != States.Moving || item == null)
            {
                movingIndicator.Hide();
                return;
            }
            movingIndicator.PositionX = GetElementPositionX(movingIndicator, item.rect.X);
        }
        #endregion

        #region Reminder
        private void ResetRemindTimer()
        {
            StopRemindTimer();
            remindTimer.Start();
        }

        private void StopRemindTimer()
        {
            remindTimer.Stop();
            loopRemindTimer.Stop();
        }

        private void StopRemindAni()
        {
            if (remindAni.State == AnimationPlayer.States.Playing)
            {
                remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            }
        }

        /// <summary>The reminder ("breathing") motion on the focused item.</summary>
        private void PlayRemindAni(Item item)
        {
            if (item?.itemView == null || !HasFocused())
            {
                return;
            }
            remindAni.Clear();
            remindAni.AnimateTo(item.itemView, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
            remindAni.Play();
        }
        #endregion

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            AccessibilityManager.Instance.HighContrastChanged -= OnHighContrastChanged;
            if (itemBridge != null)
            {
                itemBridge.DataChangeEvent -= OnDataChange;
            }
            StopRemindTimer();
            remindTimer.Dispose();
            loopRemindTimer.Dispose();
            DisposeAnimation(scrollAni);
            DisposeAnimation(itemAni);
            DisposeAnimation(bounceAni);
            DisposeAnimation(remindAni);
            DisposeAnimation(leadFloatingAni);
            DisposeAnimation(floatingAni);
            DisposeAnimation(scrollBarOpacityAni);
            DisposeAnimation(jumpFocusAni);
            DisposeAnimation(appearAnimation);
            DisposeAnimation(cancelMovingAni);
            DisposeAnimation(deleteAnimation);
            DisposeAnimation(toHomeAnimation);
            base.Dispose(type);
        }
    }

    /// <summary>
    /// The data side of a LinearView (groups of items): the app derives from it and gives the counts, sizes and
    /// item views.
    /// </summary>
    public abstract class LinearBridge
    {
        public enum DataChangeEventType
        {
            Add,
            Remove,
            Insert,
            Clear,
            Load,
            Reset,
            Update,
            AddToHome,
            InsertToHome,
        }

        public enum ItemVisibleChangeType
        {
            BeforeShow,
            AfterShow,
            BeforeHide,
            AfterHide,
        }

        public class DataChangeEventArgs : EventArgs
        {
            public DataChangeEventType ChangeType;
            public int[] param = new int[4];
        }

        public event EventHandler<DataChangeEventArgs> DataChangeEvent;

        public abstract int GetGroupCount();

        public abstract int GetItemCount(int groupIndex);

        public abstract View GetItemView(int groupIndex, int itemIndex);

        public abstract Size GetNormalSize(int groupIndex, int itemIndex);

        /// <summary>The size of the item while it has focus (its normal size unless the app says otherwise).</summary>
        public virtual Size GetFocusedSize(int groupIndex, int itemIndex) => GetNormalSize(groupIndex, itemIndex);

        public virtual int GetTotalCount()
        {
            int count = 0;
            for (int g = 0; g < GetGroupCount(); g++)
            {
                count += GetItemCount(g);
            }
            return count;
        }

        public virtual int GetItemType(int groupIndex, int itemIndex) => 0;

        public virtual int GetItemTypeCount() => 1;

        public virtual string GetGroupTitle(int groupIndex) => null;

        /// <summary>Fills a (recycled or loaded) view with the item's data.</summary>
        public virtual void UpdateItem(int groupIndex, int itemIndex, View view) { }

        /// <summary>A view the list no longer needs: by default it is disposed.</summary>
        public virtual void UnloadItemByViewType(int viewType, View view)
        {
            view?.Unparent();
            view?.Dispose();
        }

        public virtual void ItemVisibleChange(int groupIndex, int itemIndex, View view, ItemVisibleChangeType type) { }

        public virtual void FocusChange(int groupIndex, int itemIndex, View view, bool focused) { }
    }
}
