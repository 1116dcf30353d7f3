/*
 * Hosts effect objects on a GL surface set to manual rendering, and drives them from a 1 ms
 * main-thread timer whose tick calls Player.UpdateInMainThread and then the object manager's
 * update. The constructor fills in a default Config, routes Player object signals to the object
 * manager, and starts the pending dispatch queue and the timer. It puts off creating the renderer
 * until the view is first added to a window, because the window's resource ID and orientation are
 * read there. An object joins the manager through AddObjInternal only after its OnCreateObj
 * accepts this view. Dispose stops the timer before clearing objects, and runs base disposal
 * between Player's pre-last and last main-thread updates.
 */
using System;

using Tizen.TV.FLUX;
using Tizen.TV.UIControls;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Extension
{
    public partial class GLEffectView : GLSurfaceView
    {
        /// <summary>
        /// Drives OnMainThreadUpdate; Dispose stops, disposes and nulls it so no tick runs after
        /// objects are cleared.
        /// </summary>
        private Tizen.NUI.Timer updateTimer = null;
        private Config config = null;
        /// <summary>
        /// Null until the first successful OnAddedToWindow, which is why Pause and Resume use
        /// null-conditional calls.
        /// </summary>
        private GLEffectViewRenderer renderer = null;
        /// <summary>
        /// Shared by the timer tick, the Player signal callback and the add and remove methods; it
        /// is created with the view so it exists before any of them run.
        /// </summary>
        private GLEffectObjManager objManager = new GLEffectObjManager();
        /// <summary>
        /// Tick counter that throttles the update log; it is reset to zero each time the log is
        /// written.
        /// </summary>
        private int updateLogCount = 0;

        /// Not Change this values except for test(Start) ///
        private uint timerDelay = 1;
        /// <summary>
        /// The constructor recomputes this from timerDelay, so this initial value is overwritten.
        /// </summary>
        private uint updateLogCut = 1;
        /// Not Change this values except for test(End) ///

        private bool needInit = false;

        /// <summary>
        /// Read when the renderer is created in OnAddedToWindow; its values are copied into the
        /// renderer at that point.
        /// </summary>
        public class Config
        {
            public Color BGColor { get; set; } = Tizen.NUI.Color.Black;
            public string DataSavePath { get; set; } = string.Empty;

            /// <summary>
            /// Internal, so only code in this assembly can set it; when left empty it is passed on
            /// empty and not logged.
            /// </summary>
            internal string ResourcePath { get; set; } = string.Empty;
            internal string SystemResourcePath { get; set; } = string.Empty;
        }

        /// <summary>
        /// The surface size, 1920x1080 by default, goes to the base constructor before any setup
        /// here; an exception during setup is logged rather than thrown, and the steps after it are
        /// skipped.
        /// </summary>
        public GLEffectView(Config config = null, uint surfaceWidth = 1920, uint surfaceHeight = 1080)
            : base(surfaceWidth, surfaceHeight)
        {
            try
            {
                // With timerDelay 1 this gives 4800; the conditional stops a zero delay from
                // dividing by zero.
                updateLogCut = 4800 / (timerDelay > 0 ? timerDelay : 1);

                this.RenderingMode = Tizen.TV.UIControls.GLSurfaceView.RenderMode.Manual;
                this.GLContentResizingMode = Tizen.TV.UIControls.GLSurfaceView.GLContentResizeMode.AutoFit;
                this.config = config;
                // A null config becomes a default one, with a black background and empty paths, so
                // later reads of this.config need no null check.
                if(this.config == null)
                {
                    this.config = new Config();
                }

                ELog.I($"GLEffectView DataSavePath: {this.config.DataSavePath}");
                ELog.I($"GLEffectView BGColor: {this.config.BGColor.R}, {this.config.BGColor.G}, {this.config.BGColor.B}, {this.config.BGColor.A}");

                // Set Signal Function
                ELog.I("GLEffectView SignalFunction");
                // The object manager answers signals from Player; the lambda reads this.objManager
                // when it is called.
                Player.SetLCCObjSignalFunction((msg, data) =>
                {
                    return this.objManager.OnObjSignal(msg, data);
                });

                ELog.I("GLEffectView StartPendingDispatchQueue");
                Player.StartPendingDispatchQueue();

                // Main Thread Update
                ELog.I("GLEffectView MainThreadUpdateTimer");
                // The interval is in milliseconds, so the update runs at most once per millisecond
                // on the main thread.
                this.updateTimer = new Tizen.NUI.Timer(timerDelay);
                this.updateTimer.Tick += OnMainThreadUpdate;
                this.updateTimer.Start();

                // Invoke Renderer
                ELog.I("GLEffectView Add OnAddedToWindow");
                // Renderer creation waits for the window because OnAddedToWindow needs
                // Window.Get(this) to return the hosting window.
                this.needInit = true;
                this.AddedToWindow += OnAddedToWindow;
            }
            catch (Exception ex)
            {
                ELog.E($"GLEffectView Create error : {ex.ToString()}");
            }
        }

        /// <summary>
        /// Public entry point for top-level objects: it passes no parent, and returns false for
        /// null or when the object refuses creation.
        /// </summary>
        public bool AddObj(GLEffectObj obj)
        {
            if (obj == null)
                return false;

            return AddObjInternal(obj, null);
        }

        public void Pause()
        {
            ELog.I("GLEffectView Pause");
            // Pause moves away from the Manual mode set by the constructor, and Resume restores
            // it; both skip the renderer call if no renderer exists yet.
            this.RenderingMode = Tizen.TV.UIControls.GLSurfaceView.RenderMode.Internal;
            this.renderer?.Pause();
        }

        public void Resume()
        {
            ELog.I("GLEffectView Resume");
            this.RenderingMode = Tizen.TV.UIControls.GLSurfaceView.RenderMode.Manual;
            this.renderer?.Resume();
        }

        protected override void Dispose(DisposeTypes type)
        {
            try
            {
                // Unhooked first, so a window event during teardown cannot create a renderer on a
                // view that is being disposed.
                this.AddedToWindow -= this.OnAddedToWindow;

                ELog.I("GLEffectView.Dispose : Delete Update Timer");
                // Stopping the timer before ClearInMainThread stops a tick from updating objects
                // while they are being cleared.
                if (updateTimer != null)
                {
                    this.updateTimer.Tick -= OnMainThreadUpdate;
                    this.updateTimer.Stop();
                    this.updateTimer.Dispose();
                    this.updateTimer = null;
                }

                ELog.I("GLEffectView.Dispose : PreLastUpdateInMainThread");
                // Player's pre-last update runs before objects are cleared, and its last update
                // runs after the base view is disposed; an exception in any step is logged and
                // skips the steps after it.
                Player.PreLastUpdateInMainThread();
                ELog.I("GLEffectView.Dispose : ObjManager.ClearInMainThread()");
                this.objManager.ClearInMainThread();

                ELog.I("GLEffectView.Dispose : base.Dispose() - Start");
                base.Dispose(type);
                ELog.I("GLEffectView.Dispose : base.Dispose() - End");

                ELog.I("GLEffectView.Dispose : LastUpdateInMainThread - Start");
                Player.LastUpdateInMainThread();
                ELog.I("GLEffectView.Dispose : LastUpdateInMainThread - End");
            }
            catch (Exception ex)
            {
                ELog.E($"GLEffectView.Dispose : Dispose error : " + ex.ToString());
            }
        }

        private void OnAddedToWindow(object sender, EventArgs e)
        {
            ELog.I("GLEffectView OnAddedToWindow");
            // needInit means the renderer is built only once: later re-adds return here, while a
            // failed attempt leaves it true so the next add tries again.
            if(!this.needInit)
                return;
            try
            {
                var window = Window.Get(this);
                var windowID = TVWindow.GetResourceID(window);
                var windowOrientation = Tizen.TV.FLUX.Extension.WindowUtil.WindowOrientationToAngle(window.GetCurrentOrientation());

                ELog.I("GLEffectView SetRenderer");
                ELog.I($"GLEffectView DataSavePath: {this.config.DataSavePath}");
                ELog.I($"GLEffectView BGColor: {this.config.BGColor.R}, {this.config.BGColor.G}, {this.config.BGColor.B}, {this.config.BGColor.A}");
                ELog.I($"GLEffectView WindowID: {windowID}");
                ELog.I($"GLEffectView WindowOrientation: {windowOrientation}");

                if (!string.IsNullOrEmpty(this.config.ResourcePath))
                {
                    ELog.I($"GLEffectView ResourcePath: {this.config.ResourcePath}");
                }
                if (!string.IsNullOrEmpty(this.config.SystemResourcePath))
                {
                    ELog.I($"GLEffectView SystemResourcePath: {this.config.SystemResourcePath}");
                }

                // The window resource ID is narrowed to int for the renderer; the other settings
                // come straight from config.
                this.renderer = new GLEffectViewRenderer()
                                    {
                                        DataSavePath = this.config.DataSavePath,
                                        ResourcePath = this.config.ResourcePath,
                                        SystemResourcePath = this.config.SystemResourcePath,
                                        BGColor = this.config.BGColor,
                                        WindowResourceID = (int)windowID,
                                        WindowOrientationAngle = windowOrientation
                                    };
                this.SetRenderer(renderer);

                this.needInit = false;
            }
            catch (Exception ex)
            {
                ELog.E(ex.ToString());
            }
        }

        private bool OnMainThreadUpdate(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            try
            {
                // The test uses the value from before the increment, so with updateLogCut 4800 the
                // log fires on the tick that sees 4801 and then restarts from zero, which is once
                // every 4802 ticks.
                if (updateLogCount++ > updateLogCut)
                {
                    ELog.I("GLEffectView : OnMainThreadUpdate");
                    updateLogCount = 0;
                }

                // On every tick Player is updated before the object manager.
                Player.UpdateInMainThread();
                this.objManager.UpdateInMainThread();
            }
            catch (Exception ex)
            {
                ELog.E("GLEffectView OnUpdateTimer: Fail ex : " + ex.Message);
                ELog.E(ex.ToString());
            }

            // Returning true keeps the NUI timer running, including after a failed update.
            return true;
        }

        internal bool AddObjInternal(GLEffectObj obj, GLEffectObj parent)
        {
            try
            {
                if (obj == null)
                    return false;

                // The object decides whether it can attach to this view and parent; only when it
                // returns true does the manager track it, so a refused object gets no updates.
                var result = obj.OnCreateObj(this, parent);
                if (result == true)
                {
                    this.objManager.AddObj(obj);
                }

                return result;
            }
            catch (Exception ex)
            {
                ELog.E(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Null is ignored, and exceptions from the manager are logged and swallowed.
        /// </summary>
        internal void RemoveObjInternal(GLEffectObj obj)
        {
            try
            {
                if (obj == null)
                    return;

                objManager.RemoveObj(obj);
            }
            catch (Exception ex)
            {
                ELog.E(ex.ToString());
            }
        }
    }
}
