/*
 * Drives one web-app preview tile whose content comes from PreviewManager, keyed by the instance
 * ID. The constructor hides the tile when there is no preview data; otherwise it parses the data
 * into launch data and queues a first UpdateTimer pass. The nested TileElement turns the same data
 * into UIJson through ReconstructExtraData. UpdateTimer reads the display window and the progress
 * flag, then either defers to the parent layer or schedules a Timeout whose callback runs
 * UpdateTimer again, so refreshes chain one timer at a time. Selection launches the app or offers
 * to uninstall it.
 */
using System;
using Tizen;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Core.KPIManager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    partial class CompWebAppTile : Component
    {
        public static readonly string CLASS_ID = "d/webapp.layer.tile";
        /// <summary>
        /// Null when there was no preview data or when it failed to deserialize; every member that
        /// reads it checks for null first.
        /// </summary>
        internal WebAppTileLaunchData launchData = null;
        private TileElement element = null;
        /// <summary>
        /// IsProgress, DisplayFrom and DisplayUntil are filled together by GetExtension in
        /// UpdateTimer and stay at false and 0 until a pass finds data.
        /// </summary>
        private bool IsProgress = false;
        private long DisplayFrom = 0;
        private long DisplayUntil = 0;
        private Timeout timerTimeout = null;

        public class MenuUrl
        {
            public string Menu;
        }

        public class MenuData
        {
            public string title;
            public MenuUrl extra_data = new MenuUrl();
        }

        /// <summary>
        /// Rebuilds UIJson from the owning component's current preview data on each Update; when
        /// that data is empty, the previous UIJson is kept.
        /// </summary>
        private class TileElement : Element
        {
            public TileElement(Entity parent) : base(parent)
            {

            }

            public override void Update()
            {
                // Get current comp
                var comp = Parent as Component;
                if (comp == null)
                {
                    FSLogger.ErrorC("comp is null");
                    return;
                }

                var data = PreviewManager.GetInstance().Data(comp.InstanceID);

                if (!string.IsNullOrEmpty(data))
                {
                    UIJson = CompWebAppTile.ReconstructExtraData(data);
                }
            }
        }

        /// <summary>
        /// Bridges a library timer to UpdateTimer: the constructor starts a timer of remain_sec
        /// seconds, converted to milliseconds, and OnTimer calls back with firstUpdate false so
        /// that UpdateTimer decides between a reload and another Timeout.
        /// </summary>
        private class Timeout : ITimer
        {
            private CompWebAppTile Parent = null;
            private CSTimer updateTimer = null;

            public Timeout(CompWebAppTile parent, uint remain_sec)
            {
                FSLogger.DebugC("Timeout:%d1", remain_sec);
                Parent = parent;
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(remain_sec * 1000);
                updateTimer.SetHandler(this);
                updateTimer.Start();
            }

            ~Timeout()
            {
                // destructed
            }

            public bool OnTimer()
            {
                FSLogger.DebugC("OnTimer");
                Parent.UpdateTimer(false);

                return false;
            }
        }

        /// <summary>
        /// Normalizes preview JSON for the view. The type defaults to ImagePreview, and a string
        /// extra_data holding JSON is replaced by the parsed object, whose own type then wins. The
        /// title is copied into content_detail.content_title, select_loading_time is set to 20, and
        /// a numeric extension.is_progress becomes "0" when it is zero and "1" otherwise. For
        /// example, {"title":"A","extra_data":"{\"type\":\"V\"}"} yields type V, an object
        /// extra_data and content_detail {"content_title":"A"}. Any parse or cast failure is
        /// caught, and the input is returned unchanged.
        /// </summary>
        static string ReconstructExtraData(string data)
        {
            string reconstructedData = data;
            try
            {
                var node = JsonNode.Parse(data);
                if (node != null)
                {
                    /* default value for content_detail data */
                    node["type"] = "ImagePreview";

                    if (node["extra_data"] != null)
                    {
                        string extra = (string)node["extra_data"];
                        if (!string.IsNullOrEmpty(extra))
                        {
                            var extra_data_node = JsonNode.Parse(extra);
                            node["extra_data"] = extra_data_node;
                            if (extra_data_node?["type"] != null)
                            {
                                node["type"] = (string)extra_data_node["type"];

                                FSLogger.DebugC("Reconstruced Data: %s1", reconstructedData);
                            }
                        }
                    }
                    JsonObject content_detail = new JsonObject();
                    content_detail.Add("content_title", (string)node["title"]); 
                    node["content_detail"]= content_detail;
                    node["select_loading_time"] = 20;
                    if (node["extension"] != null && node["extension"]["is_progress"] != null)
                        node["extension"]["is_progress"] = ((int)node["extension"]["is_progress"] == 0)? "0" : "1";
                    // reconstructedData is replaced only after every step has succeeded, so a
                    // partly edited node is never returned.
                    reconstructedData = node.ToJsonString();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return reconstructedData;
        }

        /// <summary>
        /// Without preview data, the tile is hidden and CurrentElement stays unset. Otherwise the
        /// first UpdateTimer(true) goes through the event manager onto a parallel task rather than
        /// running inline. Any exception is logged, and the tile is left in whatever state it had
        /// reached.
        /// </summary>
        public CompWebAppTile(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompWebAppTile:" + instanceId))
            {
                element = new TileElement(this);
                Elements = new Element[] { element };
                try
                {
                    var data = PreviewManager.GetInstance().Data(instanceId);
                    if (string.IsNullOrEmpty(data))
                    {
                        Visible = false;
                        return;
                    }
                    launchData = LaunchData(data);
                    FSLogger.DebugC("  DATA:%s1", data);

                    FSEventManager.Send(o =>
                    {
                        FSParallelThread.Task(oo =>
                        {
                            UpdateTimer(true);
                            return null;
                        }
                        , null, false, 5000);
                    }
                    , null
                    , FSEventManager.Priority.NORMAL);

                    /* set CurrentElement (require to focus) */
                    CurrentElement = element;
                    FSLogger.DebugC("CompWebAppTile %s1  org data : %s2", instanceId, data);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        ~CompWebAppTile()
        {
            FSLogger.DebugC("Destructor");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppTile(parent, instanceId);
        }

        /// <summary>
        /// The order matters. The uninstall prompt is checked first, and when it is shown,
        /// launching stops there with OnUnInstallHandler as the follow-up. An empty stored_id is
        /// replaced by the grandparent's InstanceID before launching, and the click KPI is sent
        /// only after a successful launch.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            if (launchData == null)
            {
                FSLogger.ErrorC("LaunchData is null");
                return;
            }

            if (Message.ShowNeedToUninstallMessage(launchData?.stored_id, OnUnInstallHandler))
                return;

            if (string.IsNullOrEmpty(launchData.stored_id))
            {
                FSLogger.DebugC($"launchData.stored_id is empty");
                launchData.stored_id = Parent.Parent.InstanceID;
            }
            var launcher = new WebAppTileLauncher(launchData, this);
            if (!launcher.Launch())
            {
                FSLogger.DebugC("Launch Failed!!!");
            }
            else
            {
                Singleton<ContentKPIManager>.GetInstance().SendClickContent(this);
            }
        }
        /// <summary>
        /// Reports "title,storedId"; any exception from the title lookup yields an empty string
        /// instead.
        /// </summary>
        public override string ContentInfo()
        {
            try
            {
                return FSWebApp.Title(launchData?.stored_id) + "," + launchData?.stored_id;
            }
            catch (Exception)
            {
                return "";
            }
        }
        public override string ContentType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            return launchData?.section_title;
        }

        /// <summary>
        /// Formats the value as [tile_id]title; for example, tile_id 7 and title News give [7]News,
        /// and without launch data the result is [].
        /// </summary>
        public override string AcceleratorInfo()
        {
            return "[" + launchData?.tile_id.ToString() + "]" + launchData?.title?.ToString();
        }

        public override string AcceleratorType()
        {
            return "content";
        }

        public override bool WantToMaintainLastFocus()
        {
            object data = Singleton<Vdb>.GetInstance().DataCustomKey("need_return");
            if (data != null)
            {
                FSLogger.DebugC("needReturn: %s1", ((bool)data)?"T":"F");
                return (bool)data;
            }
            return false;
        }
        public override void OnFocused(Element element)
        {
            FSLogger.DebugC("%s1 Focused", ID);
            base.OnFocused(element);
            Singleton<ContentKPIManager>.GetInstance().SetContent(this);
        }
        /// <summary>
        /// Uninstalls the app, then detaches the grandparent entity from its own parent and removes
        /// the grandparent's node through BPIFactory, so that whole entity goes away rather than
        /// only this component.
        /// </summary>
        private void OnUnInstallHandler()
        {
            FSLogger.DebugC("OnUnInstallHandler");
            FSWebApp.Uninstall(launchData?.stored_id);
            //remove tile from comp
            Parent.Parent.Parent.RemoveChild(Parent.Parent);
            BPIFactory.GetInstance().RemoveItem(Parent.Parent.Node);
        }

        /// <summary>
        /// Returns null for null input or for malformed JSON that raises JsonException; other
        /// exception types propagate to the constructor's catch.
        /// </summary>
        private WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonMap.Deserialize<WebAppTileLaunchData>(data);
                }
                catch (JsonException e)
                {
                    FSLogger.ErrorC(" Json could not be deserialized: %s1", data);
                    FSLogger.Exception(e);
                }
            }
            return null;
        }

        /// <summary>
        /// firstUpdate separates the constructor's initial pass from a Timeout callback: when the
        /// window has already passed, only a callback triggers ReloadChild. A progress tile defers
        /// to the parent layer's progress timer and schedules nothing here.
        /// </summary>
        private void UpdateTimer(bool firstUpdate)
        {
            FSLogger.DebugC("UpdateTimer:%s1", InstanceID);

            var data = PreviewManager.GetInstance().Data(InstanceID);
            if (string.IsNullOrEmpty(data))
            {
                FSLogger.DebugC("data is null or empty");
                return;
            }
            GetExtension(data, ref DisplayFrom, ref DisplayUntil, ref IsProgress);

            if (IsProgress)
            {
                (Parent as CompWebAppLayer)?.ResetProgressTimer();
                return;
            }

            long currentTime = FSLogger.CurrentUTCLong();
            FSLogger.DebugC("curr:%d1, DisplayUntil:%d2", currentTime, DisplayUntil);
            if (currentTime > DisplayUntil)
            {
                if(!firstUpdate) {
                    /* Timer finished */
                    FSLogger.DebugC("ReloadChild");
                    (Parent as CompWebAppLayer)?.ReloadChild();
                }
                return;
            }

            // The extra second makes the callback's check fall after DisplayUntil. For example,
            // DisplayUntil 1000 and current 940 give remain 61, which becomes a 61000 ms timer,
            // and the next pass then compares against 1000 again.
            long remain = (DisplayUntil - currentTime) + 1;
            FSLogger.DebugC("Remain: %d1, cur:%d2", remain, currentTime);
            // remain is counted in the timer's seconds, so 90000 is 25 hours; a value that large
            // is treated as a clock error and replaced by a one-hour retry.
            if (remain >= 90000) { /* remain time is more than 25 hours */
                FSLogger.ErrorC("Time Error[cur:%d1]. Set Remain: %d2 -> 3600",  currentTime, remain);
                remain = 3600; /* Update after 1 hours */
            }

            // The Timeout is created in the event manager's dispatch rather than on the calling
            // thread, which may be the parallel task started in the constructor.
            FSEventManager.Send(o =>
            {
                FSLogger.DebugC("EventManager Remain: %d1, cur:%d2, from:%d3,  Until:%d4", remain, currentTime, DisplayFrom, DisplayUntil);
                // timer class will be schedule itself
                timerTimeout = new Timeout(this, (uint)remain);
            }
            , new FSEventManager.Object()
            , FSEventManager.Priority.NORMAL);
        }

        public bool HasProgressBar()
        {
            return IsProgress;
        }
        /// <summary>
        /// Returns true only for a progress tile whose current time falls outside DisplayFrom to
        /// DisplayUntil; for example, From 100, Until 200 and now 250 give true, and non-progress
        /// tiles always give false.
        /// </summary>
        public bool IsProgressBarTimeOut()
        {
            if (HasProgressBar())
            {
                long ctime = FSLogger.CurrentUTCLong();
                FSLogger.DebugC(" -> %d1, From:%d2, Until:%d3", ctime, DisplayFrom, DisplayUntil);
                if (ctime < DisplayFrom || ctime > DisplayUntil)
                    return true;
            }
            return false;
        }
    }
}
