// Stand-in for the TV platform's screen services (Tizen.TV.Application.Window.ScreenController,
// VirtualScreenLinker): the rotation angle of the screen and the virtual screen that windows fit into. The angle
// is read from TV_SCREEN_ANGLE (0, 90, 180, 270; default 0). There is no separate virtual screen here: it is the
// NUI window, so the resize callbacks are called with the window's size whenever the window is resized.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Application.Window
{
    public class ScreenController : IDisposable
    {
        private ScreenController() { }

        public static ScreenController Instance() => new ScreenController();

        public int GetCurrentAngle()
        {
            return int.TryParse(Environment.GetEnvironmentVariable("TV_SCREEN_ANGLE"), out int angle) ? angle : 0;
        }

        public void Dispose()
        {
        }
    }

    public delegate void VirtualScreenFluxResizeCallback(int width, int height, bool followRatio);

    public class VirtualScreenLinker
    {
        private static readonly VirtualScreenLinker instance = new VirtualScreenLinker();
        private readonly List<VirtualScreenFluxResizeCallback> callbacks = new List<VirtualScreenFluxResizeCallback>();
        private bool watching;
        private bool autoRemoveByRestack;

        public static VirtualScreenLinker Instance() => instance;

        /// <summary>Windows placed on the virtual screen leave it when restacked (kept as set: there is one window here).</summary>
        public void EnableAutoRemoveByRestack()
        {
            autoRemoveByRestack = true;
        }

        public void SetVirtualScreenFluxResizeCallback(VirtualScreenFluxResizeCallback callback)
        {
            if (callback == null || callbacks.Contains(callback))
            {
                return;
            }
            callbacks.Add(callback);
            if (!watching)
            {
                watching = true;
                global::Tizen.NUI.Window.Instance.Resized += OnResized;
            }
        }

        public void RemoveVirtualScreenFluxResizeCallback(VirtualScreenFluxResizeCallback callback)
        {
            callbacks.Remove(callback);
        }

        private void OnResized(object sender, global::Tizen.NUI.Window.ResizedEventArgs e)
        {
            foreach (var callback in callbacks.ToArray())
            {
                callback(e.WindowSize.Width, e.WindowSize.Height, false);
            }
        }
    }
}
