/*
 * Drives one home-screen category tile: it fetches the tile's JSON from PreviewManager by instance
 * ID and parses it twice, once as display data and once as launch data. Run creates a single
 * element and sets its UIJson to the raw JSON. If no data exists, Run hides the tile and shows a
 * "Dummy" placeholder instead. The element's Update fetches the data again, refreshes the parent's
 * parsed state and rewrites the JSON into a lock layout when the content is locked. OnSelected
 * launches a web app and, when a lock check is requested, swaps in lock or unlock URLs. OnExit
 * clears all parsed state.
 */
using System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompDHCategoryTile : Component
    {
        /// <summary>
        /// Public because CompDHCategoryTileElement.Update reads it to choose the lock layout. It
        /// is null until UpdateTileData runs, or when the JSON fails to parse.
        /// </summary>
        public DHCategoryTileData tileData = null;
        /// <summary>
        /// Base launch parameters. The unlocked branch of OnSelected writes its play URL into this
        /// object directly, so the change persists for later selections.
        /// </summary>
        private WebAppTileLaunchData launchData = null;

        public CompDHCategoryTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) { }

        ~CompDHCategoryTile()
        {
            FSLogger.DebugC(InstanceID);
        }

        /// <summary>
        /// Factory that hides the base static Alloc with a tile-specific instance.
        /// </summary>
        public static new Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryTile(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            try
            {
                using (CheckTime checkTime = new CheckTime("CompDHCategoryTile:" + InstanceID, "Run"))
                {
                    // The element is created before the data lookup so that CurrentElement exists
                    // in both the empty and non-empty branches.
                    Elements = new Element[] { new CompDHCategoryTileElement(this) };
                    CurrentElement = Elements[0];
                }
                string data = PreviewManager.GetInstance().Data(InstanceID);
                if (string.IsNullOrEmpty(data))
                {
                    FSLogger.ErrorC("PreviewManager Data for %s1 is empty", InstanceID);
                    Visible = false;
                    // Placeholder UI of {"type":"Dummy"}; the pair is disposed once it has been
                    // serialized.
                    var jsonData = new JsonMapPair();
                    jsonData.Add("type", "Dummy");
                    CurrentElement.UIJson = jsonData.ToJsonString();
                    jsonData.Dispose();
                }
                else
                {
                    FSLogger.DebugC("  DATA:%s1", data);
                    UpdateTileData(data);
                    CurrentElement.UIJson = data;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // This call sits outside the try block, so base.Run still happens when setup throws.
            base.Run(syncCount);
        }

        public override void OnExit()
        {
            base.OnExit();
            FSLogger.DebugC("OnExit %s1", InstanceID);
            // Without launchData, a later OnSelected only logs and returns.
            CurrentElement = null;
            Elements = null;
            tileData = null;
            launchData = null;
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("OnSelected %s1", element.Parent.ID);
            base.OnSelected(element);

            if (launchData == null)
            {
                FSLogger.ErrorC("LaunchData is null");
                return;
            }

            WebAppTileLauncher launch = null;

            // When is_need_check_lock is null or false, the stored launchData is used unchanged.
            // Otherwise the rating and the is_lock flag pick between lock and unlock URLs.
            if (tileData?.additionalDataForLock?.is_need_check_lock == true)
            {
                // parental_rating_values wins; parental_rating is used only when the first is
                // null.
                string rate = tileData?.content_detail?.parental_rating_values ?? tileData?.content_detail?.parental_rating;
                if (Singleton<RatingLockInfo>.GetInstance().IsContentRatingLocked(rate) || tileData?.@extension?.is_lock == true)
                {
                    // Lock URLs go into a new WebAppTileLaunchData built from launchData, rather
                    // than into launchData itself.
                    WebAppTileLaunchData newLaunchData = new WebAppTileLaunchData(launchData);
                    newLaunchData.action_play_url = tileData?.additionalDataForLock?.lock_action_play_url;
                    newLaunchData.extra_app_id = tileData?.additionalDataForLock?.lock_extra_app_id;
                    launch = new WebAppTileLauncher(newLaunchData, this);
                }
                else
                {
                    // Here the stored launchData is mutated; extra_app_id is left as parsed.
                    launchData.action_play_url = tileData?.additionalDataForLock?.unlock_action_play_url;
                    launch = new WebAppTileLauncher(launchData, this);
                }
            }
            else
            {
                launch = new WebAppTileLauncher(launchData, this);
            }

            // launch is always assigned by this point, and a false result is only logged.
            if (launch?.Launch() == false)
            {
                FSLogger.ErrorC("Launch Failed!!!");
            }
        }

        public override bool WantToMaintainLastFocus()
        {
            // A missing "need_return" key means the last focus is not kept.
            object needReturn = Singleton<Vdb>.GetInstance().DataCustomKey("need_return");
            if (needReturn != null)
            {
                FSLogger.DebugC("needReturn: %s1", ((bool)needReturn ? "T" : "F"));
                return (bool)needReturn;
            }
            return false;
        }

        /// <summary>
        /// Both parses read the same string, and either result may independently be null on bad
        /// JSON.
        /// </summary>
        public void UpdateTileData(string data)
        {
            this.tileData = ParseData(data);
            this.launchData = LaunchData(data);
        }

        public override string ContentType()
        {
            string contentType = "ug_content";

            return contentType;
        }

        public override string ContentInfo()
        {
            return this.tileData?.title;
        }
        public static readonly string CLASS_ID = "d/dhcategory.layer.tile";

        /// <summary>
        /// Returns null for null input or a JsonException; any other exception propagates to the
        /// caller.
        /// </summary>
        private DHCategoryTileData ParseData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonMap.Deserialize<DHCategoryTileData>(data);
                }
                catch (global::System.Text.Json.JsonException jex)
                {
                    FSLogger.ErrorC(" Json could not be deserialized: %s1", data);
                    FSLogger.Exception(jex);
                }
            }
            return null;
        }

        /// <summary>
        /// Same rules as ParseData, but targets the launch-parameter shape.
        /// </summary>
        private WebAppTileLaunchData LaunchData(string data)
        {
            if (data != null)
            {
                try
                {
                    return JsonMap.Deserialize<WebAppTileLaunchData>(data);
                }
                catch (global::System.Text.Json.JsonException jex)
                {
                    FSLogger.ErrorC(" Json could not be deserialized: %s1", data);
                    FSLogger.Exception(jex);
                }
            }
            return null;
        }

        private Timer unRegisterTimer = null;
    }

    class CompDHCategoryTileElement : Element
    {
        public CompDHCategoryTileElement(Entity parent) : base(parent, null) { }

        /// <summary>
        /// Rebuilds UIJson from fresh PreviewManager data, converting it to a lock presentation
        /// when locked.
        /// </summary>
        public override void Update()
        {
            try
            {
                string data = null;
                // Up to 5 reads with a 10 ms sleep after each of the first four failures. The
                // fifth failure returns without sleeping, so the wait is at most about 40 ms.
                int idx = 5;
                while (idx > 0)
                {
                    data = PreviewManager.GetInstance().Data(Parent.InstanceID);
                    // Only text starting with "{" counts as usable JSON.
                    if (string.IsNullOrEmpty(data) || !data.StartsWith("{"))
                    {
                        // Null data skips this log because data?.StartsWith yields null, not
                        // false. An empty string does log here.
                        if (data?.StartsWith("{") == false)
                        {
                            FSLogger.ErrorC("data is not json: %s1", Parent.InstanceID);
                        }

                        if (idx == 1)
                        {
                            FSLogger.ErrorC("PreviewManager Data for %s1 is null", Parent.InstanceID);
                            return;
                        }
                        global::System.Threading.Thread.Sleep(10);
                    }
                    else
                    {
                        break;
                    }
                    idx--;
                }

                var component = Parent as CompDHCategoryTile;
                if (component == null)
                {
                    FSLogger.ErrorC("CompDHCategoryTile %s1 is null", Parent.InstanceID);
                    return;
                }

                // The parent is refreshed so OnSelected works from the same data that is rendered.
                component.UpdateTileData(data);

                global::System.Text.Json.Nodes.JsonNode node = global::System.Text.Json.Nodes.JsonNode.Parse(data);

                if (component.tileData?.extension?.is_lock == true)
                {
                    FSLogger.InfoC("[UG Set] extension.is_lock is true (%s1)", Parent.InstanceID);
                }

                string contentRating = component.tileData?.content_detail?.parental_rating_values ?? component.tileData?.content_detail?.parental_rating;

                // The extension object must exist before its fields are assigned below.
                if (node["extension"] == null)
                {
                    node["extension"] = new global::System.Text.Json.Nodes.JsonObject();
                }

                // is_lock alone is enough here, whereas OnSelected uses the lock URLs only when
                // is_need_check_lock is also true. Example: is_lock true with no check flag gives
                // the lock icon but the stored launch URL.
                if (component.tileData?.extension?.is_lock == true || 
                    (component.tileData?.additionalDataForLock?.is_need_check_lock == true && Singleton<RatingLockInfo>.GetInstance().IsContentRatingLocked(contentRating)))
                {
                    // A missing additionalDataForLock writes JSON nulls into these fields.
                    node["focused_icon"] = component.tileData?.additionalDataForLock?.lock_focused_icon;
                    node["type"] = "ImageTitlePreview";
                    node["extension"]["svg_width"] = component.tileData?.additionalDataForLock?.lock_svg_width;
                    node["extension"]["svg_height"] = component.tileData?.additionalDataForLock?.lock_svg_height;
                    node["extension"]["title_display_mode"] = "UnfocusedOnly";
                    node["extension"]["is_lock"] = true;
                }
                else
                {
                    // The flag is always written explicitly, so stale true values from the source
                    // JSON are overwritten.
                    node["extension"]["is_lock"] = false;
                }

                // Set to null when tileData failed to parse.
                node["select_loading_time"] = component.tileData?.select_loading_time;

                UIJson = node.ToJsonString();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

}
