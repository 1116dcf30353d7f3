/*
 * Builds a top menu from two nested components. CompTopMenu shows a Launcher element, and its
 * cache lists only CompTopMenuLayer. CompTopMenuLayer shows a Layer element, and its cache lists
 * only "s/home.layer.notification". CompTopMenu is hidden while the maintenance-mode vconf key is
 * 1. It reads the key once in the constructor, then follows changes through a callback that sets
 * Visible and calls UpdateItem. Its finalizer removes that callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using Vconf = Tizen.TV.System.Vconf;
using VconfKeyNode = Tizen.TV.System.VconfKeyNode;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompTopMenuCache : ComponentCache
    {
        public CompTopMenuCache()
        {
        }

        /// <summary>
        /// Returns a single entry, the layer's class ID, which nests the layer under the top menu.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            List<string> componentList = new List<string>();
            componentList.Add(CompTopMenuLayer.CLASS_ID);
            items = componentList.ToArray();
            return true;
        }
    }

    public class CompTopMenuElement : Element
    {
        public CompTopMenuElement(Entity parent, string json = null) : base(parent, json)
        {
        }
        public override void Update()
        {
            JsonMapPair jsonMapPair = new JsonMapPair();
            jsonMapPair.Add("title", "Top Menu");
            jsonMapPair.Add("focused_icon", ResourceTab.Image(ResourceTab.ImageType.Token));
            jsonMapPair.Add("type", "Launcher");

            UIJson = jsonMapPair.ToJsonString();

            jsonMapPair.Dispose();
        }
    }

    public class CompTopMenu : Component
    {
        public static readonly string CLASS_ID = "d/topmenu";
        /// <summary>
        /// Integer key: 1 hides the menu, and any other value shows it.
        /// </summary>
        private string maintenanceModeVconf = "db/menu/maintenance_mode";
        public CompTopMenu(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompTopMenuCache());
            Elements = new Element[] { new CompTopMenuElement(this) };
            CurrentElement = Elements[0];
            int mode = 0;
            // Visibility is set from the value read here before any change notification can
            // arrive.
            Vconf.GetInt(maintenanceModeVconf, out mode);
            if (mode == 1)
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }
            // This subscription stays in place until the finalizer removes it. There is no OnExit
            // override.
            Vconf.NotifyKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback, IntPtr.Zero);
        }

        ~CompTopMenu()
        {
            Vconf.IgnoreKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTopMenu(parent, instanceId);
        }

        /// <summary>
        /// Reads the integer value of the changed key from the marshaled node. Unlike the
        /// constructor's path, this one also calls UpdateItem.
        /// </summary>
        private void MaintenanceModeChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string name = Marshal.PtrToStringAnsi(keyNode.keyname);
            int value = keyNode.intValue;
            FSLogger.InfoC("MaintenanceModeVconf Changed :: Key: %s1, Value: %d1", s1: name, d1: value);

            if (value == 1)
            {
                Visible = false;
            }
            else
            {
                Visible = true;
            }

            // UpdateItem runs after every notification, even when the value leaves visibility as
            // it was.
            UpdateItem();
        }
    }

    public class CompTopMenuLayerCache : ComponentCache
    {
        public CompTopMenuLayerCache()
        {
        }

        public override bool GetItems(out string[] items)
        {
            List<string> componentList = new List<string>();
            // The layer's only child is the notification layer.
            componentList.Add("s/home.layer.notification");
            items = componentList.ToArray();
            return true;
        }
    }

    public class CompTopMenuLayerElement : Element
    {
        public CompTopMenuLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }
        public override void Update()
        {
            JsonMapPair jsonMapPair = new JsonMapPair();
            jsonMapPair.Add("title", "Top Menu");
            jsonMapPair.Add("focused_icon", ResourceTab.Image(ResourceTab.ImageType.Token));
            // Uses the same title and icon as the top menu element, but the type "Layer".
            jsonMapPair.Add("type", "Layer");

            UIJson = jsonMapPair.ToJsonString();

            jsonMapPair.Dispose();
        }
    }
    public class CompTopMenuLayer : Component
    {
        public static readonly string CLASS_ID = "d/topmenu.layer";

        public CompTopMenuLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompTopMenuLayerCache());
            Elements = new Element[] { new CompTopMenuLayerElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompTopMenuLayer()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTopMenuLayer(parent, instanceId);
        }
    }
}
