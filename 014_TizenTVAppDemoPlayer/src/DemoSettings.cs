using System;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.System;

namespace Tizen.TV.App.DemoPlayer
{
    /// <summary>
    /// The demo player's settings in the platform's settings store (vconf).
    /// </summary>
    static class DemoConfig
    {
        /// <summary>
        /// Gives every menu setting a value (0) when it has none yet.
        /// </summary>
        public static void RegisterVconfKey()
        {
            foreach (var key in new[] { DemoCommon.INTERNAL_DEMO_MENU_TYPE, DemoCommon.DEMO_MENU_INDEX_DEFAULT, DemoCommon.DEMO_MENU_INDEX_PORTRAIT,
                                        DemoCommon.DEMO_MENU_INDEX_LANDSCAPE, DemoCommon.DEMO_MENU_ROTATION_REQUEST })
            {
                if (Vconf.GetInt(key, out _) != 0)
                {
                    Vconf.SetInt(key, 0);
                }
            }
        }

        public static void SetConfigInt(string key, int value)
        {
            DemoLog.Info(key + " = " + value);
            Vconf.SetInt(key, value);
        }

        public static int GetConfigInt(string key)
        {
            return Vconf.GetInt(key, out int value) == 0 ? value : 0;
        }
    }

    static class DemoUtil
    {
        /// <summary>
        /// Marks the TV menu items of the demo as set (while the demo runs) or restored.
        /// </summary>
        public static void SetMenuItems(bool set)
        {
            DemoConfig.SetConfigInt(DemoCommon.DEMO_MENU_ITEMS, set ? 1 : 0);
        }

        public static void SetDemoPlayBackStatus(DemoCommon.ENDEMO_PLAYBACK_STATUS status)
        {
            DemoConfig.SetConfigInt(DemoCommon.DEMO_PLAYBACK_STATUS, (int)status);
        }
    }

    /// <summary>
    /// The panel's orientation and the window that shows the content.
    /// </summary>
    class DemoWindowManager
    {
        private static readonly DemoWindowManager Instance = new DemoWindowManager();

        public static DemoWindowManager GetInstance() => Instance;

        public bool IsPortraitMode()
        {
            var size = Window.Instance.WindowSize;
            return size.Height > size.Width;
        }

        public void HideWindow()
        {
            Window.Instance.Hide();
        }
    }

    /// <summary>
    /// Panel rotation: a panel with a rotator turns when the demo sends the rotation virtual key.
    /// </summary>
    class DemoAutoRotation
    {
        private const string RotatorFeature = "http://tizen.org/feature/display.rotator";
        private static readonly DemoAutoRotation Instance = new DemoAutoRotation();
        private readonly VirtualKey RotationKey = new VirtualKey("demo player");

        private DemoAutoRotation()
        {
            // The panel has turned when the window takes its new size.
            Window.Instance.Resized += (s, e) => PanelRotating = false;
        }

        public static DemoAutoRotation GetInstance() => Instance;

        /// <summary>True from a rotation request until the panel has turned.</summary>
        public bool PanelRotating { get; private set; }

        public bool IsSupportRotator()
        {
            return Tizen.System.Information.TryGetValue(RotatorFeature, out bool supported) && supported;
        }

        public void SendRotationVirtualKey()
        {
            DemoLog.Info("rotation requested");
            PanelRotating = true;
            RotationKey.Send(KeyCode.KeyRotatePanel, ActionType.KeyPress);
        }
    }

    /// <summary>
    /// Where the demo content lies: the internal folder or the USB folder, each named by a setting
    /// (DEMO_CONTENT_INTERNAL / DEMO_CONTENT_USB), else the device's folders.
    /// </summary>
    class DemoDeviceManager
    {
        private const string DefaultInternalPath = "/opt/usr/media/demo_content";
        private const string DefaultUsbPath = "/opt/media/USBDriveA1/demo_content";
        private static readonly DemoDeviceManager Instance = new DemoDeviceManager();
        private DemoCommon.ENDEMO_FOLDER_TYPE folderType = DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL;

        public static DemoDeviceManager GetInstance() => Instance;

        public void SetFolderType(DemoCommon.ENDEMO_FOLDER_TYPE type)
        {
            folderType = type;
        }

        public bool InternalDemoContent()
        {
            return folderType == DemoCommon.ENDEMO_FOLDER_TYPE.DEMO_CONTENTS_IN_INTERNAL;
        }

        public string GetDemoContentPath()
        {
            return InternalDemoContent()
                ? Environment.GetEnvironmentVariable("DEMO_CONTENT_INTERNAL") ?? DefaultInternalPath
                : Environment.GetEnvironmentVariable("DEMO_CONTENT_USB") ?? DefaultUsbPath;
        }
    }

    /// <summary>
    /// The menu index that pins playback (0: cycle all, n: item n), kept per slot: default (USB
    /// content), portrait and landscape (internal content), and the rotation request (1: landscape,
    /// 2: portrait).
    /// </summary>
    class DemoIndexManager
    {
        private static string KeyOf(DemoCommon.ENDEMO_MENU_MODE mode)
        {
            switch (mode)
            {
                case DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_PORTRAIT: return DemoCommon.DEMO_MENU_INDEX_PORTRAIT;
                case DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_LANDSCAPE: return DemoCommon.DEMO_MENU_INDEX_LANDSCAPE;
                case DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_ROTATION_REQUEST: return DemoCommon.DEMO_MENU_ROTATION_REQUEST;
                default: return DemoCommon.DEMO_MENU_INDEX_DEFAULT;
            }
        }

        private DemoCommon.ENDEMO_MENU_MODE curMode = DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_DEFAULT;

        /// <summary>Picks the slot that applies to the content source and orientation.</summary>
        public void InitIndexManager()
        {
            if (!DemoDeviceManager.GetInstance().InternalDemoContent())
            {
                curMode = DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_DEFAULT;
            }
            else
            {
                curMode = DemoWindowManager.GetInstance().IsPortraitMode() ? DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_PORTRAIT : DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_LANDSCAPE;
            }
        }

        public void InitDemoMenuIndex()
        {
            InitIndexManager();
        }

        public int GetCurMenuIndex()
        {
            return GetDemoMenuIndex(curMode);
        }

        public int GetDemoMenuIndex(DemoCommon.ENDEMO_MENU_MODE mode)
        {
            return DemoConfig.GetConfigInt(KeyOf(mode));
        }

        public void SetDemoMenuIndex(int index, DemoCommon.ENDEMO_MENU_MODE mode)
        {
            DemoConfig.SetConfigInt(KeyOf(mode), index);
        }
    }
}

/// <summary>
/// The demo player's app context: while it is set, the system knows the demo player runs.
/// </summary>
static partial class Interop
{
    internal static class DemoAppContextManager
    {
        internal static void InitAppContextManager()
        {
            Tizen.TV.System.Vconf.SetInt(Tizen.TV.App.DemoPlayer.DemoCommon.DEMO_APP_CONTEXT, 1);
        }

        internal static void DestroyAppContextManager()
        {
            Tizen.TV.System.Vconf.SetInt(Tizen.TV.App.DemoPlayer.DemoCommon.DEMO_APP_CONTEXT, 0);
        }
    }
}

namespace DemoTextResources
{
    /// <summary>Texts of the demo player; Culture follows the TV's language.</summary>
    public static class TextResources
    {
        public static class DemoResources
        {
            public static global::System.Globalization.CultureInfo Culture { get; set; }
        }
    }
}
