/*
 * Defines the home launcher root component, class ID "d/launcher". Its cache lists the launcher
 * layer, the edit layer (except on Android TV) and the login layer. Once Run is called, it watches
 * two vconf keys tied to enforced SSO login, and a change to either key reloads its children.
 * Child selections are reported to KPIManager on a separate task, so the event handler does not
 * wait for the report.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core.Util;

using Tizen.TV.Service.Sso;
using Tizen.TV.Network.Curl;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLauncher : Component
    {
        public static readonly string CLASS_ID = "d/launcher";
        private static string COLD_START_DONE_FILE = "/tmp/home.media.done";

        private string enforceSSOVconf = "db/comss/enforcelogin";
        private string disableEnforceSSOVconf = "db/sso/disable_enforcelogin";


        public CompLauncher(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("Home Launcher");

            m_control = new ComponentControl(this, new CompLauncherCache());
            Elements = new Element[1] { new CompLauncherElement(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLauncher(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // The caller's syncCount is ignored; the base Run always receives 2.
            base.Run(2);
            // Both keys share one callback, and the registration is repeated on every Run call.
            Vconf.NotifyKeyChanged(enforceSSOVconf, EnforceSSOCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(disableEnforceSSOVconf, EnforceSSOCB, IntPtr.Zero);
        }

        private void EnforceSSOCB(IntPtr node, IntPtr userData)
        {
            // The native pointer is read as a VconfKeyNode; only its name and int value are
            // extracted.
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string key = Marshal.PtrToStringAnsi(keyNode.keyname);
            int value = keyNode.intValue;

            FSLogger.InfoC("EnforceSSOCB Changed :: Key: %s1, Value: %d1", s1: key, d1: value);
            // The key and value are only logged. A change to either key triggers the same reload.
            ReloadChild();
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.DebugC("%s1, %s2", s1: FSLogger.GetEnumName(type), s2: comp.ID);
            switch (type)
            {
                case ChildEvent.Selected:
                    OnChildSelected(comp);
                    break;
                default:
                    break;
            }
        }

        private void OnChildSelected(Component comp)
        {
            // Each selection creates and starts its own task, so the KPI send runs off the child
            // event path.
            Task task = new Task(
                () =>
                {
                    KPIManager.SendSelectLauncher(comp);
                }
            );
            task.Start();
        }
    }
}
