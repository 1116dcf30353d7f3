/*
 * Tracks whether the user is driving the UI with keys or with a pointer or touch, and hides or
 * restores key focus to match. Initialize reads the last input device from the cursor manager and
 * subscribes to device changes, pointer-state changes, application resume and the window's first
 * touch; CleanUp removes those subscriptions except the touch one. When pointer or touch input
 * takes over, ClearKeyFocus kills the focused component and remembers it with its screen position.
 * When keys come back, RestoreKeyFocus refocuses that saved view only if it is still visible,
 * under the same root layout and at the same position; otherwise it refocuses the current focus
 * view. The static focusEffectEnabled flag guards both methods, so each acts only once per
 * transition, and TVKeyExtension.InputDeviceState is updated alongside it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;

using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.Application.Window;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Application.Window.CursorMgrUtilExtension;

namespace Tizen.TV.FLUX.Component
{
    public class InputDeviceManager
    {
        /// <summary>
        /// Created when the class is first used; no device tracking happens until Initialize is
        /// called.
        /// </summary>
        public static InputDeviceManager Instance { get; } = new InputDeviceManager();

        /// <summary>
        /// True only while ClearKeyFocus runs KillFocus, so code reacting to that focus loss can
        /// tell it came from the switch to pointer or touch.
        /// </summary>
        internal bool FocusLostByFirstTouch { get; set; } = false;
        /// <summary>
        /// True only from the start to the end of RestoreKeyFocus, covering the focus calls it
        /// makes.
        /// </summary>
        internal bool FocusGainedByFirstKey { get; set; } = false;

        public bool IsFocusLostByFirstTouch()
        {
            return FocusLostByFirstTouch;
        }

        public bool IsFocusGainedByFirstKey()
        {
            return FocusGainedByFirstKey;
        }

        public event EventHandler<InputDeviceChangedEventArgs> InputDeviceChangedEvent;

        public bool FocusEffectEnabled
        {
            // In POINT pointing mode this is always false, whatever the flag holds.
            get=> UIConfig.SupportPointingMode != UIConfig.PointingMode.POINT && focusEffectEnabled;
        }

        /// <summary>
        /// If the app starts on pointer or touch, the focus effect is switched off directly rather
        /// than through ClearKeyFocus, so no view is saved for a later restore. On a key device,
        /// only the first touch is watched.
        /// </summary>
        internal void Initialize()
        {
            // If the current application is not a FluxApplication, resume is not tracked.
            application = Tizen.Applications.Application.Current as FluxApplication;
            if(application != null)
                application.Resumed += ApplicationResumed;
            CursorMgrUtilExtension.Instance.EnableMouseInfo = true;
            CursorMgrUtilExtension.Instance.LastInputDevice += OnLastInputDeviceCallback;
            currentDevClass = CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice();
            FluxLogger.Info($"LastInputDevice = {currentDevClass}");

            if (currentDevClass == CursorMgrUtilExtension.DevClass.POINTER_A || currentDevClass == CursorMgrUtilExtension.DevClass.TOUCH_A)
            {
                if (currentDevClass == CursorMgrUtilExtension.DevClass.POINTER_A)
                {
                    CursorMgrUtilExtension.Instance.PointerStateChange += OnPointerStateChange;
                }
                TVKeyExtension.InputDeviceState = Constant.InputDeviceStates.MouseOrTouchInputted;
                focusEffectEnabled = false;
            }
            else
            {
                Window.Instance.InterceptTouchEvent += OnInterceptTouchEvent;
            }
        }

        /// <summary>
        /// On resume with a key device, a pointer or touch state is lowered to
        /// FirstTimeKeyboardInputted and the effect is re-enabled. Focus is not restored here.
        /// </summary>
        void ApplicationResumed(object sender, EventArgs e)
        {
            FluxLogger.Info($"currentDeviceClass = {currentDevClass}, InputDeviceState = {TVKeyExtension.InputDeviceState} focusEffectEnabled: {Convert.ToInt32(focusEffectEnabled)}");
            if (currentDevClass == CursorMgrUtilExtension.DevClass.FORCE_DEVICE)
            {
                if (TVKeyExtension.InputDeviceState == Constant.InputDeviceStates.MouseOrTouchInputted)
                {
                    TVKeyExtension.InputDeviceState = Constant.InputDeviceStates.FirstTimeKeyboardInputted;
                }
                focusEffectEnabled = true;
            }
        }

        /// <summary>
        /// One-shot handler that unsubscribes itself on the first touch. It stores the Y position
        /// that ClearKeyFocus later passes to InterceptTouchEvent listeners when the device is
        /// TOUCH_A.
        /// </summary>
        bool OnInterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            Window.Instance.InterceptTouchEvent -= OnInterceptTouchEvent;
            touchPositionY = e.Touch.GetScreenPosition(0).Y;
            TVKeyExtension.InputDeviceState = Constant.InputDeviceStates.MouseOrTouchInputted;
            ClearKeyFocus();
            return false;
        }

        void OnPointerStateChange(int state)
        {
            FluxLogger.Info($"state = {state}");
            // State 0 returns to key input and restores focus. Any other value switches to pointer
            // input and clears focus.
            if (state == 0)
            {
                TVKeyExtension.InputDeviceState = Constant.InputDeviceStates.FirstTimeKeyboardInputted;
                RestoreKeyFocus();
            }
            else
            {
                TVKeyExtension.InputDeviceState = Constant.InputDeviceStates.MouseOrTouchInputted;
                ClearKeyFocus();
            }
        }

        internal void CleanUp()
        {
            CursorMgrUtilExtension.Instance.EnableMouseInfo = false;
            CursorMgrUtilExtension.Instance.LastInputDevice -= OnLastInputDeviceCallback;
            CursorMgrUtilExtension.Instance.PointerStateChange -= OnPointerStateChange;
            if(application != null)
                application.Resumed -= ApplicationResumed;
        }

        internal CursorMgrUtilExtension.DevClass CurrentDevice
        {
            get => currentDevClass;
        }

        internal event EventHandler<bool> FocusChangedEvent;
        internal event EventHandler<float> InterceptTouchEvent;

        private Vector2 prevScreenPosition = new Vector2();
        private Vector2 currScreenPosition = new Vector2();
        private Component savedFocusView;

        CursorMgrUtilExtension.DevClass currentDevClass = CursorMgrUtilExtension.DevClass.FORCE_DEVICE;
        /// <summary>
        /// -1 until a first touch has been recorded.
        /// </summary>
        private float touchPositionY = -1;
        private static bool focusEffectEnabled = true;
        private static FluxApplication application = null;
        internal void ClearKeyFocus()
        {
            // Already cleared. This keeps repeated pointer events from overwriting the saved view.
            if (!focusEffectEnabled)
            {
                return;
            }
            FluxLogger.Info($"Clear key focus.");
            Component focusView = FocusManager.Instance.GetCurrentFocusView() as Component;
            if (focusView != null)
            {
                FluxLogger.Info($"ClearKeyFocus focusView=({focusView.ID}+{focusView.Name})");
                InputDeviceManager.Instance.FocusLostByFirstTouch = true;
                if (currentDevClass == CursorMgrUtilExtension.DevClass.POINTER_A)
                {
                    // Listeners are told before KillFocus runs, so they still see the view
                    // focused.
                    SendFocusChangeEvent(false);
                }
                else if (currentDevClass == CursorMgrUtilExtension.DevClass.TOUCH_A)
                {
                    InterceptTouchEvent?.Invoke(this, touchPositionY);
                }

                focusView.KillFocus();

                InputDeviceManager.Instance.FocusLostByFirstTouch = false;

                savedFocusView = focusView;
                // The position is saved so that RestoreKeyFocus can detect whether the view moved,
                // for example by scrolling, while focus was hidden.
                GetScreenPosition(focusView, ref prevScreenPosition);
            }

            if (Component.isPartialComponent)
            {
                // In partial-component mode nothing is kept, so a later restore falls back to the
                // current focus view.
                savedFocusView = null;
            }

            // Cleared even when no view had focus.
            focusEffectEnabled = false;
            FluxLogger.Info($"Cleared! focusEffectEnabled: {(focusEffectEnabled ? 1 : 0)}");
        }

        internal void RestoreKeyFocus()
        {
            // Already restored, so nothing is done.
            if (focusEffectEnabled)
            {
                return;
            }

            FluxLogger.Info($"Restore key focus.");
            focusEffectEnabled = true;
            InputDeviceManager.Instance.FocusGainedByFirstKey = true;
            SendFocusChangeEvent(true);

            Component currentFocusView = FocusManager.Instance.GetCurrentFocusView() as Component;
            // The saved view is reused only if it still has a body, it and all its ancestors are
            // visible, partial-component mode is off and PopupUtility allows the restore.
            if (savedFocusView != null
                && savedFocusView.HasBody() && IsFocusedViewVisible(savedFocusView)
                && !Component.isPartialComponent && PopupUtility.NeedRestoreKey)
            {
                GetScreenPosition(savedFocusView, ref currScreenPosition);
                // Position check example: a view at PositionX 10 inside a parent at screen X 100
                // was saved as 110. If the parent has since moved to X 60, the current value is
                // 70, the views do not match, and focus falls back to the current focus view.
                if (HasSameRootLayout(currentFocusView ,savedFocusView) && currScreenPosition.Equals(prevScreenPosition))
                {
                    FluxLogger.Info($"RestoreKeyFocus savedFocusView=({savedFocusView.ID}+{savedFocusView.Name})");
                    Component tmp = savedFocusView;
                    Component selectedItemView;
                    // Inside a Tab, the tab's selected item gets focus instead of the item that
                    // was saved, when the selected item can be found.
                    if (IsTabItem(savedFocusView, out selectedItemView) && selectedItemView != null)
                    {
                        tmp = selectedItemView;
                    }

                    // A view that does not hold focus is made current through FocusManager. One
                    // that already holds it has SetFocus re-applied.
                    if (tmp.HasFocus() == false)
                    {
                        FocusManager.Instance.SetCurrentFocusView(tmp);
                    }
                    else
                    {
                        tmp.SetFocus();
                    }

                    savedFocusView = null;

                    InputDeviceManager.Instance.FocusGainedByFirstKey = false;
                    FluxLogger.Info($"Restored! focusEffectEnabled: {(focusEffectEnabled ? 1 : 0)}");
                    return;
                }
            }

            // Fallback path: the saved view is dropped and whatever FocusManager holds is
            // refocused, if anything.
            if (currentFocusView != null)
            {
                FluxLogger.Info($"RestoreKeyFocus focusView=({currentFocusView.ID}+{currentFocusView.Name})");
                currentFocusView.SetFocus();
            }

            savedFocusView = null;

            InputDeviceManager.Instance.FocusGainedByFirstKey = false;
            FluxLogger.Info($"Restored! focusEffectEnabled: {(focusEffectEnabled ? 1 : 0)}");
        }

        /// <summary>
        /// Walks up from the view. Any View ancestor without a body or not visible makes the result
        /// false. If the walk ends at a Layer, the Layer's body and visibility decide. A chain that
        /// ends elsewhere, including a view with no parent, counts as visible.
        /// </summary>
        private bool IsFocusedViewVisible(View focusedView)
        {
            if (focusedView == null || !focusedView.Visibility)
            {
                return false;
            }

            Container parent = focusedView.GetParent();
            while (parent is View element)
            {
                if (!element.HasBody() || !element.Visibility)
                {
                    return false;
                }
                parent = parent.GetParent();
            }

            if (parent is Layer layer)
            {
                return layer.HasBody() && layer.Visibility;
            }

            return true;
        }

        private void OnLastInputDeviceCallback(CursorMgrUtilExtension.DevClass devClass)
        {
            FluxLogger.Info($"InputDevice changed from:{currentDevClass} to:{devClass}");

            // With DISABLE_HOVERING set to "1", a pointer is reported as TOUCH_A, so listeners
            // receive TOUCH_A and neither branch below runs.
            string DISABLE_HOVERING = Environment.GetEnvironmentVariable("DISABLE_HOVERING");
            if (DISABLE_HOVERING == "1")
            {
                if (devClass == DevClass.POINTER_A)
                {
                    devClass = DevClass.TOUCH_A;
                }
            }

            // Sent before currentDevClass changes, so the arguments carry both the old and the new
            // device.
            SendInputDeviceChangedEvent(currentDevClass, devClass);
            currentDevClass = devClass;

            // A pointer swaps the first-touch watch for pointer-state tracking. The key device
            // swaps them back. Other device classes only update currentDevClass.
            if (devClass == CursorMgrUtilExtension.DevClass.POINTER_A)
            {
                CursorMgrUtilExtension.Instance.PointerStateChange += OnPointerStateChange;
                Window.Instance.InterceptTouchEvent -= OnInterceptTouchEvent;
                TVKeyExtension.InputDeviceState = Constant.InputDeviceStates.MouseOrTouchInputted;
                ClearKeyFocus();
            }
            else if (devClass == CursorMgrUtilExtension.DevClass.FORCE_DEVICE)
            {
                RestoreKeyFocus();
                Window.Instance.InterceptTouchEvent += OnInterceptTouchEvent;
                CursorMgrUtilExtension.Instance.PointerStateChange -= OnPointerStateChange;
            }

            FluxLogger.Info($"UIConfig.SupportPointingMode: {UIConfig.SupportPointingMode}  focusEffectEnabled:{(focusEffectEnabled ? "true" : "false")}");
        }

        /// <summary>
        /// Adds the view's local position to its direct parent's ScreenPosition, and only that one
        /// level. A null view yields float.MinValue for both coordinates.
        /// </summary>
        private void GetScreenPosition(View view, ref Vector2 pos)
        {
            if (view == null)
            {
                pos.X = pos.Y = float.MinValue;
                return;
            }

            pos.X = view.PositionX;
            pos.Y = view.PositionY;

            View parent = view.GetParent() as View;
            if (parent != null && parent.ScreenPosition != null)
            {
                pos.X += parent.ScreenPosition.X;
                pos.Y += parent.ScreenPosition.Y;
            }
        }

        private void SendInputDeviceChangedEvent(CursorMgrUtilExtension.DevClass lastInputDevice, CursorMgrUtilExtension.DevClass currentInputDevice)
        {
            InputDeviceChangedEventArgs args = new InputDeviceChangedEventArgs() { LastInputDevice = lastInputDevice, CurrentInputDevice = currentInputDevice };
            InputDeviceChangedEvent?.Invoke(this, args);
        }

        private void SendFocusChangeEvent(bool flagFocus)
        {
            FocusChangedEvent?.Invoke(this, flagFocus);
        }

        /// <summary>
        /// Returns true for any view with a Tab ancestor. selectedItemView stays null when the Tab
        /// has no "List" element of type ListH, or when the lookup does not return a Component.
        /// </summary>
        private bool IsTabItem(Component view, out Component selectedItemView)
        {
            selectedItemView = null;
            if (view == null)
            {
                return false;
            }

            View parent = view.GetParent() as View;
            while (parent != null)
            {
                Tab tabParent = parent as Tab;
                if (tabParent != null)
                {
                    ListH list = tabParent.GetElement("List") as ListH;
                    if (list != null)
                    {
                        selectedItemView = list.GetLoadedItemView(0, tabParent.GetSelectedItemIndex()) as Component;
                    }
                    return true;
                }
                parent = parent.GetParent() as View;
            }
            return false;
        }

        private bool HasSameRootLayout(View currentFocusView, View savedFocusView)
        {
            // If neither view has a RootLayout ancestor, both sides are null and count as the same
            // layout. The same holds when either view is null.
            if (GetRootLayout(currentFocusView)?.ID == GetRootLayout(savedFocusView)?.ID)
            {
                FluxLogger.Info("Same Rootlayout.");
                return true;
            }
            return false;
        }
        /// <summary>
        /// The search starts at the parent, so a RootLayout passed in resolves to its enclosing
        /// RootLayout, or to null if it has none.
        /// </summary>
        private RootLayout GetRootLayout(View view)
        {
            if (view == null)
            {
                return null;
            }
            View parent = view.GetParent() as View;
            RootLayout rootLayout = null;
            while (parent != null)
            {
                if (parent is RootLayout)
                {
                    rootLayout = (RootLayout)parent;
                    break;
                }
                parent = parent.GetParent() as View;
            }
            return rootLayout;
        }
    }
}
