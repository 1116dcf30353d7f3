/*
 * Defines two settings components for the accessibility menu. The menu component holds one
 * accessibility menu element. When it is selected, it reports to KPI and launches the settings
 * app's accessibility shortcuts page, placed below. The layer component holds a layer element
 * without list info. Its ComponentControl receives a cache class that lists the menu's class ID as
 * the layer's only child item.
 */
#pragma warning disable 1591
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.GameBar;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingAccessibilityMenu : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.accessibilitymenu";

        public CompSettingAccessibilityMenu(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[] { new AccessibilityMenuElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAccessibilityMenu(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // Only forwards to the base Run and adds no behavior of its own.
            base.Run(syncCount);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp("accessibility-shortcuts", CompSettingCommon.RelocateType.Below);
        }
    }

    public class CompSettingAccessibilityMenuLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // The single entry ties this layer to the accessibility menu component.
            items = new string[]{
                CompSettingAccessibilityMenu.CLASS_ID,
                };
            return true;
        }
    }

    public class CompSettingAccessibilityMenuLayer : Component
    {
        public static string CLASS_ID = "s/setting.layer.menulayer";

        public CompSettingAccessibilityMenuLayer(Component parent, string instanceId) :
            base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Constructor");
            // The layer's element is built without list info, so its JSON carries hasListInfo
            // false.
            Elements = new Element[] { new CommonLayerElement(this, false) };
            CurrentElement = Elements[0];

            m_control = new ComponentControl(this, new CompSettingAccessibilityMenuLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingAccessibilityMenuLayer(parent, instanceId);
        }
    }
}
