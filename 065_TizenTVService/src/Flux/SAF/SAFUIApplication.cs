/*
 * Hosts a Flux UI application that tracks window focus. When the window loses focus it saves the
 * focused view, and when focus returns it restores that view if nothing else holds focus. It calls
 * the overridable OnWindowFocusIn and OnWindowFocusOut hooks once per real transition. SetConfig
 * supplies the menu items and whether window events are handled. It has to run before OnCreate,
 * because OnCreate reads the window-event flag to subscribe to Window.Instance.FocusChanged and
 * OnTerminate reads it again to unsubscribe.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFUIApplication : FluxApplication
    {
        /// <summary>
        /// Starts true, so a focus-in event that arrives before any focus-out is ignored. Repeated
        /// events of the same kind are no-ops.
        /// </summary>
        private bool isWinFocusGained = true;
        private string[] menuItems = null;
        private string PKGName;
        private bool isHdlWindowEvt = true;
        /// <summary>
        /// The window mode defaults to opaque and is passed to the base. appName is kept as the
        /// package name, which the menu helpers require to be non-null.
        /// </summary>
        public SAFUIApplication(string appName, NUIApplication.WindowMode windowMode = NUIApplication.WindowMode.Opaque) : base(windowMode)
        {
            SAFLogger.Log("SAFUIApplication init, appName = " + appName);
            SAFLogger.Log("SAF Version is:Y21-20210830.1");
            PKGName = appName;
        }

        /// <summary>
        /// Called before OnCreate
        /// </summary>
        override protected void OnPreCreate()
        {
            base.OnPreCreate();
        }
        /// <summary>
        /// Set config
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="value">value</param>
        public void SetConfig(AppConfigType type, object value)
        {
            SAFLogger.Log("type = " + type+", value = " + value);
            // Values of the wrong type are ignored and leave the previous setting, as are config
            // types not listed here. For example, WINDOW_EVT with the string "false" changes
            // nothing, while the bool false stops OnCreate from subscribing to focus changes.
            switch (type)
            {
                case AppConfigType.DISABLE_MENU:
                    SAFLogger.Log("typeof(value) = " + value?.GetType());
                    if(value is String[])
                    {
                        menuItems = value as String[];
                    }
                    break;
                case AppConfigType.WINDOW_EVT:
                    if (value is bool)
                    {
                        isHdlWindowEvt = (bool)value;
                    }
                    break;

            }
        }

        /// <summary>
        /// Called when application is created
        /// </summary>
        override protected void OnCreate()
        {
            SAFLogger.Log("onCreate");
            base.OnCreate();
            // The first access to UITaskSchedulerService runs its static constructor, which
            // records the current thread and builds the scheduler from its synchronization
            // context. Calling it here binds both to the thread running OnCreate.
            UITaskSchedulerService.Instance.GetUITaskScheduler();
            if (isHdlWindowEvt)
            {
                Window.Instance.FocusChanged += OnWinFocusChanged;
            }
        }

        private void OnWinFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            SAFLogger.Log("OnWinFocusChanged, e.FocusGained = " + e.FocusGained);
            if (e.FocusGained)
            {
                SAFLogger.Log("Window focus in");
                SAFWinFocusIn();
            }
            else
            {
                SAFLogger.Log("Window focus out");
                SAFWinFocusOut();
            }
        }

        private void SAFWinFocusIn()
        {
            SAFLogger.Log("Window focus in");
            if (isWinFocusGained)
            {
                SAFLogger.Log("Window is already focusIn, nothing");
            }
            else
            {
                DisableMenu();
                // A view that already holds focus wins. The view saved at focus-out is restored
                // only when nothing is focused.
                var lastFocuedView = SAFFocusMgr.GetInstance().GetFocus();
                if (lastFocuedView == null)
                {
                    var safBaseDeactiveFocusedView = SAFFocusMgr.GetInstance().DeactiveFocusedView;
                    if (safBaseDeactiveFocusedView != null)
                    {
                        SAFLogger.Log("lastFocuedView = " + safBaseDeactiveFocusedView);
                        SAFFocusMgr.GetInstance().SetFocus(safBaseDeactiveFocusedView);
                    }

                }
                else
                {
                    SAFLogger.Log("exist focused view when window focus in");
                }
                OnWindowFocusIn();
                isWinFocusGained = true;
            }
        }

        private void SAFWinFocusOut()
        {
            SAFLogger.Log("Window focus out");
            if (!isWinFocusGained)
            {
                SAFLogger.Log("Window is already focusOut, nothing");
            }
            else
            { 
                // Remembers whatever has focus now, possibly null, so the next real focus-in can
                // restore it.
                SAFFocusMgr.GetInstance().DeactiveFocusedView = SAFFocusMgr.GetInstance().GetFocus();
                OnWindowFocusOut();
                isWinFocusGained = false;
            }
        }

        /// <summary>
        /// Called when Application is resumed.
        /// </summary>
        override protected void OnResume()
        {
            base.OnResume();
            DisableMenu();
        }

        /// <summary>
        /// Called when Application is paused
        /// </summary>
        override protected void OnPause()
        {
            base.OnPause();
            EnableMenu();
        }

        /// <summary>
        /// Called when Application is terminated
        /// </summary>
        override protected void OnTerminate()
        {
            SAFLogger.Log("OnTerminate");
            base.OnTerminate();
            // Uses the same flag as OnCreate, so subscribe and unsubscribe stay paired only if the
            // flag is not changed between them.
            if (isHdlWindowEvt)
            {
                Window.Instance.FocusChanged -= OnWinFocusChanged;
            }
        }

        private void DisableMenu()
        {
            SAFLogger.Log("");
            if (menuItems != null&& PKGName!=null)
            {
                SAFLogger.Log("will disable menu items[count: "+menuItems.Length+"] = "+ menuItems.ToString());
            }
        }

        private void EnableMenu()
        {
            SAFLogger.Log("");
            if (PKGName != null)
            {
            }
        }

        /// <summary>
        /// Overridable hook, run on focus-in after focus restoration and before the state flag
        /// flips. The base only logs.
        /// </summary>
        public virtual void OnWindowFocusIn()
        {
            SAFLogger.Log("safBase windowFocusIn");
        }

        public virtual void OnWindowFocusOut()
        {
            SAFLogger.Log("safBase windowFocusOut");
        }
    }
}
