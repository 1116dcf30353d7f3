using Tizen.NUI;
using Tizen.TV.Application.Window;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Class for the InputDevice related processing. It monitors the change of LastInputDevice and does the corresponding processing.
    /// </summary>
    public class InputDeviceManager
    {
        private Tizen.NUI.BaseComponents.View savedFocusView = null;

        /// <summary>
        /// Gets whether keyboard focus was acquired before the pointing device was used.
        /// When focus is acquired once the pointing device is used even once, it returns true until focus is acquired again.
        /// </summary>
        /// <code>
        /// using Tizen.TV.NUI;
        /// 
        /// //Get current state of PointingFocus.
        /// 
        /// bool focusLostByFirstTouch = InputDeviceManager.Instance.IsFocusLostByFirstTouch();
        /// </code>
        /// <returns>True if it has lost the current focus; otherwise, false.</returns>
        /// <since_tizen> 6 </since_tizen>
        public bool IsFocusLostByFirstTouch()
        {
            return FocusLostByFirstTouch;
        }

        /// <summary>
        /// Gets whether keyboard focus was acquired by first key press after the pointing was used.
        /// When keyboard focus was acquired once first key is pressed even once, it returns true until keyboard focus is acquired again.
        /// </summary>
        /// <code>
        /// using Tizen.TV.NUI;
        /// 
        /// //Get current state of PointingFocus.
        /// 
        /// bool focusGainedByFirstKey = InputDeviceManager.Instance.IsFocusGainedByFirstKey();
        /// </code>
        /// <returns>True if the current focus is first gained by key; otherwise, false.</returns>
        /// <since_tizen> 6 </since_tizen>
        public bool IsFocusGainedByFirstKey()
        {
            return FocusGainedByFirstKey;
        }

        /// <summary>
        /// Save the Key focus and Pointing focus states before losing the keyboard focus and so on.
        /// Normally using pointing and keyboard alternatively, it loses keyboard focus.
        /// But While some popup is showing or size is small for some reason, it strongly does not want to lose, after this function is okay to call.
        /// </summary>
        /// <param name="focusView">View for focus effect</param>
        /// <code>
        /// using (View view = new View())
        /// {
        ///    InputDeviceManager.Instance.SaveCurrentFocusView(null);
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public void SaveCurrentFocusView(Tizen.NUI.BaseComponents.View focusView)
        {
            TNLog.I($"SaveCurrentFocusView: {focusView?.ID} {focusView?.Name}");

            // Stores the view and its current screen position as a pair; RestoreKeyFocus later
            // compares against this position. A null view stores a position of float.MinValue on
            // both axes.
            savedFocusView = focusView;
            GetScreenPosition(focusView, ref prevScreenPosition);
        }

        /// <summary>
        /// Gets focusEffectEnabled
        /// 
        /// Mainly used to hide focusEffect.
        /// </summary>
        /// <code>
        /// bool enabled = InputDeviceManager.Instance.FocusEffectEnabled;
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        public bool FocusEffectEnabled
        {
            // Always false in NATIVE_ONLY_MODE, whatever the stored flag says.
            get => Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode != Tizen.TV.UIFW.UIConfig.UIConfig.PointingMode.NATIVE_ONLY_MODE && focusEffectEnabled;
        }

        /// <summary>
        /// Cause of concern for memory leak, Solved using instance of class instead of static singleton.
        /// The instance of InputDeviceManager while app is running.
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        static public InputDeviceManager Instance { get; } = new InputDeviceManager();

        /// <summary>
        /// It is called when NUIApplication is created.
        /// Enable mouse and create event when the window is shown.
        /// </summary>
        /// <code>
        /// using (View view = new View())
        /// {
        ///    InputDeviceManager.Instance.Initialize();
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        internal void Initialize()
        {
            CursorMgrUtilExtension.Instance.EnableMouseInfo = true;
            // Subscribed before the device is read, so a change between the two steps still
            // reaches the callback.
            CursorMgrUtilExtension.Instance.LastInputDevice += OnLastInputDeviceCallback;

            currentDevClass = CursorMgrUtilExtension.Instance.CursorManagerGetLastInputDevice();
            TNLog.I($"LastInputDevice = {currentDevClass}");

            // Starting with a pointer device hides the focus effect without clearing any focus,
            // since none has been taken yet.
            if (this.currentDevClass == CursorMgrUtilExtension.DevClass.DEVICE_CLASS_MOUSE
                || this.currentDevClass == CursorMgrUtilExtension.DevClass.DEVICE_CLASS_MOTION)
            {
                focusEffectEnabled = false;
            }
        }

        /// <summary>
        /// Disable mouse and delete event
        /// </summary>
        /// <code>
        /// using (View view = new View())
        /// {
        ///    InputDeviceManager.Instance.CleanUp();
        /// }
        /// </code>
        /// <since_tizen> 6 </since_tizen>
        internal void CleanUp()
        {
            CursorMgrUtilExtension.Instance.EnableMouseInfo = false;
            // Must mirror Initialize; calling Initialize twice without CleanUp adds the handler
            // twice.
            CursorMgrUtilExtension.Instance.LastInputDevice -= OnLastInputDeviceCallback;
        }

        /// <summary>
        /// Gets the current input device class from CursorMgrUtilExtension's LastInputDevice
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        internal CursorMgrUtilExtension.DevClass CurrentDevice
        {
            get => currentDevClass;
        }

        /// <summary>
        /// Clear Key focus and save current FocusView
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        internal void ClearKeyFocus()
        {
            Tizen.NUI.BaseComponents.View currFocusView = FocusManager.Instance.GetCurrentFocusView();

            if (currFocusView != null)
            {
                // Saved only when a view is focused, so a pointer event with no focus keeps the
                // earlier saved view.
                savedFocusView = currFocusView;

                // The flag is true only for the duration of ClearFocus, so handlers raised by that
                // call can tell the focus loss came from pointer use.
                Instance.FocusLostByFirstTouch = true;
                FocusManager.Instance.ClearFocus();
                Instance.FocusLostByFirstTouch = false;

                // Position is recorded only when a view was focused; otherwise the previous
                // position stays as it was.
                GetScreenPosition(currFocusView, ref prevScreenPosition);
            }

            focusEffectEnabled = false;
        }

        /// <summary>
        /// Restore key focus
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        internal void RestoreKeyFocus()
        {
            // Set first, so the effect is enabled on every path out of this method.
            focusEffectEnabled = true;
            Tizen.NUI.BaseComponents.View currFocusView = FocusManager.Instance.GetCurrentFocusView();

            //If the previous focusview is in the same position on the screen,
            //set the focus to the previous focusview. (UX Policy)
            if (savedFocusView != null && savedFocusView.HasBody())
            {
                TNLog.I($"RestoreKeyFocus savedFocusView=({savedFocusView.ID}+{savedFocusView.Name})");

                GetScreenPosition(savedFocusView, ref currScreenPosition);

                // The saved view gets focus back only if it has not moved on screen since it was
                // saved; a moved view falls through to the cases below.
                if (currScreenPosition.Equals(prevScreenPosition))
                {
                    // As with FocusLostByFirstTouch, the flag is true only while
                    // SetCurrentFocusView runs.
                    Instance.FocusGainedByFirstKey = true;
                    FocusManager.Instance.SetCurrentFocusView(savedFocusView);
                    savedFocusView = null;
                    Instance.FocusGainedByFirstKey = false;
                    return;
                }
            }

            Instance.FocusGainedByFirstKey = true;
            // A view focused during pointer use wins over the saved view.
            if (currFocusView != null)
            {
                TNLog.I($"RestoreKeyFocus focusView=({currFocusView.ID}+{currFocusView.Name})");
                FocusManager.Instance.SetCurrentFocusView(currFocusView);
            }
            else
            if (savedFocusView != null)
            {
                TNLog.I($"RestoreKeyFocus focusView=({savedFocusView.ID}+{savedFocusView.Name})");
                FocusManager.Instance.SetCurrentFocusView(savedFocusView);
            }

            // The saved view is consumed on every path, so a second remote event does not restore
            // it again.
            savedFocusView = null;
            Instance.FocusGainedByFirstKey = false;
        }

        // Get InputDevice call back function for the event
        private void OnLastInputDeviceCallback(CursorMgrUtilExtension.DevClass devClass)
        {
            TNLog.I($"InputDevice changed from:{currentDevClass} to {devClass}");

            currentDevClass = devClass;

            // Mouse and motion count as pointer devices; any device other than these and the
            // remote only updates currentDevClass.
            if (devClass == CursorMgrUtilExtension.DevClass.DEVICE_CLASS_MOUSE
                || devClass == CursorMgrUtilExtension.DevClass.DEVICE_CLASS_MOTION)
            {
                // Resets the key press count kept by TVKeyExtension whenever a pointer is used.
                TVKeyExtension.KeyPressedCount = 0;
                ClearKeyFocus();
            }
            else
            if (devClass == CursorMgrUtilExtension.DevClass.DEVICE_CLASS_REMOTE)
            {
                RestoreKeyFocus();
            }

            TNLog.I($"UIConfig.SupportPointingMode: {Tizen.TV.UIFW.UIConfig.UIConfig.SupportPointingMode.ToString()},  focusEffectEnabled:{focusEffectEnabled}");
        }

        // Gets the position of the View on the Screen
        private void GetScreenPosition(Tizen.NUI.BaseComponents.View view, ref Vector2 pos)
        {
            if (view == null)
            {
                // float.MinValue marks a missing view; two missing views therefore compare as
                // equal positions.
                pos.X = pos.Y = float.MinValue;
                return;
            }

            pos.X = view.PositionX;
            pos.Y = view.PositionY;

            // Only the direct parent's screen position is added to the view's local position, e.g.
            // a view at (10, 20) in a parent at (100, 200) gives (110, 220).
            Tizen.NUI.BaseComponents.View parent = view.GetParent() as Tizen.NUI.BaseComponents.View;
            if (parent != null && parent.ScreenPosition != null)
            {
                pos.X += parent.ScreenPosition.X;
                pos.Y += parent.ScreenPosition.Y;
            }
        }

        //Gets or sets whether keyboard focus was acquired before the pointing device was used.
        //When focus is acquired once the pointing device is used even once, it returns true until focus is acquired again.
        internal bool FocusLostByFirstTouch { get; set; } = false;

        //Gets or sets whether keyboard focus was acquired by first key press after the pointing was used.
        //When keyboard focus was acquired once first key is pressed even once, it returns true until keyboard focus is acquired again.
        internal bool FocusGainedByFirstKey { get; set; } = false;

        //InputDevice on the screen
        private Vector2 prevScreenPosition = new Vector2();
        private Vector2 currScreenPosition = new Vector2();

        // Declare DeviceClass variable and set default value DEVICE_CLASS_REMOTE
        private CursorMgrUtilExtension.DevClass currentDevClass = CursorMgrUtilExtension.DevClass.DEVICE_CLASS_REMOTE;

        // Declare static boolean variable and set default value as true
        private static bool focusEffectEnabled = true;
    }
}
