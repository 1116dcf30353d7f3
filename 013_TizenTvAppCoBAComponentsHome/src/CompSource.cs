/*
 * Builds the home screen's top-level source component, with one element and a child cache that
 * decides which layers load and in what order. When the integer at db/menu/maintenance_mode is 1,
 * the cache returns only the source layer. Otherwise it builds a longer list gated by AoT, Wi-Fi
 * pairing, last-multisource and Luxo flags. The constructor watches that key and its callback
 * calls ReloadChild, so switching the mode takes effect; the finalizer stops watching. Helpers map
 * the current source to a component ID and find that ID among the source layer's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.DeviceTracker;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSource : Component
    {
        /// <summary>
        /// Class ID passed to the base constructor for every instance made by Alloc.
        /// </summary>
        public static readonly string CLASS_ID = "s/source";

        private static readonly string SMARTTHINGS_CARD_LAYER_ID = "s/connect.layer.smartthings.cards";
        private static readonly string STORAGE_SHARING_LAYER_ID = "s/source.layer.storage";
        /// <summary>
        /// Key watched for mode changes; GetItems reads the same key through a literal string, so
        /// the two must change together.
        /// </summary>
        private string maintenanceModeVconf = "db/menu/maintenance_mode";
        /// <summary>
        /// Child list for CompSource; each call rebuilds the list from the current vconf and config
        /// values.
        /// </summary>
        class CompSourceList : ComponentCache
        {
            public override bool GetItems(out string[] items)
            {
                Vconf.GetInt("db/menu/maintenance_mode", out int maintenanceMode);

                // Only the value 1 selects maintenance mode; any other value falls through to the
                // full list.
                if(maintenanceMode == 1)
                {
                    List<string> maintenanceModeViewlist = new List<string>();
                    maintenanceModeViewlist.Add(CompSourceLayer.CLASS_ID);
                    items = maintenanceModeViewlist.ToArray();
                    return true;
                }

                List<string> itemlist = new List<string>();
                // The pairing flag is read once and used by both gates below, so the SmartThings
                // card layer and the connect layer are shown or hidden together.
                FSConfigAdapter.GetInstance().GetConfigBool(BoolKey.BOOL_CONFIG_SUPPORT_WIFI_PAIRING, out bool isOneRemoteSupport);

                // The order of Add calls is the child order, with the default layer always last;
                // with no AoT, pairing, multisource or Luxo support the list is source, storage,
                // SmartThings cards, connect, default, which is five IDs.
                itemlist.Add(CompSourceLayer.CLASS_ID);
                itemlist.Add(STORAGE_SHARING_LAYER_ID);

                if (!CompSourceCommon.IsSupportAoT && !isOneRemoteSupport)
                {
                    itemlist.Add(SMARTTHINGS_CARD_LAYER_ID);
                }

                if (CompSourceCommon.IsLastMultiSourceLayerSupported)
                {
                    itemlist.Add("d/multiscreen.lastmultisource.layer");
                }

                if (FSSystemProperty.IsTVtoLuxo)
                {
                    itemlist.Add(CompSourceLuxoLayer.CLASS_ID);
                }

                if (!CompSourceCommon.IsSupportAoT && !isOneRemoteSupport)
                {
                    itemlist.Add(CompSourceConnectLayer.CLASS_ID);
                }

                itemlist.Add(CompSourceDefaultLayer.CLASS_ID);

                items = itemlist.ToArray();

                foreach(string item in items)
                {
                    FSLogger.InfoC("  [s/source] child : %s1", item);
                }

                return true;
            }
        }

        public CompSource(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompSource Constructor - Ver.2"))
            {
                // One element only; CurrentElement and Title both rely on index 0 being a
                // CompSourceElement.
                Elements = new CompSourceElement[]
                {
                    new CompSourceElement(this)
                };
                CurrentElement = Elements[0];

                PriorityLoad = true;

                m_control = new ComponentControl(this, new CompSourceList());
                // Subscribed once per instance after m_control exists; the matching
                // IgnoreKeyChanged runs in the finalizer.
                Vconf.NotifyKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback, IntPtr.Zero);
            }
        }

        ~CompSource()
        {
            FSLogger.DebugC("CompSource Destructor");
            Vconf.IgnoreKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback);
        }

        /// <summary>
        /// Reads the key name and integer value from the native key node for logging, then calls
        /// ReloadChild so children follow the new mode.
        /// </summary>
        private void MaintenanceModeChangedCallback(IntPtr node, IntPtr userData)
        {
            var retStruct = Marshal.PtrToStructure<VconfKeyNode>(node);
            string key = Marshal.PtrToStringAnsi(retStruct.keyname);
            int val = retStruct.intValue;
            FSLogger.InfoC("MaintenanceModeVconf Changed :: Key: %s1, Value: %d1", val, key);

            ReloadChild();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSource(parent, instanceId);
        }

        /// <summary>
        /// Always claims focus with a fixed priority of 1.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            FSLogger.DebugC("set priority : 1");
            priority = 1;

            return true;
        }

        public override void OnFocused(Element element)
        {
            base.OnFocused(element);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
        }

        public override string ContentInfo()
        {
            return "Connected Devices";
        }

        public override string ContentType()
        {
            return "source";
        }

        /// <summary>
        /// Reads the current source ID, asks SourceManager for its type and builds the component ID
        /// from both; any exception on this path falls back to the TV component ID.
        /// </summary>
        string CurrentSourceComponentID()
        {
            try
            {
                string sourceID;
                CurrentSourceInfo.Status status;
                CurrentSourceInfo.GetCurrentSource(out sourceID, out status);

                var type = SourceManager.GetInstance().SourceType(sourceID);

                string result = CompSourceCommon.GenerateComponentID(type, sourceID);
                FSLogger.InfoC("  current sourceID : %s1", result);
                return result;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
                return ComponentID(Globals.CLASS_ID_TV, "TV");
            }
        }

        /// <summary>
        /// Finds the first child with the source layer's class ID, casts it and asks it for the
        /// given child; a missing layer, a failed cast or a caught exception all yield null.
        /// </summary>
        Component SourceComponent(string sourceComponentID)
        {
            Component result = null;

            try
            {
                var layer = m_control.listComponent.Where(
                        comp => comp.ID == CompSourceLayer.CLASS_ID)?.FirstOrDefault() as CompSourceLayer;
                result = layer?.Child(sourceComponentID);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Exception : %s1", e.Message);
            }

            return result;
        }

        public string Title()
        {
            // Null when the current element is not a CompSourceElement or Update has not yet set a
            // title.
            return (CurrentElement as CompSourceElement)?.title;
        }
    }

    class CompSourceElement : Element
    {
        public string title;
        static readonly string DefaultTile = "Sources";

        public CompSourceElement(Entity entity) : base(entity)
        {

        }

        /// <summary>
        /// Chooses the system layer UI JSON by the configured source list type, then extracts the
        /// title from it, using "Sources" as the default.
        /// </summary>
        public override void Update()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey.INT_KEY_SOURCE_LIST_TYPE, out int configValue);
            UIJson = ResourceSource.SystemLayer(configValue);

            title = CompSourceCommon.ExtractTitle(DefaultTile, UIJson, DefaultTile);
        }
    }
}
