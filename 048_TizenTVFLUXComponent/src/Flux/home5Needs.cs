using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    // What the home app (005) calls of the FLUX application and the TV window.

    public partial class FluxApplication
    {
        /// <summary>Loads the fonts before the first view is made; FLUX draws nothing here, so there is nothing to load.</summary>
        protected void FontPreInitialize()
        {
        }
    }

    public static partial class TVWindow
    {
        private static bool ConsumeKey(object source, Window.KeyEventArgs e) => true;

        /// <summary>The window takes key events but hands none on (until ReceiveKeyEvent).</summary>
        public static void IgnoreKeyEvent(Window window)
        {
            if (window != null)
            {
                window.InterceptKeyEvent -= ConsumeKey;
                window.InterceptKeyEvent += ConsumeKey;
            }
        }

        /// <summary>The window hands key events on again.</summary>
        public static void ReceiveKeyEvent(Window window)
        {
            if (window != null)
            {
                window.InterceptKeyEvent -= ConsumeKey;
            }
        }
    }

    public static class KeyWheelExtension
    {
        /// <summary>True when the key comes from a mouse wheel (a wheel turn also arrives as Left or Right).</summary>
        public static bool IsWheelEvent(this Key key) => key != null && key.DeviceClass == DeviceClassType.Mouse;
    }

    /// <summary>The blurred capture of the screen shown behind popups; FLUX draws nothing here, so there is no capture to prepare.</summary>
    public class BlurCapture
    {
        public static BlurCapture Instance { get; } = new BlurCapture();

        public void Initialize()
        {
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class Layout
    {
        /// <summary>False: touch and hover gestures are not handed on to the children.</summary>
        public bool DispatchGestureEvents { get; set; } = true;
    }
}
