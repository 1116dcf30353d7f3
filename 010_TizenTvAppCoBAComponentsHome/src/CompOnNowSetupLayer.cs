/*
 * Decides whether a live-TV setup layer is shown on the home screen and rebuilds it when that
 * decision flips. The constructor registers for service-list, integer-config, string-config and
 * source-list changes and computes the first visibility; OnExit undoes the same four
 * registrations. Every change handler ends in CheckVisibleAndUpdateView, which recomputes
 * visibility on a parallel task and asks for an element and item refresh only when the result
 * differs from before. The layer's cache names a single child item, the same string as
 * CompOnNowSetupPreview.CLASS_ID, so the preview component sits inside this layer.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompOnNowSetupLayer : Component, IServiceListChangedListener, IConfigIntListener, IConfigStrListener
    {
        public const string CLASS_ID = "s/livetv.setup_layer";
        /// <summary>
        /// Keeps the delegate that was registered with SourceManager so OnExit can pass that same
        /// instance to UnregisterEventHandler.
        /// </summary>
        private SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

        /// <summary>
        /// Elements and the control are set up before any listener is registered, so a callback
        /// arriving during construction finds them in place.
        /// </summary>
        public CompOnNowSetupLayer(Component parent, string instacneID) : base(parent, CLASS_ID, instacneID)
        {
            Elements = new Element[] { new CompOnNowSetupLayerElement(this) };
            this.CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompCacheOnNowSetupLayer());
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SOURCE_LIVE_TV_SUPPORT, this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.SERVICE_PROVIDER, this);
            this.delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(this.delegateSourceListChangedEvent, false);
            // Called directly rather than through CheckVisibleAndUpdateView, so the first Visible
            // value is set synchronously and no UpdateElements or UpdateItem is issued from the
            // constructor.
            UpdateVisible();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompOnNowSetupLayer(parent, instanceId);
        }

        /// <summary>
        /// Unregisters exactly the four listeners added in the constructor, then clears the stored
        /// delegate.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SOURCE_LIVE_TV_SUPPORT, this);
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.SERVICE_PROVIDER, this);
            SourceManager.GetInstance().UnregisterEventHandler(this.delegateSourceListChangedEvent);
            this.delegateSourceListChangedEvent = null;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            if (FSConfigAdapter.IntKey.SOURCE_LIVE_TV_SUPPORT == key)
            {
                // Skips recomputation when the new value already agrees with the current state:
                // support turned off while already hidden, or turned on while already visible. Any
                // other pairing may change visibility.
                if ((0 == changedValue && false == Visible) || (0 < changedValue && true == Visible))
                {
                    FSLogger.DebugC("No need to update. changedValue: %d1, Visible: %s1", changedValue, Visible ? "T" : "F");
                    return;
                }

                // Reached when support was turned off while visible or turned on while hidden.
                CheckVisibleAndUpdateView();
            }
        }

        /// <summary>
        /// The new string is not compared with anything, so every SERVICE_PROVIDER change goes to
        /// the full recheck.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (FSConfigAdapter.StrKey.SERVICE_PROVIDER == key)
            {
                CheckVisibleAndUpdateView();
            }
        }

        /// <summary>
        /// Returns early when the live-TV service count already agrees with Visible: visible with 5
        /// services, or hidden with 0. Hidden with 3 services still goes on to the recheck, which
        /// can leave the layer hidden, for example when TV Plus channels exist.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs args)
        {
            if ((true == Visible && 0 < args.LiveTVServiceCount) || (false == Visible && 0 == args.LiveTVServiceCount))
            {
                FSLogger.DebugC("No need to update. LiveTVServiceCount: %d1, Visible: %s1", args.LiveTVServiceCount, Visible ? "T" : "F");
                return;
            }

            CheckVisibleAndUpdateView();
        }

        /// <summary>
        /// Any source-list change goes straight to the full recheck, with no shortcut test.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, Core.Manager.SourceListChangedEventArgs e)
        {
            CheckVisibleAndUpdateView();
        }

        // return value : Is visible changed
        private bool UpdateVisible()
        {
            bool prevVisible = Visible;

            int tvPlusChCnt = LiveTVUtil.GetTVPlusChannelCount();
            int cablebox = LiveTVUtil.GetCableBoxCount();
            int liveChannelCount = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            Core.Manager.SourceType currentSourceType;
            // The provider source type comes back through the out parameter; the call's own return
            // value is not used.
            SourceManager.GetInstance().GetProviderSourceType(out currentSourceType);
            
            // Visible only when there are no TV Plus channels, at least one cable box or RF
            // channel, and no provider source. Example: 0 TV Plus, 0 cable boxes, 12 RF channels
            // and NONE gives true; 2 TV Plus channels give false whatever the other counts are.
            if (0 == tvPlusChCnt && (0 < cablebox || 0 < liveChannelCount) && Core.Manager.SourceType.NONE == currentSourceType)
            {
                Visible = true;
            }
            else
            {
                Visible = false;
            }
            FSLogger.InfoC("tvplusCount[%d1] stbCount[%d2] liveChCount[%d3] providerSource[%s1] Visible[%s2 -> %s3]", tvPlusChCnt, cablebox, liveChannelCount, FSLogger.GetEnumName(currentSourceType), prevVisible ? "T" : "F", Visible ? "T" : "F");

            return Visible == prevVisible ? false : true;
        }

        /// <summary>
        /// Runs UpdateVisible inside FSParallelThread.Task and, only when it reports a change,
        /// hands UpdateElements and UpdateItem to FSEventManager.Send. The lambda returns null as
        /// the task's result.
        /// </summary>
        private void CheckVisibleAndUpdateView()
        {
            FSParallelThread.Task((object o) =>
            {
                FSLogger.DebugC("CheckVisibleAndUpdateView");
                if (UpdateVisible())
                {
                    FSLogger.DebugC("Update Setup Layer %s1", Visible ? "T" : "F");
                    FSEventManager.Send(obj =>
                    {
                        UpdateElements();
                        UpdateItem();
                    });
                }
                return null;
            });
        }
    }

    /// <summary>
    /// Element whose UIJson comes from a one-key map, serialized and then disposed.
    /// </summary>
    public class CompOnNowSetupLayerElement : Element
    {
        public CompOnNowSetupLayerElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            JsonMapPair jsonMap = new JsonMapPair();
            jsonMap.Add("title", "");
            this.UIJson = jsonMap.ToJsonString();
            jsonMap.Dispose();
        }
    }

    /// <summary>
    /// Reports one child item id and always returns true.
    /// </summary>
    public class CompCacheOnNowSetupLayer : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { "s/livetv.setup_layer.preview" };
            return true;
        }
    }
}
