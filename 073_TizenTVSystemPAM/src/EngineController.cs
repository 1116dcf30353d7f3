/*
 * Chooses which display resource (main scaler, sub scalers or graphics) an image should be shown
 * on, and owns one image engine per listed resource. The constructor builds a priority list,
 * either from a custom policy or from a caller list with duplicates removed and Graphics moved
 * last, then registers each resource with a ResourceChecker and creates its engine. The proper
 * resource starts as the first available entry; conflicts reported by video engines move it
 * further down the list, availability events move it back up, and both raise OnStateChanged.
 * Callers fetch the proper engine, then report the engine they actually used through
 * SetCurrentImageEngine, which the state, current-engine and clip lookups rely on.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System.Config;

namespace Tizen.TV.System.PAM
{
    internal class EngineController : IDisposable
    {
        /// <summary>
        /// Answers availability queries and raises OnAvailable; Dispose disposes it and sets it to
        /// null.
        /// </summary>
        private ResourceChecker resourceChecker;
        /// <summary>
        /// Order of preference, with index 0 highest; OnConflict and OnAvailable rank resources by
        /// their position here, and each engine is built with its position.
        /// </summary>
        private List<PAMResource> priorityList;
        /// <summary>
        /// One entry per listed resource that has an engine type; None maps to a null engine.
        /// </summary>
        private Dictionary<PAMResource, ImageEngine> engineDic;
        private WindowController winController;
        public GraphicsImageEngine Graphics;
        public VideoImageEngine MainScaler;
        /// <summary>
        /// When several sub scalers are listed, this holds only the last one created, though each
        /// has its own dictionary entry.
        /// </summary>
        public VideoImageEngine SubScaler;
        public VideoClipEngine VideoClip;
        private GraphicsTransitionEngine transitionEngine;
        /// <summary>
        /// Resource of the engine last reported in use; None until SetCurrentImageEngine finds a
        /// match.
        /// </summary>
        private PAMResource currentResource;
        private PAMResource properResource;
        private CustomPolicy customPolicy;
        /// <summary>
        /// Kept so that a clip engine created later starts with the same setting.
        /// </summary>
        private bool muted;
        private Window window;
        private bool disposedValue;

        public bool Muted
        {
            get{
                return muted;
            }
            set{
                if( VideoClip != null){
                    VideoClip.Muted = value;
                }
                muted = value;
            }
        }

        /// <summary>
        /// Full-window view placed behind other content and shared by the graphics and transition
        /// engines.
        /// </summary>
        private View BGView;

        /// <summary>
        /// Raised when a conflict or an availability change makes the engine move the proper
        /// resource.
        /// </summary>
        public event EventHandler OnStateChanged;

        /// <summary>
        /// With force, index 0 is taken whatever its state; otherwise the first available entry
        /// wins, and if none is available properResource keeps its previous value.
        /// </summary>
        private void SetProperResource(bool forceTakeResource)
        {
            Log.Info(Define.LogTag, "[count]" + priorityList.Count);
            if( forceTakeResource)
            {
                // take the highest-priority resource by force, even if it is in use.
                properResource = priorityList[0];
            }
            else
            {
                foreach( var resource in priorityList)
                {
                    if( resourceChecker.GetAvailability(resource))
                    {
                        properResource = resource;
                        Log.Info(Define.LogTag, "proper resource is " + resource);
                        break;
                    }
                }
            }
        }
        public EngineController(PAMAttribute attribute )
        {
            // Must run first, because CreateImageEngine hands BGView and winController to the
            // engines.
            SetWindow(attribute.window);

            /* initailize resource checker. */
            resourceChecker = new ResourceChecker();
            resourceChecker.OnAvailable+= OnAvailable;

            /* construct each engine for resources */
            if( attribute.UserPriorityList ==null){
                Log.Info(Define.LogTag,"use custom priority");
                priorityList = ResourceChecker.GetResourceList();
                customPolicy = new CustomPolicy();
                // The policy fills in the order of the full resource list.
                customPolicy.GetPriorityList(ref priorityList);
            } else {
                Log.Info(Define.LogTag,"use user priority");
                priorityList = attribute.UserPriorityList;
                customPolicy = new CustomPolicy();

                /* remove duplication */
                priorityList = priorityList.Distinct().ToList<PAMResource>();
                priorityList.Remove(PAMResource.Graphics);
                priorityList.Add(PAMResource.Graphics);
            }

            /* construct source engine */
            engineDic = new Dictionary<PAMResource, ImageEngine>();
            // Pairs each resource with its list position so its engine receives that index.
            foreach( var (resource, index) in priorityList.Select((resource, index)=> (resource, index)) )
            {
                resourceChecker.RegisterStateChangeCallback( resource);
                CreateImageEngine(resource, index);
            }

            // On this chipset MainScaler is registered for state changes whatever the list holds;
            // Dispose undoes this with the same check.
            var chipSet = system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
            if (chipSet == "OSCARS")
            {
                resourceChecker.RegisterStateChangeCallback(PAMResource.MainScaler);
            }

            /* init property */
            SetProperResource(attribute.ForceTakeResource);
            currentResource = PAMResource.None;

            Log.Info(Define.LogTag,"set proper resource : " + properResource);
        }
        private void CreateImageEngine( PAMResource resource, int index)
        {
            switch( resource)
            {
                case PAMResource.MainScaler:
                    MainScaler = new VideoImageEngine(index);
                    MainScaler.SetWindowController(winController);
                    MainScaler.SetScalerType(resource);
                    // Scaler engines report conflicts to OnConflict so a lost scaler triggers a
                    // new choice; the Graphics engine does not subscribe.
                    MainScaler.OnStateChanged += OnConflict;
                    engineDic.Add(resource, MainScaler);
                    break;
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                case PAMResource.SubScaler3:
                    SubScaler = new VideoImageEngine(index);
                    SubScaler.SetWindowController(winController);
                    SubScaler.SetScalerType(resource);
                    SubScaler.OnStateChanged += OnConflict;
                    engineDic.Add(resource, SubScaler);
                    break;
                case PAMResource.Graphics:
                    Graphics = new GraphicsImageEngine();
                    Graphics.SetWindowController(winController);
                    Graphics.SetView(this.BGView);
                    engineDic.Add(resource, Graphics);
                    break;
                case PAMResource.None:
                    /* none resource can be used for user application */
                    engineDic.Add(resource, null);
                    break;
                // Other values get no engine and no dictionary entry, so later lookups for them
                // log an error and return null.
                default:
                    break;

            }
            Log.Info(Define.LogTag,"construct engine of " + resource);
        }
        private ImageEngine GetImageEngine(PAMResource resource)
        {
            if( engineDic.ContainsKey(resource))
            {
                return engineDic[resource];
            }else{
                Log.Error(Define.LogTag,"not supported resource" + resource);
                return null;
            }
        }
        /// <summary>
        /// Searches only entries after the conflicting one. Example: list [MainScaler, SubScaler1,
        /// Graphics], conflict on MainScaler, SubScaler1 busy, Graphics available, so Graphics
        /// becomes proper. If nothing after it is available, properResource is unchanged, yet the
        /// event is still raised.
        /// </summary>
        public void OnConflict(object sender, EventArgs e)
        {
            if( e is ResourceEventArgs resourceEventArgs)
            {
                Log.Info(Define.LogTag,resourceEventArgs.PAMResource + " conflict!");
                if( currentResource != resourceEventArgs.PAMResource)
                {
                    // A conflict on a resource that is not current is only logged; the search
                    // still runs.
                    Log.Error(Define.LogTag, resourceEventArgs.PAMResource + " is not current resource");
                }
                int nextIndex = priorityList.IndexOf(resourceEventArgs.PAMResource) +1;
                for( int i = nextIndex; i < priorityList.Count; i++ )
                {
                    if( resourceChecker.GetAvailability(priorityList[i]))
                    {
                        properResource = priorityList[i];
                        Log.Info(Define.LogTag,"find proper resource : " + properResource);
                        break;
                    }
                }
                OnStateChanged?.Invoke(sender, new EventArgs());
            }
        }
        private void OnAvailable(object sender, EventArgs e)
        {
            if( e is ResourceEventArgs resourceEventArgs)
            {
                // Promotes only a listed resource ranking above the current proper one. Example:
                // proper SubScaler1 at index 1, MainScaler at index 0 becomes available, so
                // MainScaler becomes proper.
                if( priorityList.Contains(resourceEventArgs.PAMResource) &&
                    priorityList.IndexOf(resourceEventArgs.PAMResource) < priorityList.IndexOf(properResource))
                {
                    Log.Info(Define.LogTag,"Change proper resource :" + properResource + "->" + resourceEventArgs.PAMResource);
                    properResource = resourceEventArgs.PAMResource;
                    OnStateChanged?.Invoke(sender, new EventArgs());
                }
            }
        }

        public TransitionEngine GetTransitionEngine()
        {
            // Created once and reused until Dispose(true) destroys it.
            if( transitionEngine == null)
            {
                transitionEngine = new GraphicsTransitionEngine();
                transitionEngine.SetWindowController(winController);
                transitionEngine.SetView(BGView);
            }
            return transitionEngine;
        }
        public VideoClipEngine GetProperClipEngine()
        {
            var clipResource = customPolicy.GetClipResource(ref priorityList);
            // The clip is allowed when the policy's resource is the one already in use, or when it
            // is free.
            if( GetImageEngine(clipResource) == GetCurrentImageEngine() ||
                resourceChecker.GetAvailability(clipResource))
            {
                // Built once; its scaler is fixed at creation, so later calls return the same
                // instance even if the policy picks another resource.
                if( VideoClip == null)
                {
                    VideoClip = new VideoClipEngine();
                    VideoClip.SetScaler(clipResource);
                    VideoClip.SetWindowController(winController);
                    VideoClip.Muted = muted;
                }
                return VideoClip;
            }
            // Null tells the caller no clip engine can be used now.
            return null;
        }
        private void SetWindow(Window window)
        {
            window.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");

            // Sized to the window and centred through its pivot so it covers the whole window.
            BGView = new View()
            {
                Size2D = window.Size,
                Position = new Position( 0, 0, 0),
                ParentOrigin = ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                PivotPoint = new Vector3(0.5f,0.5f,0.5f)
            };
            window.Add(BGView);
            // Lowered so it stays behind every other view in the window.
            BGView.LowerToBottom();

            winController = new WindowController(window);
        }
        public ImageEngine GetProperImageEngine()
        {
            return GetImageEngine(properResource);
        }
        public ImageEngine GetCurrentImageEngine()
        {
            return GetImageEngine(currentResource);
        }
        public DisplayState GetCurrentState()
        {
            DisplayState state;
            // Any scaler maps to video, Graphics to graphics; None and any other value give
            // DisplayNone.
            switch( currentResource)
            {
                case PAMResource.None:
                    state = DisplayState.DisplayNone;
                    break;
                case PAMResource.MainScaler:
                case PAMResource.SubScaler1:
                case PAMResource.SubScaler2:
                case PAMResource.SubScaler3:
                    state = DisplayState.DisplayVideo;
                    break;
                case PAMResource.Graphics:
                    state = DisplayState.DisplayGraphics;
                    break;
                default:
                    state = DisplayState.DisplayNone;
                    break;
            }
            Log.Info(Define.LogTag,"[state] " + state);
            return state;
        }
        public void SetCurrentImageEngine( ImageEngine currentEngine)
        {
            // The leading namespace text is cut from the engine's type text for a shorter log
            // line.
            Log.Error(Define.LogTag, "[current Image]" + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));
            // Returning here leaves both currentResource and properResource as they were.
            if( GetImageEngine(currentResource) == currentEngine)
            {
                // already set GetImageEngine(currentResource)
                return;
            }
            var beforeProperResource = properResource;       //save for recover
            // Reset so an engine matching no listed resource leaves current at None.
            this.currentResource = PAMResource.None;
            foreach( var resource in priorityList)
            {
                if( GetImageEngine(resource) == currentEngine)
                {
                    this.currentResource = resource;
                    break;
                }
            }
            Log.Error(Define.LogTag, "[current resource]" + currentResource.ToString() + ", [current engine]" + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));

            //recover properResource if neccessary
            properResource = ((int)(this.currentResource) == 0 ? beforeProperResource : this.currentResource);
        }
        protected virtual void Dispose(bool disposing)
        {
            Log.Info(Define.LogTag,"dispose:" + disposing);
            // The flag makes repeat calls do nothing.
            if (!disposedValue)
            {
                // Unregisters every listed resource and destroys its engine; the null engine of
                // None is skipped by the null-conditional call.
                foreach( var resource in priorityList)
                {
                    resourceChecker.UnregisterStateChangeCallback( resource);
                    ImageEngine imageEngine = GetImageEngine(resource);
                    Log.Info(Define.LogTag,"destroy " + imageEngine);
                    imageEngine?.Destroy();
                    imageEngine = null;
                }
                var chipSet = system_info.GetCustomString("com.quavilor/featureconf/product.chipset");
                if (chipSet == "OSCARS")
                {
                    resourceChecker.UnregisterStateChangeCallback(PAMResource.MainScaler);
                }

                // Only an explicit Dispose clears the list and destroys the transition engine; the
                // finalizer path skips both.
                if (disposing)
                {
                    priorityList.Clear();
                    transitionEngine?.Destroy();
                    transitionEngine = null;
                }
                // The clip engine and resource checker are released on both paths.
                VideoClip?.Destroy();
                VideoClip = null;
                resourceChecker?.Dispose();
                resourceChecker = null;

                disposedValue = true;
            }
        }
        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~EngineController(){
            Log.Info(Define.LogTag,"finalizer");
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }
}
