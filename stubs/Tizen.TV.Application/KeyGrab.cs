// Stand-in for the TV platform's key grabbing (Tizen.TV.Application.Window.KeyGrabUtilVd, GrabModes): a window
// asks that the named keys come to it (exclusively, shared, on top ...) while it is not focused. Every key of the
// host loop reaches this program's window anyway; the stand-in keeps the grabs per window handle and mode, so a
// key grabbed twice by the same window in the same mode is one grab, and releasing it ends that grab.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Application.Window
{
    public enum GrabModes
    {
        exclusive,
    }

    public class KeyGrabUtilVd
    {
        private static readonly KeyGrabUtilVd instance = new KeyGrabUtilVd();
        private readonly HashSet<(IntPtr, string, GrabModes)> grabs = new HashSet<(IntPtr, string, GrabModes)>();

        public static KeyGrabUtilVd Instance => instance;

        /// <summary>Grabs every key of the list for the window; true when all were grabbed.</summary>
        public Task<bool> SetGrabKeyListAsync(IntPtr window, List<KeyValuePair<string, GrabModes>> keys)
        {
            lock (grabs)
            {
                foreach (var key in keys)
                {
                    grabs.Add((window, key.Key, key.Value));
                }
            }
            return Task.FromResult(true);
        }

        /// <summary>Releases every key of the list for the window; true when each of them was grabbed.</summary>
        public Task<bool> UnSetGrabKeyListAsync(IntPtr window, List<KeyValuePair<string, GrabModes>> keys)
        {
            bool all = true;
            lock (grabs)
            {
                foreach (var key in keys)
                {
                    all &= grabs.Remove((window, key.Key, key.Value));
                }
            }
            return Task.FromResult(all);
        }
    }
}
