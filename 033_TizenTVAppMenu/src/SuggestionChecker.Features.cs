/*
 * Decides, feature by feature, whether each menu suggestion card should be shown. Each checker's
 * Check first runs the shared ConditionChecker.Check gates (deleted, expired, age). It then reads
 * a vconf key, a model flag or a live device count, stores the answer in show and returns it. The
 * WOC and speaker checkers subscribe once to platform notifications and cache the last known state
 * in static fields. When that state crosses between "none" and "some", they call RequestUpdateUI
 * with the card's menu ID so the suggestion list is refreshed. Several small checkers only log and
 * defer to AppearAfterOOBEChecker.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Connectivity.ExternalSpeaker;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Connectivity.WocConManager;


namespace Tizen.TV.App.Menu
{
    internal class ReluminoModeChecker : ConditionChecker, IMenuServiceHandler
    {
        /// <summary>
        /// Flag that OnCommand sets and Check reads; nothing in this class ever sets it back to
        /// false.
        /// </summary>
        const string VCONF_VISUAL_ACCESSIBILITY_USED = "db/menu/suggestion/visual_accessibility_used";

        public ReluminoModeChecker()
        {
            expireDays = SuggestionDefine.ONE_MONTH_DAYS;
            // Registration here is paired with unregistration in the finalizer, so this instance
            // receives menu commands until it is finalized.
            Singleton<MenuServiceUtil>.GetInstance().RegisterService(MenuServiceCommand.AccessibilityFirstGroupItemClicked, this);
        }

        ~ReluminoModeChecker()
        {
            Singleton<MenuServiceUtil>.GetInstance().UnRegisterService(MenuServiceCommand.AccessibilityFirstGroupItemClicked, this);
        }

        /// <summary>
        /// Shows the card only after OnCommand has recorded an accessibility click; false is passed
        /// as the default when the flag is read.
        /// </summary>
        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            if (!base.Check())
            {
                show = false;
                return show;
            }

            bool isSet;
            CommonUtil.GetVconfBool(VCONF_VISUAL_ACCESSIBILITY_USED, false, out isSet);
            if (isSet)
            {
                FSLogger.Info(MyName + " visual accessibility used, show");
                show = true;
            }
            else
            {
                FSLogger.Info(MyName + " visual accessibility not used, hide");
                show = false;
            }

            return show;
        }

        public void OnCommand(MenuServiceCommand command, Dictionary<string, object> values)
        {
            FSLogger.InfoC(MyName + " OnCommand: %s1",
            9999999L, 9999999L, 9999999L, 9999999L, 9999999L,
            command.ToString(), null, null, null, null, 9999999, 9999999,
            9999999, 9999999, 9999999);

            // Only this command changes state; any other command is just logged.
            if (command == MenuServiceCommand.AccessibilityFirstGroupItemClicked)
            {
                CommonUtil.SetBoolVconf(VCONF_VISUAL_ACCESSIBILITY_USED, true);
            }
        }
    }

    internal class WirelessOneConnectChecker : ConditionChecker
    {
        /// <summary>
        /// Static, so the notification is subscribed at most once across all instances; the
        /// finalizer looks at it to decide whether to touch the subscription.
        /// </summary>
        static bool registered = false;
        /// <summary>
        /// -1 means no state has been recorded yet, 0 means no device connected, 1 means at least
        /// one; the callback compares against this to detect transitions.
        /// </summary>
        static int connected = -1;

        public WirelessOneConnectChecker()
        {
            expireDays = SuggestionDefine.ONE_MONTH_DAYS;
        }

        ~WirelessOneConnectChecker()
        {

            if (registered)
            {
                WocConnMgr.GetInstance().RegisterWocConnectedNotification(null);
            }

        }

        /// <summary>
        /// Shows the card on supported models while no WOC device is connected, and hides it once
        /// one is.
        /// </summary>
        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");

            if (!base.Check())
            {
                show = false;
                return show;
            }

            if (!CommonFlag.IsWirelessOneConnectModel)
            {
                FSLogger.Info(MyName + " , skip");
                show = false;
                return show;
            }

            // Subscribing before the count is read means any change after this Check reaches
            // OnWocConnectionChanged.
            RegisterCB();

            if (!IfWocConnected())
            {
                // Recording the state here gives the callback a baseline, so it only refreshes the
                // UI on a real change.
                connected = 0;
                show = true;
                return show;
            }

            connected = 1;
            show = false;
            return show;
        }

        private void RegisterCB()
        {
            if (registered)
            {
                return;
            }

            registered = true;

            FSLogger.Info(MyName + " RegisterCB start");
            WocConnMgr.GetInstance()?.RegisterWocConnectedNotification(OnWocConnectionChanged);
            FSLogger.Info(MyName + " RegisterCB end");
        }

        private static bool IfWocConnected()
        {
            // If the manager or its list is null, wocCount is null and the lifted comparison "null
            // >= 1" is false, so that case counts as not connected.
            var wocCount = WocConnMgr.GetInstance()?.ConnectedWocs?.Count;
            if (wocCount >= 1)
            {
                FSLogger.Info("WirelessOneConnectChecker Wireless One Connect connected");
                return true;
            }

            FSLogger.Info("WirelessOneConnectChecker Wireless One Connect Not connected");
            return false;
        }

        /// <summary>
        /// The isConnected argument is ignored; the state is recomputed from the connected list
        /// instead. Example: connected is 1 and a second device connects, it stays 1 and nothing is
        /// sent. If the last device disconnects, it becomes 0 and "add-woc-devices" is refreshed.
        /// Exceptions are logged and not passed back to the notifier.
        /// </summary>
        public static void OnWocConnectionChanged(ref Woc woc, bool isConnected)
        {
            FSLogger.Info("WirelessOneConnectChecker OnWocConnectionChanged");

            try
            {
                FSLogger.Info("WirelessOneConnectChecker name " + woc.Name + "id " + woc.Id + "pairable " + woc.Pairable.ToString());
                int beforeConnected = connected;
                connected = 0;

                if (IfWocConnected())
                {
                    connected = 1;
                }

                if (connected != beforeConnected)
                {
                    FSLogger.Info("WirelessOneConnectChecker need update card");
                    RequestUpdateUI("add-woc-devices");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("WirelessOneConnectChecker Exception : " + e.ToString());
            }

        }

    }
    internal class AICustomizationModeChecker : ConditionChecker
    {
        const string AITECH_ENABLE_VCONF = "db/aitech/enable";
        const string AI_CUSTOMIZATION_SELECTION_VCONF = "db/menu/ai/custom_picture";

        public AICustomizationModeChecker()
        {
            expireDays = SuggestionDefine.ONE_MONTH_DAYS;
        }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");

            if (!base.Check())
            {
                show = false;
                return show;
            }

            // Any non-zero option means a customization mode has already been chosen, so the
            // suggestion is hidden before the enable flag is even read.
            var option = CommonUtil.GetIntVconfKeyValue(AI_CUSTOMIZATION_SELECTION_VCONF);

            if (option != 0)
            {
                FSLogger.Info($"{MyName} AI Customization Mode selected {option}, hide");
                show = false;
                return show;
            }

            bool isSet;
            CommonUtil.GetVconfBool(AITECH_ENABLE_VCONF, false, out isSet);
            // Shows only when no customization option is selected and the AI feature flag is true.
            if (isSet)
            {
                FSLogger.Info($"{MyName} aitechEnabled selected {option}, show");
                show = true;
            }
            else
            {
                FSLogger.Info(MyName + " aitech not Enabled,  hide");
                show = false;
            }

            return show;
        }
    }

    internal class QSymphonyChecker : ConditionChecker
    {
        /// <summary>
        /// Event type that the callback treats as "speaker list changed"; every other event type is
        /// ignored.
        /// </summary>
        const int SSCSERVICE_SCL_UPDATE = 0x01020050;

        /// <summary>
        /// Shared across instances. It is null until the first Check or update event; -1 means
        /// GetSpeakerNum failed.
        /// </summary>
        static int? speakerNum = null;
        static bool registered = false;

        public QSymphonyChecker()
        {
            expireDays = SuggestionDefine.ONE_MONTH_DAYS;
        }

        ~QSymphonyChecker()
        {
            if (registered)
            {
                SSCBridgeAPI.SSCServiceNotify -= SSCServiceEventCallback;
            }
        }

        private void RegisterCB()
        {
            if (registered)
            {
                return;
            }

            registered = true;

            FSLogger.Info("[MENU PERF] " + MyName + " register SSCBridgeAPI start");
            SSCBridgeAPI.SSCServiceNotify += SSCServiceEventCallback;
            FSLogger.Info("[MENU PERF] " + MyName + " register SSCBridgeAPI end");
        }

        public override bool Check()
        {
            if (!base.Check())
            {
                show = false;
                return false;
            }

            RegisterCB();

            // The bridge is queried only the first time; after that the callback keeps the value
            // current, so later Checks reuse the cache.
            if (!speakerNum.HasValue)
            {
                speakerNum = GetSpeakerNum();
            }

            FSLogger.Info($"{MyName} SpeakerNum {speakerNum!.Value}");

            // A failed read (-1) counts the same as zero speakers, so the card is hidden.
            if (speakerNum.Value > 0)
            {
                show = true;
                return true;
            }

            show = false;
            return show;
        }

        private void SSCServiceEventCallback(object sender, SSCServiceEvent e)
        {
            FSLogger.Info(MyName + " ==== ssc event cb ====");

            try
            {
                FSLogger.Info(MyName + " SSCServiceEventCallback DataLen: " + e.DataLen.ToString());
                int eventType = (int)e.EventType;
                FSLogger.Info(MyName + " SSCServiceEventCallback EventType: " + eventType.ToString());

                // Events that arrive while the app is terminating are dropped, so no UI update is
                // requested.
                if (CurrentState.CurrentMode == AppStatus.ContextManager_Terminate)
                {
                    FSLogger.Info(MyName + " App terminate");
                    return;
                }

                if (eventType == SSCSERVICE_SCL_UPDATE)
                {
                    // A count that was never read is treated as -1, so the first update event that
                    // finds speakers counts as a transition.
                    int beforeSpeakerNum = speakerNum.HasValue ? speakerNum.Value : -1;
                    speakerNum = GetSpeakerNum();
                    FSLogger.Info($"{MyName} beforeSpeakerNum {beforeSpeakerNum} SpeakerNum: {speakerNum.Value}");
                    // Refreshes only when crossing between "none" (≤0, including -1) and "some".
                    // For example, 2→3 does nothing, 0→1 refreshes and 1→-1 refreshes.
                    if ((beforeSpeakerNum <= 0 && speakerNum > 0) || (beforeSpeakerNum > 0 && speakerNum <= 0))
                    {
                        FSLogger.Info(MyName + " need update card");
                        RequestUpdateUI("Q-symphoney-setup");
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }
        }

        private int GetSpeakerNum()
        {
            FSLogger.Info(MyName + " GetSpeakerNum start");
            try
            {
                int listCount;
                SSCBridgeAPI.GetSCL(out listCount);
                FSLogger.Info(MyName + " listCount : " + listCount.ToString());
                // This is the count reported by GetSCL; -1 is returned only when that call throws.
                return listCount;
             }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return -1;
        }
    }


    internal class MultiControlChecker : ConditionChecker
    {
        public MultiControlChecker()
        {
            expireDays = SuggestionDefine.ONE_MONTH_DAYS;
        }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");

            if (!base.Check())
            {
                show = false;
                return false;
            }

            // Visibility depends only on the monitor-model flag once the base gates pass.
            if (CommonFlag.MonitorFlag)
            {
                FSLogger.Info(MyName + " show for monitor model");
                show = true;
                return true;
            }
            else
            {
                FSLogger.Info(MyName + " hide for non-monitor model");
                show = false;
                return false;
            }
        }

    }

    /// <summary>
    /// This checker and the similar ones below add no condition of their own beyond a log line; the
    /// result comes entirely from AppearAfterOOBEChecker.
    /// </summary>
    internal class AccessibilityChecker : AppearAfterOOBEChecker
    {
        public AccessibilityChecker()
        { }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            return base.Check();
        }
    }

    internal class MenuStyleChecker : AppearAfterOOBEChecker
    {
        public MenuStyleChecker()
        { }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            return base.Check();
        }
    }

    internal class DailyBoardChecker : ConditionChecker
    {
        /// <summary>
        /// True means the board was already enabled at least once, which makes the suggestion
        /// unnecessary.
        /// </summary>
        const string DAILYBOARD_ENABLED_VCONF = "db/ambient_info/oobe_enabled_first_time";
        public DailyBoardChecker()
        {
            // Uses the four-month window instead of the one month used by most feature checkers.
            expireDays = SuggestionDefine.FOUR_MONTHS_DAYS;
        }
        /// <summary>
        /// The logic is inverted compared with the other vconf checkers: the card shows while the
        /// flag is still false.
        /// </summary>
        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            if (!base.Check())
            {
                show = false;
                return show;
            }

            bool OOBEEnabled;
            CommonUtil.GetVconfBool(DAILYBOARD_ENABLED_VCONF, false, out OOBEEnabled);
            if (OOBEEnabled)
            {
                FSLogger.Info(MyName + " dailyboard turned on before, hide");
                show = false;
            }
            else
            {
                FSLogger.Info(MyName + " dailyboard not turned on before, show");
                show = true;
            }

            return show;
        }
    }

    internal class GameChecker : AppearAfterOOBEChecker
    {
        public GameChecker()
        { }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            return base.Check();
        }
    }

    internal class SmartCalibrationChecker : AppearAfterOOBEChecker
    {
        public SmartCalibrationChecker()
        { }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            return base.Check();
        }

    }

    internal class TipsAndUserGuideChecker : AppearAfterOOBEChecker
    {
        public TipsAndUserGuideChecker()
        { }

        public override bool Check()
        {
            FSLogger.Info(MyName + " Check");
            return base.Check();
        }
    }
}
