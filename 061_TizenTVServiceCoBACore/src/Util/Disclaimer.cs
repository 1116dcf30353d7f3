/*
 * Keeps a cached copy of the user's disclaimer agreement flags and drives the setup screens that
 * collect them. The cache is parsed from the DisclaimerAgree JSON config string when the singleton
 * is built. It is replaced whenever the config adapter reports a change to that key. Only when the
 * new data really differs is every still-alive, weakly held listener notified through the event
 * manager. The query methods read agreement flags from the cache, CheckDisclaimerRevised shows a
 * one-shot message box driven by config keys, and Launch dispatches to a setup app, some paths
 * showing a region block toast instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using UIFW = Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed class Disclaimer : Singleton<Disclaimer>, IConfigIntListener, IConfigStrListener
    {
        public enum LaunchType
        {
            SmartHubSetup,
            TvSetup,
            NetworkSetup,
            OtherSetup,
            // 009: the sign-in tile opens the Smart Hub setup.
            Default = SmartHubSetup,
        }

        /// <summary>
        /// Null when parsing throws or yields nothing; then both agreement queries return false,
        /// except that the SDK emulator always counts as agreed.
        /// </summary>
        private DisclaimerAgreeData DisclaimerDataCache = null;
        /// <summary>
        /// Listeners are held weakly, so registering does not keep them alive; the list doubles as
        /// the lock object for every read and write.
        /// </summary>
        private List<WeakReference<IDisclaimerChangedListener>> listDisclaimerChangedNotify =
        new List<WeakReference<IDisclaimerChangedListener>>();


        public void RegisterEventHandler(IDisclaimerChangedListener handler)
        {
            lock (this.listDisclaimerChangedNotify)
            {
                listDisclaimerChangedNotify.Add(new WeakReference<IDisclaimerChangedListener>(handler));
                FSLogger.DebugC("RegisterEventHandler %s1 Total : %d1", listDisclaimerChangedNotify.Count, handler.ToString());

            }
        }

        public void UnregisterEventHandler(IDisclaimerChangedListener handler)
        {
            lock (this.listDisclaimerChangedNotify)
            {
                // Matching is by reference to the target, so a handler registered twice is removed
                // by a single call.
                listDisclaimerChangedNotify.RemoveAll(item => item.Get<IDisclaimerChangedListener>() == handler);
                // Entries whose target can no longer be resolved are pruned here as well, keeping
                // the list from growing with dead references.
                listDisclaimerChangedNotify.RemoveAll(item => item.Get<IDisclaimerChangedListener>() == null);
                FSLogger.DebugC("UnregisterEventHandler %s1 Total : %d1", listDisclaimerChangedNotify.Count, handler.ToString());
            }
        }

        public void CheckDisclaimerRevised()
        {
            int IsDisclaimerRevised;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IsDisclaimerNeedRevise, out IsDisclaimerRevised);

            // Any nonzero value of the revise flag triggers the message box; zero means nothing to
            // show.
            if (IsDisclaimerRevised != 0)
            {
                int revisedCount;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DisclaimerRevisedCount, out revisedCount);
                string bannerUrl;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.BannerUrl, out bannerUrl);


                string markTitle = ResourceCommon.Text(ResourceCommon.TextType.COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE);
                string markContent = null;
                // Exactly one revised term uses a fixed string; any other count uses a template,
                // e.g. revisedCount 3 turns "{0}" into "3".
                if (revisedCount == 1)
                {
                    markContent = ResourceCommon.Text(ResourceCommon.TextType.TV_SID_EDEN_1_TERM_BEEN_UPDATED);
                }
                else
                {
                    // The null-conditional leaves markContent null if the template text is null,
                    // instead of throwing.
                    markContent = ResourceCommon.Text(ResourceCommon.TextType.TV_SID_EDEN_MIX_TERMS_UPDATED)?.Replace("{0}", revisedCount.ToString());
                }
                if (!string.IsNullOrEmpty(bannerUrl))
                {
                    // String concatenation treats a null markContent as empty, so the result is
                    // then "\n" followed by the URL.
                    markContent = markContent + "\n" + bannerUrl;
                }

                FSLogger.DebugC("Show DisclaimerRevised MessageBox.");
                FSLogger.DebugC("[content] %s1", markTitle);
                FSLogger.DebugC("[detail] %s1", markContent);

                List<Button> btnLs = new List<Button>();
                btnLs.Add(new Button(ResourceCommon.Text(ResourceCommon.TextType.Ok), OnRevisedBtnOk));

                // One OK button at index 0; pressing it runs OnRevisedBtnOk, which opens home
                // settings with task=revised.
                new MessageBox("", markTitle, markContent, btnLs, 0).Show();

                // Clearing the flag after showing the box keeps it from appearing again until the
                // flag is set nonzero once more.
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.IsDisclaimerNeedRevise, 0);
            }
        }

        public bool IsDisclaimerAgreeViewing()
        {
            if (DisclaimerDataCache == null || DisclaimerDataCache.viewing == null)
            {
                return false;
            }
            FSLogger.DebugC("DisclaimerAgree.viewing: %s1", DisclaimerDataCache.viewing);

            // ToUpperInvariant makes the match case-insensitive, so "true", "True" and "TRUE" all
            // count as viewing agreed.
            return DisclaimerDataCache.viewing.ToUpperInvariant().Equals("TRUE");
        }

        public bool IsDisclaimerAgreeDefault()
        {
            // The emulator short-circuits before the cache is checked, so LaunchSmartHubSetup
            // never opens the wizard there.
            if (FSSystemProperty.IsSdkEmulator)
            {
                FSLogger.DebugC("IsSdkEmulator, IsDisclaimerAgreeDefault return true");
                return true;
            }

            if (DisclaimerDataCache == null || DisclaimerDataCache.tnc == null || DisclaimerDataCache.pp == null)
            {
                return false;
            }

            FSLogger.DebugC("DisclaimerAgree.tnc: %s1, pp: %s2", DisclaimerDataCache.tnc, DisclaimerDataCache.pp);
            // Both terms (tnc) and privacy (pp) must read true; either one missing or any other
            // text means not agreed.
            return DisclaimerDataCache.tnc.ToUpperInvariant().Equals("TRUE") && DisclaimerDataCache.pp.ToUpperInvariant().Equals("TRUE");
        }

        public bool Launch(LaunchType type, string actionType = null, string application = null, Dictionary<string, string> payload = null)
        {
            FSLogger.DebugC("type: %s1", type);
            switch(type)
            {
                case LaunchType.SmartHubSetup:
                    return LaunchSmartHubSetup();

                case LaunchType.TvSetup:
                    return LaunchTvSetup();

                case LaunchType.NetworkSetup:
                    return LauncherNetworkSetup();

                case LaunchType.OtherSetup:
                    // OtherSetup without a payload falls through to false, the same result as an
                    // unknown type, and nothing is launched.
                    if (payload != null)
                    {
                        return LaunchOtherSetup(actionType, application, payload);
                    }
                    break;
                default:
                    break;
            }
            return false;
        }

        internal bool ShowCISBlock()
        {
            int isCISBlock = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IsCISNotSupported, out isCISBlock);
            FSLogger.DebugC("cisBlock: %d1", isCISBlock);
            // Only the value 2 blocks; any other value, including the 0 left when the read fails,
            // returns false with no toast.
            if (isCISBlock != 2)
            {
                return false;
            }

            string deviceName = ResourceHelper.Text("REP.DEVICE.TV");
            // If the custom device string lookup throws, the generic device name read above stays
            // in place and the toast is still shown.
            try
            {
                String deviceNameSid = TV.System.Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                deviceName = ResourceHelper.Text(deviceNameSid);
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            string Message = string.Format(ResourceHelper.Text("TV_SID_HOME_MIX_CBAUG_SOME_FEATURES_NOT_SUPPORTED_REGION"), deviceName);
            ToastPopup toast = new ToastPopup(Message);
            toast.Show();
            return true;
        }
        private Disclaimer()
        {
            // The cache is loaded before the change listeners are registered, so change events
            // compare against real data.
            DisclaimerDataCache = GetDisclaimerAgree();

            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.DisclaimerAgree, this as IConfigStrListener);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.IsDisclaimerNeedRevise, this as IConfigIntListener);
        }

        /// <summary>
        /// Unregistering here removes this instance from the config adapter's listener lists when
        /// the object is finalized.
        /// </summary>
        ~Disclaimer()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.DisclaimerAgree, this as IConfigStrListener);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.IsDisclaimerNeedRevise, this as IConfigIntListener);
        }

        private void NotifyDisclaimerAgreeChanged()
        {
            // Live targets are copied under the lock and then notified outside it, so a listener
            // that registers or unregisters while handling the event does not block on the lock.
            List<IDisclaimerChangedListener> list = new List<IDisclaimerChangedListener>();
            lock (this.listDisclaimerChangedNotify)
            {
                foreach (WeakReference<IDisclaimerChangedListener> wr in this.listDisclaimerChangedNotify)
                {
                    wr.TryGetTarget(out IDisclaimerChangedListener listener);
                    if (listener != null)
                    {
                        list.Add(listener);
                    }
                }
            }

            using (new CheckTime("Notifying DisclaimerAgree Changed Event"))
            {
                foreach (var listener in list)
                {
                    // Each listener gets its own event; foreach gives each iteration a fresh
                    // variable, so every lambda calls the listener it captured.
                    FSEventManager.Send<FSEventManager.Object>((o) => listener.OnDisclaimerChanged(null), new FSEventManager.Object(null));
                }
            }
        }

        void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("VConf Changed: [%s1] => [%s2]", key, changedValue);
            if (key == FSConfigAdapter.StrKey.DisclaimerAgree)
            {
                // Listeners are notified only when the parsed value differs from the cache, so
                // rewriting identical JSON is silent.
                if (UpdateDisclaimerDataCache(changedValue))
                {
                    NotifyDisclaimerAgreeChanged();
                }
            }
        }

        private bool UpdateDisclaimerDataCache(string changedValue)
        {
            bool updated = false;
            if(changedValue == null)
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DisclaimerAgree, out changedValue);
            }
            using (new CheckTime("Compare disclaimer data is updated"))
            {
                DisclaimerAgreeData comparing = JsonMap.Deserialize<DisclaimerAgreeData>(changedValue);
                // Trace: cache and new value both non-null means updated only if a field differs;
                // exactly one null means updated.
                updated = !(DisclaimerDataCache != null && comparing != null) || !DisclaimerDataCache.Equals(comparing);
                // Both null means no change, which the expression above would otherwise report as
                // an update.
                if (DisclaimerDataCache == null && comparing == null)
                {
                    updated = false;
                }

                FSLogger.DebugC("updated:%s1", updated ? "T" : "F");
                if (updated)
                {
                    DisclaimerDataCache = comparing;
                }
            }

            return updated;
        }

        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.DebugC("VConf Changed: [%s1] => [%d1]", key, changedValue);
            if (key == FSConfigAdapter.IntKey.IsDisclaimerNeedRevise)
            {
                if (changedValue != 0)
                {
                }
            }
        }

        private void OnRevisedBtnOk()
        {
            FSLogger.InfoC("Launching Home Setting MessageBox.");
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("task", "revised");
            AppLauncher.LaunchApp("org.tizen.homesetting", payload, false);
        }

        class DisclaimerAgreeData
        {
            /// <summary>
            /// String == compares values in C#, so two separately parsed copies with equal text
            /// compare equal; a null argument would throw.
            /// </summary>
            public bool Equals(DisclaimerAgreeData comparedData)
            {
                return pp == comparedData.pp &&
                pp_sub1 == comparedData.pp_sub1 &&
                rm == comparedData.rm &&
                rm_pn == comparedData.rm_pn &&
                service_request == comparedData.service_request &&
                syncplus == comparedData.syncplus &&
                tnc == comparedData.tnc &&
                viewing == comparedData.viewing &&
                voice_new == comparedData.voice_new &&
                voice_service == comparedData.voice_service;
            }
            public string pp { get; set; } = null;
            public string pp_sub1 { get; set; } = null;
            public string rm { get; set; } = null;
            public string rm_pn { get; set; } = null;
            public string service_request { get; set; } = null;
            public string syncplus { get; set; } = null;
            public string tnc { get; set; } = null;
            public string viewing { get; set; } = null;
            public string voice_new { get; set; } = null;
            public string voice_service { get; set; } = null;
        }

        private DisclaimerAgreeData GetDisclaimerAgree(string data = null)
        {
            try
            {
                // A null argument means "read the current config value", which is how the
                // constructor calls it.
                if(data == null)
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DisclaimerAgree, out data);
                }
                return JsonMap.Deserialize<DisclaimerAgreeData>(data);
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);

                return null;
            }
        }

        private bool LauncherNetworkSetup()
        {
            // When the region block toast is shown, true is returned although no wizard is
            // launched.
            if(ShowCISBlock())
            {
                return true;
            }

            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                { "type", "SMARTHUB_SETUP" },
                { "start_page", "SystemSetupNetworkUG-efl" },
                { "__K_RELOCATE_BELOW", DB.PACKAGE_NAME }
            };
            AppLauncher.LaunchApp("org.tizen.wizard", payload, false);
            return true;
        }

        private bool LaunchSmartHubSetup()
        {
            if(ShowCISBlock())
            {
                return true;
            }
            // False tells the caller that setup was skipped because both terms are already agreed.
            if (IsDisclaimerAgreeDefault())
            {
                return false;
            }
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                { "type", "SMARTHUB_SETUP" },
                { "__K_RELOCATE_BELOW", DB.PACKAGE_NAME }
            };
            AppLauncher.LaunchApp("com.quavilor.tv.wizard", payload, false);
            return true;
        }

        /// <summary>
        /// Unlike the Smart Hub and network paths, TV setup never checks the region block.
        /// </summary>
        private bool LaunchTvSetup()
        {
            Dictionary<string, string> payload = new Dictionary<string, string>
            {
                {"type", "TV_SETUP" },
                {"__K_RELOCATE_BELOW", DB.PACKAGE_NAME}
            };
            AppLauncher.LaunchApp("org.tizen.wizard", payload, false);
            return true;
        }

        private bool LaunchOtherSetup(string actionType = null, string application = null, Dictionary<string, string> payload = null)
        {
            FSLogger.DebugC("actionType:%s1 / application:%s2", actionType, application);
            // The application id and payload are passed through unchanged; this path always
            // returns true.
            AppLauncher.LaunchApp(application, payload, false);
            return true;
        }
    }
}
