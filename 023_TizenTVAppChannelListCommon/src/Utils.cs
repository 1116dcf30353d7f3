using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System;
using ListStrings = Tizen.TV.App.ChannelList.ChannelListTextResources.TextResources.Resources;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Helpers of the channel-list apps (002, 003): support check, video/audio mute and the TV service's AV session,
    /// the shown text of a string id, list and view helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>Set (vconf, in memory) while a parental PIN entry has unlocked locked channels for this session.</summary>
        public const string VconfKeyTempUnlockChildLock = "memory/channel_list/temp_unlock_child_lock";

        public static bool IsChannelListSupported() => TVSUtil.IsChannelListSupported();

        public static int NotifyChannelListUpdateByApp() => TVSUtil.NotifyServiceListUpdateByApp();

        public static bool IsTempUnlockedChildLock()
        {
            Vconf.GetBool(VconfKeyTempUnlockChildLock, out bool unlocked);
            return unlocked;
        }

        /// <summary>Mutes or unmutes the TV video; async runs the TV service call off the calling (UI) thread.</summary>
        public static void MuteVideo(bool mute, bool async)
        {
            Logger.Debug($"mute={mute}, async={async}");
            Action call = () =>
            {
                using (var avControl = TVServiceAPI.Instance().CreateAVControl(Profile.ST_MAIN, 0))
                {
                    int ret = avControl.MuteVideo(mute ? 1 : 0);
                    Logger.Debug($"MuteVideo ret={ret}");
                }
            };
            if (async)
            {
                Task.Run(call);
            }
            else
            {
                call();
            }
        }

        public static void MuteAudio(bool mute)
        {
            using (var avControl = TVServiceAPI.Instance().CreateAVControl(Profile.ST_MAIN, 0))
            {
                int ret = avControl.MuteAudio(mute ? 1 : 0);
                Logger.Debug($"mute={mute}, ret={ret}");
            }
        }

        /// <summary>Hides the TV video (muted) before the app leaves, so no frame of the preview stays.</summary>
        public static void SetTvsVideoInvisible() => MuteVideo(true, false);

        /// <summary>Starts (true) or ends the app's exclusive AV session with the TV service.</summary>
        public static void ControlTvsAVSession(bool start)
        {
            using (var avControl = TVServiceAPI.Instance().CreateAVControl(Profile.ST_MAIN, 0))
            {
                int ret = start ? avControl.StartExclusiveAVSession() : avControl.EndExclusiveAVSession();
                Logger.Debug($"start={start}, ret={ret}");
            }
        }

        /// <summary>Puts the app in the process group of the leader app (memory accounting); this device has no groups.</summary>
        public static void GroupProcesses(string leaderAppId, string appId)
        {
            Logger.Debug($"leader={leaderAppId}, app={appId}: no process groups on this device");
        }

        /// <summary>The text of a string id (a category name may be one), else the text as given.</summary>
        public static string GetTextFromSIDOrEnterSID(string sid)
        {
            if (string.IsNullOrEmpty(sid))
            {
                return sid;
            }
            var property = typeof(ListStrings).GetProperty(sid, BindingFlags.Public | BindingFlags.Static);
            return property?.GetValue(null) as string ?? sid;
        }

        /// <summary>Index of the first item from start on (count items) that matches, -1 if none.</summary>
        public static int FindIndex<T>(IList<T> list, int start, int count, Predicate<T> match)
        {
            for (int i = start; i < start + count && i < list.Count; i++)
            {
                if (match(list[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Places the option list beside the view it belongs to (right of it, top aligned).</summary>
        public static void UpdateListOptionPosition(View parent, View listOption)
        {
            if (parent == null || listOption == null)
            {
                return;
            }
            listOption.PositionX = parent.ScreenPosition.X + parent.SizeWidth;
            listOption.PositionY = parent.ScreenPosition.Y;
        }

        /// <summary>The first child of type T of the parent, created and added when there is none.</summary>
        public static T GetChildOrCreate<T>(this View parent) where T : View, new()
        {
            for (uint i = 0; i < parent.ChildCount; i++)
            {
                if (parent.GetChildAt(i) is T child)
                {
                    return child;
                }
            }
            var created = new T();
            parent.Add(created);
            return created;
        }
    }
}
