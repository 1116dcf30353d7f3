/*
 * Shows a login entry on the home screen only while the disclaimer is not agreed by default and
 * the device is not a B2B model. A login layer whose cache yields just the login component hosts
 * it. The login component registers for disclaimer changes when it runs and launches the
 * disclaimer when selected. On each change it recomputes its visibility, copies that to its parent
 * layer and refreshes both.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using static Tizen.TV.Service.CoBA.Core.ComponentControl;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLogin : Component, IDisclaimerChangedListener
    {
        public static readonly string CLASS_ID = "d/login";

        public CompLogin(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug(nameof(CompLogin), ".ctor");
            LaunchAppOnSelect = false;
            // The control is built with a null cache rather than a child list.
            m_control = new ComponentControl(this, null);
            Elements = new Element[]
                {
                    new CompLoginElement(this)
                };

            CurrentElement = Elements[0];
            Visible = !Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport;
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            // Registration happens after the base run, so disclaimer changes reach only a
            // component that has run.
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
        }

        ~CompLogin()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLogin(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            FSLogger.ErrorC(ID + " Selected");
            Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.Default);
        }

        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.DebugC("");
            Visible = !Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport;
            // The parent's visibility is overwritten with this one, so the layer hides or shows
            // along with its only entry; the parent is refreshed before this item.
            Parent.Visible = Visible;
            Parent.UpdateItem();
            UpdateItem();
        }
    }

    public class CompLoginLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            // The layer always holds exactly one child, the login component.
            items = new string[] { CompLogin.CLASS_ID };
            return true;
        }
    }

    public class CompLoginLayerElement : Element
    {
        public CompLoginLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            var data = new JsonMapPair();
            data.Add("title", "Login");
            UIJson = data.ToJsonString();
            // The JSON map is disposed right after it is turned into a string.
            data.Dispose();
        }
    }

    public class CompLoginLayer : Component
    {
        public static readonly string CLASS_ID = "d/launcher.login.layer";

        public CompLoginLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug(nameof(CompLoginLayer), ".ctor");
            m_control = new ComponentControl(this, new CompLoginLayerCache());

            Elements = new Element[]
            {
                new CompLoginLayerElement(this)
            };

            CurrentElement = Elements[0];

            // Uses the same visibility test as the login component, so the layer starts hidden or
            // shown in step with it.
            Visible = !Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLoginLayer(parent, instanceId);
        }
    }
}
