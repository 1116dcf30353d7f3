/*
 * Holds the menu app's shared runtime state as static values that any part of the app reads and
 * writes. It also holds delegate slots through which callers reach window, key-grab and layout
 * behaviour that is supplied elsewhere. Each property wraps a private backing field and writes a
 * log line on every get and every set, with the set logging the old value before the new one. None
 * of the setters compares values or notifies anyone, except CurrentUIDirection, which forwards the
 * new direction to the UIDirectionChanged delegate. The delegate fields stay null until something
 * assigns them, so they must be wired before anything invokes them.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal static class CurrentState
    {
        /// <summary>
        /// These Action and Func fields are hooks that this class never assigns. Code that owns the
        /// window, key grabbing and layout registers its behaviour here, and other code invokes it
        /// through CurrentState without holding a direct reference.
        /// </summary>
        public static global::System.Action<int> SetAutoHideTime;
        public static global::System.Action<bool> SetAutoHideEnable;
        public static global::System.Action<bool> SetMenuClippedEnable;
        public static global::System.Action<bool, bool>  SetWindowVisible;
        public static global::System.Action<GrabKeyTypes>  GrabKey;
        public static global::System.Action<GrabKeyTypes>  UnGrabKey;
        public static global::System.Action<string>  GrabSingleKey;
        public static global::System.Action<string>  UnGrabSingleKey;
        public static global::System.Action<UIDirection>  UIDirectionChanged;
        public static global::System.Action<FirstPageScrollType>  FirstPageScrollTypeChanged;
        public static global::System.Func<bool> GetWindowVisible;
        public static global::System.Func<bool> IsFirstViewDefaultFocusState;
        public static global::System.Func<bool> IsRecentViewDefaultFocusState;
        /// <summary>
        /// Returns the menu's screen rectangle as four edges in one tuple, in the order left, top,
        /// right, bottom.
        /// </summary>
        public static global::System.Func<(float left, float top, float right, float bottom)> GetMenuScreenPosition;
        public static global::System.Action<Layout> SetMenuTouchDummyLayout;

        /// <summary>
        /// Starts at AppView.None until some view is assigned.
        /// </summary>
        private static AppView currentView = AppView.None;
        public static AppView CurrentView
        {
            get
            {
                // Getters log as well, so every read of this state adds a log line, including
                // frequent polling reads.
                FSLogger.InfoC($"Get CurrentView [{FSLogger.GetEnumName(currentView)}]");
                return currentView;
            }
            set
            {
                // The message is built from the old field value before the assignment, so the log
                // shows "old => new"; setting the same value again still logs and stores.
                FSLogger.InfoC($"Set CurrentView [{FSLogger.GetEnumName(currentView)}] => [{FSLogger.GetEnumName(value)}]");
                currentView = value;
            }
        }

        /// <summary>
        /// Not initialized, so it starts at the AppStatus value 0 until a mode is set.
        /// </summary>
        private static AppStatus currentMode;
        public static AppStatus CurrentMode
        {
            get
            {
                FSLogger.InfoC($"Get CurrentMode [{FSLogger.GetEnumName(currentMode)}]");
                return currentMode;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentMode [{FSLogger.GetEnumName(currentMode)}] => [{FSLogger.GetEnumName(value)}]");
                currentMode = value;
            }
        }

        /// <summary>
        /// Null means no sub popup is recorded. The log uses null-conditional calls, so reading or
        /// setting null logs an empty type instead of throwing.
        /// </summary>
        private static ISubPopup currentSubPopup = null;
        public static ISubPopup CurrentSubPopup
        {
            get
            {
                FSLogger.InfoC($"Get CurrentSubPopup [{currentSubPopup?.GetSubType()}]");
                return currentSubPopup;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentSubPopup [{currentSubPopup?.GetSubType()}] => [{value?.GetSubType()}]");
                currentSubPopup = value;
            }
        }

        /// <summary>
        /// Starts at the orientation value 0 until an orientation is recorded.
        /// </summary>
        private static Tizen.NUI.Window.WindowOrientation currentWindowOrientation;
        public static Tizen.NUI.Window.WindowOrientation CurrentWindowOrientation
        {
            get
            {
                FSLogger.InfoC($"Get CurrentWindowOrientation [{FSLogger.GetEnumName(currentWindowOrientation)}]");
                return currentWindowOrientation;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentWindowOrientation [{FSLogger.GetEnumName(currentWindowOrientation)}] => [{FSLogger.GetEnumName(value)}]");
                currentWindowOrientation = value;
            }
        }

        /// <summary>
        /// This field is public and is read once from SystemProperty when the class is first used.
        /// Writing the field directly skips both the log and the UIDirectionChanged notification
        /// that the property setter performs.
        /// </summary>
        public static UIDirection currentUIDirection = SystemProperty.Instance.UIDirection;
        public static UIDirection CurrentUIDirection
        {
            get
            {
                FSLogger.InfoC($"Get CurrentUIDirection [{FSLogger.GetEnumName(currentUIDirection)}]");
                return currentUIDirection;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentUIDirection [{FSLogger.GetEnumName(currentUIDirection)}] => [{FSLogger.GetEnumName(value)}]");
                // The field is stored before the delegate runs, so a handler that reads
                // CurrentUIDirection already sees the new direction.
                currentUIDirection = value;
                // Invoke on an unassigned delegate throws NullReferenceException, so
                // UIDirectionChanged must be set before this property is first written. If it is
                // unset, the exception surfaces after the field has already changed.
                UIDirectionChanged.Invoke(currentUIDirection);
            }
        }

        /// <summary>
        /// A plain counter with no bounds check. Callers that increment and decrement it must keep
        /// it balanced, because any value, including a negative one, is stored as given.
        /// </summary>
        private static int currentUGCount = 0;
        public static int CurrentUGCount
        {
            get
            {
                FSLogger.InfoC($"Get CurrentUGCount [{currentUGCount}]");
                return currentUGCount;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentUGCount [{currentUGCount}] => [{value}]");
                currentUGCount = value;
            }
        }

        /// <summary>
        /// Starts true, unlike the other flags here, which start false.
        /// </summary>
        private static bool currentUGDeeplinkReturn = true;
        public static bool CurrentUGDeeplinkReturn
        {
            get
            {
                FSLogger.InfoC($"Get CurrentUGSwitch [{CommonUtil.Bool2String(currentUGDeeplinkReturn)}]");
                return currentUGDeeplinkReturn;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentUGSwitch [{CommonUtil.Bool2String(currentUGDeeplinkReturn)}] => [{CommonUtil.Bool2String(value)}]");
                currentUGDeeplinkReturn = value;
            }
        }

        private static bool currentUGDeeplink = false;
        public static bool CurrentUGDeeplink
        {
            get
            {
                FSLogger.InfoC($"Get UGDeeplink [{CommonUtil.Bool2String(currentUGDeeplink)}]");
                return currentUGDeeplink;
            }
            set
            {
                FSLogger.InfoC($"Set UGDeeplink [{CommonUtil.Bool2String(currentUGDeeplink)}] => [{CommonUtil.Bool2String(value)}]");
                currentUGDeeplink = value;
            }
        }

        /// <summary>
        /// The same rule applies as for CurrentUGCount: the setter stores whatever it is given, so
        /// counting up and down is left to callers.
        /// </summary>
        private static int currentPopupCount = 0;
        public static int CurrentPopupCount
        {
            get
            {
                FSLogger.InfoC($"Get CurrentPopupCount [{currentPopupCount}]");
                return currentPopupCount;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentPopupCount [{currentPopupCount}] => [{value}]");
                currentPopupCount = value;
            }
        }

        /// <summary>
        /// An empty string means no page menu ID has been set yet.
        /// </summary>
        private static string currentPageMenuID = string.Empty;
        public static string CurrentPageMenuID
        {
            get
            {
                FSLogger.InfoC($"Get CurrentPageMenuID [{currentPageMenuID}]");
                return currentPageMenuID;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentPageMenuID [{currentPageMenuID}] => [{value}]");
                currentPageMenuID = value;
            }
        }

        private static string currentFocusedMenuID = string.Empty;
        public static string CurrentFocusedMenuID
        {
            get
            {
                FSLogger.InfoC($"Get CurrentFocusedMenuID [{currentFocusedMenuID}]");
                return currentFocusedMenuID;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentFocusedMenuID [{currentFocusedMenuID}] => [{value}]");
                currentFocusedMenuID = value;
            }
        }

        private static bool currentPageHidden = false;
        public static bool CurrentPageHidden
        {
            get
            {
                FSLogger.InfoC($"Get CurrentPageHidden [{CommonUtil.Bool2String(currentPageHidden)}]");
                return currentPageHidden;
            }
            set
            {
                FSLogger.InfoC($"Set CurrentPageHidden [{CommonUtil.Bool2String(currentPageHidden)}] => [{CommonUtil.Bool2String(value)}]");
                currentPageHidden = value;
            }
        }

        /// <summary>
        /// Captured from the current culture when the class is first initialized. Later changes to
        /// CultureInfo.CurrentCulture are not seen here unless this property is set.
        /// </summary>
        private static global::System.Globalization.CultureInfo currentCultureInfo = global::System.Globalization.CultureInfo.CurrentCulture;
        public static global::System.Globalization.CultureInfo CurrentCultureInfo
        {
            get
            {
                FSLogger.InfoC($"Get CurrentCultureInfo [{currentCultureInfo.Name}]");
                return currentCultureInfo;
            }
            set
            {
                // The log reads value.Name before the assignment, so setting null throws
                // NullReferenceException and leaves the old culture in place.
                FSLogger.InfoC($"Set CurrentCultureInfo [{currentCultureInfo.Name}] => [{value.Name}]");
                currentCultureInfo = value;
            }
        }

        /// <summary>
        /// Starts true, so the first reader sees that the disable list needs updating.
        /// </summary>
        private static bool needUpdateDisableList = true;
        public static bool NeedUpdateDisableList
        {
            get
            {
                FSLogger.InfoC($"Get NeedUpdateDisableList [{needUpdateDisableList}]");
                return needUpdateDisableList;
            }
            set
            {
                FSLogger.InfoC($"Set NeedUpdateDisableList [{needUpdateDisableList}] => [{value}]");
                needUpdateDisableList = value;
            }
        }

        private static bool isMenuDim = false;
        public static bool IsMenuDim
        {
            get
            {
                FSLogger.InfoC($"Get IsMenuDim [{isMenuDim}]");
                return isMenuDim;
            }
            set
            {
                FSLogger.InfoC($"Set IsMenuDim [{isMenuDim}] => [{value}]");
                isMenuDim = value;
            }
        }

        /// <summary>
        /// Nothing here derives this value from the window itself; it holds only what callers last
        /// stored.
        /// </summary>
        private static bool isWindowRealVisibleBeforeHideHotKeyToast = false;
        public static bool IsWindowRealVisibleBeforeHideHotKeyToast
        {
            get
            {
                FSLogger.InfoC($"Get IsWindowRealVisibleBeforeHideHotKeyToast [{isWindowRealVisibleBeforeHideHotKeyToast}]");
                return isWindowRealVisibleBeforeHideHotKeyToast;
            }
            set
            {
                FSLogger.InfoC($"Set IsWindowRealVisibleBeforeHideHotKeyToast [{isWindowRealVisibleBeforeHideHotKeyToast}] => [{value}]");
                isWindowRealVisibleBeforeHideHotKeyToast = value;
            }
        }

        private static bool suggestionVisible = false;
        public static bool SuggestionVisible
        {
            get
            {
                FSLogger.InfoC($"Get SuggestionVisible [{suggestionVisible}]");
                return suggestionVisible;
            }
            set
            {
                FSLogger.InfoC($"Set SuggestionVisible [{suggestionVisible}] => [{value}]");
                suggestionVisible = value;
            }
        }

        /// <summary>
        /// Starts false like the other visibility flags.
        /// </summary>
        private static bool isRISShowing = false;

        public static bool IsRISShowing
        {
            get
            {
                FSLogger.InfoC($"Get IsRISShowing [{isRISShowing}]");
                return isRISShowing;
            }
            set
            {
                FSLogger.InfoC($"Set IsRISShowing [{isRISShowing}] => [{value}]");
                isRISShowing = value;
            }
        }
    }
}
