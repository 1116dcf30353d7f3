using System;
using System.IO;
using System.Runtime.InteropServices;
using Tizen.TV.App.ChannelList.Common;

namespace ChannelList.Tests
{
    /// <summary>
    /// Starts the TV service stand-in's database afresh from a seed (its file format: id|number|minor|name|...):
    /// the stand-in reads the file TVS_CHANNELS_FILE names again when the variable names another file. Dispose
    /// goes back to the shipped seed (tvs-channels.txt), so the next test starts from it too.
    /// </summary>
    internal sealed class TVServiceSeed : IDisposable
    {
        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetEnv(string name, string value, int overwrite);

        [DllImport("libc", EntryPoint = "unsetenv")]
        private static extern int UnsetEnv(string name);

        private readonly string file;

        private TVServiceSeed(string file)
        {
            this.file = file;
            SetEnv("TVS_CHANNELS_FILE", file, 1);
            Reload();
        }

        /// <summary>A copy of the shipped seed (a test that changes the database leaves the shipped one as it was).</summary>
        public static TVServiceSeed Shipped()
        {
            var dir = new DirectoryInfo(global::System.AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "native", "tvs-channels.txt")))
            {
                dir = dir.Parent;
            }
            return Lines(File.ReadAllText(Path.Combine(dir.FullName, "stubs", "native", "tvs-channels.txt")));
        }

        public static TVServiceSeed Lines(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return new TVServiceSeed(path);
        }

        private static void Reload()
        {
            TVSUtil.GetAllCategoryServiceCount(); // the stand-in's next call reads the seed
            ChannelCache.Invalidate();
            CategoryCache.Invalidate();
        }

        public void Dispose()
        {
            UnsetEnv("TVS_CHANNELS_FILE");
            Reload();
            File.Delete(file);
        }
    }
}
