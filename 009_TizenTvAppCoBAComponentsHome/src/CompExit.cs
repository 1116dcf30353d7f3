/*
 * Home tile for exit, class id "s/exit", whose visibility follows the integer vconf key
 * db/menu/maintenance_mode: the tile is shown only while the value is 1. The constructor reads the
 * key once for the initial state and, when the component has a parent, subscribes to changes. The
 * finalizer unsubscribes under the same parent check, so registration and removal stay paired.
 * Selecting the tile launches the maintenance-mode app.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompExit : Component
    {
        public static readonly string CLASS_ID = "s/exit";

        private string maintenanceModeVconf = "db/menu/maintenance_mode";

        public CompExit(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new CompExitElement(this) };
            CurrentElement = Elements[0];

            // Any value other than 1, including 0, hides the tile.
            Vconf.GetInt(maintenanceModeVconf, out int mode);
            if (mode == 1)
            {
                this.Visible = true;
            }
            else
            {
                this.Visible = false;
            }

            if (Parent != null)
            {
                // Registration happens only for components with a parent, the same condition the
                // finalizer uses.
                Vconf.NotifyKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback, global::System.IntPtr.Zero);
            }
        }

        ~CompExit()
        {
            if (Parent != null)
            {
                Vconf.IgnoreKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback);
            }
        }

        /// <summary>
        /// Element that renders the exit tile as a SystemTileView with a systemeditlist layer and
        /// composition_item enabled; Update rebuilds UIJson each time.
        /// </summary>
        public class CompExitElement : Element
        {
            public CompExitElement(Entity parent) : base(parent, null)
            {
            }

            public override void Update()
            {
                Dictionary<string, object> uiLayout = new Dictionary<string, object>
                {
                    { "title", ResourceHelper.Text("COM_SID_EXIT") },
                    { "type", "SystemTileView" }
                };

                var extension = new Dictionary<string, object> {
                    {"layer_type", "systemeditlist" }, { "layer_style", "systemeditlist01" }, { "composition_item", true }
                };
                uiLayout.Add("extension", extension);

                UIJson = JsonMap.Serialize(uiLayout);
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompExit(parent, instanceId);
        }

        /// <summary>
        /// Vconf change callback. It reads the new integer from the native key node, sets Visible
        /// by the same rule as the constructor, then calls UpdateItem so the change reaches the UI.
        /// </summary>
        private void MaintenanceModeChangedCallback(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var keyName = Marshal.PtrToStringAnsi(keyNode.keyname);
            int intValue = keyNode.intValue;

            if (intValue == 1)
            {
                Visible = true;
            }
            else
            {
                Visible = false;
            }

            UpdateItem();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Launches the maintenance-mode app with enter_point firstscreen, the Volt launcher type,
        /// the default splash screen and forced boost.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            var extra = new Dictionary<string, string>();
            extra.Add("enter_point", "firstscreen");
            extra.Add("launcherType", "Volt");
            extra.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            extra.Add("__K_EX_FORCE_BOOST", "enable");
            AppLauncher.LaunchApp("com.quavilor.tv.maintenance-mode", extra, false);
        }
    }
}
