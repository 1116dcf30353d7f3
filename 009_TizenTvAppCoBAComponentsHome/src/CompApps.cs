/*
 * Home component for the apps panel, registered under class id "s/apps", which launches the store
 * app when selected. The constructor creates a single launcher element and a component control. It
 * then queues RegisterUpdateHandler through FSEventManager, so the ComponentChanged flag is set
 * and the AppsCommon singleton is touched after the constructor rather than inline. OnExit clears
 * that same ComponentChanged flag. WantToFocus raises priority when the store app is in the
 * foreground or the source is an AI service, and otherwise defers to the base.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompApps : Component
    {
        public static readonly string CLASS_ID = "s/apps";
        public static readonly string APP_STORE = "com.quavilor.tv.store";

        public CompApps(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompApps"))
            {
                Elements = new Element[] { new AppsLauncherElement(this) };
                CurrentElement = Elements[0];

                m_control = new ComponentControl(this);

                // The handler is queued at normal priority; the payload object carries null, and
                // the lambda does not read it.
                FSEventManager.Send<FSEventManager.Object>((objdata) =>
                {
                    RegisterUpdateHandler();
                }, new FSEventManager.Object(null), FSEventManager.Priority.Normal);
            }
        }

        ~CompApps()
        {
        }

        public override void OnExit()
        {
            base.OnExit();
            FSConfigAdapter.GetInstance().SetConfigBool(FSConfigAdapter.BoolKey.ComponentChanged, false);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompApps(parent, instanceId);
        }

        /// <summary>
        /// Priority is 100 when the store app is in the foreground and 4 for the AIService source
        /// type, without any property check. Otherwise the base decides. The service app booting
        /// value is read only for logging.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            var serviceType = SourceManager.GetInstance().CurrentSourceServiceType();
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ServiceAppBooting, out var lastSvcApp);
            FSLogger.DebugC("CompWebApp LastServiceAppBooting: %s1, serviceType:%s2", s1: lastSvcApp, s2: FSLogger.GetEnumName(serviceType));

            if (CommonApp.IsForeground(APP_STORE))
            {
                priority = 100;
                FSLogger.DebugC("CompApps :%s1 priority:%d1", d1: priority, s1: lastSvcApp);
                return true;
            }
            else if (serviceType == SourceServiceType.AIService) //AiService - bixby 면 프로퍼티 체크하지 않고 4
            {
                priority = 4;
                FSLogger.DebugC("CompApps :%s1 priority:%d1", d1: priority, s1: lastSvcApp);
                return true;
            }
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Launches the store app with extras that set its title, mark a bookmark launch, force
        /// boost, relocate it below this package and pick the default splash screen. If the store
        /// app is not installed, an OK-only message box is shown instead.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            if (Tizen.TV.Application.AppManagerExtension.IsApplicationInstalled(APP_STORE))
            {
                var extra = new Dictionary<string, string>();
                extra.Add("Title", ResourceApps.GetAppsTitle());
                extra.Add("BookmarkLaunch", "true");
                extra.Add("SignalUseType", "No");
                extra.Add("__K_EX_FORCE_BOOST", "enable");
                extra.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                extra.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                AppLauncher.LaunchApp(APP_STORE, extra, false);
            }
            else
            {
                ShowMsgSourceServiceNotReady();
            }
        }

        /// <summary>
        /// Shows a message box with an empty title, the not-ready text and a single OK button.
        /// </summary>
        private static void ShowMsgSourceServiceNotReady()
        {
            var buttons = new List<MessageBox.Button> { new MessageBox.Button(ResourceApps.Text(ResourceApps.TextType.OK)) };
            var msg = ResourceApps.Text(ResourceApps.TextType.SourceServiceNotReady);
            MessageBox mb = new MessageBox("", msg, buttons, 0, DimType.Normal);
            mb.Show();
        }

        public override string ContentType()
        {
            return "apps";
        }
        public override string ContentInfo()
        {
            return APP_STORE;
        }
        /// <summary>
        /// Sets ComponentChanged to true, the flag that OnExit resets, and gets the AppsCommon
        /// singleton so its instance exists.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            FSLogger.DebugC("RegisterUpdateHandler");

            FSConfigAdapter.GetInstance().SetConfigBool(FSConfigAdapter.BoolKey.ComponentChanged, true);
            Singleton<AppsCommon>.GetInstance();
        }

        /// <summary>
        /// Reloads the children before refreshing all items, so the update works on the new child
        /// set.
        /// </summary>
        private void OnDataChanged()
        {
            FSLogger.DebugC("OnDataChanged");
            ReloadChild();
            UpdateAll();
        }

        public override string VoiceName()
        {
            return "TV_SID_NON_APPS_PANEL";
        }
    }
}
