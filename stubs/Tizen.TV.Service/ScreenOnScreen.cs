// Stand-in for the TV's multi-view service (Tizen.TV.ScreenOnScreen: the multi-view launcher, the screen allocator
// and the preview focus flags). A launch is printed as one line ("launch: multiview <by> <data>" or
// "launch: tvviewer <screen> <source info>") and answered as launched; allocations are kept in memory, and no preview focus flag is set here (each reads false).
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;

namespace Tizen.TV.ScreenOnScreen
{
    public enum MVLaunchBy { BySourcesList = 0 }

    public enum MVLaunchResult { Success = 0, Failed = 1, NotSupported = 2 }

    public static class MVLauncher
    {
        public static MVLaunchResult LaunchMultiView(MVLaunchBy launchBy, string launchData)
        {
            Console.WriteLine($"launch: multiview {launchBy} {launchData}");
            return MVLaunchResult.Success;
        }

        /// <summary>Launches even where the sources' formats are not supported together.</summary>
        public static MVLaunchResult ForceToLaunchMultiView(MVLaunchBy launchBy, string launchData) => LaunchMultiView(launchBy, launchData);

        public static MVLaunchResult LaunchTVViewerAppWithSourceInfo(MVScreenPosition position, MVLaunchSourceInfo sourceInfo)
        {
            Console.WriteLine($"launch: tvviewer {position} {JsonSerializer.Serialize(sourceInfo)}");
            return MVLaunchResult.Success;
        }
    }

    /// <summary>Which app shows on which screen of the multi-view; the left screen has the focus.</summary>
    public class AppAllocator
    {
        private readonly Dictionary<MVScreenPosition, string> apps = new Dictionary<MVScreenPosition, string>();

        public MVScreenPosition FocusedScreen { get; set; } = MVScreenPosition.Left;

        public MVScreenPosition GetFocusedScreenPosition() => FocusedScreen;

        public void AllocRequest(MVScreenPosition position, string appId) => apps[position] = appId;
    }
}

namespace Tizen.TV.ScreenOnScreen.Common.MVInfo
{
    public enum MVScreenPosition { Left = 0, Right = 1, Top = 2, Bottom = 3 }
}

namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    /// <summary>The source a multi-view screen shows (the launch data's keys).</summary>
    public class MVLaunchSourceInfo
    {
        public string change_source { get; set; }
        public string sourceName { get; set; }
        public string sourceIcon { get; set; }
        public string mbrIndex { get; set; }
        public string uniqueKey { get; set; }
    }
}

namespace Tizen.TV.ScreenOnScreen.MVPreviewData
{
    public enum PreviewLayerType { Source = 0 }

    /// <summary>Whether a preview layer wants the focus: false until set.</summary>
    public static class MVPreviewWantToFocusManager
    {
        private static readonly Dictionary<PreviewLayerType, bool> values = new Dictionary<PreviewLayerType, bool>();

        public static bool GetValue(PreviewLayerType layer) => values.TryGetValue(layer, out bool value) && value;
    }
}
