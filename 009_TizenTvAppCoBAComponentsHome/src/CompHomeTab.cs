/*
 * Builds the home Discover tab. CompHomeTabCache returns the ordered child component IDs,
 * CompHomeTabElement turns localized text and images into the tab header's UI JSON, and
 * CompHomeTab ties both to the component framework. CompHomeTab also listens for launcher changes,
 * and when one is not a move it asks the category manager to rebuild this tab's children. The tab
 * lists web app rows only when home recommendation is configured off, or when running on the SDK
 * emulator.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompHomeTabCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // The order of entries here is the order of the returned array: the recent row, then
            // the launcher, then the continue-watching row, then any web app rows, and the option
            // row and bottom item last.
            var list = new List<string>();

            // Show other components
            list.Add("d/recent.row@OnNow");
            list.Add(CompLauncher.CLASS_ID);
            list.Add("d/continuewatchrow");

            // The test is an exact string match, so any value other than the literal "false"
            // leaves out the web app rows unless the device is the SDK emulator.
            FSConfigAdapter.GetInstance().GetConfigStr("db/eden/homeRecommendation", out var valueStr);
            if (valueStr == "false" || FSSystemProperty.IsSdkEmulator)
            {
                // A null component list is replaced by an empty one, so no web app rows are added
                // and nothing is dereferenced.
                var componentList = AppListManager.GetInstance().Components() ?? new List<string>();
                foreach (var componentId in componentList)
                {
                    // Each ID is split into a type part and an id part. For example, a component
                    // whose type is "d/webapp" and whose id is "abc" adds the row
                    // "d/webapp.row@abc". Components of every other type are skipped.
                    Component.SeperateComponentID(componentId, out var compType, out var id);
                    if (string.Equals(compType, "d/webapp"))
                    {
                        list.Add("d/webapp.row@" + id);
                    }
                }
            }

            list.Add(CompOptionRow.CLASS_ID);
            // The bottom item carries this tab's class ID, so the entry becomes
            // "s/terra.bottom@d/home.tab".
            list.Add("s/terra.bottom@" + CompHomeTab.CLASS_ID);

            foreach (var item in list)
            {
                FSLogger.DebugC(item);
            }
            // Always reports success, even when only the fixed entries are present.
            items = list.ToArray();
            return true;
        }
    };

    public class CompHomeTabElement : Element
    {
        public CompHomeTabElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // Header fields are serialized as a flat map, and the tab-specific options go into a
            // nested "extension" object.
            var dictionary = new Dictionary<string, object>
            {
                { "title", ResourceTab.Text(ResourceTab.TextType.Discover) },
                { "type", "MultiTab" },
                { "unfocused_bg_icon", ResourceTab.Image(ResourceTab.ImageType.Reverse) }
            };

            var extension = new Dictionary<string, object>();
            extension.Add("auto_play_tab", true);

            dictionary.Add("extension", extension);

            UIJson = JsonMap.Serialize(dictionary);
        }
    };

    public class CompHomeTab : Component, ILauncherChange, IChangeApp
    {
        public static readonly string CLASS_ID = "d/home.tab";
        public static readonly string TAB_ID = "Discover";
        /// <summary>
        /// Created in the constructor with this component passed in.
        /// </summary>
        private AppListManager alm = null;

        public CompHomeTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The control is given the cache, which supplies the child IDs listed above.
            m_control = new ComponentControl(this, new CompHomeTabCache());
            Elements = new BPI.Element[] { new CompHomeTabElement(this) };
            // There is exactly one element, so the current element is always that single header
            // element.
            CurrentElement = Elements[0];

            alm = new AppListManager(this);
        }

        ~CompHomeTab()
        {
        }
        
        /// <summary>
        /// Factory the framework can call to create an instance from a parent and an instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompHomeTab(parent, instanceId);
        }

        public void OnAddApp(string id)
        {
        }

        public void OnRemoveApp(string id)
        {
        }
        public void OnMoveApp(string id)
        {
        }

        public void OnLauncherChanged(LauncherChangedEventArgs arg)
        {
            // Logs the changed id, the change type name and the move flag as T or F.
            FSLogger.DebugC("%s1, %s2, %s3", arg.id, FSLogger.GetEnumName(arg.type), arg.move ? "T" : "F");
            // Changes reported as moves do not rebuild the children. Any other launcher change
            // makes the category manager update this tab's child list.
            if (!arg.move)
            {
                Tizen.TV.Service.CoBA2.Core.CategoryManager.UpdateChild(this);
            }
        }

        public override void OnSelected(BPI.Element element)
        {
            base.OnSelected(element);
        }
    };
}
