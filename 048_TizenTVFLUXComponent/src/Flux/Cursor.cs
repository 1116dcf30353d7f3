namespace Tizen.TV.FLUX
{
    /// <summary>The mouse cursor of a window; disabled, it is neither shown nor moved.</summary>
    public class Cursor
    {
        public bool Enabled { get; private set; } = true;

        public void Enable(bool enable) => Enabled = enable;
    }
}
