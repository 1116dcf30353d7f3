using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System.PAM;
using Xunit;
using Path = System.IO.Path;

namespace PAM.Tests
{
    // 073's plane abstraction manager on the stand-ins: the scalers come from the resource manager's rm.ini
    // (chipset KANTSU2E in system-info.ini), pictures go to the Unipicture stand-in, clips to the player stand-in.
    public class PlaneAbstractionManagerTests : IDisposable
    {
        private readonly string picture = Path.GetTempFileName();

        public PlaneAbstractionManagerTests() => File.WriteAllBytes(picture, new byte[] { 0xFF, 0xD8, 0xFF });

        public void Dispose() => File.Delete(picture);

        private static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                HostLoop.RunPending();
                Thread.Sleep(10);
            }
            return done();
        }

        private static ImageView ImageOf(string url)
        {
            IEnumerable<View> all(View v) => new[] { v }.Concat(v.Children.SelectMany(all));
            return Window.Instance.GetDefaultLayer().Children.SelectMany(all).OfType<ImageView>().Last(i => i.ResourceUrl == url);
        }

        [Fact]
        public void PriorityListHoldsTheVideoResourcesOfTheResourceManager()
        {
            Assert.Equal(new[] { PAMResource.MainScaler, PAMResource.SubScaler1, PAMResource.SubScaler2, PAMResource.SubScaler3 },
                PlaneAbstractionManager.GetPriorityList());
        }

        [Fact]
        public void ShowPutsThePictureOnAVideoScalerAndSaysSo()
        {
            using var pam = new PlaneAbstractionManager(Window.Instance);
            int shown = 0;
            pam.ShowFinished += (s, e) => Interlocked.Increment(ref shown);

            Assert.Throws<FileNotFoundException>(() => pam.Show(picture + ".missing"));
            pam.Show(picture);

            Assert.True(Until(() => pam.GetCurrentState() == DisplayState.DisplayVideo));
            Assert.Equal(1, shown);
        }

        [Fact]
        public void HideClearsThePlaneAndSaysSo()
        {
            using var pam = new PlaneAbstractionManager(Window.Instance);
            pam.Show(picture);
            Assert.True(Until(() => pam.GetCurrentState() == DisplayState.DisplayVideo));
            int hidden = 0;
            pam.HideFinished += (s, e) => hidden++;

            pam.Hide();

            Assert.Equal(1, hidden);
            Assert.Equal(DisplayState.DisplayNone, pam.GetCurrentState());
        }

        [Fact]
        public void AnUnavailableScalerLeavesThePictureToTheGraphicsPlane()
        {
            // rm.ini has SubScaler3 not available; Graphics is added last to a user's list.
            var attribute = new PAMAttribute(new List<PAMResource> { PAMResource.SubScaler3 }, false, Window.Instance);
            using var pam = new PlaneAbstractionManager(attribute);

            pam.Show(picture);

            Assert.True(Until(() => pam.GetCurrentState() == DisplayState.DisplayGraphics));
        }

        [Fact]
        public void ClipPlaysOnceThePictureHasCoveredTheScreen()
        {
            string clip = Path.GetTempFileName();
            using var pam = new PlaneAbstractionManager(Window.Instance);

            pam.Show(picture, clip);
            Assert.Equal(1f, ImageOf(picture).Opacity);
            HostLoop.RunPending();
            File.Delete(clip);

            Assert.Equal(0f, ImageOf(picture).Opacity);
            Assert.Equal(DisplayState.DisplayNone, pam.GetCurrentState());
        }

        [Fact]
        public void ThePictureShownBeforeAClipIsShownAgainAfterIt()
        {
            string clip = Path.GetTempFileName();
            using var pam = new PlaneAbstractionManager(Window.Instance);
            pam.Show(picture);
            Assert.True(Until(() => pam.GetCurrentState() == DisplayState.DisplayVideo));
            pam.Show(picture, clip);
            HostLoop.RunPending();
            File.Delete(clip);
            Assert.Equal(DisplayState.DisplayNone, pam.GetCurrentState());

            pam.Show(picture);

            Assert.True(Until(() => pam.GetCurrentState() == DisplayState.DisplayVideo));
        }

        [Fact]
        public void DisposeAfterAHiddenClipReleasesThePlayer()
        {
            string clip = Path.GetTempFileName();
            var pam = new PlaneAbstractionManager(Window.Instance);
            pam.Show(picture, clip);
            HostLoop.RunPending();
            File.Delete(clip);
            pam.Hide();

            pam.Dispose();
        }

        [Fact]
        public void AmbientAppIsLaunchedAndTerminated()
        {
            var launcher = new AmbientLauncher();
            launcher.SetAppId("org.tizen.ambientapp");

            launcher.LaunchApp();
            Assert.True(ApplicationManager.IsRunning("org.tizen.ambientapp"));
            launcher.TerminateApp();

            Assert.False(ApplicationManager.IsRunning("org.tizen.ambientapp"));
        }
    }
}
