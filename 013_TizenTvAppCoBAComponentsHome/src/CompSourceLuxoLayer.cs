/*
 * Runs the Luxo layer, which keeps the shared SourceData.LuxoDeviceList in step with a vconf JSON
 * list of instance IDs. Construction parses the vconf value into component IDs and copies them
 * into SourceData. Run starts watching the key, and each change repeats the parse and copy and
 * then reloads m_control. CompSourceLuxoLayerList reads SourceData when it builds children, so the
 * parse and copy must finish before the load. OnExit stops watching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceLuxoLayer : Component
    {
        public static readonly string CLASS_ID = "s/source.luxolayer";
        private CompSourceLuxoLayerList layerList = null;
        /// <summary>
        /// Holds the IDs from the most recent parse; it is cleared and refilled on each vconf read.
        /// </summary>
        private List<string> currentLuxoDeviceList = new List<string>();

        public CompSourceLuxoLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new CompSourceLuxoLayerElement[]
            {
                new CompSourceLuxoLayerElement(this)
            };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, layerList = new CompSourceLuxoLayerList());

            // Parses first, then publishes, so SourceData already holds the devices when children
            // are first listed.
            GetLuxoVconfData();
            UpdateLuxoDeviceList();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceLuxoLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Watching starts in Run rather than the constructor and is undone in OnExit.
            Vconf.NotifyKeyChanged(Globals.VCONF_KEY_TV_TO_LUXO_INSTANCEID_LIST, OnLuxoVconfCallback, IntPtr.Zero);

        }

        public override void OnExit()
        {
            // Stops watching before base.OnExit, so no change reloads a component that has exited.
            Vconf.IgnoreKeyChanged(Globals.VCONF_KEY_TV_TO_LUXO_INSTANCEID_LIST, OnLuxoVconfCallback);
            base.OnExit();
        }

        /// <summary>
        /// Parse, publish, then Load; reversing the order would reload children from the previous
        /// device list.
        /// </summary>
        private void OnLuxoVconfCallback(IntPtr node, IntPtr userData)
        {
            FSLogger.DebugC("");
            GetLuxoVconfData();
            UpdateLuxoDeviceList();
            m_control.Load();
        }

        private void UpdateLuxoDeviceList()
        {
            SourceData.GetInstance().LuxoDeviceList.Clear();
            // Publishes a copy, so the next Clear of currentLuxoDeviceList does not empty
            // SourceData's list.
            SourceData.GetInstance().LuxoDeviceList = currentLuxoDeviceList.ToList();
        }

        /// <summary>
        /// Turns a JSON array of string maps into component IDs; for example, [{"instanceid":"A"}]
        /// adds ComponentID(CLASS_ID_EXTERNAL_TV_TO_LUXO, "A"). A null or empty string leaves the
        /// list empty.
        /// </summary>
        private void GetLuxoVconfData()
        {
            currentLuxoDeviceList.Clear();
            string luxoDeviceListJson = Vconf.GetString(Globals.VCONF_KEY_TV_TO_LUXO_INSTANCEID_LIST);
            if (!String.IsNullOrEmpty(luxoDeviceListJson))
            {
                var list = JsonMap.Deserialize<List<Dictionary<string,string>>>(luxoDeviceListJson);
                if (list != null)
                {
                    foreach(var item in list)
                    {
                        // A map without "instanceid" leaves instanceId null, and that null is
                        // still passed to ComponentID and added.
                        item.TryGetValue("instanceid", out string instanceId);
                        string deviceId = ComponentID(Globals.CLASS_ID_EXTERNAL_TV_TO_LUXO, instanceId);
                        currentLuxoDeviceList.Add(deviceId);
                        FSLogger.InfoC("Add Device for LUXO - %s1", deviceId);
                    }
                }
            }
        }
    }
}
