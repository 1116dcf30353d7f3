using System.Diagnostics;
using System.Collections.Generic;
using System.IO;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>Paths of the images of the channel-list apps: res/images/&lt;name&gt;.png of the app, common icons in res/images/common.</summary>
    public static class CLResourceUtility
    {
        public enum Resources
        {
            Image_Icon_3_1_Menu,
            ChannelDefaultIcon,
            ChannelDefaultTVPlusIcon,
            ChannelLock,
            PINCHANNEL,
            UniKeypadBackgroundNL,
            UniKeypadBackgroundNLHC,
            RemainingRect,
            RemainingRectHighContrast,
            CM_Remove_BG_1920,
            COM_TV_ICON_LOCK,
            COM_TV_ICON_NOT_ALLOW,
            ePopupBackground,
            StyleResourceDirectory,
        }

        private static string ResourceDirectory => Tizen.Applications.Application.Current?.DirectoryInfo.Resource ?? "";

        public static string GetResourcePath(Resources resource)
        {
            if (resource == Resources.StyleResourceDirectory)
            {
                return Path.Combine(ResourceDirectory, "style");
            }
            return Path.Combine(ResourceDirectory, "images", resource + ".png");
        }

        public static string GetCommonIcons(Resources resource) => Path.Combine(ResourceDirectory, "images", "common", resource + ".png");
    }

    /// <summary>
    /// Time marks of the app's phases (profiler annotations): a channel is opened with a colour and a text and
    /// closed later; the close logs the time spent.
    /// </summary>
    public static class Streamline
    {
        public enum AnnotateColor { Red, Blue, Green, Purple, Yellow, Cyan, White, LightBlue, Orange, Tomato, Gold }

        public enum StreamlineTag : uint
        {
            RunToOnCreate = 1,
            CreateActivity = 2,
            ComponentEntryInitialize = 3,
            OnResume = 6,
        }

        private static readonly Dictionary<uint, (Stopwatch, string)> open = new Dictionary<uint, (Stopwatch, string)>();

        public static void AnnotateSetup()
        {
            lock (open)
            {
                open.Clear();
            }
        }

        public static void AnnotateChannelColor(uint channel, AnnotateColor color, string text)
        {
            lock (open)
            {
                open[channel] = (Stopwatch.StartNew(), text);
            }
            Logger.Performance($"[{channel}] begin {text} ({color})");
        }

        public static void AnnotateChannelEnd(uint channel, string text = null)
        {
            lock (open)
            {
                if (open.Remove(channel, out var mark))
                {
                    Logger.Performance($"[{channel}] end {text ?? mark.Item2}: {mark.Item1.ElapsedMilliseconds} ms");
                }
            }
        }
    }
}
