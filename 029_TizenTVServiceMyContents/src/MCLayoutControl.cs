/*
 * Keeps two root layouts on the window's default layer, each created on first request and then
 * reused: a main layout for screen content and a transparent popup layout raised above the layouts
 * already there. The main layout copies its unit size into the MCOSDDefines screen width and
 * height and refreshes them whenever the angle changes, then announces the change through
 * EventMediator. It also hands key presses to MCQuickKeyController.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
    public static class MCLayoutControl
    {
        /// <summary>
        /// Set once by CreateRootLayout, whose null check keeps later calls from building a second
        /// layout and attaching its handlers twice.
        /// </summary>
        private static RootLayout mainLayout;
        /// <summary>
        /// Created on first use by GetPopupParent or CreatePopupRootLaylout and not replaced
        /// afterwards.
        /// </summary>
        private static RootLayout popupRootLayout = null;

        public static RootLayout GetRootParent()
        {
            if (null == mainLayout)
            {
                CreateRootLayout();
            }

            return mainLayout;
        }

        public static Layout GetPopupParent()
        {
            if (null == popupRootLayout)
            {
                CreatePopupRootLaylout();
            }
            return popupRootLayout;
        }

        public static void CreateRootLayout()
        {
            MCLogger.E("begin create root layout");
            if (mainLayout != null)
            {
                return;
            }
            mainLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Normal, true)
            {
                Name = "rootLayout"
            };

            // The screen size values are taken from the new layout's unit size here; after that
            // only the angle change handler updates them.
            MCOSDDefines.Multi_SCREEN_W = mainLayout.UnitSize.Width;
            MCOSDDefines.Multi_SCREEN_H = mainLayout.UnitSize.Height;

            mainLayout.AngleChangeEventHandler += RootLayoutAngleChange;
            mainLayout.KeyEvent += OnRootKeyEventHandler;
            MCLogger.E("end");
        }

        // angleChange event handler
        private static void RootLayoutAngleChange(object sender, RootLayout.AngleChangeEventArgs data)
        {
            MCLogger.E($" data.Angle = [{data.Angle}]");
            MCLogger.E($" data.RotatedUnitSize.Width = [{data.RotatedUnitSize.Width}]");
            MCLogger.E($" data.RotatedUnitSize.Height = [{data.RotatedUnitSize.Height}]");
            // The rotated size overwrites the values set at creation before RotationChanged is
            // triggered, so code reacting to that event reads the new width and height.
            MCOSDDefines.Multi_SCREEN_W = data.RotatedUnitSize.Width;
            MCOSDDefines.Multi_SCREEN_H = data.RotatedUnitSize.Height;

            EventMediator.Trigger("RotationChanged", data.Angle);
        }
        public static bool OnRootKeyEventHandler(object source, View.KeyEventArgs e)
        {
            MCLogger.E($"KeyPressedName : [{e.Key.KeyPressedName}] ," +
                $"KeyState : [{e.Key.State}], KeyTime : [{e.Key.Time}]");
            // Only key-down events reach the quick-key controller, and its result decides whether
            // the key counts as handled; key-up and other states return false and stay unconsumed.
            if (e.Key.State == Key.StateType.Down)
            {
                bool result = MCQuickKeyController.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                return result;
            }
            else
            {
                return false;
            }
        }
        public static void CreatePopupRootLaylout(Layout parentLayout = null)
        {
            if (null == popupRootLayout)
            {
                popupRootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Normal)
                {
                    BackgroundColor = Color.Transparent,
                    Name = "popupRoot"
                };
                // Raised once at creation so popup content sits above sibling layouts already
                // added to the default layer.
                popupRootLayout.RaiseToTop();
            }
        }
    }
}
