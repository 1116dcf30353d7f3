using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {

        #region properties
        /// <summary>
        /// Mirrors EditModeOpacity handling elsewhere; none of the methods shown here read it.
        /// </summary>
        private bool flagCheckProcessEventTime = false;

        /// <summary>
        /// Initial index param(Draw empty screen by default)
        /// </summary>
        private int initGroupIndex = 0;

        /// <summary>
        /// Initial index param(Draw empty screen by default)
        /// </summary>
        private int initItemIndex = 0;

        /// <summary>
        /// This property is to force the initial count of items.
        /// </summary>
        private Dictionary<int, int> GroupItemCount = null;
        private int groupCount = 0;
        /// <summary>
        /// When there is a single group, this equals that group's item count. Paging methods return
        /// false while it is 0.
        /// </summary>
        private int totalItemCount = 0; // is group count is 1, the same with the item count in a group

        private NListBridge ownBridge = null;
        private readonly ConcurrentQueue<MainEvent> queueR2M = new ConcurrentQueue<MainEvent>();
        private readonly List<MainEvent> listM2M = new List<MainEvent>();

        private readonly Recycler localRecycler = new Recycler(Recycler.RecyclerType.ItemView);
        private readonly Recycler titleTextRecycler = new Recycler(Recycler.RecyclerType.GroupTitle);

        private ScrollableView scrollableView = null;

        private bool editModeEnabled = false;
        private int backupFocusIndex = -1;
        private int editModeRangeStart = 0;
        private int editModeRangeEnd = -1;
        private bool editModePrepared = false;
        private EditModeArrowController editModeArrowController = null;
        private bool needToMoveInFocus = false;

        private readonly MainThreadItems MAIN = new MainThreadItems();

        private IVisibilityChecker visibilityChecker = new ListHVisibilityChecker();

        /// <summary>
        /// Linear bounds of the focusable range. null on both means every item can take focus.
        /// </summary>
        private int? focusableFromIndex = null;
        private int? focusableToIndex = null;

        private readonly bool GlobalRecyclerEnabled = false;

        /// <summary>
        /// Flag to Enable/Disable mouse wheel scroll
        /// </summary>
        private bool enableWheelScroll = false;

        /// <summary>
        /// Remember the State of PanGesture when PanGesture has been SCRARTED or CONTINUED. When PanGesture has been CANCELED, check this val to fire OverScroll Bounce animation
        /// </summary>
        private Gesture.StateType lastGestureStateType = Gesture.StateType.Finished;

        /// <summary>
        /// Flag to check the focus status for mouse. set only in SetFocusInStatus
        /// </summary>
        private bool hoverLeaved = true;

        /// <summary>
        /// Last Tapped Item's index. -1 when focus is lost.
        /// </summary>
        private int lastTappedIndex = -1;

        /// <summary>
        /// Default itemUnitSize of this list
        /// </summary>
        private UnitSize itemUnitSize = null;

        /// <summary>
        /// Default property map of group divider of this list
        /// </summary>
        private Dictionary<string, object> groupDividerPropertyMap = null;

        /// <summary>
        /// Default property map of self divider of this list
        /// </summary>
        private Dictionary<string, object> itemDividerPropertyMap = null;

        /// <summary>
        /// Pending binding request for invisible loading
        /// </summary>
        private readonly Dictionary<int, MainEvent> pendingBindRequest = new Dictionary<int, MainEvent>();

        private int mouseArrowVerticalOffset = 0;
        private int mouseArrowHorizontalOffset = 0;

        /// <summary>
        /// This val is to adjust the opacity of inactiveing items in edit mode
        /// </summary>
        public float EditModeOpacity { get; set; } = 1.0f;
        public bool AutoEditModeExitEnabled { get; set; } = true;
        private  bool isFirstFocusIn = false;

        private global::System.Action<int, int> landingFinished = null;

        /// <summary>
        /// Show title in LIST
        /// </summary>
        private bool enableListTitle = false;

        private float previousUIScaleFactor = 1f;
        private ulong lastGraphicZoomGeometryUpdateTime = 0;
        private bool needGraphicZoomGeometryUpdate = false;
        private Timer graphicZoomUpdateTimer = null;

        #region BindableProperty and Relative Static Functions

        private static object GetEditModeArrowNext(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateEditModeArrowNext;
        }
        private static void SetEditModeFocusedItemUnitGap(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateEditModeFocusedItemUnitGap = (int)newValue;
        }
        private static object GetEditModeFocusedItemUnitGap(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateEditModeFocusedItemUnitGap;
        }
        private static void SetEditModeIndicatorUnitGap(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateEditModeIndicatorUnitGap = (int)newValue;
        }
        private static object GetEditModeIndicatorUnitGap(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateEditModeIndicatorUnitGap;
        }
        private static void SetUnitPadding(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateUnitPadding = (Extents)newValue;
        }
        private static object GetUnitPadding(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateUnitPadding;
        }
        private static void SetListTitleUnitGap(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateListTitleUnitGap = (int)newValue;
        }
        private static object GetListTitleUnitGap(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateListTitleUnitGap;
        }
        private static void SetEnableListTitle(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateEnableListTitle = (bool)newValue;
        }
        private static object GetEnableListTitle(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateEnableListTitle;
        }
        private static void SetEditModeArrowVisibility(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.EditModeArrowVisibility = (bool)newValue;
        }
        private static object GetEditModeArrowVisibility(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.EditModeArrowVisibility;
        }
        private static void SetScrollShadowEnabled(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateScrollShadowEnabled = (bool)newValue;
        }
        private static object GetScrollShadowEnabled(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateScrollShadowEnabled;
        }
        private static void SetListContractScale(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateListContractScale = (float)newValue;
        }
        private static object GetListContractScale(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateListContractScale;
        }
        private static void SetExpandListItemsMotionEnabledProperty(object bindable, object oldValue, object newValue)
        {
            NList cNList = (NList)bindable;
            cNList.privateExpandListItemsMotionEnabled = (bool)newValue;
        }
        private static object GetExpandListItemsMotionEnabledProperty(object bindable)
        {
            NList cNList = (NList)bindable;
            return cNList.privateExpandListItemsMotionEnabled;
        }
        #endregion

        #endregion properties

        /// <summary>
        /// Creates a list with the given preset and bridge.
        /// </summary>
        /// <param name="preset">preset name of this list</param>
        /// <param name="bridge">NListBridge that supplies items and data to this list</param>
        public NList(string preset = "P_NListH_01", NListBridge bridge = null) : base(preset, null)
        {
            Initialize(LoopMode.OFF);
            BindBridge(bridge);
        }

        /// <summary>
        /// Creates a list with the given loop mode, preset and bridge.
        /// </summary>
        /// <param name="mode">loop mode of this list</param>
        /// <param name="preset">preset name of this list</param>
        /// <param name="bridge">NListBridge that supplies items and data to this list</param>
        public NList(LoopMode mode, string preset = "P_NListH_01", NListBridge bridge = null) : base(preset, null)
        {
            Initialize(mode);
            BindBridge(bridge);
        }

        /// <summary>
        /// Attach bridge that supplies items to this list Manually.
        /// This should be called, if the items with preset are combined.
        /// </summary>
        /// <param name="bridge">NListBridge that supplies items and data to this list</param>
        public void SetBridge(NListBridge bridge)
        {
            NBindableBridge bindable = bridge as NBindableBridge;
            if (null != bindable)
            {
                if (null != this.itemUnitSize)
                {
                    bindable.ItemUnitSize = this.itemUnitSize;
                }

                if (null != itemTemplate)
                {
                    bindable.ItemTemplate = itemTemplate;
                }

                if (null != itemsSource)
                {
                    bindable.ItemsSource = itemsSource;
                }

                if (null != titleTemplate)
                {
                    bindable.TitleTemplate = titleTemplate;
                }

                if (null != titlesSource)
                {
                    bindable.TitlesSource = titlesSource;
                }

                if (null != this.groupDividerPropertyMap)
                {
                    bindable.GroupDividerPropertyMap = this.groupDividerPropertyMap;
                }

                if (null != itemDividerPropertyMap)
                {
                    bindable.ItemDividerPropertyMap = itemDividerPropertyMap;
                }
            }

            BindBridge(bridge);
        }

        /// <summary>
        /// Get attached bridge.
        /// </summary>
        /// <returns></returns>
        public NListBridge GetBridge()
        {
            return ownBridge;
        }

        /// <summary>
        /// Set the focus to an item at the specified index
        ///
        /// You should call the function after setting bridge. NList.BindBridge().
        /// Because, NList can have an item under .BindingContext = null.
        /// </summary>
        /// <param name="groupIndex">group index of item</param>
        /// <param name="itemIndex">item index of item</param>
        public void SetFocusTo(int groupIndex, int itemIndex)
        {
            // get linear index
            if (!ConvertLinearIndex(out int linearIndex, groupIndex, itemIndex))
            {
                FluxExLogger.ErrorP("[%d1] Fail to Set Focus [%d2,%d3] -> No item ", (long)(null == scrollableView ? UInt64.MaxValue : scrollableView.ID), groupIndex, itemIndex);
                return;
            }

            FluxExLogger.ErrorP("[%d1] SetFocusTo [%d2,%d3]", (long)(null == scrollableView ? UInt64.MaxValue : scrollableView.ID), groupIndex, itemIndex);

            // Marks that the zoom geometry must be refreshed after a focus change.
            needGraphicZoomGeometryUpdate = true;

            // Mission of this function is to invoke Bounce animation to indicate currently focused item
            bool needUpdateBounceAnim = scrollableView.FixedFocus && scrollableView.GestureScrollMode && lastTappedIndex == linearIndex && !(scrollableView.CurrentFocusIndex == linearIndex);
            // Do not move focus in the scrollable view here - The invoker's context is Mouse Event. to move focus in the scrollable view, UI Event context is required
            UpdateFocus(linearIndex, false);

            if (needUpdateBounceAnim)
            {
                scrollableView.UpdateScrollDestinationSync(true);
            }
        }

        /// <summary>
        /// Get the focused item index
        /// </summary>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
        {
            ConvertMultigroupIndex(scrollableView.CurrentFocusIndex, out groupIndex, out itemIndex);
        }

        /// <summary>
        /// Gets the loaded target item view in instance
        /// </summary>
        /// <param name="groupIndex">group index to find item</param>
        /// <param name="itemIndex">item index to find item</param>
        /// <returns></returns>
        public Component GetLoadedItemView(int groupIndex, int itemIndex)
        {
            if (!ConvertLinearIndex(out int linearIndex, groupIndex, itemIndex))
            {
                return null;
            }

            return MAIN.NItems.ElementAtOrDefault(linearIndex)?.comp;
        }

        /// <summary>
        /// Get the index of the item given its component ID
        ///
        /// PLEASE DO NOT CALL THIS FUNCTION
        /// THIS FUNCTION IS FOR EXPERIMENTAL USE
        /// </summary>
        /// <param name="componentID">The id in comp</param>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        /// <returns>Success or not</returns>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public bool GetLoadedItemIndexByID(uint componentID, out int groupIndex, out int itemIndex)
        {
            int linear = FindIndexByComponentID(componentID);

            return ConvertMultigroupIndex(linear, out groupIndex, out itemIndex);
        }

        /// <summary>
        /// Get the index of the item given its component ID/TextBox if exist in nView
        ///
        /// PLEASE DO NOT CALL THIS FUNCTION
        /// THIS FUNCTION IS FOR EXPERIMENTAL USE
        /// </summary>
        /// <param name="componentID">The id in comp</param>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        /// <returns>Success or not</returns>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public bool GetLoadedItemIncludeTextBoxID(uint componentID, out int groupIndex, out int itemIndex)
        {
            FluxExLogger.DebugP("[%d1] Request %d2", ID, componentID);

            for (int n = MAIN.NItems.Count - 1; n >= 0; n--)
            {
                NListItem item = MAIN.NItems[n];
                if (SceneTreeTraverse.TraverseToFindID(item.comp, componentID) == true)
                {
                    int linearIndex = n;
                    return ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);
                }
            }
            groupIndex = -1;
            itemIndex = -1;
            return false;
        }

        /// <summary>
        /// Move 1 page backward
        /// </summary>
        /// <returns>True if success</returns>
        public bool MovePreviousPage()
        {
            bool ret = false;
            // Paging needs a view, a bridge and at least one item. Otherwise it returns false and
            // sends no event.
            if (scrollableView == null || ownBridge == null || totalItemCount <= 0)
            {
                return ret;
            }

            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.REQUEST_PAGE_MOVE,
                flagBool = false, // backward
            };
            // The render event is stamped with the current render UID.
            renderEvent.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(renderEvent);
            this.UpdateRendering();

            ret = true;
            return ret;
        }

        /// <summary>
        /// Move 1 page forward.
        /// </summary>
        /// <returns>True if success</returns>
        public bool MoveNextPage()
        {
            bool ret = false;
            if (scrollableView == null || ownBridge == null || totalItemCount <= 0)
            {
                return ret;
            }

            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.REQUEST_PAGE_MOVE,
                flagBool = true, // forward
            };
            renderEvent.bridge.renderUID = MAIN.renderUID;
            scrollableView.PutRenderEvent(renderEvent);
            this.UpdateRendering();

            ret = true;
            return ret;
        }

        /// <summary>
        /// Gets index of an item whether completed or partially visible at the first line of the list.
        /// </summary>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        public void GetFirstVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            int linearIndex;
            // A looping list takes its visible indexes from the scrollable view. A non-looping
            // list measures the loaded items against clipRoot at the current world scale.
            if (scrollableView.flagLooping)
            {
                linearIndex = scrollableView.FirstVisibleItemIndex;
            }
            else
            {
                //"Find the index of the first visible item."
                linearIndex = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, this.WorldScale.X, false, false);
            }
            ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);

            FluxExLogger.InfoP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, linearIndex, groupIndex, itemIndex);
        }

        /// <summary>
        /// Gets index of an item which is completed visible at the first line of the list.
        /// </summary>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        public void GetFirstCompleteVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            int linearIndex;
            if (scrollableView.flagLooping)
			{
				linearIndex = scrollableView.FirstCompletelyVisibleIndex;
			}
			else
			{
                //"Find the index of the first visible item."
                linearIndex = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, this.WorldScale.X, true, false);
            }
			ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);

            FluxExLogger.InfoP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, linearIndex, groupIndex, itemIndex);
        }

        /// <summary>
        /// Gets index of an item whether completed or partially visible at the last line of the list.
        /// </summary>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        public void GetLastVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            int linearIndex;
            if (scrollableView.flagLooping)
			{
				linearIndex = scrollableView.LastVisibleItemIndex;
			}
			else
			{
                linearIndex = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, this.WorldScale.X, false, true);
            }
			ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);

            FluxExLogger.InfoP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, linearIndex, groupIndex, itemIndex);
        }

        /// <summary>
        /// Gets index of an item which is completed visible at the last line of the list.
        /// </summary>
        /// <param name="groupIndex">OUT : group index of children(item)</param>
        /// <param name="itemIndex">OUT : item index of children(item)</param>
        public void GetLastCompleteVisibleItemIndex(out int groupIndex, out int itemIndex)
        {
            int linearIndex;
            if (scrollableView.flagLooping)
			{
				linearIndex = scrollableView.LastCompletelyVisibleIndex;
			}
			else
			{
                linearIndex = visibilityChecker.FindVisibleItemIndex(MAIN.NItems, clipRoot, this.WorldScale.X, true, true);
            }
			ConvertMultigroupIndex(linearIndex, out groupIndex, out itemIndex);
            FluxExLogger.InfoP("[%d1], linearIndex:%d2, groupIndex:%d3, itemIndex:%d4", ID, linearIndex, groupIndex, itemIndex);
        }

        /// <summary>
        /// Limits the indexable range by setting the item index range in the group.
        /// Focus moves can be restricted to the range.
        /// </summary>
        /// <param name="groupIndex">the group index which is defined when bridge gave items to n-list widget(linearIndex)</param>
        /// <param name="fromIndex">the point where the list is displayed first (itemIndex)</param>
        /// <param name="toIndex">the last item index in the group</param>
        /// <exception cref="Exception">Invalid index position triggers exception</exception>
        /// <since_tizen> 6 </since_tizen>
        public void SetFocusableRange(int groupIndex, int fromIndex, int toIndex)
        {
            //exception code - in range
            if (!ConvertLinearIndex(out int fromLinearIndex, groupIndex, fromIndex))
            {
                return;
            }

            if (!ConvertLinearIndex(out int toLinearIndex, groupIndex, toIndex))
            {
                return;
            }

            // Defensive bounds check in linear space. Both ends must lie within [0,
            // totalItemCount).
            if (!(fromLinearIndex < totalItemCount && fromLinearIndex >= 0 && toLinearIndex < totalItemCount && toLinearIndex >= 0))
                throw new Exception($"Set Invalid Range fromIndex[{fromLinearIndex}] , toIndex[{toLinearIndex}]");

            focusableFromIndex = fromLinearIndex;
            focusableToIndex = toLinearIndex;

            // If the current focus is outside the new range, it is clamped to the nearer end.
            int currFocusIndex = this.scrollableView.CurrentFocusIndex;
            if (currFocusIndex < fromLinearIndex)
            {
                UpdateFocus(fromLinearIndex, /*force*/ false);
            }
            else if (currFocusIndex > toLinearIndex)
            {
                UpdateFocus(toLinearIndex, /*force*/ false);
            }
        }

        /// <summary>
        /// Limits the indexable range by setting the item index range in the group.
        /// Focus moves can be restricted to the range.
        /// PLEASE DO NOT CALL THIS FUNCTION
        /// THIS FUNCTION IS FOR EXPERIMENTAL USE
        /// </summary>
        /// <param name="fromLinearIndex">the point where the list is displayed first (total index)</param>
        /// <param name="toLinearIndex">the last item index in the group (total index)</param>
        /// <exception cref="Exception">Invalid index position triggers exception</exception>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void SetFocusableRange(int fromLinearIndex, int toLinearIndex)
        {
            // This overload checks only for negative values. It does not check against the item
            // count and does not move the current focus.
            if (fromLinearIndex < 0 || toLinearIndex < 0)
                throw new Exception($"Set Invalid Range fromIndex[{fromLinearIndex}] , toIndex[{toLinearIndex}]");

            FluxExLogger.InfoP("Name:%s1 [%d1] FocusableRange is set  from(%d2) to(%d3)", ID, fromLinearIndex, toLinearIndex, 9999999L, 9999999L, Name);
            focusableFromIndex = fromLinearIndex;
            focusableToIndex = toLinearIndex;
        }

        /// <summary>
        /// clear focusable range.
        /// All items are focusable.
        /// </summary>
        public void ClearFocusableRange()
        {
            focusableFromIndex = null;
            focusableToIndex = null;
        }

        /// <summary>
        /// Prepare edit mode (partial editable list)
        /// </summary>
        /// <param name="groupIndex">The group index which is defined when bridge gave items to n-list widget</param>
        /// <param name="startItemIndex">The item index of the starting point in the editable(range-specified) area</param>
        /// <param name="endItemIndex">(Optional)The item index of the ending point in the editable(range-specified) area</param>
        /// <returns>
        /// true if EditMode is prepared
        /// false if EditMode was not prepared
        /// </returns>
        public bool PrepareEditMode(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            // Returns early only when a previous prepare left both range ends non-negative; after
            // DiscardEditMode or ExitEditModePrivate both are -1, so a fresh prepare is always
            // computed again.
            if (editModePrepared && editModeRangeStart >= 0 && editModeRangeEnd >= 0)
            {
                return true;
            }

            // -1 means "to the end of the group". The last index is taken from GroupItemCount, so
            // a group with 3 items gives endItemIndex 2. A group that is absent from
            // GroupItemCount or has a count of 0 cannot be edited.
            if (endItemIndex == -1)
            {
                //get the index of the last editable item
                if (GroupItemCount.ContainsKey(groupIndex) && GroupItemCount[groupIndex] > 0)
                {
                    // Checks that the last item can be converted to a linear index before it is
                    // used as the range end. If the conversion fails, the range is reset and the
                    // call returns false.
                    if (!ConvertLinearIndex(out _, groupIndex, GroupItemCount[groupIndex] - 1))
                    {
                        DiscardEditMode();
                        return false;
                    }
                    endItemIndex = GroupItemCount[groupIndex] - 1;
                }
                else
                {
                    DiscardEditMode();
                    return false;
                }
            }

            // Both ends are converted to linear indexes within the same group. If either end is
            // invalid, the whole range is discarded, so a half-set range is never kept.
            if (ConvertLinearIndex(out int indexStart, groupIndex, startItemIndex))
                editModeRangeStart = indexStart;
            else {
                DiscardEditMode();
                return false;
            }
            if (ConvertLinearIndex(out int indexEnd, groupIndex, endItemIndex))
                editModeRangeEnd = indexEnd;
            else
            {
                DiscardEditMode();
                return false;
            }

            // The editable range is sent to the render side as linear indexes, together with the
            // opacity that inactive items use while editing.
            scrollableView.PutRenderEvent(new RenderEvent
            {
                requestType = RenderEvent.EType.EDIT_MODE_PREPARE,
                editModeStartIndex = editModeRangeStart,
                editModeEndIndex = editModeRangeEnd,
                editModeOpacity = EditModeOpacity,
            });
            FluxExLogger.DebugP("Send EDIT_MODE_PREPARE start[%d1] end[%d2]", editModeRangeStart, editModeRangeEnd);
            editModePrepared = true;
            // editModePrepared is set before the render request, so the early return at the top of
            // this method applies to the next call.
            UpdateRendering(100);
            return true;
        }

        private void DiscardEditMode()
        {
            // -1/-1 marks "no range". PrepareEditMode's early return tests for non-negative
            // values, so this forces the next prepare to recompute. editModePrepared is not
            // cleared here.
            editModeRangeStart = -1;
            editModeRangeEnd = -1;
            editModeEnabled = false;
            ClearDragTimers();
        }

        /// <summary>
        /// Enter edit mode (partial editable list)
        /// </summary>
        /// <param name="groupIndex">The group index which is defined when bridge gave items to n-list widget</param>
        /// <param name="startItemIndex">The item index of the starting point in the editable(range-specified) area</param>
        /// <param name="endItemIndex">(Optional)The item index of the ending point in the editable(range-specified) area</param>
        public void EnterEditMode(int groupIndex, int startItemIndex = 0, int endItemIndex = -1)
        {
            // Edit mode is refused outright for a looping list. No state is changed and no event
            // is sent.
            if (scrollableView.flagLooping)
            {
                //Do not enable Edit mode on infinite list demo
                return;
            }

            // Focus is moved to this list before the enabled check, so a repeated call still pulls
            // focus here.
            if (!this.HasFocus())
            {
                FocusManager.Instance.SetCurrentFocusView(this);
            }

            if (editModeEnabled)
            {
                return;
            }

            // This instance is recorded as the active edit-mode list before preparation.
            // ExitEditModePrivate clears it again.
            currentEditModeInstance = this;

            if (!editModePrepared)
            {
                if (!PrepareEditMode(groupIndex, startItemIndex, endItemIndex))
                {
                    //Failed to enter edit mode
                    DiscardEditMode();
                    FluxExLogger.ErrorP("EditMode index was wrong >>> EnterEditMode was canceled automatically");
                    return;
                }
            }
            this.HideMouseArrow();

            editModeEnabled = true;
            int currFocus = scrollableView.CurrentFocusIndex;
            // The focus index from before editing is kept. Cancel restores focus to it, and
            // EDIT_MODE_START carries it as the item being moved.
            backupFocusIndex = currFocus;


            EditModeArrowController.EditItemRangeStart = editModeRangeStart;
            EditModeArrowController.EditItemRangeEnd = editModeRangeEnd;

            Component itemToMove = MAIN.NItems.ElementAtOrDefault(currFocus)?.comp;
            // Editing starts only when the focused item lies inside the editable range and its
            // view is loaded. Otherwise the flag is reset below, while the prepared state and the
            // range are kept.
            if ((currFocus >= editModeRangeStart) && (currFocus <= editModeRangeEnd) && itemToMove != null)
            {
                // The moved item is raised so it draws above its neighbours while it is dragged.
                itemToMove.RaiseToTop();
                if (EditModeArrowVisibility)
                {
                    EditModeArrowController.AttachArrows(itemToMove, currFocus);
                }
                CreateItemDragGestureDetector();
                // The drag detector is attached to the same focused item that the arrows belong
                // to.
                itemDragDetector.Attach(MAIN.NItems.ElementAtOrDefault(currFocus).comp);

                //Prevent scroll effect from falling out
                for (int i = 0; i < MAIN.NItems.Count; i++)
                {
                    NListItem item = MAIN.NItems[i];
                    if (item != null && item.comp != null)
                    {
                        if (item.comp.Touched)
                        {
                            item.comp.Touched = false;
                        }
                    }
                }

                // The gap is given in units and converted to pixels before it is sent to the
                // render side.
                RenderEvent renderEvent = new RenderEvent
                {
                    requestType = RenderEvent.EType.EDIT_MODE_START,
                    indexGroup = groupIndex,
                    linearIndex = backupFocusIndex,
                    editModeGap = UnitToPixel(EditModeArrowController.EditModeFocusedItemUnitGap),
                };
                scrollableView.PutRenderEvent(renderEvent);
                FluxExLogger.DebugP("Send EDIT_MODE_START start[%d1] end[%d2]", editModeRangeStart, editModeRangeEnd);
                // The window touch interceptor is only added when automatic exit is on and a
                // window exists. ExitEditModePrivate removes it under the same two conditions, so
                // the add and the remove stay paired.
                if (AutoEditModeExitEnabled)
                {
                    if (scrollableView.window != null)
                    {
                        FluxExLogger.DebugP("Added InterceptTouchEvent callback");
                        //Add touch event callback only the window is set.
                        scrollableView.window.InterceptTouchEvent += OnWindowInterceptTouchEvent;
                    }
                }
            }
            else
            {
                //Impossible to editmoded currentFocused
                editModeEnabled = false;
                FluxExLogger.DebugP("Return false start[%d1] end[%d2]", editModeRangeStart, editModeRangeEnd);
            }
        }

        /// <summary>
        /// Exits the edit mode; submit for submitting  and not submit for cancel the edit mode
        /// </summary>
        /// <param name="submit">true by default</param>
        public void ExitEditMode(bool submit = true)
        {
            ExitEditModePrivate(submit);
        }

        /// <summary>
        /// privately exit the edit mode
        /// </summary>
        /// <param name="submit">true for submitting, false for cancel</param>
        /// <param name="exitByUser"></param>
        private void ExitEditModePrivate(bool submit, bool exitByUser = true)
        {
            // This method does nothing unless edit mode is enabled or prepared, so calling it
            // twice is harmless.
            if (!(editModeEnabled || editModePrepared) || scrollableView == null)
            {
                return;
            }

            FluxExLogger.InfoP("[%d1][%d2][%s1] ExitEditMode submit:%d3 backupFocusIndex:%d4 hasFocus:%d5",
                (long)this.ID, (long)this.scrollableView.ID, Convert.ToInt32(submit), backupFocusIndex, Convert.ToInt32(scrollableView.FlagFocus), this.Name);

            ListEventArgs e = new ListEventArgs();
            e.EventType = ListEventType.EditModeExited;
            // param layout is [exitByUser, submit, cancelExit, 0]. Listeners may rewrite slots 1
            // and 2, but those values are read back only when the exit was not started by the
            // user.
            e.param = new int[] { Convert.ToInt32(exitByUser), Convert.ToInt32(submit), 0, 0 };

            ListEvent?.Invoke(this, e);

            if (!exitByUser)
            {
                //not by user
                submit = Convert.ToBoolean(e.param[1]);
                bool ExitCancel = Convert.ToBoolean(e.param[2]);

                FluxExLogger.InfoP("[%d1][%d2][%s1] ExitEditMode submit:%d3 CancelExit:%d4",
                    (long)this.ID, (long)this.scrollableView.ID, e.param[1], e.param[2], 9999999L, this.Name);

                // A listener can veto a non-user exit by setting param[2]. In that case the method
                // returns before any state is torn down.
                if (ExitCancel)
                {
                    //not to exit
                    return;
                }
            }

            if (AutoEditModeExitEnabled)
            {
                if (scrollableView.window != null)
                {
                    FluxExLogger.DebugP("Removed InterceptTouchEvent callback");
                    //Remove touch event callback in case of the window is set.
                    scrollableView.window.InterceptTouchEvent -= OnWindowInterceptTouchEvent;
                }
            }

            // The active-instance marker is cleared here, before the restore work and the render
            // teardown that follow.
            currentEditModeInstance = null;

            if (submit)
            {
                backupFocusIndex = -1;
            }
            else
            {
                ConvertMultigroupIndex(backupFocusIndex, out int oldGroupIndex, out int oldItemIndex);
                int currFocus = scrollableView.CurrentFocusIndex;
                ConvertMultigroupIndex(currFocus, out int newGroupIndex, out int newItemIndex);
                // On cancel, the moved item is sent back from its current slot to its old one.
                // Both the local data and the bridge are notified, and then focus is restored. If
                // the saved index cannot be converted (for example -1), no restore happens.
                if (oldGroupIndex != -1 && oldItemIndex != -1)
                {
                    //recover focus to the position
                    NotifiedMoveData(newGroupIndex, newItemIndex, oldItemIndex);
                    ownBridge.OnItemMoved(oldGroupIndex, newItemIndex, oldItemIndex);
                    UpdateFocus(backupFocusIndex, false);
                }
            }
            // EDIT_MODE_END is sent on both submit and cancel. After it, every edit state field is
            // reset, so the next EnterEditMode has to prepare again.
            RenderEvent renderEvent = new RenderEvent
            {
                requestType = RenderEvent.EType.EDIT_MODE_END,
            };
            scrollableView.PutRenderEvent(renderEvent);
            editModeRangeStart = -1;
            editModeRangeEnd = -1;
            editModeEnabled = false;
            EditModeArrowController.DetachArrows();
            editModePrepared = false;
            DropDraggingItem();
            ClearDragTimers();
            ClearItemDragGestureDetector();

            UpdateRendering();
        }

    }
}
