/*
 * Keeps one shared overlay with a previous and a next arrow item, attaches it to whichever
 * component last called ResetInfo, and passes arrow taps on to that component's execute handler.
 * ResetInfo hides the arrows for the old parent, stores the new parent and callbacks, turns the
 * arrows to match the mouse arrow type, then positions them through UpdateOffset.
 * HideWithAnimation fires the cursor-hidden callback and clears those references, so the other
 * parent-guarded members do nothing until ResetInfo runs again. A tapped context saves the parent,
 * handler and disabled state at touch-down, so an execute that arrives after the parent changed
 * still reaches the touched component within five seconds. Pointer state 0 from the cursor manager
 * hides the arrows.
 */
using System;

using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
	using View = Tizen.NUI.BaseComponents.View;

	/// <summary>
	/// MouseArrow creates and manages its UI.
	/// It also provides a function that updates its UI according to styles.
	/// </summary>
	internal class MouseArrow : ComponentBase
	{
		/// <summary>
		/// static instance
		/// In current architecture, MouseArrow is used one instance.
		/// instance use lazy binding
		/// </summary>
		private static MouseArrow instance;

		/// <summary>
		/// virtual function
		///  ComponentBase.UpdateLayout caller Virtual function to each Component
		/// </summary>
		public override void UpdateLayout()
		{
			// Relies on both items having been created by Initialize, which the Instance getter
			// runs right after construction.
			mouseArrowItemPrev.UpdateLayout();
			mouseArrowItemNext.UpdateLayout();
		}

		/// <summary>
		/// Set true by ShowWithAnimation and false by HideWithAnimation; CheckAvailable reports
		/// availability only while this is true.
		/// </summary>
		internal bool IsVisible { get; set; } = false;

		private MouseArrowItem mouseArrowItemPrev = null;
		private MouseArrowItem mouseArrowItemNext = null;
		/// <summary>
		/// Both handler fields are stored by ResetInfo and set back to null by CleanInfo, which
		/// HideWithAnimation and explicit Dispose call.
		/// </summary>
		private EventHandler<MouseArrowExecuteEventArgs> mouseArrowExecuteEventHandlerRef = null;
		private EventHandler mouseCursorHiddenEventHandlerRef = null;
		/// <summary>
		/// The component the arrows are currently added to; while it is null, UpdateOffset,
		/// UIDirectionChanged, ShowWithAnimation, HideWithAnimation and SetDisabledProperty return
		/// at once.
		/// </summary>
		internal ComponentBase PreParent = null;

		private InitialTappedContext initialTappedContext = new InitialTappedContext();
		/// <summary>
		/// Snapshot taken at touch-down so that the execute following it can be routed to the
		/// component that was touched, even if ResetInfo has moved the arrows to another parent in
		/// between.
		/// </summary>
		private class InitialTappedContext
		{
			private Timer contextClearTimer;

			internal bool touchDown = false;
			internal bool isArrowDisabled = false;
			internal MouseArrowItemType mouseArrowItemType;
			internal ComponentBase parent = null;
			internal EventHandler<MouseArrowExecuteEventArgs> eventHandler = null;
			/// <summary>
			/// HasBody is also checked so that a handler is not called for a parent whose body is
			/// already gone.
			/// </summary>
			internal bool IsParentAlive { get { return parent != null && parent.HasBody(); } }

			internal void Set(MouseArrow mouseArrow, MouseArrowItem arrowItem)
			{
				// Set needs PreParent because that is the parent being recorded; on any null it
				// only logs, leaving the earlier context, including touchDown, as it was.
				if (null == mouseArrow || null == arrowItem || null == mouseArrow.PreParent)
				{
					FluxLogger.ErrorP("[MouseArrow] Failed to Set MouseArrow:%d1 ArrowItem:%d2 PreParent:%d3 ",
						(null == mouseArrow) ? 0 : mouseArrow.ID,
						(null == arrowItem) ? 0 : arrowItem.ID,
						(null == mouseArrow || null == mouseArrow.PreParent) ? 0 : mouseArrow.PreParent.ID);
					return;
				}

				touchDown = true;
				parent = mouseArrow.PreParent;
				eventHandler = mouseArrow.mouseArrowExecuteEventHandlerRef;
				isArrowDisabled = arrowItem.IsArrowImageDisabled;
				mouseArrowItemType = arrowItem.MouseArrowItemType;

				FluxLogger.InfoP("[MouseArrow] Set Initial Tapped Context ParentID:%d1 Type:%s1",
					parent.ID,
					FluxLogger.EnumToString(mouseArrowItemType));

				// The timer is created once and reused, and it is started on each touch-down, so a
				// context left behind by a tap that never executes is cleared 5000 ms later.
				if (null == contextClearTimer)
				{
					contextClearTimer = new Timer(5000);
					contextClearTimer.Tick += OnContextClearTimerTick;
				}

				contextClearTimer.Start();
			}

			internal void Unset()
			{
				FluxLogger.InfoP("[MouseArrow] TappedContext Unset");
				touchDown = false;
				parent = null;
				eventHandler = null;
				isArrowDisabled = false;

				if (null != contextClearTimer)
				{
					contextClearTimer.Stop();
				}
			}

			/// <summary>
			/// Unset only stops the timer so that it can be reused; Clear also detaches the tick
			/// handler and disposes the timer, and explicit Dispose calls it.
			/// </summary>
			internal void Clear()
			{
				Unset();
				if (null != contextClearTimer)
				{
					contextClearTimer.Tick -= OnContextClearTimerTick;
					contextClearTimer.Dispose();
					contextClearTimer = null;
				}
			}

			internal bool IsSameParent(ComponentBase parent)
			{
				// Both sides are cast to View before comparing; a null on either side gives false,
				// which makes ResolveMouseArrowExecuteEventHandler treat a cleared PreParent as a
				// parent change.
				return (null != parent && null != this.parent && ((View)parent == (View)this.parent));
			}

			private bool OnContextClearTimerTick(object source, Timer.TickEventArgs e)
			{
				FluxLogger.InfoP("[MouseArrow] TappedContext Unset by Timer");
				Unset();
				// Returning false stops the timer, so each Start yields at most one automatic
				// Unset.
				return false;
			}
		}

		private MouseArrow()
		{
		}

		/// <summary>
		/// This is created lazily on first access, and an explicit Dispose clears the static
		/// instance so the next access creates a new one.
		/// </summary>
		internal static MouseArrow Instance
		{
			get
			{
				// A single instance is built and initialized on the first read of Instance;
				// explicit Dispose sets instance to null, so the next read builds a new one.
				if (null == instance)
				{
					FluxLogger.InfoP("[MouseArrow] new and Initialize MouseArrow");
					instance = new MouseArrow();
					instance.Initialize();
				}
				return instance;
			}
		}

		internal static bool IsInitialized
		{
			// Lets callers check for an instance without the side effect of creating one through
			// Instance.
			get { return (instance != null ? true : false); }
		}

		/// <summary>
		/// Component's Initialize
		///		1. Update sizing policy (FillToParent x FillToParent)
		///		2. Create the arrow items, register them to children and hide them.
		/// </summary>
		internal void Initialize()
		{
			FluxLogger.InfoP("[MouseArrow] UIConfig.SupportPointingMode={%d1}(2:SupportPointing,Initialize MouseArrow)",
							   (int)UIConfig.SupportPointingMode);

			// Default layout property
			WidthResizePolicy = ResizePolicyType.FillToParent;
			// Filling the parent makes the items' offsets relative to the whole area of the
			// component they are attached to.
			HeightResizePolicy = ResizePolicyType.FillToParent;

			//mouseArrowItemPrev
			if (null == mouseArrowItemPrev)
			{
				mouseArrowItemPrev = new MouseArrowItem(MouseArrowItemDirection.LEFT);
				mouseArrowItemPrev.Name = "MouseArrowItemPrev";
				Add(mouseArrowItemPrev);
				// Items start hidden and appear only through ShowWithAnimation.
				mouseArrowItemPrev.Hide();
				mouseArrowItemPrev.ArrowItemExecute += OnArrowItemExecute;
				mouseArrowItemPrev.ArrowItemTouch += OnArrowItemTouched;
			}

			//mouseArrowItemNext
			if (null == mouseArrowItemNext)
			{
				mouseArrowItemNext = new MouseArrowItem(MouseArrowItemDirection.RIGHT);
				mouseArrowItemNext.Name = "MouseArrowItemNext";
				Add(mouseArrowItemNext);
				mouseArrowItemNext.Hide();
				mouseArrowItemNext.ArrowItemExecute += OnArrowItemExecute;
				mouseArrowItemNext.ArrowItemTouch += OnArrowItemTouched;
			}

			// Turns on pointer information and subscribes to pointer state changes; explicit
			// Dispose reverses both.
			CursorMgrUtilExtension.Instance.EnableMouseInfo = true;
			CursorMgrUtilExtension.Instance.PointerStateChange += OnPointerStateChange;
		}

		/// <summary>
		/// Update MauseArrowItemPrev and MouseArrowItemNext's position by given offsetX and offsetY
		/// </summary>
		/// <param name="offsetX"></param>
		/// <param name="offsetY"></param>
		internal void UpdateOffset(float offsetX, float offsetY)
		{
			if (null == PreParent)
			{
				return;
			}

			FluxLogger.InfoP("[MouseArrow] UpdateOffset (Parent:{%d1}+{%s1}, offsetX={%f1}, offsetY={%f2})",
								  PreParent.ID,
								  PreParent.Name,
								  offsetX,
								  offsetY);

			// Both items get the same offsets, then the layout is refreshed so their new positions
			// take effect.
			mouseArrowItemPrev.UpdatePosition(offsetX, offsetY);
			mouseArrowItemNext.UpdatePosition(offsetX, offsetY);

			UpdateLayout();
		}

		/// <summary>
		/// ResetInfo
		/// </summary>
		/// <param name="parent">attach the target UI.</param>
		/// <param name="mouseArrowExecuteEventHandler">callback used when the mouse arrow is clicked.</param>
		/// <param name="mouseCursorHiddenEventHandler">callback used when the mouse cursor is hidden.</param>
		/// <param name="offsetX">x position size of MouseArrow compared to parent</param>
		/// <param name="offsetY">y position size of MouseArrow compared to parent</param>
		/// <param name="mouseArrowType">select mouse arrow type(VERTICAL or HORIZONTAL)</param>
		internal void ResetInfo(
			ComponentBase parent,
			EventHandler<MouseArrowExecuteEventArgs> mouseArrowExecuteEventHandler,
			EventHandler mouseCursorHiddenEventHandler,
			float offsetX, float offsetY,
			MouseArrowType mouseArrowType = MouseArrowType.Horizontal
		)
		{
			if (null == parent)
			{
				return;
			}

			// The hide must come before PreParent is overwritten, because it calls the old
			// parent's cursor-hidden callback and clears the old references.
			if (null != PreParent)
			{
				HideWithAnimation();
			}

			FluxLogger.InfoP("[MouseArrow] ResetInfo (Parent:{%d1}+{%s1}, offsetX={%f1}, offsetY={%f2})",
								  parent.ID,
								  parent.Name,
								  offsetX,
								  offsetY);

			PreParent = parent;
			// Adds this overlay to the new parent, so the arrows are drawn inside that component.
			parent.Add(this);

			//set callback function
			mouseArrowExecuteEventHandlerRef = mouseArrowExecuteEventHandler;
			mouseCursorHiddenEventHandlerRef = mouseCursorHiddenEventHandler;

			// image change direction for use case
			if (mouseArrowType == MouseArrowType.Horizontal)
			{
				mouseArrowItemPrev.UpdateArrowProperty(MouseArrowItemDirection.LEFT);
				mouseArrowItemNext.UpdateArrowProperty(MouseArrowItemDirection.RIGHT);
			}
			else
			{
				mouseArrowItemPrev.UpdateArrowProperty(MouseArrowItemDirection.UP);
				mouseArrowItemNext.UpdateArrowProperty(MouseArrowItemDirection.DOWN);
			}

			// Runs last because UpdateOffset returns early unless PreParent has already been set
			// above.
			UpdateOffset(offsetX, offsetY);
		}

		/// <summary>
		/// CleanInfo
		/// </summary>
		internal void CleanInfo()
		{
			PreParent = null;
			mouseArrowExecuteEventHandlerRef = null;
			mouseCursorHiddenEventHandlerRef = null;
		}

		/// <summary>
		/// UIDirectionChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		internal override void UIDirectionChanged(object sender, FluxView.DirectionChangedEventArgs e)
		{
			if (null == PreParent)
			{
				return;
			}

			FluxLogger.InfoP("[MouseArrow] UIDirectionChanged (Parent:{%d1}+{%s1})",
								  PreParent.ID,
								  PreParent.Name);

			// Arrow properties are refreshed for the new UI direction before the base class
			// handles the change.
			mouseArrowItemPrev.UpdateArrowPropertyForUIChanged(MouseArrowItemDirection.LEFT);
			mouseArrowItemNext.UpdateArrowPropertyForUIChanged(MouseArrowItemDirection.RIGHT);

			base.UIDirectionChanged(sender, e);
		}

		/// <summary>
		/// showWithAnimation
		/// </summary>
		internal void ShowWithAnimation()
		{
			if (null == PreParent)
			{
				return;
			}

			FluxLogger.InfoP("[MouseArrow] ShowWithAnimation (Parent:{%d1}+{%s1})",
								  PreParent.ID,
								  PreParent.Name);

			mouseArrowItemPrev.ShowWithAnimation();
			mouseArrowItemNext.ShowWithAnimation();

			IsVisible = true;
		}

		/// <summary>
		/// HideWithAnimation
		/// </summary>
		internal void HideWithAnimation()
		{
			if (null == PreParent)
			{
				return;
			}

			FluxLogger.InfoP("[MouseArrow] HideWithAnimation (Parent:{%d1}+{%s1})",
								  PreParent.ID,
								  PreParent.Name);

			mouseArrowItemPrev.HideWithAnimation();
			mouseArrowItemNext.HideWithAnimation();

			IsVisible = false;

			// Invoked with null sender and null args; it runs before CleanInfo, which clears this
			// reference.
			mouseCursorHiddenEventHandlerRef?.Invoke(null, null);

			CleanInfo(); // not to perform callback function by unintended tap.
		}

		internal void SetDisabledProperty(bool shouldDisablePrevious, bool shouldDisableNext)
		{
			if (null == PreParent)
			{
				return;
			}

			FluxLogger.InfoP("[MouseArrow] SetDisabledProperty (Parent:{%d1}+{%s1}, shouldDisablePrevious={%d2}, shouldDisableNext={%d3})",
				PreParent.ID,
				PreParent.Name,
				shouldDisablePrevious ? 1 : 0,
				shouldDisableNext ? 1 : 0);

			SetMouseArrowPrevious(shouldDisablePrevious);
			SetMouseArrowNext(shouldDisableNext);
			// Raising the overlay keeps the arrows above the parent's other children after their
			// state changes.
			RaiseToTop();
		}

		internal static bool CheckAvailable(uint id)
		{
			// True only when an instance exists, is attached to the component with this ID and is
			// visible; it never creates the instance.
			if (null != instance
				&& null != instance.PreParent
				&& instance.PreParent.ID == id
				&& instance.IsVisible)
				return true;

			return false;
		}

		internal bool IsHovered()
		{
			if (mouseArrowItemPrev.IsHovered() || mouseArrowItemNext.IsHovered())
				return true;

			return false;
		}

		private void OnPointerStateChange(int state)
		{
			// State 0 hides the arrows and detaches them from the parent; other states are
			// ignored.
			if (0 == state)
			{
				HideWithAnimation();
			}
		}

		private void OnArrowItemExecute(object sender, MouseArrowExecuteEventArgs e)
		{
			EventHandler<MouseArrowExecuteEventArgs> mouseArrowExecuteEventHandler;
			bool isArrowDisabled;
			ResolveMouseArrowExecuteEventHandler(e, out mouseArrowExecuteEventHandler, out isArrowDisabled);

			FluxLogger.InfoP("[MouseArrow] OnArrowItemExecute Parent:%d1 arrowDisabled:%d2 ArrowItemType:%s1 ArrowEventType:%s2",
				null == PreParent ? 0 : PreParent.ID,
				Convert.ToInt32(isArrowDisabled),
				FluxLogger.EnumToString(e.MouseArrowItemType),
				FluxLogger.EnumToString(e.MouseArrowEventType));

			// The handler is skipped when the arrow was disabled or no handler resolved, but the
			// tapped context is always cleared afterwards, so it applies to one execute only.
			if (!isArrowDisabled && null != mouseArrowExecuteEventHandler)
			{
				mouseArrowExecuteEventHandler(sender, e);
			}

			initialTappedContext.Unset();
		}

		private void ResolveMouseArrowExecuteEventHandler(MouseArrowExecuteEventArgs e, out EventHandler<MouseArrowExecuteEventArgs> arrowItemExecuteEvenrHandler, out bool isArrowDisabled)
		{
			// Example: touch-down on an arrow of parent A saves A's handler; HideWithAnimation
			// then clears PreParent; on execute touchDown is true and IsSameParent(null) is false,
			// so A's saved handler is used if A still has a body, along with the disabled state
			// saved at touch-down.
			bool hasCurrentParentChanged = initialTappedContext.touchDown && !initialTappedContext.IsSameParent(PreParent);
			if(hasCurrentParentChanged)
			{
				FluxLogger.InfoP("[MouseArrow] Parent was changed. ParentID:%d1 InitialTappedParentID:%d2",
					null != PreParent ? PreParent.ID : 0,
					null != initialTappedContext.parent ? initialTappedContext.parent.ID : 0);

				arrowItemExecuteEvenrHandler = initialTappedContext.IsParentAlive ? initialTappedContext.eventHandler : null;
				isArrowDisabled = initialTappedContext.isArrowDisabled;
			}
			else
			{
				// With no parent change, the current handler is used with the item's current
				// disabled state.
				arrowItemExecuteEvenrHandler = mouseArrowExecuteEventHandlerRef;
				// Only LEFT reads the previous item; any other item type reads the next item.
				isArrowDisabled = MouseArrowItemType.LEFT == e.MouseArrowItemType
					? mouseArrowItemPrev.IsArrowImageDisabled
					: mouseArrowItemNext.IsArrowImageDisabled;
			}
		}

		private void OnArrowItemTouched(MouseArrowItem sender, View.TouchEventArgs e)
		{
			// Reads the state of the first touch point only.
			var pointType = e.Touch.GetState(0);

			switch (pointType)
			{
				case PointStateType.Down:
					initialTappedContext.Set(this, sender);
					break;
				// Up keeps the context for the execute that follows; any other state, such as
				// motion or interruption, clears it.
				case PointStateType.Up:
					break;
				default:
					initialTappedContext.Unset();
					break;
			}
		}

		/// <summary>
		/// Set mouse arrow previous
		///  - 1. interpret the flagPrevious for MouseArrow_Prev.
		///  - 2. set arrow image for show or hide
		/// </summary>
		private void SetMouseArrowPrevious(bool shouldDisablePrevious)
		{
			if (null == mouseArrowItemPrev)
			{
				return;
			}

			if (true == shouldDisablePrevious)
			{
				this.mouseArrowItemPrev.SetArrowImageDisabled(true);
			}
			else
			{
				this.mouseArrowItemPrev.SetArrowImageDisabled(false);
			}
		}

		/// <summary>
		/// Set mouse arrow next
		///  - 1. interpret the flagNext for MouseArrow_Next.
		///  - 2. set arrow image for show or hide
		/// </summary>
		private void SetMouseArrowNext(bool shouldDisableNext)
		{
			if (null == mouseArrowItemNext)
			{
				return;
			}

			if (true == shouldDisableNext)
			{
				this.mouseArrowItemNext.SetArrowImageDisabled(true);
			}
			else
			{
				this.mouseArrowItemNext.SetArrowImageDisabled(false);
			}
		}

		/// <summary>
		/// Dispose
		/// </summary>
		protected override void Dispose(DisposeTypes type)
		{
			FluxLogger.InfoP("[MouseArrow] Dispose DisposeTypes=%s1", FluxLogger.EnumToString(type));

			// A second Dispose returns here after logging, so cleanup runs at most once.
			if (this.disposed)
			{
				return;
			}

			if (type == DisposeTypes.Explicit)
			{
				CleanInfo();

				// Only the object held in the static field resets it, so disposing any other
				// MouseArrow object leaves the current instance in place.
				if (ReferenceEquals(instance, this))
				{
					instance = null;
				}

				// Stops and disposes the context timer before the context is dropped.
				initialTappedContext.Clear();
				initialTappedContext = null;

				CursorMgrUtilExtension.Instance.EnableMouseInfo = false;
				CursorMgrUtilExtension.Instance.PointerStateChange -= OnPointerStateChange;

				if (null != mouseArrowItemPrev)
				{
					// Handlers are detached before each item is destroyed, so the destroyed items
					// keep no reference to this overlay.
					mouseArrowItemPrev.ArrowItemExecute -= OnArrowItemExecute;
					mouseArrowItemPrev.ArrowItemTouch -= OnArrowItemTouched;
					DestroyUtility.DestroyView<MouseArrowItem>(ref mouseArrowItemPrev);
				}

				if (null != mouseArrowItemNext)
				{
					mouseArrowItemNext.ArrowItemExecute -= OnArrowItemExecute;
					mouseArrowItemNext.ArrowItemTouch -= OnArrowItemTouched;
					DestroyUtility.DestroyView<MouseArrowItem>(ref mouseArrowItemNext);
				}
			}

			// You must call base.Dispose(type) just before existing.
			base.Dispose(type);
		}
	}
}
