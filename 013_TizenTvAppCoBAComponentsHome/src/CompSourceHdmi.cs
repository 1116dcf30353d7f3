/*
 * Represents an HDMI input as a home tile whose title and AnyNet+ menu follow the
 * soundbar/receiver state. Run records whether the tile came from a hotplug, registers a soundbar
 * callback and computes the receiver state before the base run; OnExit unregisters that callback.
 * Receiver state is read on a parallel task, and only changed flags trigger element and item
 * updates, which are sent back through FSEventManager. DoSourceChange can first power-sync the
 * device under a timeout, then switches input. Other overrides answer capability queries about the
 * device, the provider setup, AnyNet+ and the USB input port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    // **************************************************************
    // CompSourceHdmi
    // **************************************************************
    public class CompSourceHdmi : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.hdmi";

        /// <summary>
        /// <para>
        /// depends on AnynetPlus<br/>
        /// <b>true</b> - AnynetPlus receiver state<br/>
        /// <b>false</b> - Not AnynetPlus receiver state
        /// </para>
        /// </summary>
        internal bool IsShowReceiverTitle { get; set; } = false;

        /// <summary>
        /// The underlying field is set only in Run, from the tile's user data.
        /// </summary>
        public bool FromHotplug => fromHotplug;
        /// <summary>
        /// The delegate is kept so that the exact same instance can be unregistered in OnExit.
        /// </summary>
        SourceSoundbarManager.SoundbarStateChangedCallback delegateSoundbarStateChanged = null;

        bool fromHotplug = false;
        /// <summary>
        /// This flag is written by the background task in UpdateReceiverState and read by
        /// IsAnynetPlusMenuSupported.
        /// </summary>
        bool isShowAnynetPlusMenu = false;

        /// <summary>
        /// This config key is read as an int, and only the value 1 counts as enabled.
        /// </summary>
        private const string VCONF_CEC_ONOFF = "db/menu/system/hdmicec/on_off";

        public CompSourceHdmi(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceHdmiElement(this)
            };

            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceHdmi), parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            FSLogger.InfoC(string.Format("Run:[{0}]", ID));

            // If the user data is not a string, fromHotplug keeps its previous value.
            if (UserData() is string userData)
            {
                FSLogger.InfoC(string.Format("  my user data : [{0}]", userData));
                // The tile counts as hotplugged only when the user data equals HOTPLUG_POSTFIX
                // exactly.
                fromHotplug = userData == Globals.HOTPLUG_POSTFIX;
                if (fromHotplug == true)
                    FSLogger.ErrorC(String.Format("  AddToHome from Hotplug : [{0}]   fromHotplug:[{1} | {2}]", ID, (fromHotplug == true ? "T" : "F"), (FromHotplug == true ? "T" :  "F"))); 
            }

            delegateSoundbarStateChanged = new SourceSoundbarManager.SoundbarStateChangedCallback(OnSoundbarStateChanged);
            Singleton<SourceSoundbarManager>.GetInstance().RegisterCallback(delegateSoundbarStateChanged);

            // The receiver state is refreshed before base.Run, but the refresh itself runs
            // asynchronously.
            UpdateReceiverState();

            base.Run(syncCount);
        }
        public override void OnExit()
        {
            // The null check together with the reset keeps a repeated OnExit from unregistering
            // twice.
            if (delegateSoundbarStateChanged != null)
            {
                Singleton<SourceSoundbarManager>.GetInstance().UnregisterCallback(delegateSoundbarStateChanged);
                delegateSoundbarStateChanged = null;
            }
            base.OnExit();
        }

        private void OnSoundbarStateChanged(Dictionary<SourceType, SourceSoundbarManager.SoundbarStateChanged> changedList)
        {
            FSLogger.InfoC($"[{ID}] OnSoundbarStateChanged");

            UpdateReceiverState();
        }

        public override void UpdateSourceInfo(SourceInfo sourceInfo, bool updateElement = false)
        {
            base.UpdateSourceInfo(sourceInfo, updateElement);

            // After the base has stored the new source info, the soundbar manager is asked to
            // refresh.
            Singleton<SourceSoundbarManager>.GetInstance().Update();
        }

        private void UpdateReceiverState()
        {
            // The old flags are captured first so the new soundbar state can be compared against
            // them on the worker thread.
            FSParallelThread.Task((o) =>
            {
                bool oldReceiverState = IsShowReceiverTitle;
                bool oldMenuState = isShowAnynetPlusMenu;

                // The soundbar state is looked up by this tile's SourceType.
                Singleton<SourceSoundbarManager>.GetInstance().GetSoundbarState(SourceInfo.SourceType, out SourceSoundbarManager.SoundbarState soundbarState);
                IsShowReceiverTitle = soundbarState.ReceiverTitleFlag;
                isShowAnynetPlusMenu = soundbarState.ShowAnynetPlusMenu;

                bool receiverTitleFlagChanged = oldReceiverState != IsShowReceiverTitle;
                bool isShowAnynetPlusMenuChanged = oldMenuState != isShowAnynetPlusMenu;
                FSLogger.InfoC($"[{ID}] IsShowReceiverTitle [{(oldReceiverState ? "T" : "F")} -> {(IsShowReceiverTitle ? "T" : "F")}]");
                FSLogger.InfoC($"[{ID}] isShowAnynetPlusMenu [{(oldMenuState ? "T" : "F")} -> {(isShowAnynetPlusMenu ? "T" : "F")}]");

                // UI work happens only when a flag flips. For example, if the title goes from F to
                // T and the menu stays the same, only element.Update and UpdateItem run.
                if (receiverTitleFlagChanged || isShowAnynetPlusMenuChanged)
                {
                    // The element and item updates are queued through FSEventManager.Send instead
                    // of running on the parallel task.
                    FSEventManager.Send((oo) =>
                    {
                        CompSourceElementBase element = CurrentElement as CompSourceElementBase;
                        if (element != null)
                        {
                            FSLogger.InfoC($"[{ID}] Update (Menu Changed|{(isShowAnynetPlusMenuChanged ? "T" : "F")}, Title Changed|{(receiverTitleFlagChanged ? "T" : "F")})");
                            if (isShowAnynetPlusMenuChanged)
                            {
                                element.UpdateMenu();
                            }
                            if (receiverTitleFlagChanged)
                            {
                                element.Update();
                            }
                            UpdateItem();
                        }
                    }, new FSEventManager.Object(null));
                }

                return null;
            }, null, false);
        }

        public override void DoSourceChange()
        {
            if (SourceInfo == null)
                throw new Exception("Invalid Source Info : [" + ID + "]");

            // Power sync is attempted only when the device has an activity index of zero or more.
            // The source type's numeric value is used as the argument.
            if (SourceInfo.MbrActivityIndex >= 0)
            {
                bool bResult = FSTimeoutCall.Run<object>((o) =>
                {
                    Mbr.Powersync(Convert.ToInt32(SourceInfo.SourceType));
                });
                // A timeout is logged and the input switch still continues.
                if (!bResult)
                {
                    FSLogger.ErrorC("Timeout - Mbr.Powersync");
                }
            }

            CompSourceHdmiElement element = CurrentElement as CompSourceHdmiElement;
            string srcType = SourceInfo.SourceType.ToString();
            // When the ADDITIONAL_INFO condition is set, resources are looked up under that
            // condition's name instead of the source type.
            if (SourceInfo.Conditions.HasFlag(SourceCondition.ADDITIONAL_INFO))
            {
                srcType = SourceCondition.ADDITIONAL_INFO.ToString();
            }

            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, srcType, out Tuple<string /* name */, string/* icon */, string/* info */, string, string /* app id */> resourceInfo);

            string instanceId = InstanceID;
            string sourceName = SourceInfo.DetectedName == null ? resourceInfo.Item1 : SourceInfo.SourceType.ToString();   // DetectedName 이 있으면 SourceType 이름을 우선
            // The element's icon path is preferred, and the resource icon is used when it is null.
            string sourceIconPath = element?.sourceIconPath;
            if (sourceIconPath == null)
                sourceIconPath = resourceInfo.Item2;

            CompSourceCommon.ChangeSource(instanceId, new Tuple<string, string>(sourceName, sourceIconPath), element?.prefixTitle, IsSupportMSLayer);
        }
        public override bool HasMbrAbility()
        {
            //checking the connected external device, Hasability return value would be true or false.

            if (!SourceManager.GetInstance().IsMbrSupported())
                return false;

            try
            {
                // A failed detection query returns false. Otherwise only "unknown" or "no_need"
                // return true, and any other state returns false.
                if (!SourceManager.GetInstance().GetHdmiDetectionState(SourceInfo.SourceType, out string sState))
                    return false;

                FSLogger.InfoC($"HDMI Detection State : {sState}");
                return sState == "unknown" || sState == "no_need";
            }
            catch (Exception e)
            {
                // Exceptions are logged and turned into a false result.
                FSLogger.Exception(e);
            }
            return false;
        }
        public override bool IsEditable()
        {
            return true;
        }
        public override bool IsAnynetPlusMenuSupported()
        {
            // Both the CEC config value 1 and the soundbar-derived menu flag are required.
            FSConfigAdapter.GetInstance().GetConfigInt(VCONF_CEC_ONOFF, out int onOff);
            return onOff == 1 && isShowAnynetPlusMenu;
        }
        public override bool IsSetUpTVAvailable()
        {
            if (!SourceManager.GetInstance().IsMbrSupported())
                return false;

            // The source must be a cable box and provider settings must exist; otherwise setup is
            // unavailable.
            if (!SourceManager.GetInstance().IsCableBox(SourceInfo) || !SourceManager.GetInstance().HasProviderSetting())
                return false;

            if (!SourceData.GetInstance().IsServiceProviderOn)
                return false;

            SourceManager.GetInstance().GetProviderSourceType(out SourceType providerType);
            FSLogger.InfoC("Provider SourceType : %s1", FSLogger.GetEnumName(providerType));
            FSLogger.InfoC("Current SourceType : %s1", FSLogger.GetEnumName(SourceInfo.SourceType));

            // Only HDMI_1 to HDMI_8 qualify, and only when they are not the provider's own port.
            // For example, with the provider on HDMI_2, HDMI_1 returns true and HDMI_2 returns
            // false.
            switch (SourceInfo.SourceType)
            {
                case SourceType.HDMI_1:
                case SourceType.HDMI_2:
                case SourceType.HDMI_3:
                case SourceType.HDMI_4:
                case SourceType.HDMI_5:
                case SourceType.HDMI_6:
                case SourceType.HDMI_7:
                case SourceType.HDMI_8:
                    return providerType != SourceInfo.SourceType;

                default:
                    return false;
            }
        }


        public override bool IsUsbInputPortSetUp()
        {
            // Unlike the DisplayPort tile, this accepts both DISPLAY_PORT and HDMI categories. A
            // null SourceInfo fails both checks.
            return FSSystemProperty.IsSignage == false && CompSourceCommon.IsUsbInputPortSetUpSupport
                && (SourceInfo?.SourceCategory == SourceCategory.DISPLAY_PORT || SourceInfo?.SourceCategory == SourceCategory.HDMI);
        }
        public string Title()
        {
            CompSourceHdmiElement element = CurrentElement as CompSourceHdmiElement;
            // Returns null when the current element is not a CompSourceHdmiElement.
            return element?.title;
        }
    }
    // **************************************************************
}
