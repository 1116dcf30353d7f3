/*
 * Fades a full-view image in and out over a window using a NUI opacity animation, and reports
 * completion only once the final frame has actually been presented. SetWindowController must run
 * before SetView, because SetView subscribes to the window's Resized event. FadeIn and FadeOut
 * save the window state, show the window and start the animation on the GUI thread. The
 * animation's Finished handler registers a frame-presented callback, which raises FadeInFinished
 * or FadeOutFinished. A shared needStop flag lets SetStopFlag or Destroy cancel a pending
 * fade-out.
 */
using System;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Multimedia;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// Implements to fade-in and fade-out using Tizen.NUI's Image class.
    /// </summary>
    internal class GraphicsTransitionEngine : TransitionEngine
    {
        View view;
        ImageView imageView;
        Animation fadeAni;
        public event EventHandler FadeInFinished;
        public event EventHandler FadeOutFinished;

        WindowController winController;
        Window window;
        Window.FrameCallbackType presentedCb;
        /// <summary>
        /// Captured at construction so that fades requested from other threads can be posted back
        /// to the thread that built the engine.
        /// </summary>
        SynchronizationContext guiCtx;
        string url;
        /// <summary>
        /// Cleared at the start of FadeOut and checked both after its 500 ms sleep and again inside
        /// FadeAnimation, so a stop request arriving during either window cancels the fade-out.
        /// </summary>
        bool needStop;

        public GraphicsTransitionEngine()
        {
            guiCtx = SynchronizationContext.Current;
            fadeAni = new Animation();

            fadeAni.Finished += FadeFinished;
            needStop = false;
            // Stored once so the same delegate instance is passed to every
            // AddFramePresentedCallback call.
            presentedCb = new Window.FrameCallbackType(PresentedCallback);
        }

        /// <summary>
        /// The final opacity shows which fade ended: 1 means fade-in and 0 means fade-out. Any
        /// other value is treated as a finished fade-in and snapped to 1.
        /// </summary>
        void FadeFinished(object sender, EventArgs e)
        {
            Define.FrameId frameId;
            float opacity = imageView.Opacity;
            Log.Info(Define.LogTag, "opacity = " + opacity.ToString());
            if (opacity == 1f)
                frameId = Define.FrameId.ShowFinished;
            else if (opacity == 0f)
                frameId = Define.FrameId.HideFinished;
            else
            {
                Log.Error(Define.LogTag, "Animation is not completed!");
                frameId = Define.FrameId.ShowFinished;
                opacity = 1f;
            }
            // The frame id carries the fade direction to PresentedCallback, so the events fire
            // only after the frame is on screen.
            window.AddFramePresentedCallback(presentedCb, (int)frameId);
            imageView.Opacity = opacity;
        }

        void PresentedCallback(int id)
        {
            Log.Info(Define.LogTag, "PresentedCallback id: " + ((Define.FrameId)id).ToString());

            if (this.winController == null) {
                Log.Error(Define.LogTag, "winController is null");
            }

            if (id == (int)Define.FrameId.ShowFinished)
            {
                FadeInFinished?.Invoke(this, new EventArgs());
            }
            else if (id == (int)Define.FrameId.HideFinished)
            {
                // Window state is restored before listeners hear that the fade-out ended.
                this.winController?.RecoverState();
                FadeOutFinished?.Invoke(this, new EventArgs());
            }
        }

        void FadeAnimation(int durationMillisec, float destOpacity)
        {
            Log.Info(Define.LogTag, "fade to " + destOpacity.ToString() + " start!");

            // A cancelled fade-out skips the animation entirely, so FadeOutFinished is never
            // raised for it; only the saved window state is recovered.
            if (needStop && destOpacity == 0f)
            {
                Log.Info(Define.LogTag, "need to stop!");
                needStop = false;
                this.winController?.RecoverState();
            }
            else
            {
                // Any running fade is cleared and stopped before the new target is animated, so a
                // new request replaces the old one instead of queuing behind it.
                imageView?.RaiseToTop();
                fadeAni?.Clear();
                fadeAni?.Stop();

                //! Run Animation
                fadeAni?.AnimateTo(imageView, "Opacity", destOpacity, alphaFunction: null);
                if (fadeAni != null)
                    fadeAni.Duration = durationMillisec;          // Set Duration
                fadeAni?.Play();           // Start Animation
            }
        }

        public void FadeIn(int durationMillisec)
        {
            Log.Info(Define.LogTag, "fade-in start " + durationMillisec.ToString());

            // The window state is saved before Show so that a later fade-out completion can
            // restore it through RecoverState.
            winController.SaveState();
            winController.Show();

            if (guiCtx != SynchronizationContext.Current)
            {
                Log.Info(Define.LogTag, "current thread is not guiCtx");
                DoGUIAction(() => FadeAnimation(durationMillisec, 1));
            }
            else
            {
                FadeAnimation(durationMillisec, 1);
            }
        }

        public void FadeOut(int durationMillisec)
        {
            Log.Info(Define.LogTag, "sleep here");
            needStop = false;
            // Blocks the calling thread for 500 ms, giving SetStopFlag(true) or Destroy time to
            // cancel the fade-out before it starts.
            Thread.Sleep(500);
            if (needStop)
            {
                Log.Info(Define.LogTag, "need to stop!");
                needStop = false;
            }
            else
            {
                Log.Info(Define.LogTag, "fade-out start " + durationMillisec.ToString());

                this.winController?.SaveState();
                this.winController?.Show();

                if (guiCtx != SynchronizationContext.Current)
                {
                    Log.Info(Define.LogTag, "current thread is not guictx");
                    DoGUIAction(() => FadeAnimation(durationMillisec, 0));
                }
                else
                {
                    FadeAnimation(durationMillisec, 0);
                }
            }
        }
        Window.WindowOrientation lastOrientation;

        void WindowResized(object sender, Window.ResizedEventArgs e)
        {
            Window.WindowOrientation orientation = Window.Instance.GetCurrentOrientation();
            Log.Error(Define.LogTag, "last orientation : " + lastOrientation.ToString() + ", current orientation : " + orientation.ToString());
            // Adding 360 before the modulo keeps the angle non-negative; for example, cast values
            // of 0 (last) and 90 (current) give (0 - 90 + 360) % 360 = 270 degrees.
            Degree degree = new Degree(((int)lastOrientation - (int)orientation + 360) % 360);
            Log.Error(Define.LogTag, "degree : " + degree.Value.ToString());
            this.view.RotateBy(degree, new Vector3(0, 0, 1));

            lastOrientation = orientation;
        }

        public void SetImage(string url)
        {
            // Assigning only on change avoids reloading an image that is already set.
            if (url != imageView.ResourceUrl)
            {
                imageView.ResourceUrl = url;
            }
        }

        public void SetImage(byte[] buffers)
        {
            throw new NotImplementedException();
        }

        public void SetWindowController(WindowController windowController)
        {
            winController = windowController;
            window = windowController.GetWindow();
        }

        public void SetView(View view)
        {
            this.view = view;
            // The image matches the view's size, is centred, and starts fully transparent with a
            // placeholder URL until SetImage supplies a real one.
            imageView = new ImageView()
            {
                Position = new Position(0, 0, 0),
                Size2D = view.Size2D,
                ParentOrigin = ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.Center,
                ResourceUrl = "nothing",
                Opacity = 0
            };
            view.Add(imageView);
            imageView.RaiseToTop();

            window.Resized += WindowResized;
            // Rotation deltas in WindowResized are measured from this starting orientation.
            lastOrientation = Window.WindowOrientation.Landscape;
        }

        /// <summary>
        /// Unlike FadeIn, this applies full opacity at once and raises no events.
        /// </summary>
        public void Show()
        {
            Log.Info(Define.LogTag, "show transitionEngine");
            fadeAni.Clear();
            fadeAni.Stop();
            winController.Show();
            imageView.Opacity = 1;
        }

        public void Hide()
        {
            Log.Info(Define.LogTag, "hide transitionEngine");
            fadeAni.Clear();
            fadeAni.Stop();
            // Opacity is dropped before the window is hidden; as with Show, no completion event is
            // raised.
            imageView.Opacity = 0;
            winController.Hide();
        }

        public void Destroy()
        {
            Log.Info(Define.LogTag, "destroy transitionEngine");

            imageView?.Dispose();
            imageView = null;

            if (fadeAni != null)
            {
                fadeAni.Finished -= FadeFinished;
                fadeAni.Dispose();
                fadeAni = null;
            }

            window.Resized -= WindowResized;
            // Setting the flag makes a FadeOut that is still sleeping abandon its fade.
            needStop = true;
            winController = null;
        }

        void DoGUIAction(Action act)
        {
            // Post is asynchronous, so FadeIn and FadeOut return before the animation starts.
            guiCtx.Post(obj => {
                act.Invoke();
            }, null);
        }
        public void SetStopFlag(bool value)
        {
            needStop = value;
        }
    }
}
