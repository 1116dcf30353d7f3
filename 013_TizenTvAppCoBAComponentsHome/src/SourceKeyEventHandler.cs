/*
 * Handles the remote's source key for the home screen's source layer. On each source-key release
 * it works out which source tile should get focus next, launches the source-key handling app with
 * that tile ID, and may change the real input source after a delay. OnBPIEvent drives
 * OnProcessSourceKey, which combines CurrentSourceComponentID, CurrentFocusedComponent and
 * NextSourceComponentID, resolves the tile with SourceComponent and hands it to SetFocus. SetFocus
 * may record the tile in toBeSetFocusedComponentID. A later SetAutoSourceChange call for that same
 * ID starts a timer thread, which posts DoSourceChange after about two seconds unless
 * RequestStopTimer clears timerEnable first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Text.Json;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class SourceKeyEventHandler : IChangeApp, OnBPIListener
    {
        /// <summary>
        /// The source layer this handler serves: its ID is compared with focused tiles' parents,
        /// and OnBPIEvent ignores all events while it is not a valid component.
        /// </summary>
        private Component sourceLayerComponent;

        /// <summary>
        /// Callback that fills a list with the source layer's visible child IDs in display order;
        /// that order decides which tile is "next".
        /// </summary>
        private DelegateGetSortedVisibleChildList delegateGetSortedVisibleChildList = null;

        /// <summary>
        /// When true, a DTV current source maps to a TV-class tile, either the TV+ or the plain TV
        /// one depending on the source status, instead of a generated source ID.
        /// </summary>
        private bool isSupportTVPlusTileForExternalLayer = false;
        /// <summary>
        /// Delay in milliseconds before the timer thread triggers the source change.
        /// </summary>
        private static readonly int AUTO_SOURCE_CHANGE_ELAPSEDTIME = 2000;
        /// <summary>
        /// Sleep step in milliseconds of the timer loop; RequestStopTimer is seen within one step
        /// even without an interrupt.
        /// </summary>
        private static readonly int DELAY_FOR_LOOP = 10;
        /// <summary>
        /// Thread started by SetAutoSourceChange; RequestStopTimer interrupts it and drops the
        /// reference.
        /// </summary>
        private Thread autoSourceChangeTimerThread = null;
        /// <summary>
        /// Loop flag shared with the timer thread; clearing it stops the wait and blocks the final
        /// source change.
        /// </summary>
        private bool timerEnable = false;
        /// <summary>
        /// App list used to look components up by ID; it gets this handler as its IChangeApp
        /// listener.
        /// </summary>
        private AppListManager alm;
        /// <summary>
        /// Tile ID last reported by SetFocusedChildID, or null when nothing counts as focused or
        /// the focused tile's class is excluded from auto source change.
        /// </summary>
        private string focusedSourceTileID = null;
        /// <summary>
        /// Tile picked by the last source key press that may still become the input source;
        /// SetAutoSourceChange only starts the timer for this ID, and stops, hides and errors clear
        /// it.
        /// </summary>
        private string toBeSetFocusedComponentID;
        /// <summary>
        /// Feature key whose custom string names the app launched on a source key press.
        /// </summary>
        private static readonly string FMS_SOURCEKEY_HANDLING_PACKAGE = "com.quavilor/featureconf/eden.source_key_handling_package";// custom, offtv/ontv, string
        // static string to avoid preload timing issue
        private static string sourceKeyHandlingPackageName = null;
        public static string SourceKeyHandlingPackageName
        {
            get
            {
                // A null or empty cache means it is read again on every access, so an empty config
                // value is re-queried each time.
                if (string.IsNullOrEmpty(sourceKeyHandlingPackageName))
                {
                    try
                    {
                        sourceKeyHandlingPackageName = system_info.GetCustomString(FMS_SOURCEKEY_HANDLING_PACKAGE);
                        FSLogger.DebugC("[{0}|{1}]", FMS_SOURCEKEY_HANDLING_PACKAGE, sourceKeyHandlingPackageName);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[{0}] - {1}", FMS_SOURCEKEY_HANDLING_PACKAGE, e.Message);
                        // Failure returns null without caching, so the next access retries;
                        // SetFocus then falls back to the default idle package.
                        return null;
                    }
                }

                return sourceKeyHandlingPackageName;
            }
        }

        public SourceKeyEventHandler(Component sourceLayerComponent, DelegateGetSortedVisibleChildList getChildList, bool supportTVPlusForExternalLayer)
        {
            using (new CheckTime("SourceKeyEventHandler:Constructor"))
            {
                this.sourceLayerComponent = sourceLayerComponent;
                this.delegateGetSortedVisibleChildList = getChildList;
                this.isSupportTVPlusTileForExternalLayer = supportTVPlusForExternalLayer;
                // The handler is passed as the IChangeApp listener; the add, move and remove
                // callbacks below do nothing.
                this.alm = new AppListManager(this);
                this.timerEnable = false;

                // v: 2.18.0 register BPI event
                BPIFactory.GetInstance().RegisterEvent(this);
            }
        }

        ~SourceKeyEventHandler()
        {
            FSLogger.DebugC("");
            // Unregisters so the BPI factory stops calling a handler being collected, then stops
            // any pending timer and clears its pending ID.
            BPIFactory.GetInstance().UnregisterEvent(this);// v: 2.18.0 unregister BPI event
            RequestStopTimer();
            this.alm = null;
            this.sourceLayerComponent = null;
        }

        //[S][IsNull] focusedSourceTileID can be null
        public void SetFocusedChildID(string focusedSourceTileID)
        {
            FSLogger.DebugC("Focus Changed {0} -> {1}", this.focusedSourceTileID, focusedSourceTileID);

            // v: 2.18.2 exclude devices col/dlt/tna/mot
            if(focusedSourceTileID != null){
                // Only the class ID matters here; it is checked against the list of classes that
                // never take part in auto source change.
                Component.SeperateComponentID(focusedSourceTileID, out string classID, out string _);
                if (Globals.autoSourceChangeNotSupportedList.Contains(classID)){
                    focusedSourceTileID = null;
                }
            }

            this.focusedSourceTileID = focusedSourceTileID;
        }

        /// <summary>
        /// OnBPIListener [implementation]
        /// </summary>
        //[S][IsNull] e can be null
        public void OnBPIEvent(BPIEvent e)
        {
            // Events are ignored while the source layer component is no longer valid, which also
            // keeps sourceLayerComponent usable below.
            if (!CompSourceCommon.IsValidComponent(sourceLayerComponent.ID, sourceLayerComponent))
                return;

            // Only the release event is handled, so one press and release of the key is processed
            // once.
            if (e == BPIEvent.CoBA_UI_BPI_EVENT_KEY_SOURCE_RELEASED) // v: 2.18.0 - host should exclude CoBA_UI_BPI_EVENT_KEY_SOURCE_PRESSED which occurs together in the the event handler not to open home screen when source button is pressed
            {
                FSLogger.InfoC("Source key pressed");
                this.OnProcessSourceKey();
            }
            else if (e == BPIEvent.CoBA_UI_BPI_EVENT_COMPONENT_HIDE)
            {
                // Clearing the pending ID makes a later SetAutoSourceChange for it return false,
                // so no timer starts after the host is hidden.
                this.toBeSetFocusedComponentID = null; // v: New requirement. stop changing source when host app termination
                FSLogger.Info($"BPIEvent Hide : toBeSetFocusedComponentID: {toBeSetFocusedComponentID})");
            }
        }

        /// <summary>
        /// Source Key Handler 
        /// (This function is called when source key event occurs)
        /// </summary>
        private void OnProcessSourceKey()
        {
            using (new CheckTime("SourceKeyEventHandler:OnProcessSourceKey"))
            {
                try
                {
                    string currentSourceComponentID = CurrentSourceComponentID();
                    // With no current source, the first visible tile whose class is not excluded
                    // becomes the base; if none qualify it stays null and the chain ends in the
                    // exception below.
                    if (currentSourceComponentID == null)
                    {
                        FSLogger.InfoC("currentSourceComponentID is null ---> Set To 1st source on Source Preview!!!");

                        List<string> listComponentID = new List<string>();
                        delegateGetSortedVisibleChildList(ref listComponentID);
                        List<string> sortedSourceIDs = listComponentID.Where(x =>
                                       {
                                           Component.SeperateComponentID(x, out string classID, out string _);
                                           return !Globals.autoSourceChangeNotSupportedList.Contains(classID);
                                       }).ToList<string>();
                        currentSourceComponentID = sortedSourceIDs.FirstOrDefault();
                    }

                    Component currentFocusedComponent = CurrentFocusedComponent();

                    string nextSourceComponentID = NextSourceComponentID(currentSourceComponentID, currentFocusedComponent);
                    Component nextSourceComponent = SourceComponent(nextSourceComponentID);

                    // Any earlier countdown is cancelled and the pending ID cleared before a new
                    // target is chosen, so two presses never both change the source.
                    RequestStopTimer();

                    if (nextSourceComponent == null)
                    {
                        // Thrown only to reach the shared catch below, which logs it; nothing is
                        // focused and no app is launched.
                        throw new NullReferenceException($"Cannot find [{nextSourceComponentID}] Component");
                    }

                    bool autoSourceChange = true;
                    // If nothing in the source layer is focused, or the focused tile belongs to
                    // another layer, this press only moves focus to the source tile and no delayed
                    // source change follows.
                    if (currentFocusedComponent == null || // if in other layer, SetFocus without delayed change, if other component is opened
                        (currentFocusedComponent.Parent != null && currentFocusedComponent.Parent.ID != sourceLayerComponent.ID)) // v: 2.16.2 bug fix for change to unconnected source at system startup
                    {
                        FSLogger.InfoC("Source Key is pressed for first entering. (curFocusedComponent: {0})", currentFocusedComponent?.ID);
                        autoSourceChange = false;
                    }

                    // The current source itself comes back as the target when focus was not on a
                    // supported source tile; only focus moves in that case.
                    SetFocus(nextSourceComponent, autoSourceChange);
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Current Source Component ID
        /// </summary>
        private string CurrentSourceComponentID()
        {
            // The status is used only to tell TV+ from plain TV when DTV is the current source.
            CurrentSourceInfo.GetCurrentSource(out string sourceID, out CurrentSourceInfo.Status status);
            if (sourceID == null)
            {
                FSLogger.InfoC("Cannot get Current Source ID");
                return null;
            }

            string currentSourceComponentID;
            if (isSupportTVPlusTileForExternalLayer && sourceID == SourceType.SOURCE_DTV.ToString())
            {
                // Example: with TV+ tile support and a DTV source in TV+ status, the ID is built
                // from the TV class and the TV+ tile name rather than from the source type.
                currentSourceComponentID = Component.ComponentID(Globals.CLASS_ID_TV, status == CurrentSourceInfo.Status.TVPLUS ? Globals.TV_TVPLUS : Globals.TV_TV);
            }
            else
            {
                SourceType srcType = SourceManager.GetInstance().SourceType(sourceID);
                // All other sources get an ID derived from their source type and source ID, the
                // same scheme the tiles use, so IndexOf in NextSourceComponentID can match it.
                currentSourceComponentID = CompSourceCommon.GenerateComponentID(srcType, sourceID);
            }
            FSLogger.InfoC($"  current sourceID : {currentSourceComponentID}");

            return currentSourceComponentID;
        }

        /// <summary>
        /// Current Focused Component from Vconf
        /// - FM2.0 doesn't use "isSupportTVPlusTileForExternalLayer". Only TV Recovery case is considered.
        /// </summary>
        /// <returns></returns>
        private Component CurrentFocusedComponent()
        { 
            Component component = null;

            // This vconf key, when set, holds JSON whose "id" field names the focused tile; only
            // the source layer's own component list is searched for it.
            string onfocusStr = Vconf.GetString("memory/boot/dyboost/eden_onfocus");
            if (string.IsNullOrEmpty(onfocusStr))
            {
                // Without the vconf value, the globally focused entity is used, which may belong
                // to any layer.
                component = (Component.FocusedEntity() as Component);
            }
            else
            {
                using (JsonMap focusedInfo = new JsonMap())
                {
                    focusedInfo.Parse(onfocusStr);
                    string focusedCompID = focusedInfo.GetValueStr(focusedInfo.GetNode("id"));
                    component = sourceLayerComponent.m_control?.listComponent?.Find(item => item.ID.Equals(focusedCompID));
                }
            }
            // A null focusedSourceTileID means the last reported focus was cleared or excluded, so
            // any component found here is discarded and treated as unfocused.
            if (focusedSourceTileID == null && component != null)
            {
                FSLogger.ErrorC("[memory/boot/dyboost/eden_onfocus] {0}, But it is not original source layer's child", component?.ID);
                component = null;
            }
            FSLogger.InfoC($"focused component ID : {component?.ID}");

            return component;
        }

        /// <summary>
        /// Next source component ID
        /// - Note: currentSourceComponentID can be null (CoBA_BPI_EVENT_KEY_SOURCE_PRESSED)
        /// </summary>
        private string NextSourceComponentID(string currentSourceComponentID, Component focusedComponent)
        {
            if (string.IsNullOrEmpty(currentSourceComponentID))
            {
                FSLogger.InfoC("No current sourceID!");
                return null;
            }

            List<string> listSource = new List<string>();
            delegateGetSortedVisibleChildList(ref listSource);

            foreach (var source in listSource)
            {
                FSLogger.InfoC($"  source  : {source}");
            }

            string nextSourceComponentID;

            // Cycling only happens when focus sits on a supported tile of this source layer;
            // otherwise the current source is returned unchanged.
            if (focusedComponent != null && focusedComponent.Parent != null &&
                focusedComponent.Parent.ID == this.sourceLayerComponent.ID &&
                (!Globals.autoSourceChangeNotSupportedList.Contains(focusedComponent.ClassID)))
            {
                // Excluded classes are filtered out so the cycle skips them, matching the filter
                // used for SetFocusedChildID and OnProcessSourceKey.
                List<string> sortedSourceIDs = listSource.Where(x =>
                                               {
                                                   Component.SeperateComponentID(x, out string classID, out string _);
                                                   return !Globals.autoSourceChangeNotSupportedList.Contains(classID);
                                               }).ToList<string>();

                foreach (string source in sortedSourceIDs)
                {
                    FSLogger.InfoC($"  source only : {source}");
                }

                int totalSourceCount = sortedSourceIDs.Count;
                int currentSourceIndex = sortedSourceIDs.IndexOf(currentSourceComponentID);
                int focusedComponentIndex = sortedSourceIDs.IndexOf(focusedComponent.ID);

                FSLogger.InfoC("   total : {0}    current source index: {1}   focused component index: {2}",
                                  totalSourceCount, currentSourceIndex, focusedComponentIndex);

                // [2023-04-11] bug fix. Tuner1 -> Tuner2 -> down -> + + Tuner2^
                if (focusedComponentIndex >= 0)
                {
                    FSLogger.InfoC($"    valid focusedComponentIndex:[{focusedComponentIndex}]");
                    currentSourceIndex = focusedComponentIndex;
                }

                // Wraps at the end. Example with [A, B, C]: focus on B, index 1, gives C; focus on
                // C, index 2, equals count minus 1 and gives A. If neither ID is found, index -1
                // plus 1 picks A.
                if (currentSourceIndex == totalSourceCount - 1)
                {
                    nextSourceComponentID = sortedSourceIDs[0];
                }
                else
                {
                    nextSourceComponentID = sortedSourceIDs[currentSourceIndex + 1];
                }
            }
            else
            {
                // Same ID as the current source, so the press refocuses the current source tile.
                nextSourceComponentID = currentSourceComponentID;
            }

            FSLogger.InfoC($"    Next Source Component ID:[{nextSourceComponentID}]");

            return nextSourceComponentID;
        }

        /// <summary>
        /// Next Source Component by SourceID
        /// [Issue] To find TV+ correctly, isAttached/isPluggedIn should be determined
        /// </summary>
        /// <param name="sourceComponentID"></param>
        /// <returns></returns>
        private Component SourceComponent(string sourceComponentID)
        {
            List<Tizen.TV.Service.CoBA.Core.Component> listComponent = new List<Tizen.TV.Service.CoBA.Core.Component>();
            Component nextSourceComponent = null;

            // An empty ID is resolved by walking the "s/source" layer: the first visible group
            // that has a visible child supplies that child.
            if (string.IsNullOrEmpty(sourceComponentID))
            {
                FSLogger.InfoC("    sourceComponentID is null. Find first source item");

                alm.GetComponents("s/source", ref listComponent);
                var sourceLayer = listComponent.Where(comp => comp.ClassID == "s/source").FirstOrDefault();
                List<Component> listChildren = sourceLayer?.ChildAll() ?? new List<Component>();

                foreach (var component in listChildren)
                {
                    if (!component.Visible)
                        continue;

                    nextSourceComponent = component.ChildAll().Where(comp => comp.Visible).FirstOrDefault();
                    if (nextSourceComponent != null)
                        break;
                }
            }
            else
            {
                alm.GetComponents(sourceComponentID, ref listComponent);
                foreach (var component in listComponent)
                {
                    FSLogger.InfoC($"  Source Candidates : {component.ClassID}");
                }
                // The same ID may exist in more than one place; only the copy whose parent is the
                // source layer class is accepted.
                nextSourceComponent = listComponent.Where(comp => comp.Parent?.ClassID == Globals.CLASS_ID_SOURCE_LAYER).FirstOrDefault();
            }

            FSLogger.InfoC($"  Found:[{(nextSourceComponent != null ? "T" : "F")}] Source Component : {nextSourceComponent?.ID}");

            return nextSourceComponent;
        }

        /// <summary>
        /// Set Focus To Next Component
        /// (Next Component is responsible for source changing) 
        /// </summary>
        /// <param name="component"></param>
        /// <param name="autoSourceChange"></param>
        private void SetFocus(Component component, bool autoSourceChange)
        {
            try
            {
                FSLogger.InfoC("SetFocus to {0}. (autoSourceChange: {1})", component.ID, autoSourceChange ? "T" : "F");
                if (autoSourceChange)
                {
                    // The ID is recorded only for delayed changes; SetAutoSourceChange later
                    // compares against it before starting the timer.
                    toBeSetFocusedComponentID = component.ID;
                }

                var param = new Dictionary<string, string>();
                // Both parameters are passed to the launched app, which moves focus to the given
                // tile.
                param["FocusToSystemByKey"] = "source_key";
                param["FocusTileID"] = component.ID;

                var appId = SourceKeyHandlingPackageName;
                if (string.IsNullOrEmpty(appId))
                {
                    // No configured package name means the default idle package from config
                    // receives the request.
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_STR_DEF_PKG_IDLE, out appId);
                }
                AppLauncher.LaunchApp(appId, param, false);
            }
            catch (Exception e)
            {
                // A failed launch clears the pending ID so no later timer starts for a tile that
                // never got focus.
                toBeSetFocusedComponentID = null;
                FSLogger.ErrorC("Cannot set focus to {0} - Exception : {1}", component.ID, e.Message);
            }
        }

        /// <summary>
        /// It is triggered from Launcher Window (Done by IR keypress in Idele or Visible)
        /// </summary>
        /// <param name="ID"></param>
        public bool SetAutoSourceChange(string ID)
        {
            FSLogger.InfoC("SetAutoSourceChange --- ID:[{0}]", ID);

            try
            {
                string sourceComponentID = CurrentSourceComponentID();
                FSLogger.InfoC("Current Source:[{0}]  New ID:[{1}]", sourceComponentID, ID);

                // If Current Selected Source, Stop Now
                if (sourceComponentID == ID)
                {
                    FSLogger.InfoC("  Current Source Component ID was requested... ID:[{0}] ---> need to stop!!!", ID);
                    this.toBeSetFocusedComponentID = null;
                    return false;
                }

                // The timer starts only when the ID matches the tile chosen by the last source key
                // press; any other ID falls through and clears the pending ID.
                if (this.toBeSetFocusedComponentID == ID)
                {
                    this.autoSourceChangeTimerThread = null;

                    this.timerEnable = true;
                    this.autoSourceChangeTimerThread = new Thread(new ParameterizedThreadStart(AutoSourceChangeTimerThread));
                    // The pending ID, not the argument, is handed over; they are equal here, and
                    // the thread keeps its own copy even if the field is later cleared.
                    this.autoSourceChangeTimerThread.Start(this.toBeSetFocusedComponentID);

                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("{0}", e.Message);
            }

            this.toBeSetFocusedComponentID = null;
            return false;
        }

        /// <summary>
        /// It is triggered from Launcher Window (Done by IR keypress in Idele or Visible)
        /// </summary>
        /// <param name="ID"></param>
        public void ResetAutoSourceChange(string ID)
        {
            FSLogger.InfoC("ResetAutoSourceChange - Next:[{0}], Request:[{1}]", this.toBeSetFocusedComponentID, ID);
            // keepID is true, so the countdown stops but the pending ID survives; a following
            // SetAutoSourceChange with the same ID can restart it.
            RequestStopTimer(true);
        }


        private void AutoSourceChangeTimerThread(object obj)
        {
            try
            {
                FSThread.SetName("AutoSrcChange");
                string ID = obj as string;
                if (string.IsNullOrEmpty(ID))
                {
                    FSLogger.InfoC("setFocusID is null! --> Stop Thread");
                    return;
                }

                // When the screen reader's TTS is on, the thread returns at once and the source
                // never changes automatically.
                if (FlagTtsEnable())
                {
                    FSLogger.InfoC("TTS is ON - Do Not Change Source : [{0}]", ID);
                    return;
                }

                int elapsedtime = 0;
                bool timeToChange = false;

                while (this.timerEnable)
                {
                    Thread.Sleep(DELAY_FOR_LOOP);
                    elapsedtime += DELAY_FOR_LOOP;
                    // The check uses "greater than", so the change fires after 201 steps of 10 ms,
                    // 2010 ms, not exactly 2000.
                    if (elapsedtime > AUTO_SOURCE_CHANGE_ELAPSEDTIME)
                    {
                        timeToChange = true;
                        break;
                    }
                }

                // timerEnable is checked again so a stop that arrives after the loop but before
                // posting still cancels the change.
                if (this.timerEnable && timeToChange)
                {
                    FSLogger.InfoC("Time to Source Change : [{0}]", ID);

                    // The change is posted to the event manager with this handler and the ID, so
                    // DoSourceChange runs through it rather than on this timer thread.
                    FSEventManager.Send<FSEventManager.Object>(
                                   (context) =>
                                   {
                                       DoSourceChange(context);
                                   },
                                   new FSEventManager.Object(this, new object[] { ID }), FSEventManager.Priority.Middle);
                }

                FSLogger.InfoC("Timer is successfully stopped!!!");
            }
            catch (ThreadInterruptedException)
            {
                FSLogger.DebugC("Timer thread is interrupted! - [{0}]", obj?.ToString());
            }
        }

        private void RequestStopTimer(bool keepID = false)
        {
            // Cleared before the interrupt so a thread between sleeps also leaves its loop and
            // skips the change.
            this.timerEnable = false;
            try
            {
                this.autoSourceChangeTimerThread?.Interrupt();
                FSLogger.InfoC("Timer is successfully stopped!!! -- [{0}]", this.toBeSetFocusedComponentID);
                this.autoSourceChangeTimerThread = null;
                if (!keepID)
                {
                    this.toBeSetFocusedComponentID = null;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private bool FlagTtsEnable()
        {
            // get : CONFIG_BOOL_TTS_ACTIVATED_BY_SCREENREADER
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONFIG_BOOL_TTS_ACTIVATED_BY_SCREENREADER, out bool flagTTSStatus);
            return flagTTSStatus;
        }

        /// <summary>
        /// Static because it receives the handler through the event context; the ID is resolved
        /// again here so a tile removed during the wait is skipped with a log.
        /// </summary>
        private static void DoSourceChange(FSEventManager.Object context)
        {
            try
            {
                SourceKeyEventHandler handler = context.userdata as SourceKeyEventHandler;
                if (handler != null)
                {
                    string ID = ((object[])context.param)[0].ToString();
                    Component.SeperateComponentID(ID, out string app, out string classID);
                    Component sourceComponent = handler.SourceComponent(ID);
                    if (sourceComponent == null)
                    {
                        FSLogger.ErrorC("Not Exist:[{0}] ... SKIP!", ID);
                        return;
                    }

                    // Only source-base tiles know how to switch the input; any other component
                    // type raises an error that is logged below.
                    if (sourceComponent is CompSourceBase comp)
                    {
                        comp.DoSourceChange();
                    }
                    else
                    {
                        throw new Exception("Invalid Source Component!");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: {0}", e.Message);
            }
        }

        #region IChangeApp

        /// <summary>
        /// Intentionally empty.
        /// </summary>
        public void OnAddApp(string id)
        {
            // in case of add/remove, no need to change Focus...
            // ... limitation of suspend, resume
        }

        /// <summary>
        /// Empty as well: removal does not clear the pending ID or stop a running timer, but
        /// DoSourceChange looks the ID up again and skips a tile that no longer exists.
        /// </summary>
        public void OnRemoveApp(string id) { }

        public void OnMoveApp(string id) { }

        #endregion
    }
}
