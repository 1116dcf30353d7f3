/*
 * Builds and maintains the UI JSON of one web-app launcher tile for a home component. The stored
 * JSON is merged with the lock and HbbTV state from WebAppCommon, the values held in
 * PreviewManager, and the progress values cached from OnProgress. The constructor queues listener
 * registration with WebAppCommon and AppSyncManager through FSEventManager, and the finalizer
 * unregisters when UIJson is non-empty. OnProgress and OnWASIconUpdated update cached fields or
 * UIJson, then queue UpdateAll on the parent Component.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    internal class WebAppElement : Element, IChangedWebAppListener, IAppSync
    {
        /// <summary>
        /// Shape of the tile JSON: Update and OnWASIconUpdated deserialize UIJson into it, change
        /// fields, and serialize it back into UIJson.
        /// </summary>
        private class ElementData
        {
            public string? stored_id { get; set; } = null;
            public string? title { get; set; } = null;
            public string? focused_icon { get; set; } = null;
            public string? unfocused_icon { get; set; } = null;
            public string? type { get; set; } = null;
            public bool fixed_position { get; set; } = false;
            public bool default_focus { get; set; } = true;
            public int select_loading_time { get; set; } = 20;
            /// <summary>
            /// Kept as the text "true" or "false" rather than a bool; Update sets it from
            /// WebAppCommon.IsHbbTV on every run.
            /// </summary>
            public string is_hbbtv { get; set; } = "false";
            public ElementExtensionData extension { get; set; } = new ElementExtensionData();
        }

        private class ElementExtensionData
        {
            public bool is_lock { get; set; } = false;
            public bool dim { get; set; } = false;
            public int percent { get; set; } = 0;
            public string progress_image { get; set; } = "";
        }

        private ElementData? elementData;
        private string storeId;

        /// <summary>
        /// Last progress state received by OnProgress; it reaches the JSON only when Update next
        /// copies it into extension.
        /// </summary>
        private bool dim = false;
        private int percent = 0;
        private string progress_image = "";

        public WebAppElement(Entity component, string json, string storedId) : base(component, json)
        {
            storeId = storedId;
            // The null-conditional call yields bool?, so the comparison with true skips
            // registration only for a CompWebApp that reports itself as the not-found handler; any
            // other component type continues.
            if (true == (component as CompWebApp)?.IsNotFoundEntityHandlerComponent())
            {
                return;// Not found page will not be managed.
            }

            // if not the schema type of onyx 3.0, there is no widget instance lifecycle implementation. 
            // so it must be registered before responding to the event after load. or OnProgress cannot be received.
            FSEventManager.Send(
                new FSEventManager.FunctionCallback<FSEventManager.Object>((FSEventManager.Object o) =>
                {
                    // Parent is assumed set by the time the queued callback runs, since it is
                    // dereferenced with the null-forgiving operator.
                    Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(Parent!.InstanceID, this);
                    Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(storeId, this);
                })
            );
        }

        ~WebAppElement()
        {
            // Unregistration is skipped when UIJson is null or empty.
            if (string.IsNullOrEmpty(UIJson)) return;
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(Parent!.InstanceID, this);
            Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(storeId, this);
        }

        public override void Update()
        {
            // The CheckTime is disposed at the end of the using block, so it spans the whole
            // rebuild, tagged with the parent ID.
            using (var t = new CheckTime("CT:Update:" + Parent!.ID))
            {
                FSLogger.DebugC("UIJson: %s1", UIJson);
                try
                {
                    if (string.IsNullOrEmpty(UIJson) == false)
                    {
                        var option = new JsonSerializerOptions { Converters = { new FSJson.StringToBooleanConverter() } };
                        elementData = JsonMap.Deserialize<ElementData>(UIJson, option);
                        // Lock status is looked up with the stored_id from the incoming JSON,
                        // before the stored_id assignment further down replaces it with storeId.
                        elementData.extension.is_lock = Singleton<WebAppCommon>.GetInstance().LockStatus(elementData.stored_id!);
                        elementData.extension.dim = dim;
                        elementData.extension.percent = percent;
                        elementData.extension.progress_image = progress_image;
                        // The type is forced to WebAppLauncher whatever the stored JSON said.
                        elementData.type = "WebAppLauncher";
                        elementData.is_hbbtv = Singleton<WebAppCommon>.GetInstance().IsHbbTV(storeId) ? "true" : "false";

                        string fixedPosition = "";
                        string focusedIcon = "";
                        string unfocusedIcon = "";
                        string title = "";

                        PreviewManager previewManager = new PreviewManager();
                        // Each value starts as an empty string and is passed by ref, so anything
                        // Get does not fill stays empty.
                        previewManager.Get(storeId, "fixed_position", ref (fixedPosition));
                        previewManager.Get(storeId, "focused_icon", ref (focusedIcon));
                        previewManager.Get(storeId, "unfocused_icon", ref (unfocusedIcon));
                        previewManager.Get(storeId, "title", ref (title));

                        // Only the exact lowercase text "true" sets the flag; "True", "1" or an
                        // empty value all give false.
                        if(string.Equals(fixedPosition, "true"))
                        {
                            elementData.fixed_position = true;
                        }
                        else
                        {
                            elementData.fixed_position = false;
                        }
                        // Icons are taken from the preview values even when empty, unlike the
                        // title, which falls back to the JSON title when the preview title is "".
                        elementData.focused_icon = focusedIcon;
                        elementData.unfocused_icon = unfocusedIcon;
                        elementData.title = title != "" ? title : elementData.title;
                        elementData.stored_id = storeId;   // for Webapp alias
                    }
                    else
                    {
                        FSLogger.DebugC("UIJson is null");
                        // With no UIJson, a default record is built (default_focus true,
                        // select_loading_time 20) titled with the parent ID.
                        elementData = new ElementData();
                        elementData.title = Parent!.ID;
                        elementData.stored_id = storeId;
                    }

                    // The result becomes the new UIJson, so the next Update parses its own earlier
                    // output.
                    UIJson = JsonMap.Serialize(this.elementData);
                    FSLogger.DebugC("===> UIJson:%s1", UIJson);
                }
                catch (global::System.Exception e)
                {
                    // On any exception UIJson keeps its previous value.
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Change notifications from WebAppCommon that this tile takes no action on.
        /// </summary>
        public void OnChangedUSBApp(string storedId, bool isExist)
        {
        }

        public void OnChangedLockApp(string storedId, bool islocked)
        {
        }

        public void OnChangedSetupPreview(string storeId)
        {
        }

        /// <summary>
        /// Stores the progress values and queues a parent refresh; they enter the JSON only when
        /// Update runs.
        /// </summary>
        public void OnProgress(bool dim, int percent, string progress_image)
        {
            FSLogger.DebugC("Parent.InstanceID:%s1 / dim:%s2 / percent:%d1 / progress_img:%s3", percent, this.Parent?.InstanceID, dim ? "T" : "F", progress_image);
            this.dim = dim;
            this.percent = percent;
            this.progress_image = progress_image;
            OnDataChange();
        }

        public void OnInstallcomplete()
        {
            FSLogger.DebugC("InstallComplete : %s1", this.storeId);
        }

        public void OnWASIconUpdated()
        {
            FSLogger.DebugC("WAS Icon Update (%s1)", this.storeId);
            try
            {
                FSLogger.DebugC("UIJson:%s1", UIJson);
                // Without existing JSON there is nothing to merge icons into, so the update is
                // dropped.
                if (string.IsNullOrEmpty(UIJson))
                {
                    FSLogger.ErrorC("UIJson is null");
                    return;
                }
                string title, bgIcon, unfocusedIcon, focusedIcon;
                FSWebApp.AddToHome(storeId, out title, out focusedIcon, out unfocusedIcon, out bgIcon);
                FSLogger.DebugC("iconPathFocus:%s1", focusedIcon);
                FSLogger.DebugC("iconPathUnFocus:%s1", unfocusedIcon);

                // Deserialized without the string-to-boolean converter that Update uses.
                elementData = JsonMap.Deserialize<ElementData>(UIJson);
                // A mismatch is only logged; storeId then overwrites the parsed value.
                if (elementData.stored_id != this.storeId)
                {
                    FSLogger.ErrorC("stored_id is different.");
                }
                elementData.stored_id = this.storeId;

                // Empty results keep the existing values; for example an empty focusedIcon leaves
                // the old focused_icon unchanged while a new title still replaces the old one.
                elementData.title = title != "" ? title : elementData.title;
                elementData.unfocused_icon = unfocusedIcon != "" ? unfocusedIcon : elementData.unfocused_icon;
                elementData.focused_icon = focusedIcon != "" ? focusedIcon : elementData.focused_icon;
                UIJson = JsonMap.Serialize(this.elementData);
                FSLogger.DebugC("elementData.focused_icon:%s1", elementData.focused_icon);
                FSLogger.DebugC("elementData.unfocused_icon:%s1", elementData.unfocused_icon);

                // from WebAppInformation
                PreviewManager previewManager = new PreviewManager();
                // The merged values are written back to PreviewManager, which is where Update
                // later reads title and icons, so the next Update keeps them.
                previewManager.Set(elementData.stored_id!, "title", elementData.title!, isBroadcasting: true);
                previewManager.Set(elementData.stored_id!, "focused_icon", elementData.focused_icon!, isBroadcasting: true);
                previewManager.Set(elementData.stored_id!, "unfocused_icon", elementData.unfocused_icon!, isBroadcasting: true);

                // send Update event
                FSEventManager.Send(
                    new FSEventManager.FunctionCallback<FSEventManager.Object>(
                        (FSEventManager.Object obj) =>
                        {
                            // Runs later on the event queue and reads elementData as it is at that
                            // time.
                            Component? comp = this.Parent as Component;
                            if (comp != null)
                            {
                                if (!string.IsNullOrEmpty(elementData.focused_icon))
                                {
                                    // A non-empty focused icon makes the component visible; this
                                    // path never hides it.
                                    comp.Visible = true;
                                }
                                comp.UpdateAll();
                            }
                        }
                    )
                );
            }
            catch (global::System.Exception err)
            {
                FSLogger.Exception(err);
            }
        }

        /// <summary>
        /// Queues UpdateAll on the parent through FSEventManager instead of calling it directly.
        /// </summary>
        private void OnDataChange()
        {
            FSLogger.DebugC("OnDataChange");
            FSEventManager.Send(
                new FSEventManager.FunctionCallback<FSEventManager.Object>(
                    (FSEventManager.Object obj) =>
                    {
                        (this.Parent as Component)?.UpdateAll();
                    }
                )
            );
        }

        public string? WebAppTitle()
        {
            // Before Update or OnWASIconUpdated has filled elementData, the title comes from the
            // PreviewManager instance; it is "" if Get leaves the value empty.
            if (elementData == null)
            {
                string title = "";
                PreviewManager.GetInstance().Get(storeId, "title", ref (title));
                return title;
            }
            else
            {
                return (elementData?.title);
            }
        }
    }
}
