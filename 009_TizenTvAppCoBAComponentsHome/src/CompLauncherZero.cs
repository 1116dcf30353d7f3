/*
 * Defines a launcher variant, class ID "d/launcher.zero", that behaves like CompLauncher but takes
 * its children from CompLauncherZeroCache: the zero launcher layer and the login layer, with no
 * edit layer. It reuses CompLauncherElement for its UI JSON. Once Run is called, it watches the
 * same two SSO vconf keys and reloads its children when either changes. Child selections are
 * reported to KPIManager on a separate task.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

using Tizen.TV.Service.Sso;
using Tizen.TV.Network.Curl;


namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompLauncherZero : Component
	{
		public static readonly string CLASS_ID = "d/launcher.zero";

		private string enforceSSOVconf = "db/comss/enforcelogin";
        private string disableEnforceSSOVconf = "db/sso/disable_enforcelogin";

        public CompLauncherZero(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			FSLogger.DebugC("Home Launcher");

			m_control = new ComponentControl(this, new CompLauncherZeroCache());
			Elements = new Element[1] { new CompLauncherElement(this) };
			CurrentElement = Elements[0];
		}

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompLauncherZero(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // As in CompLauncher, the base Run always receives 2, and both key watches are
            // registered on every Run call.
            base.Run(2);
            Vconf.NotifyKeyChanged(enforceSSOVconf, EnforceSSOCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(disableEnforceSSOVconf, EnforceSSOCB, IntPtr.Zero);
        }

        /// <summary>
        /// Reads the changed key's name and int value from the native node only to log them; any
        /// change reloads the children.
        /// </summary>
        private void EnforceSSOCB(IntPtr node, IntPtr userData)
        {
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string key = Marshal.PtrToStringAnsi(keyNode.keyname);
            int value = keyNode.intValue;

            FSLogger.InfoC("EnforceSSOCB Changed :: Key: %s1, Value: %d1", s1: key, d1: value);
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

        /// <summary>
        /// Starts a new task for each selection so the KPI send does not hold up child event
        /// handling.
        /// </summary>
        private void OnChildSelected(Component comp)
        {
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
