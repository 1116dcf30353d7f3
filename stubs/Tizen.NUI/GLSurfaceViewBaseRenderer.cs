// Stand-in for the toolkit's GL surface renderer base (Tizen.NUI.GLSurfaceViewBaseRenderer), whose
// Initialize/Draw/Terminate the GL surface view calls.
namespace Tizen.NUI
{
    /// <summary>The renderer of a GL surface view: the surface calls Initialize once, Draw per frame, Terminate at the end.</summary>
    public abstract class GLSurfaceViewBaseRenderer
    {
        public abstract void Initialize(uint width, uint height);
        public abstract void Draw();
        public abstract void Terminate();

        /// <summary>Releases a frame held back for a window rotation; nothing is held back here (no drawing).</summary>
        protected void EndSynchronizedUpdate() { }
    }
}
