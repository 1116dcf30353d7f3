/*
 * Displays one image in an NUI window and reports when a show or hide has actually been presented
 * on screen. SetView must run first, because it creates the ImageView that Prepare, Show, Hide and
 * Destroy use. SetWindowController supplies the window and its controller. Show and Hide register
 * a frame-presented callback tagged with a FrameId and then change opacity. When that frame is
 * presented, PresentedCallback raises OnShowFinished, or it hides the window and raises
 * OnHideFinished.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.System.PAM
{
    class GraphicsImageEngine : ImageEngine, DisplayEngine
    {
        private ImageView imageView;
        private readonly Window.FrameCallbackType presentedCb;
        private string url;
        private WindowController winController;
        private Window window;

        public GraphicsImageEngine()
        {
            // Holding the delegate in a field means every registration passes the same instance,
            // and that instance stays referenced for the callback.
            presentedCb = PresentedCallback;
        }

        public event EventHandler OnStateChanged;

        public event EventHandler OnShowFinished;

        public event EventHandler OnHideFinished;

        public void SetWindowController(WindowController winController)
        {
            if (winController != null)
            {
                this.winController = winController;
                window = winController.GetWindow();
            }
        }

        public void Prepare(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }

            Log.Info(Define.LogTag, url);

            // ResourceUrl is reassigned only when the new url differs from the current one.
            if (url != imageView.ResourceUrl)
            {
                imageView.ResourceUrl = url;
            }

        }

        public void Show()
        {
            Log.Info(Define.LogTag, "Show");
            // The callback is registered before the window is shown and opacity is raised, so the
            // frame carrying the change reports ShowFinished.
            window.AddFramePresentedCallback(presentedCb, (int)Define.FrameId.ShowFinished); 
            winController.Show();
            imageView.Opacity = 1.0f;
        }

        public void Hide()
        {
            Log.Info(Define.LogTag, "Hide");
            // The window stays shown here. PresentedCallback hides it only after the transparent
            // frame has been presented.
            window.AddFramePresentedCallback(presentedCb, (int)Define.FrameId.HideFinished);
            imageView.Opacity = 0.0f;
        }

        public void Destroy()
        {
            Log.Info(Define.LogTag, "Destroy" + imageView?.ToString());
            imageView?.Dispose();
            imageView = null;
        }

        public void SetView(View view)
        {
            if (view == null) throw new ArgumentNullException("view");
            // The view starts fully transparent and centred at the parent's size. Show later sets
            // its opacity to 1.
            imageView = new ImageView
            {
                Position = new Position(0, 0, 0),
                Size2D = view.Size2D,
                ParentOrigin = ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.Center,
                ResourceUrl = "nothing",
                Opacity = 0.0f,
            };
            view.Add(imageView);
            // This moves the parent view below its siblings.
            view.LowerToBottom();
        }

        private void PresentedCallback(int id)
        {
            if (id == (int)Define.FrameId.ShowFinished)
            {
                OnShowFinished?.Invoke(this, new ShowEventArgs(false));
            }
            else if (id == (int)Define.FrameId.HideFinished)
            {
                winController.Hide();
                OnHideFinished?.Invoke(this, new EventArgs());
            }
            Log.Info(Define.LogTag, "PresentedCallback id: " + id);
        }
    }
}
