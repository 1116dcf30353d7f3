/*
 * Provides a launcher component that shows one system layer and whose cache lists a single child,
 * "d/multiscreen@launcher". Selecting it asks the service manager to run "set_bg_image" with an
 * empty image path. When a child with ID "s/source" is added, that child gets this component's ID
 * as user data, which links the source child back to its launcher.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.Broadcast.TVService.TVServiceAPI;
using ComponentCache = Tizen.TV.Service.CoBA.Core.ComponentCache;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompPartialUILauncherCache : ComponentCache
    {
        /// <summary>
        /// The child list is fixed, so the result is always the same one entry and true.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            FSLogger.DebugC("CSFS");

            items = new string[] { "d/multiscreen@launcher" };

            return true;
        }
    }

    public class CompPartialUILauncherElement : Element
    {
        public CompPartialUILauncherElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            // These keys are serialized by JsonMap into UIJson. keep_view is a real boolean, not a
            // string.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("title", "PartialUILauncher");
            data.Add("type", "SysSingleLayer");
            data.Add("keep_view", true);

            UIJson = JsonMap.Serialize(data);
        }
    }

    public class CompPartialUILauncher : Component
    {
        public static readonly string CLASS_ID = "d/partialuilauncher";

        public CompPartialUILauncher(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompPartialUILauncherCache());

            Elements = new Element[] { new CompPartialUILauncherElement(this) };
            CurrentElement = Elements[0];

            ForceFullLoad = true;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompPartialUILauncher(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.Debug("");

            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.Debug("");

            base.OnPrepare();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.Debug($"{ID} Selected");

            Dictionary<string, string> data = new Dictionary<string, string>();
            // The image path is passed as empty, which the called service receives as the new
            // background path.
            data.Add("ImagePath", "");

            Singleton<ServiceManager>.GetInstance().InvokeService("set_bg_image", data);
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.Debug($"{type}, {comp.ID}");
            switch (type)
            {
                case ChildEvent.Added:
                    // Only the "s/source" child is tagged. Other added children are left
                    // unchanged.
                    if (comp.ID == "s/source")
                    {
                        comp.SetUserData(ID);
                    }
                    break;
            }
        }
    }
}
