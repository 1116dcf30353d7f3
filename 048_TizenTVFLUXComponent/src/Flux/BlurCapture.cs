namespace Tizen.TV.FLUX
{
    /// <summary>The blurred capture of the screen shown behind popups; FLUX draws nothing here, so there is no capture to prepare.</summary>
    public class BlurCapture
    {
        public static BlurCapture Instance { get; } = new BlurCapture();

        public void Initialize()
        {
        }
    }
}
