// Stand-in for the TV UI controls' GL surface view (Tizen.TV.UIControls.GLSurfaceView): a plain NUI view
// (no drawing) that initializes its renderer with the surface size, draws its first frame at the host loop's
// next turn, and terminates the renderer when disposed.
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.UIControls
{
    public class GLSurfaceView : View
    {
        public enum RenderMode
        {
            Manual,
            Internal,
            // The name the wizard (070) uses: render when asked, as Manual.
            RenderWhenDirty = Manual,
        }

        public enum GLContentResizeMode
        {
            AutoFit,
            // The mode the wizard (070) asks for: a full-resolution surface (nothing is drawn here).
            MakeHighQualityView,
        }

        private readonly uint surfaceWidth;
        private readonly uint surfaceHeight;
        private GLSurfaceViewBaseRenderer renderer;

        public GLSurfaceView(uint surfaceWidth, uint surfaceHeight)
        {
            this.surfaceWidth = surfaceWidth;
            this.surfaceHeight = surfaceHeight;
            Size2D = new Size2D((int)surfaceWidth, (int)surfaceHeight);
        }

        public RenderMode RenderingMode { get; set; } = RenderMode.Internal;

        public GLContentResizeMode GLContentResizingMode { get; set; } = GLContentResizeMode.AutoFit;

        public void SetRenderer(GLSurfaceViewBaseRenderer renderer)
        {
            this.renderer = renderer;
            renderer.Initialize(surfaceWidth, surfaceHeight);
            RenderOnce();
        }

        /// <summary>Asks for one frame: it is drawn at the loop's next turn.</summary>
        private void RenderOnce()
        {
            HostLoop.Post(() =>
            {
                if (renderer != null && !Disposed)
                {
                    renderer.Draw();
                }
            });
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!Disposed)
            {
                renderer?.Terminate();
                renderer = null;
            }
            base.Dispose(type);
        }
    }
}
