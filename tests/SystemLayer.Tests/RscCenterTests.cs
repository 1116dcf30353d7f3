using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System.RscManCenter;
using Xunit;

namespace SystemLayer.Tests
{
    // 071's multi-view resource center (zones, audio focus, best-quality zone, max resolution) on the
    // C stand-in libresource-center-api.
    public class RscCenterTests
    {
        private static void Layout(params (int zone, string app)[] apps)
        {
            RscAppList list = RscCenter.GetEmptyAppList();
            foreach (var a in apps) list.AddApp(a.zone, a.app);
            Assert.Equal(0, RscCenter.SetResourcePolicy((rc_rsc_policy_e)1, list));
        }

        private static string[] Zones() => RscCenter.GetZoneList().Select(z => z.GetZoneId() + ":" + z.GetAppId()).ToArray();

        [Fact]
        public void PolicyWithAppListBecomesTheZoneList()
        {
            Layout((2, "org.tv.b"), (1, "org.tv.a"));

            Assert.Equal(new[] { "1:org.tv.a", "2:org.tv.b" }, Zones());
        }

        [Fact]
        public void AudioFocusIsReadBackAndToldToHandlers()
        {
            var told = new List<int>();
            EventHandler<RscAudioFocusEventArgs> h = (s, e) => told.Add(e.zone_id);
            RscCenter.RscAudioFocusCb += h;
            RscCenter.SetAudioFocus(7);
            RscCenter.SetAudioFocus(8);
            RscCenter.RscAudioFocusCb -= h;

            RscCenter.GetAudioFocus(out int zone);
            Assert.Equal(8, zone);
            Assert.Equal(new[] { 7, 8 }, told);
        }

        [Fact]
        public void AppZoneInfoIsListedAndRemovedOnlyByItsApp()
        {
            Layout((1, "org.tv.a"));
            RscCenter.SetAppZoneInfo("org.tv.c", 3);
            RscZone three = RscCenter.GetZoneList().Single(z => z.GetZoneId() == 3);

            Assert.NotEqual(0, RscCenter.RemoveAppZoneInfo("org.tv.other", three));
            Assert.Equal(0, RscCenter.RemoveAppZoneInfo("org.tv.c", three));
            Assert.Equal(new[] { "1:org.tv.a" }, Zones());
        }

        [Fact]
        public void ClearingRemovableZonesKeepsTheOthers()
        {
            Layout((1, "org.tv.a"));
            RscCenter.SetRemovableAppZoneInfo("org.tv.r", 2);
            Assert.Equal(2, Zones().Length);

            RscCenter.ClearRemovableAppZoneInfo();
            Assert.Equal(new[] { "1:org.tv.a" }, Zones());
        }

        [Fact]
        public void BestQualityZoneSwitchesOnlyFromItsHolderAndRestores()
        {
            Layout((1, "org.tv.a"), (2, "org.tv.b"));
            List<RscZone> z = RscCenter.GetZoneList();
            var told = new List<string>();
            EventHandler<RscBestQualityZoneSwitchedEventArgs> h = (s, e) => told.Add(e.prev_zone_id + ">" + e.cur_zone_id);
            RscCenter.RscBestQualityZoneCb += h;

            Assert.NotEqual(0, RscCenter.SwitchBestQualityZone(z[1], z[0]));
            Assert.Equal(0, RscCenter.SwitchBestQualityZone(z[0], z[1]));
            Assert.Equal(0, RscCenter.RestoreBestQualityZone());
            RscCenter.RscBestQualityZoneCb -= h;

            Assert.Equal(new[] { "1>2", "2>1" }, told);
        }

        [Fact]
        public void LayoutStateGivesTheRegisteredAppItsMaxResolution()
        {
            Layout((1, "org.tv.a"), (2, "org.tv.b"));
            var told = new List<string>();
            EventHandler<RscMaxResolutionChangedEventArgs> h = (s, e) => told.Add(e.AppId + " " + e.Width + "x" + e.Height);
            RscCenter.RscMaxResolutionChanged += h; // no application id yet: not added
            RscCenter.NotifyLayoutState((RCLayoutState)1);
            RscCenter.RscMaxResolutionChanged -= h;
            Assert.Empty(told);

            RscCenter.SetApplicationId("org.tv.b");
            RscCenter.RscMaxResolutionChanged += h;
            RscCenter.NotifyLayoutState((RCLayoutState)1);
            RscCenter.NotifyLayoutState((RCLayoutState)0);
            RscCenter.RscMaxResolutionChanged -= h;

            Assert.Equal(new[] { "org.tv.b 1920x1080", "org.tv.b 3840x2160" }, told);
        }
    }
}
