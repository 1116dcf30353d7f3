using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed partial class Message
    {
        /// <summary>
        /// Subscribers return true to take over a pop-up of the given type, so this class shows
        /// nothing for it.
        /// </summary>
        public delegate bool DiscardMsgBoxHandler(Type msgBox);

        public enum Type
        {
            DrmWarning = 0,
            NetworkDisable = 1,
            DisclaimerWarning = 2,
            SSOWarning = 3,
            CISBlock = 4,
            NETWORK_DISABLE = NetworkDisable,
            DISCLAIMER_WARNING = DisclaimerWarning,
            // The name the source components (013) use.
            DisclaimerDlg = DisclaimerWarning,
        };

        /// <summary>
        /// Multicast delegate: when several handlers are registered, only the last handler's return
        /// value decides.
        /// </summary>
        private static Message.DiscardMsgBoxHandler notifier;

        public static void RegisterEventHandler(Message.DiscardMsgBoxHandler eventHandler)
        {
            notifier += eventHandler;
        }

        public static void UnregisterEventHandler(Message.DiscardMsgBoxHandler eventHandler)
        {
            notifier -= eventHandler;
        }

        /// <summary>
        /// Returns true when the warning was shown or a subscriber claimed it, false when it is not
        /// needed or the type has no handler here. CISBlock falls through to false.
        /// </summary>
        public static bool Show(Type type, string appId = null, bool force = false)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("Type: %s1", type.GetEnumName());
            switch (type)
            {
                case Type.DrmWarning:
                    return ShowDrmWarningMessage();
                case Type.NetworkDisable:
                    return ShowNetworkDisableMessage(appId, force);
                case Type.DisclaimerWarning:
                    return ShowDisclaimerWarningMessage(appId, force);
                case Type.SSOWarning:
                    return ShowSSOWarningMessage(appId, force);
            }
            return false;
        }

        /// <summary>The form the CoBA 2.0 core (022) calls: resetCountdown shows the message whoever the caller is (force).</summary>
        public static bool Show(Type type, string appId, bool? resetCountdown)
        {
            return Show(type, appId, resetCountdown == true);
        }

        /// <summary>
        /// Returns false without showing anything when the store entry does not need uninstalling.
        /// Otherwise asks Yes/No, and only Yes runs the handler.
        /// </summary>
        public static bool ShowNeedToUninstallMessage(string storeId, MessageBox.Button.ButtonSelectHandler onUnInstallHandler)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            if (FSWebApp.IsNeedToUninstall(storeId) == false)
            {
                return false;
            }

            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Yes), onUnInstallHandler),
                new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.No), null),
            };

            string msg = string.Format(ResourceCommon.Text(ResourceCommon.TextType.NoLongerAvailableMix), FSWebApp.Title(storeId)) + " " + ResourceCommon.Text(ResourceCommon.TextType.ConfirmDelete);

            // The trailing 1 is passed through to MessageBox as given, next to a two-button list.
            MessageBox msgBox = new MessageBox("", msg, btnList, 1);
            msgBox.Show();
            return true;
        }

        /// <summary>
        /// Shown when the account app cannot be found at launch time.
        /// </summary>
        internal static void ShowMsgSourceServiceNotReady()
        {
            List<MessageBox.Button> btnList = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceCommon.Text(ResourceCommon.TextType.Ok), null),
            };

            MessageBox msgBox = new MessageBox("", ResourceCommon.Text(ResourceCommon.TextType.UpdateingTryAgain), btnList);
            msgBox.Show();
        }
    }
}
