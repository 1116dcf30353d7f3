using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace MyContents.Tests
{
    /// <summary>029: My Contents run as the program runs, browsing a USB device whose folder is made here
    /// (a folder, a song, a clip and a photo); what it printed (its log, then its screens) is checked.</summary>
    public class MyContentsTests
    {
        /// <summary>Runs the program on the test folder (plus the extra files, if any: "name" or "name|text") with the input; the folder's
        /// file names after the run are given back too.</summary>
        private static string Run(string input, string[] extraFiles = null, string systemInfo = null) => Run(input, out _, extraFiles, systemInfo);

        private static string Run(string input, out string[] filesAfter, string[] extraFiles = null, string systemInfo = null)
        {
            string media = Path.Combine(Path.GetTempPath(), "mycontents-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(media, "Holiday"));
            foreach (string name in new[] { "a_song.mp3", "b_clip.mp4", "c_photo.jpg", "Holiday/beach.jpg" }.Concat(extraFiles ?? new string[0]))
            {
                string[] nameAndText = (name + "|x").Split('|');
                File.WriteAllText(Path.Combine(media, nameAndText[0]), nameAndText[1]);
            }
            // Dates rise with the names: a sort by date (newest first) reverses the title order.
            File.SetLastWriteTime(Path.Combine(media, "a_song.mp3"), new DateTime(2020, 1, 1));
            File.SetLastWriteTime(Path.Combine(media, "b_clip.mp4"), new DateTime(2021, 1, 1));
            File.SetLastWriteTime(Path.Combine(media, "c_photo.jpg"), new DateTime(2022, 1, 1));
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Tizen.TV.Service.MyContents.dll"));
            start.ArgumentList.Add("device_path=" + media);
            start.ArgumentList.Add("device_type=USB");
            start.ArgumentList.Add("device_name=TestUSB");
            start.Environment["TV_MEDIA_ROOT"] = media;
            if (systemInfo != null)
            {
                start.Environment["TV_SYSTEM_INFO"] = systemInfo;
            }
            try
            {
                using Process app = Process.Start(start);
                Task<string> log = app.StandardError.ReadToEndAsync();
                Task<string> output = app.StandardOutput.ReadToEndAsync();
                app.StandardInput.Write(input);
                app.StandardInput.Close();
                app.WaitForExit();
                filesAfter = Directory.GetFiles(media).Select(Path.GetFileName).ToArray();
                return log.Result + output.Result;
            }
            finally
            {
                Directory.Delete(media, true);
            }
        }

        /// <summary>The last screen the program printed (its log comes first).</summary>
        private static string LastScreen(string output) => output.Substring(output.LastIndexOf("Window \"\""));

        [Fact]
        public void UsbDeviceListsItsFolderAndEveryMediaFileWithTheGridFocused()
        {
            string screen = LastScreen(Run("wait 1500\n"));
            foreach (string name in new[] { "Holiday", "a_song.mp3", "b_clip.mp4", "c_photo.jpg" })
            {
                Assert.Contains("TextLabel \"MainText\" text=\"" + name + "\"", screen);
            }
            Assert.Contains("MCAllContentThumbnailView \"Item0-0\" [focused]", screen);
            // The photo's tile (from its view to its name) shows the thumbnail made of it.
            string tile = screen.Substring(0, screen.IndexOf("text=\"c_photo.jpg\""));
            Assert.Contains("image=\"/opt/usr/home/owner/share/mycontents_temp/", tile.Substring(tile.LastIndexOf("ThumbnailView")));
        }

        [Fact]
        public void ReturnOnAFolderOpensItWithTheUpperFolderFirst()
        {
            string screen = LastScreen(Run("wait 1500\nReturn\nwait 1500\n"));
            Assert.Contains("TextLabel \"MainText\" text=\"..\"", screen);
            Assert.Contains("TextLabel \"MainText\" text=\"beach.jpg\"", screen);
            Assert.DoesNotContain("text=\"a_song.mp3\"", screen);
        }

        [Fact]
        public void ReturnOnTheFocusedPhotoLaunchesThePhotoPlayerWithThatFile()
        {
            string output = Run("wait 1500\nRight\nRight\nRight\nReturn\n");
            Assert.Contains("launch: org.tizen.mycontent-photo-player-tv", output);
            Assert.Contains("file_name=c_photo.jpg", output);
            Assert.DoesNotContain("launch: org.tizen.mycontent-video-player-tv", output);
        }
    
        [Fact]
        public void SortByDateFromTheFooterListsTheNewestFileFirst()
        {
            // Down leaves the grid for the footer (Filter By), Right to Sort By, OK opens it, Down to Date, OK.
            string screen = LastScreen(Run("wait 1500\nDown\nRight\nReturn\nDown\nReturn\nwait 1500\n"));
            Assert.Contains("text=\"Sort By : Date\"", screen);
            Assert.True(screen.IndexOf("text=\"c_photo.jpg\"") < screen.IndexOf("text=\"a_song.mp3\""));
        }

        [Fact]
        public void FilterByPhotosListsOnlyThePhotos()
        {
            string screen = LastScreen(Run("wait 1500\nDown\nReturn\nDown\nDown\nReturn\nwait 1500\n"));
            Assert.Contains("text=\"Filter By : Photos\"", screen);
            Assert.Contains("TextLabel \"MainText\" text=\"c_photo.jpg\"", screen);
            Assert.DoesNotContain("text=\"a_song.mp3\"", screen);
        }
    
        [Fact]
        public void HoldingOkOnARecordingOffersDeleteAndDeletesTheFile()
        {
            // With recording support on, a recording (.srf) held down ~1 s gets Information/Delete; Down, OK,
            // Left to Delete in the confirm box, OK; then OK on the finished box.
            string output = Run("wait 1500\nRight\nRight\nRight\nRight\nhold Return 1200\nDown\nReturn\nwait 500\nLeft\nReturn\nwait 1500\nReturn\nwait 1500\n",
                out string[] files, new[] { "d_rec.srf" }, "com.quavilor/featureconf/pvr.pvr_support=true");
            Assert.Contains("text=\"Deleted successfully.\"", output);
            Assert.DoesNotContain("d_rec.srf", files);
            Assert.Contains("c_photo.jpg", files);
            Assert.DoesNotContain("text=\"d_rec\"", LastScreen(output));
        }

        [Fact]
        public void InformationOnARecordingOpensItsDetails()
        {
            string output = Run("wait 1500\nRight\nRight\nRight\nRight\nhold Return 1200\nReturn\nwait 500\n",
                new[] { "d_rec.srf" }, "com.quavilor/featureconf/pvr.pvr_support=true");
            Assert.Contains("TextLabel \"Text\" text=\"Information\"", LastScreen(output));
            Assert.Contains("text=\"Title: d_rec\"", LastScreen(output));
            // The recorder knows the file as a recording (its retention query answers).
            Assert.Contains("IsThisWholeFileExceededRetentionLimit result: [0]", output);
        }

        [Fact]
        public void ARecordingPastItsExpiryTimeIsExpiredAndGetsNoThumbnail()
        {
            // The recorder reads a recording's expiry time from it: d_old expired in 2001, e_new expires in 2096.
            string output = Run("wait 1500\n", new[] { "d_old.srf|expiry=1000000000", "e_new.srf|expiry=4000000000" },
                "com.quavilor/featureconf/pvr.pvr_support=true");
            Assert.Matches(new Regex(@"d_old\.srf\].*?bResult \[True\].*?use default thumb image.*?e_new\.srf\].*?bResult \[False\].*?request pvr thumbnail", RegexOptions.Singleline), output);
        }

        [Fact]
        public void NextChapterInTheMusicPlayerPlaysTheNextSong()
        {
            string output = Run("wait 1500\nRight\nReturn\nwait 1500\nNextChapter\nwait 1000\n", new[] { "a_tune.mp3" });
            Assert.EndsWith("a_tune.mp3]", output.Split('\n').Last(l => l.Contains("prepare async url = [")).TrimEnd());
            Assert.Contains("TextLabel \"Text\" text=\"a_tune\"", LastScreen(output));
        }
    }
}
