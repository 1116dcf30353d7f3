/*
 * Shows still images, and optionally a video clip before an image, on a TV display plane, choosing
 * among several image engines held by an EngineController and using a transition layer to cover
 * engine switches. Both constructors first pass a Cynara privilege check before building the
 * controller. Show hands the image either straight to the engine the controller deems proper, or
 * first fades the transition layer in and does the switch in FadeInFinished. When the controller
 * signals a state change, the same fade-then-switch path moves the picture to the newly proper
 * engine. The url and needDisplay fields carry the current request between these asynchronous
 * callbacks, and Hide clears them so later callbacks stop.
 */
using System;
using System.IO;
using System.Collections.Generic;
/// <summary>
/// Catagory:Tizen.TV.System.PAM
/// </summary>
namespace Tizen.TV.System.PAM
{
    /// <summary>
    ///  Image viewer : scaling, decoding
    ///                 TTS play in graphics or decoding
    ///                 clock view
    /// </summary>
    public class PlaneAbstractionManager : IDisposable
    {
        /// <summary>
        /// Set to true only after CynaraInitialize returns 0; Dispose uses it to decide whether
        /// CynaraFinish must be called.
        /// </summary>
        private readonly bool cynaraInitialized;
        private readonly string clientSession = "";
        private readonly string smackLabel;
        private readonly string uid;

        /// <summary>
        /// Owns the image, clip and transition engines; Dispose unsubscribes from it, disposes it
        /// and sets it to null.
        /// </summary>
        private EngineController engineController;
        /// <summary>
        /// Clip engine for the two-argument Show; replaced on each clip request, stopped first, and
        /// cleared by Hide.
        /// </summary>
        private VideoClipEngine videoClipEngine;
        private readonly TransitionEngine transitionEngine;

        /// <summary>
        /// Last image requested. A repeat of it is skipped by Show, and null (after Hide or a clip
        /// request) makes FadeInFinished return without showing anything.
        /// </summary>
        private string url;
        /// <summary>
        /// True once Show has run and false after Hide; OnStateChanged uses it to ignore state
        /// changes when nothing is meant to be on screen.
        /// </summary>
        private bool needDisplay;
        /// <summary>
        /// Set only by the attribute constructor, so it keeps its default false when the window
        /// constructor is used.
        /// </summary>
        private readonly bool useTransition;

        /// <summary>
        /// ShowFinished will be invoked when image is shown.
        /// </summary>
        public EventHandler ShowFinished;

        /// <summary>
        /// HideFinished will be invoked when image is hide.
        /// </summary>
        public EventHandler HideFinished;

        /// <summary>
        /// Mute or Unmute.
        /// If you mute, PAM has two opertations.
        /// First, PAM shows only black screen. It means that PAM show does not do anything.
        /// Second, Some engines has mute flag and engines stop playing audio.
        /// </summary>
        public bool Muted
        {
            get
            {
                // Delegates straight to the controller, which holds the real mute state.
                return engineController.Muted;
            }
            set
            {
                engineController.Muted = value;
            }
        }

        /// <summary>
        /// PlaneAbstraction Manager constructor
        /// </summary>
        public PlaneAbstractionManager(Tizen.NUI.Window window)
        {
            Log.Info(Define.LogTag, "start");
            // The window is checked before Cynara is initialized, so a null window throws without
            // leaving a Cynara session open.
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }

            string privilege = "http://tizen.org/privilege/internal/default/platform";
            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            cynaraInitialized = true;
            // Reads the process's own security label, which CynaraCheck needs together with the
            // user id to decide the privilege.
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Tizen.TV.Security.Privilege.Cynara.GetUid();
            if (Tizen.TV.Security.Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) != Tizen.TV.Security.Privilege.Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
            {
                // Cynara is closed before throwing, because a failed constructor leaves no object
                // for Dispose to close it later.
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                throw new MethodAccessException(privilege);
            }

            Log.Info(Define.LogTag, "priv check done");

            // The event is subscribed and the transition engine fetched right after creation, so
            // state changes can be handled from the start.
            engineController = new EngineController(new PAMAttribute(null, true, window, false));
            engineController.OnStateChanged += OnStateChanged;
            transitionEngine = engineController.GetTransitionEngine();
            needDisplay = false;
            url = null;
            Log.Info(Define.LogTag, "Create PAManager");
        }

        /// <summary>
        /// It makes PAM creation with some attribute
        /// </summary>
        /// <param name="attribute">PAM Attribute, you can define engines in the attribute.</param>
        public PlaneAbstractionManager(PAMAttribute attribute)
        {
            if (attribute.window == null)
            {
                throw new ArgumentNullException("window");
            }
            string privilege = "http://tizen.org/privilege/internal/default/platform";
            if (Tizen.TV.Security.Privilege.Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            cynaraInitialized = true;

            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Tizen.TV.Security.Privilege.Cynara.GetUid();
            if (Tizen.TV.Security.Privilege.Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) != Tizen.TV.Security.Privilege.Cynara.CynaraReturn.CYNARA_API_ACCESS_ALLOWED)
            {
                Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                throw new MethodAccessException(privilege);
            }

            Log.Info(Define.LogTag, "priv check done");

            // Only this constructor reads UseTransition; the rest of the setup matches the window
            // constructor.
            useTransition = attribute.UseTransition;
            engineController = new EngineController(attribute);
            engineController.OnStateChanged += OnStateChanged;
            transitionEngine = engineController.GetTransitionEngine();
            needDisplay = false;
            Log.Info(Define.LogTag, "Create PAManager");
        }

        /// <summary>
        /// GetPriorityList
        /// This function will return priority list of current status.
        /// It means that it gives boolean value of conditions and compare conditions rule.
        /// It can be used for debugging
        /// </summary>
        /// <returns>Returns a list of PAMResource.<returns>
        public static List<PAMResource> GetPriorityList()
        {
            return ResourceChecker.GetResourceList();
        }

        /// <summary>
        /// The Show function shows image.
        /// </summary>
        /// <param name="url">URL of image file.<param>
        public void Show(string url)
        {
            Log.Info(Define.LogTag, "[start]");

            // The file check happens before the same-url test, so a repeated url whose file has
            // since been removed still throws.
            if (File.Exists(url) == false)
            {
                throw new FileNotFoundException("File does not exist", url);
            }

            // A repeat of the current url does no engine work but still raises ShowFinished, so
            // callers waiting on it are not left hanging.
            if (url == this.url)
            {
                Log.Error(Define.LogTag, "skip same url : " + url);
                ShowFinished?.Invoke(this, new EventArgs());
                return;
            }

            // The transition layer always gets the new image, so it can cover the screen with the
            // same picture during any engine switch.
            transitionEngine.SetImage(url);

            // With transitions on and an image already shown, the transition layer fades in over
            // 1000 ms and FadeInFinished performs the engine switch afterwards.
            if (useTransition && engineController.GetCurrentImageEngine() != null)
            {
                transitionEngine.FadeInFinished += FadeInFinished;
                transitionEngine.FadeIn(1000);
            }
            else
            {
                var nextProperEngine = engineController.GetProperImageEngine();
                if (nextProperEngine == null)
                {
                    // With no proper engine, the Graphics engine is used; the null check below
                    // still guards in case Graphics is null too.
                    Log.Error(Define.LogTag, "fail to find proper engine! force use grpahics engine");
                    nextProperEngine = engineController.Graphics;
                }

                try
                {
                    if (nextProperEngine != null)
                    {
                        nextProperEngine.Prepare(url);
                        nextProperEngine.OnShowFinished += OnShowFinished;
                        nextProperEngine.Show();
                    }
                }
                catch (InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                    transitionEngine.FadeInFinished += FadeInFinished;
                    transitionEngine.FadeIn(0);
                }
            }

            // These are set after the engine calls, so FadeInFinished and OnStateChanged read the
            // new url and the need to display.
            this.url = url;
            needDisplay = true;

            Log.Info(Define.LogTag, "[finish]");
        }

        /// <summary>
        /// The Show function shows image while is playing clip file.
        /// </summary>
        /// <param name="imageUrl">URL of image file.<param>
        /// <param name="clipUrl">URL of clip file.<param>
        public void Show(string imageUrl, string clipUrl)
        {
            if (File.Exists(imageUrl) == false)
            {
                throw new FileNotFoundException("File does not exist", imageUrl);
            }
            if (clipUrl == null)
            {
                throw new ArgumentNullException("url is null, [clip]" + clipUrl);
            }
            // Any earlier clip is stopped before the controller is asked for a clip engine.
            videoClipEngine?.Stop();

            videoClipEngine = engineController.GetProperClipEngine();
            if (videoClipEngine == null)
            {
                // With no clip engine available, only the image is shown through the one-image
                // Show.
                Show(imageUrl);
                return;
            }
            // Clearing url makes a later FadeInFinished do nothing and stops the next Show of the
            // same image from being skipped as a repeat.
            url = null;
            videoClipEngine.Prepare(clipUrl);
            transitionEngine.SetImage(imageUrl);
            transitionEngine.FadeIn(0);
            // The clip starts only after the transition layer has put the image on screen;
            // ClipPlay then hands the screen over to the clip.
            transitionEngine.FadeInFinished += ClipPlay;
        }

        private void ClipPlay(object sender, EventArgs e)
        {
            Log.Info(Define.LogTag, "clip play start");
            // Detaches itself first, so the clip starts only once per request even if the
            // transition layer fades in again later.
            transitionEngine.FadeInFinished -= ClipPlay;
            var imageEngine = engineController.GetCurrentImageEngine();
            if (imageEngine != null)
            {
                imageEngine.Hide();
            }
            // No image engine counts as current while the clip plays, which OnStateChanged and
            // Hide both read.
            engineController.SetCurrentImageEngine(null);
            videoClipEngine.Play();
            // The transition layer is hidden after Play so the clip shows through; it is reused
            // when the clip ends.
            transitionEngine.Hide();
            videoClipEngine.PlayFinished += ClipPlayFinished;
        }

        private void ClipPlayFinished(object sender, EventArgs e)
        {
            videoClipEngine.PlayFinished -= ClipPlayFinished;
            // When the clip ends, the still image is brought back on the transition layer with a
            // 1000 ms fade-in. Url is null here, so no engine switch follows.
            transitionEngine.FadeIn(1000);
            Log.Info(Define.LogTag, "fadein start!");
        }

        /// <summary>
        /// Raised by an image engine once its Show completes; the handler is detached from each
        /// engine that fires it, whether or not the show was skipped.
        /// </summary>
        private void OnShowFinished(object sender, EventArgs e)
        {
            var display = sender as PAM.ImageEngine;

            if (display != null)
            {
                var eventArgs = e as ShowEventArgs;
                if (eventArgs != null)
                {
                    Log.Info(Define.LogTag, display + " skipped : " + eventArgs.skipped);
                    // A skipped show leaves the current engine unchanged. A real one raises
                    // ShowFinished, records the engine as current and fades the covering
                    // transition layer out over 500 ms.
                    if (eventArgs.skipped == false)
                    {
                        ShowFinished?.Invoke(this, e);
                        engineController?.SetCurrentImageEngine(display);
                        transitionEngine.FadeOut(500);
                    }
                }
                display.OnShowFinished -= OnShowFinished;
            }
        }

        /// <summary>
        /// The Hide function hide image that PAM shows.
        /// PAM shows black screen after hide.
        /// </summary>
        public void Hide()
        {
            var imageDisplay = engineController.GetCurrentImageEngine();

            // The log trims a leading part, as long as the namespace prefix, from the engine's
            // text to shorten the message.
            Log.Info(Define.LogTag, "Hide : " + imageDisplay?.ToString().Substring("Tizen.TV.System.PAM.".Length));

            // Clearing needDisplay makes OnStateChanged return without acting while nothing is
            // shown.
            needDisplay = false;

            if (imageDisplay != null)
            {
                // HideFinished is raised only from OnHideFinished, which is attached here, so it
                // fires only when an image engine was current.
                imageDisplay.OnHideFinished += OnHideFinished;
                imageDisplay.Hide();
            }
            transitionEngine?.Hide();
            if (transitionEngine != null)
            {
                // Detaches ClipPlay so a fade-in still pending from a clip request cannot start
                // the clip after Hide.
                transitionEngine.FadeInFinished -= ClipPlay;
            }

            engineController.SetCurrentImageEngine(null);

            videoClipEngine?.Stop();
            videoClipEngine = null;
            url = null;
        }

        /// <summary>
        /// Detaches itself from the engine that finished hiding, then forwards the event to
        /// HideFinished.
        /// </summary>
        private void OnHideFinished(object sender, EventArgs e)
        {
            var display = sender as ImageEngine;
            if (display != null)
            {
                Log.Info(Define.LogTag, display + " hide finished");
                display.OnHideFinished -= OnHideFinished;
            }
            HideFinished?.Invoke(this, e);
        }

        /// <summary>
        /// The GetCurrentState function shows current display state.
        /// </summary>
        /// <returns>The return value is current display state.</returns>
        public DisplayState GetCurrentState()
        {
            return engineController.GetCurrentState();
        }

        private void FadeInFinished(object sender, EventArgs e)
        {
            // Detaches itself first, making each subscription one-shot; Show and OnStateChanged
            // attach it again when they need another switch.
            transitionEngine.FadeInFinished -= FadeInFinished;

            // A null url means Hide or a clip request came after the fade began, so no engine is
            // shown.
            if (url == null)
            {
                Log.Error(Define.LogTag, "HideState!(url is null)");
                return;
            }

            var nextProperEngine = engineController.GetProperImageEngine();

            if (nextProperEngine == null)
            {
                Log.Error(Define.LogTag, "fail to find proper engine, force use graphics engine");
                nextProperEngine = engineController.Graphics;
            }

            var currentEngine = engineController.GetCurrentImageEngine();
            Log.Info(Define.LogTag, "proper=" + nextProperEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length) + " current=" + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));

            // Before the old engine gives way, a main or sub scaler has its wait handle signalled,
            // but only if the handle exists and is not closed.
            if (currentEngine != null)
            {
                Log.Info(Define.LogTag, "wait end!");
                if (currentEngine.Equals(engineController.MainScaler))
                {
                    if (engineController.MainScaler.waitHandle?.SafeWaitHandle.IsClosed == false)
                    {
                        engineController.MainScaler.waitHandle?.Set();
                    }
                }
                if (currentEngine.Equals(engineController.SubScaler))
                {
                    if (engineController.SubScaler.waitHandle?.SafeWaitHandle.IsClosed == false)
                    {
                        engineController.SubScaler.waitHandle?.Set();
                    }
                }

                // The current engine is hidden only when it differs from the next one, so an
                // engine showing the picture again is not hidden first.
                if (!currentEngine.Equals(nextProperEngine))
                {
                    currentEngine.Hide();
                }
            }

            try
            {
                if (nextProperEngine != null)
                {
                    nextProperEngine.Prepare(url);
                    nextProperEngine.OnShowFinished += OnShowFinished;
                    nextProperEngine.Show();
                    // The engine is recorded as current right after Show. OnShowFinished records
                    // it again once the show actually completes.
                    engineController.SetCurrentImageEngine(nextProperEngine);
                }
            }
            catch (InvalidOperationException ioe)
            {
                Log.Error(Define.LogTag, ioe.Message);
            }
        }

        /// <summary>
        /// Runs when the controller reports that the proper engine may have changed, and starts a
        /// covered switch when it has.
        /// </summary>
        private void OnStateChanged(object sender, EventArgs e)
        {
            var nextProperEngine = engineController.GetProperImageEngine();
            var currentEngine = engineController.GetCurrentImageEngine();

            // Returns when nothing is shown and nothing is wanted, or when the proper engine is
            // already current; two nulls also match the second test.
            if (currentEngine == null && needDisplay != true)
            {
                Log.Info(Define.LogTag, "state changed but do not need to display!");
                return;
            }
            else if (nextProperEngine == currentEngine)
            {
                Log.Error(Define.LogTag, "do not need to change engine : " + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));
                return;
            }

            // Both branches set the stop flag and fade the transition layer in, then switch in
            // FadeInFinished. The fade takes 0 ms when Graphics is current and 500 ms for other
            // engines.
            if (currentEngine != null && currentEngine.Equals(engineController.Graphics))
            {
                Log.Info(Define.LogTag, "set stop flag");
                transitionEngine.SetStopFlag(true);
                Log.Info(Define.LogTag, "fadein first, and change engine");
                transitionEngine.FadeIn(0);
                transitionEngine.FadeInFinished += FadeInFinished;
            }
            else
            {
                Log.Info(Define.LogTag, "set stop flag");
                transitionEngine.SetStopFlag(true);
                Log.Info(Define.LogTag, "fadein first, and change engine");
                transitionEngine.FadeIn(500);
                transitionEngine.FadeInFinished += FadeInFinished;
            }
        }

        private protected virtual void Dispose(bool disposing)
        {
            Log.Info(Define.LogTag, "dispose :" + disposing);
            // The disposedValue guard makes repeated calls, including the finalizer after an
            // explicit Dispose, do nothing.
            if (!disposedValue)
            {
                if (cynaraInitialized)
                    Tizen.TV.Security.Privilege.Cynara.CynaraFinish();
                if (engineController != null)
                {
                    engineController.OnStateChanged -= OnStateChanged;
                    // The handler is detached before the controller is disposed, so disposing it
                    // cannot call back into this object.
                    engineController?.Dispose();
                    engineController = null;
                }
                url = null;

                disposedValue = true;
            }
        }

        // [2] Override the finalize
        ~PlaneAbstractionManager()
        {
            // The finalizer passes false, yet the same steps run, since Dispose(bool) does not
            // branch on that flag.
            Dispose(false);
        }

        // [3] Dispose
        #region IDisposable Support
        private bool disposedValue = false;
        public void Dispose()
        {
            Dispose(true);

            // After an explicit Dispose the finalizer is no longer needed, so it is suppressed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
