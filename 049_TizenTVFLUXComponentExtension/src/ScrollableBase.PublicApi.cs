using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component.Extension
{
	public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
	{
		#region Public API : Common

		/// <summary>
		/// Set the focus to the view.
		/// </summary>
		/// <since_tizen> 7 </since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetFocusTo(int groupIndex, int itemIndex)
		{
			FluxLogger.InfoP("[%d1][%s1] SetFocusTo({%d2}, {%d3})  IsFocused=[%d4]  scrollableView.isFocused=[%d5]", this.ID, Name, groupIndex, itemIndex, IsFocused ? 1 : 0, scrollableView.isFocused ? 1 : 0);
			// Invalid and unfocusable indices are logged and ignored; the current focus and scroll
			// position stay unchanged.
			if (! IsValidItemIndex(groupIndex, itemIndex))
			{
				FluxLogger.ErrorP("[%d1] Wrong pass-in index!", this.ID);
				return;
			}

			if (! IsItemFocusable(groupIndex, itemIndex))
			{
				FluxLogger.ErrorP("This item is unfocusable!");
				return;
			}

			UpdateFocus(groupIndex, itemIndex);

			// Only moves key focus when the list lacks it. A non-focusable list cannot be made the
			// current focus view directly, so SetFocus is used instead.
			if (! IsFocused)
			{
				if (! Focusable)
					SetFocus();
				else
					FocusManager.Instance.SetCurrentFocusView(this);
			}
		}

		/// <summary>
		/// Moves the content to a specific index.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ScrollTo(int groupIndex, int itemIndex)
		{
			UpdateFocus(groupIndex, itemIndex);
		}

		/// <summary>
		/// Moves the content to a specific index without scrolling effect
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ScrollToWithoutMotion(int groupIndex, int itemIndex)
		{
			UpdateFocus(groupIndex, itemIndex);
			// Without forcing a synchronous render after skipping the motion, the jump would show
			// only on a later frame.
			scrollableView.SkipScrollMotionAndForceRenderOnceSync();
		}

		/// <summary>
		/// Gets the child which the scrollable view is currently displaying.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetFirstVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
		{
			scrollableView.GetFirstVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as Component;
		}

		/// <summary>
		/// Gets the first displaying child which is visible completely.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetFirstCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
		{
			scrollableView.GetFirstCompletelyVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as Component;
		}

		/// <summary>
		/// Gets the last child which the scrollable view is currently displaying.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetLastVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
		{
			scrollableView.GetLastVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as Component;
		}

		/// <summary>
		/// Gets the last child which the scrollable view is currently displaying.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetLastCompleteVisibleItem(out int groupIndex, out int itemIndex, out Component itemView)
		{
			scrollableView.GetLastCompletelyVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as Component;
		}

		/// <summary>
		/// Gets the child index of the current showing item.
		/// </summary>
		/// <param name="child">The child to find.</param>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetChildIndex(Component child, out int groupIndex, out int itemIndex)
		{
			if (child == null)
			{
				groupIndex = -1;
				itemIndex = -1;
				return;
			}

			// Child IDs map to a flat index, then to group and item; a null child yields (-1, -1).
			Int32 flatIndex = IndexFromComponentID(child.ID);
			ConvertMultigroupIndex(flatIndex, out groupIndex, out itemIndex);
		}

		/// <summary>
		/// Gets the first item component which the scrollable is currently displaying.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetFirstVisibleItem<T>(out int groupIndex, out int itemIndex, out T itemView) where T : ComponentBase
		{
			scrollableView.GetFirstVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as T;
		}

		/// <summary>Gets the first item component which the scrollable is currently displaying completely.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetFirstCompleteVisibleItem<T>(out int groupIndex, out int itemIndex, out T itemView) where T : ComponentBase
		{
			scrollableView.GetFirstCompletelyVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as T;
		}

		/// <summary>
		/// Gets the last item component which the scrollable is currently displaying.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetLastVisibleItem<T>(out int groupIndex, out int itemIndex, out T itemView) where T : ComponentBase
		{
			scrollableView.GetLastVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as T;
		}

		/// <summary>
		/// Gets the last item component which the scrollable is currently displaying.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetLastCompleteVisibleItem<T>(out int groupIndex, out int itemIndex, out T itemView) where T : ComponentBase
		{
			scrollableView.GetLastCompletelyVisibleItem(out groupIndex, out itemIndex);
			itemView = GetItem(groupIndex, itemIndex)?.ItemView as T;
		}

		/// <summary>
		/// Gets the child index of the current showing item.
		/// </summary>
		/// <param name="child">The child to find.</param>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetChildIndex<T>(T child, out int groupIndex, out int itemIndex) where T : ComponentBase
		{
			if (child == null)
			{
				groupIndex = -1;
				itemIndex = -1;
				return;
			}

			Int32 flatIndex = IndexFromComponentID(child.ID);
			ConvertMultigroupIndex(flatIndex, out groupIndex, out itemIndex);
		}

		/// <summary>
		/// Gets the loaded item view by item indices.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public T GetLoadedItemView<T>(int groupIndex, int itemIndex) where T : ComponentBase
		{
			return GetItem(groupIndex, itemIndex)?.ItemView as T;
		}

		/// <summary>
		/// Gets the loaded item views by item indices.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<T> GetLoadedItemViews<T>() where T : ComponentBase
		{
			List<T> listViews = new List<T>();

			// Null slots are skipped, but a view not of type T is still added as null, so the list
			// can hold nulls.
			foreach (ListItem item in loadedItems)
			{
				if (item == null)
				{
					continue;
				}

				listViews.Add(item.ItemView as T);
			}

			return listViews;
		}

		internal override void OnScaleFactorChanged(float scaleFactor)
		{
			// The size before scaling is captured so the log shows the size change the scale
			// factor caused.
			var prevWidth = SizeWidth;
			var prevHeight = SizeHeight;

			base.OnScaleFactorChanged(scaleFactor);

			FluxLogger.InfoP("[%d1]    WidthResizePolicy=[%d2]  HeightResizePolicy=[%d3]   Size:   [%f1][%f2]   ===>   [%f3][%f4]",
				this.ID, (int)WidthResizePolicy, (int)HeightResizePolicy,
				prevWidth, prevHeight, SizeWidth, SizeHeight);
		}

		#endregion

		#region Public API : Internal API?

		internal ComponentBase ItemLayer { get => itemLayer; }

		#endregion

		#region Public API : Overrides View

		/// <inheritdoc/>
		public override void UpdateLayout()
		{
			base.UpdateLayout();
			// A default bridge is created only once, and only when an item template exists and no
			// bridge is bound yet; later calls leave an existing bridge untouched.
			if (ownBridge == null && itemTemplate != null)
			{
				SetBridge(new NBindableBridge());
			}

			ComponentBase listArea, MainRoot, ClipRoot;

			// The clipping area and list sizing need all three preset roots; if any is missing,
			// the whole relayout, including divider and render updates, is skipped.
			if ((MainRoot = listPresetBase.MainRoot) != null
				&& (ClipRoot = listPresetBase.ClipRoot) != null
				&& (listArea = listPresetBase.ListArea) != null)
			{
				ExpandingClippingArea.UpdateClippingArea(this, MainRoot, ClipRoot, listArea);
				listArea.UnitSize = MainRoot.UnitSize;

				RefreshMouseArrow();

				FluxLogger.InfoP("[%d1]    scrollableView.Container=[%f1][%f2]  listArea.Size=[%f3][%f4]  PolicyManager.Instance.IsChangingScaleFactor=[%d2]",
					this.ID, PolicyManager.Instance.IsChangingScaleFactor ? 1:0,
					scrollableView.ContainerPixelWidth, scrollableView.ContainerPixelHeight, listArea.SizeWidth, listArea.SizeHeight);
				// Dividers are resized and a render event is posted only when the container's
				// pixel size no longer matches the list area, truncated to int; an unchanged size
				// skips all relayout work, so repeated UpdateLayout calls are cheap.
				if (scrollableView.ContainerPixelWidth != (int)listArea.SizeWidth ||
					scrollableView.ContainerPixelHeight != (int)listArea.SizeHeight)
				{
					foreach (var group in groupTable.Values)
					{
						Divider divider = group.GroupDivider;
						if (divider != null)
						{
							// Horizontal dividers follow the list width and vertical ones the list
							// height; a divider type matching neither keeps its size but is still
							// relaid out.
							if (GetDividerType().Contains("DividerH"))
							{
								divider.SizeWidth = listArea.SizeWidth;
							}
							else if (GetDividerType().Contains("DividerV"))
							{
								divider.SizeHeight = listArea.SizeHeight;
							}

							divider.UpdateLayout();
						}
					}

					RenderEvent renderEvent = new RenderEvent();
					renderEvent.update.width = (int)listArea.SizeWidth;
					renderEvent.update.height = (int)listArea.SizeHeight;
					// A scale-factor change is posted only when scaling is enabled and the UI
					// scale differs from the last one handled; it then renders briefly (50) and
					// records the new factor so the next relayout with the same factor takes the
					// plain layout path with the longer render window (1000).
					if (IsScalable && previousUIScaleFactor != DisplayMetrics.Instance.UIScaleFactor)
					{
						renderEvent.requestType = RenderEvent.EType.SCALE_FACTOR_CHANGED;
						scrollableView.PostRenderEvent(renderEvent);
						UpdateRendering(50);
						previousUIScaleFactor = DisplayMetrics.Instance.UIScaleFactor;
					}
					else
					{
						renderEvent.requestType = RenderEvent.EType.LAYOUT_CHANGED;
						scrollableView.PostRenderEvent(renderEvent);
						UpdateRendering(1000);
					}
				}
			}
		}


		/// <inheritdoc/>
		public override bool IsScalable
		{
			get { return base.IsScalable; }
			set
			{
				// Relayout runs only on a real change, so setting the same value costs nothing.
				if (IsScalable != value)
				{
					base.IsScalable = value;

					UpdateLayout();
				}
			}
		}
		#endregion

		#region Public API : Overrides Component

		/// <inheritdoc/>
		public override void OnFocusGained()
		{

			isFirstFocusIn = true;
			scrollableView.isFocused = true;
			scrollableView.focusMovedIn = true;


			int groupIndex = scrollableView.FocusedGroupIndex;
			int itemIndex = scrollableView.FocusedItemIndex;

			// A remembered focus index can stop being focusable while focus was away, so focus
			// falls back to the first completely visible item, or to the next focusable one from
			// it in the direction of the key that brought focus in. If that first item index is
			// invalid, the unfocusable remembered index is kept.
			if (! IsItemFocusable(groupIndex, itemIndex))// before focus change, first item position is adjusted with focus moving in key.
			{
				int first_groupIndex, first_itemIndex;
				scrollableView.GetFirstCompletelyVisibleItem(out first_groupIndex, out first_itemIndex);
				FluxLogger.InfoP("[%d1] Previous focus index %d2,%d3 is not focusable now !! Current first visible item index %d4,%d5.",
					this.ID, groupIndex, itemIndex, first_groupIndex, first_itemIndex);
				if (IsValidItemIndex(first_groupIndex, first_itemIndex))
				{
					if (! ownBridge.IsItemFocusable(first_groupIndex, first_itemIndex))
					{
						FindNextFocusableItemIndex(first_groupIndex, first_itemIndex, GetNextKeyName(), out groupIndex, out itemIndex);
					}
					else
					{
						groupIndex = first_groupIndex;
						itemIndex = first_itemIndex;
					}
				}
			}

			// Listeners receive FocusMoveIn with the index that will actually be focused, before
			// UpdateFocus applies it.
			FluxLogger.InfoP("[%d1] send ListEventType.FocusMoveIn event for %d2,%d3",
				this.ID, groupIndex, itemIndex);
			var listEvent = NList.ListEventArgs.GetReusableInstance();
			listEvent.EventType = NList.ListEventType.FocusMoveIn;
			listEvent.SetParam(groupIndex, itemIndex, -1, -1);
			listEventHandlers?.Invoke(this, listEvent);
			UpdateFocus(groupIndex, itemIndex, true, false);
		}

		/// <inheritdoc/>
		public override void OnFocusLost()
		{
			isFirstFocusIn = false;
			scrollableView.isFocused = false;
			scrollableView.focusMovedOut = true;

			// Focus is cleared on the current item before FocusMoveOut is sent, so handlers see
			// the item already unfocused while the index itself is kept for the next focus-in.
			UpdateFocus(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, false, true);

			FluxLogger.InfoP("[%d1] send ListEventType.FocusMoveOut event for %d2,%d3",
				this.ID, scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex);
			var listEvent = NList.ListEventArgs.GetReusableInstance();
			listEvent.EventType = NList.ListEventType.FocusMoveOut;
			listEvent.SetParam(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, -1, -1);
			listEventHandlers?.Invoke(this, listEvent);
			HideMouseArrow();
		}

		#endregion
		#region Public API : external callback, etc
		/// <summary>
		/// Whether the passed in index is the first child item of the scrollable view or not.
		/// </summary>
		/// <returns>True, if the view is the first child item, otherwise false.</returns>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsFirst(int groupIndex, int itemIndex)
		{
			// With no bridge or zero groups, no index counts as first or last.
			if (ownBridge != null && ownBridge.GetGroupCount() > 0)
			{
				return groupIndex == 0 && itemIndex == 0;
			}
			return false;
		}

		/// <summary>
		/// Whether the passed in index is the last child item of the scrollable view or not.
		/// </summary>
		/// <returns>True, if the view is the last child item, otherwise false.</returns>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsLast(int groupIndex, int itemIndex)
		{
			if (ownBridge != null && ownBridge.GetGroupCount() > 0)
			{
				// Last means the final item of the final group; an empty final group gives item
				// count minus one, which is -1.
				return (groupIndex == ownBridge.GetGroupCount() - 1)
					&& (itemIndex == ownBridge.GetItemCount(groupIndex) - 1);
			}
			return false;
		}

		/// <summary>
		/// Gets the current focused item's index.
		/// </summary>
		/// <remarks>
		/// If have not focused yet, return (-1, -1)
		/// </remarks>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void GetFocusedItemIndex(out int groupIndex, out int itemIndex)
		{
			groupIndex = scrollableView.FocusedGroupIndex;
			itemIndex = scrollableView.FocusedItemIndex;
		}

		/// <summary>
		/// Gets the loaded item view by item index.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Component GetLoadedItemView(int groupIndex, int itemIndex)
		{
			return GetItem(groupIndex, itemIndex)?.ItemView as Component;
		}

		/// <summary>
		/// Gets the loaded item views.
		/// </summary>
		/// <since_tizen>7</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public List<Component> GetLoadedItemViews()
		{
			List<Component> listViews = new List<Component>();

			foreach (ListItem item in loadedItems)
			{
				if (item == null)
				{
					continue;
				}

				listViews.Add(item.ItemView as Component);
			}

			return listViews;
		}

		/// <summary>
		/// Callback when last visibe view item is requested to bind with data
		/// </summary>
		/// <remarks>
		/// Added to show "focus animation view" forcedly with delaying
		/// </remarks>
		/// <param name="lastVisibleItemBindRequestedCallback">Callback to call when item is requested to bind</param>
		/// <since_tizen>6</since_tizen>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddLastItemBindRequestedCallback(Action<Component> lastVisibleItemBindRequestedCallback)
		{
			FluxExLogger.InfoP("[%d1][%d2][%s1] AddLastItemBindRequestedCallback", this.ID, scrollableView == null? UInt64.MaxValue : scrollableView.ID, Name);
			// A null callback throws instead of silently clearing the previous one.
			lastItemBindRequestedCallback = lastVisibleItemBindRequestedCallback ?? throw new ArgumentNullException(nameof(lastVisibleItemBindRequestedCallback));
		}

		/// <summary>
		/// Changes the list contents to previous page.
		/// </summary>
		public void MoveToPreviousPage()
		{
			this.MoveToPreviousPageInternal();
		}

		/// <summary>
		/// Changes the list contents to next page.
		/// </summary>
		public void MoveToNextPage()
		{
			this.MoveToNextPageInternal();
		}
		#endregion

		#region Internal/Protected Members (Public API)
		/// <summary>
		/// This callback is called when your UIView has a key event.
		/// </summary>
		/// <param name="key">Key event.</param>
		/// <returns>True if key event should be consumed, false if it should be passed along.</returns>
		public override bool OnKey(Key key)
		{
			// Only arrow key presses drive item navigation; releases and other keys go to the base
			// handling.
			if (key.State == Key.StateType.Down &&
			   (key.KeyPressedName == "Left" || key.KeyPressedName == "Right" ||
			    key.KeyPressedName == "Up" || key.KeyPressedName == "Down"))
			{
				return ProcessKeyEvent(key.KeyPressedName);
			}

			return base.OnKey(key);
		}

		/// <summary>
		/// Dispose of the resources used by the Component.
		/// </summary>
		/// <param name="type">Dispose type.</param>
		protected override void Dispose(DisposeTypes type)
		{
			// Dispose runs once; explicit disposal detaches handlers and timers before destroying
			// views, so no callback reaches a destroyed view.
			if (Disposed)
			{
				return;
			}

			if (type == DisposeTypes.Explicit)
			{
				WheelScrollEnabled = false;
				TouchScrollEnabled = false;

				AddedToWindow -= OnAddedToWindow;
				RemovedFromWindow -= OnRemovedFromWindow;

				focusedItemPositionChanged = null;

				deletedItems?.Clear();
				deletedItems = null;

				savedItems?.Clear();
				savedItems = null;

				if (itemPanGestureDetector != null)
				{
					itemPanGestureDetector.Detected -= OnItemPanGestureDetected;
					itemPanGestureDetector.DetachAll();
					itemPanGestureDetector.Dispose();
					itemPanGestureDetector = null;
				}

				if (dragHoldTimer != null)
				{
					dragHoldTimer.Tick -= OnDragHoldTimerTick;
					DestroyUtility.DestroyTimer(ref dragHoldTimer);
				}

				if (dragHoldCheckTimer != null)
				{
					dragHoldCheckTimer.Tick -= OnDragHoldCheckTimerTick;
					DestroyUtility.DestroyTimer(ref dragHoldCheckTimer);
				}

				if (ownBridge != null) {
					UnbindBridge();
				}

				DestroyUtility.DestroyViewList(ref tabItemLayers);
				DestroyUtility.DestroyView(ref tabLayer);
				DestroyUtility.DestroyView(ref bgLayer);
				DestroyUtility.DestroyView(ref itemLayer);

				// The following-view ID is reset before that view is destroyed, and the action
				// delegates are cleared so the scrollable view holds no references back into this
				// list.
				if (scrollableView != null)
				{
					if (focusFollowingView != null)
					{
						scrollableView.FollowComponentID = 0;
						DestroyUtility.DestroyView(ref focusFollowingView);
					}

					scrollableView.ProcessEventAction = null;
					scrollableView.PutEventAction = null;
					scrollableView.DragHoldAction = null;
					DestroyUtility.DestroyView(ref scrollableView);
				}

				DeinitMouseArrow();

				DestroyUtility.DestroyView(ref renderRequestView);

				InputEnabler["Hover"] = false;

				listPresetBase = null;
				DestroyGraphicZoomUpdateTimer();
			}
			base.Dispose(type);
		}

		#endregion

		#region Internal/Protected/Private Member
		protected void UpdateRendering(int duration = 1000)
		{
			RenderingBehaviorManager.Instance.UpdateRendering(renderRequestView, duration);
		}

		/// <summary>
		/// Adds a view item to display.
		/// </summary>
		/// <remarks>
		/// In general, sub-class should override this method when some children coulde be added by sub-class's api(s).
		/// A general handling is as below. Sub-class overrides this method to do some other stuffs and call this, or does not call this with own logic to maintain. \n
		/// Add operation is expected to be handled via Bridge as possible as it could be. \n
		/// But, in case that the operation should be able to be handled immediately via OnRender! or GetView! callback, this method is not proper, and sub-class shoud handle directly with own logic.
		/// </remarks>
		protected virtual void AddItemView(int groupIndex, ComponentBase view)
		{
			itemLayer.Add(view);
		}

		/// <summary>
		/// Bind an item which is not managed by Bridge.
		/// </summary>
		/// <remarks>
		/// Designed to bind I2T to item, currently.
		/// </remarks>
		protected virtual void BindAdditionalItem(int uid, int groupIndex, int itemIndex, int width, int height)
		{
		}

		/// <summary>
		/// Unbind an item which is not managed by Bridge.
		/// </summary>
		/// <remarks>
		/// Designed to bind I2T to item, currently.
		/// </remarks>
		protected virtual void UnbindAdditionalItem(int uid, int groupIndex, int itemIndex, bool needRemove = false)
		{
		}

		/// <summary>
		/// Does pre-loading group items.
		/// </summary>
		/// <remarks>
		/// If this method is called instead of calling SetBridge(), some operations would be delayed until the componet's size is determined, while internal data could be handled. \n
		/// ex) It is caller's responsibility that self added items(by AddItemView()) are inserted in proper order.
		/// </remarks>
		protected virtual void InsertGroupItems(int groupIndex, int count, bool preLoadingComp = false, bool enableMotion = false)
		{
			// Groups are inserted consecutively from groupIndex, each with its own item count from
			// the bridge; the bridge must be bound and a count of zero inserts nothing.
			for (int i = 0; i < count; i++)
			{
				int numberOfItem = ownBridge.GetItemCount(groupIndex + i);
				InsertDatas(groupIndex + i, -1, numberOfItem, preLoadingComp, enableMotion);
			}
		}

		/// <summary>
		/// It will removes the items from the same group.
		/// </summary>
		protected virtual void RemoveGroupItems(int groupIndex)
		{
			// Only the title, divider and background of the group are unbound here; its items are
			// not touched.
			UnbindGroupTitle(groupIndex);
			UnbindGroupDivider(groupIndex);
			UnBindGroupBackground(groupIndex);
		}


		private void UnbindBridge()
		{
			if (ownBridge == null)
			{
				FluxExLogger.ErrorP("[RECYCLER] UNBIND BRIDGE Name [%s1] Bridge is null", Name);
				return;
			}
			// Bumping the render UID before posting UNBIND_BRIDGE lets render work issued for the
			// old bridge be told apart from newer work.
			renderUID++;

			// Unbind Comp Before clear Event
			var renderEvent = new RenderEvent { requestType = RenderEvent.EType.UNBIND_BRIDGE };
			// The unbind event is posted before handlers and idle events are cleared and the
			// bridge is nulled, so item components are unbound while the bridge is still
			// reachable.
			scrollableView.PostRenderEvent(renderEvent);

			ownBridge.ItemEvent -= OnItemEvent;

			ownBridge.nListTouchGestureDetector.TapDetected -= OnTapGestureDetector;
			ownBridge.nListTouchGestureDetector.LongPressDetected -= OnLongPressGestureDetector;
			ownBridge.nListTouchGestureDetector.TouchDetected -= OnTouchDetected;

			ownBridge.SizeChanged = null;
			ownBridge.NotifyItemSizeChangedByIndex = null;

			var scrollViewBrigde = ownBridge as ScrollViewBridge;
			if (scrollViewBrigde != null)
			{
				scrollViewBrigde.SizeChanged = null;
			}

			EventManager.ClearIdleEvents(ID);

			// Items are cleared and recyclers purged of this bridge's entries before the reference
			// is dropped; the recyclers need the bridge to identify them.
			ClearItems(false);
			localRecycler.LocalBridgeClear(ownBridge);
			titleTextRecycler.LocalBridgeClear(ownBridge);
			ownBridge = null;

			FluxExLogger.DebugP("[RECYCLER] UNBIND BRIDGE Name [%s1] Make Own Bridge is null ", Name);
		}

		void OnGestureDetector(Component component, string type)
		{
			if (component == null)
				return;

			Int32 index = IndexFromComponentID(component.ID);

			int groupIndex, itemIndex;
			if (! ConvertMultigroupIndex(index, out groupIndex, out itemIndex))
			{
				FluxExLogger.ErrorP("Exception !! Index invalid linearIndex:[%d1] component.ID: [%d2]",
					index, component.ID);
				return;
			}

			// A tap on an unfocused list (with tap focus enabled) only records the tapped index
			// and moves key focus here; it counts as a click only in duplicated-mouse mode.
			if (! HasFocus() && FocusableInTapEnabled)
			{
				scrollableView.FocusedGroupIndex = groupIndex;
				scrollableView.FocusedItemIndex = itemIndex;

				FocusManager.Instance.SetCurrentFocusView(this);

				if (PointingBehavior == PointingBehaviorMode.DuplicatedMouse)
				{
					DispatchItemClicked(type, groupIndex, itemIndex);
				}
			}
			else
			{
				// Sampled before UpdateFocus changes the focus, so a click fires on a tap of the
				// already focused item, or on any tap in duplicated-mouse mode.
				bool isSameFocus = scrollableView.FocusedGroupIndex == groupIndex && scrollableView.FocusedItemIndex == itemIndex;

				if (FocusableInTapEnabled)
				{
					UpdateFocus(groupIndex, itemIndex);
				}

				if (isSameFocus || PointingBehavior == PointingBehaviorMode.DuplicatedMouse)
				{
					// Edit mode is left before the click is dispatched, so the click handler sees
					// normal mode.
					if (scrollableView.IsEditMode)
					{
						ExitEdit();
					}
					DispatchItemClicked(type, groupIndex, itemIndex);
				}
			}

		}

		bool OnTouchDetected(Component component, View.TouchEventArgs e)
		{
			FluxExLogger.InfoP("NPattern [%d1] [%s1].[%s2].[%s3] touch [%s4], %s5", component.ID, component.GetTypeName(),
				component.Name, FluxLogger.EnumToString(PointingBehavior), e.Touch.GetState(0).ToString(), e.Touch.GetMouseButton(0).ToString());
			bool ret = OnTouched(component, e);

			return ret;
		}

		void OnTapGestureDetector(Component component, EventArgs eventArgs)
		{
			var e = eventArgs as TapGestureDetector.DetectedEventArgs;

			if (e != null)
			{
				FluxExLogger.InfoP("NPattern [%d1] [%s1].[%s2].[%s3] - TapGesture NumberOfTap : [%d2], SourceType : %s4",
					component.ID, component.GetTypeName(), component.Name,
					FluxLogger.EnumToString(PointingBehavior), e.TapGesture.NumberOfTaps, e.TapGesture.SourceType.ToString());
				// Only primary-button taps and long presses are handled; other buttons are dropped
				// without a callback.
				if (GestureDetector.Instance.IsPrimaryMouseButton(e.TapGesture) == false)
				{
					return;
				}
				OnTapped(component, e);
			}
       }

	   void OnLongPressGestureDetector(Component component, EventArgs eventArgs)
		{
			var e = eventArgs as LongPressGestureDetector.DetectedEventArgs;

			if (e != null)
			{
				if (GestureDetector.Instance.IsPrimaryMouseButton(e.LongPressGesture) == false)
				{
					return;
				}
				OnLongPressed(component, e);
			}
		}

		bool ProcessKeyEvent(string keyPressedName)
		{
			bool found = FindNextFocusableItemIndex(scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex,
				keyPressedName, out int newGroupIndex, out int newItemIndex);
			FluxExLogger.InfoCP(Component.FLUX_COMPONENT_LIB, "[%d1][%s1] key:%s2   (%d2,%d3) ==> (%d4,%d5) found: %f1",
				ID, Name, keyPressedName,
				scrollableView.FocusedGroupIndex, scrollableView.FocusedItemIndex, newGroupIndex, newItemIndex, Convert.ToInt32(found));

			// An unfound target returns false so the arrow key propagates, letting focus leave the
			// list at its edges. Audio feedback plays only when focus actually moves.
			if (! found)
			{
				return false;
			}
			if (AudioFeedbackEnabled)
			{
				AudioFeedback.Instance.Play(AudioFeedback.Pattern.Scrollable);
			}
			UpdateFocus(newGroupIndex, newItemIndex);
			return true;
		}

		#endregion
	}
}
