/*
 * Static helpers around the TV service layer for channel lists. Service records are queried
 * through one shared navigation object with a common field list, either batched by id for
 * ChannelCache or one id at a time. Localized names come from a shared service-data utility. The
 * remaining helpers decide display details: Astra operator checks and the color preset derived
 * from them, the picture-in-picture setting, and which lock state a channel item shows.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using static Tizen.TV.Broadcast.TVService.TVServiceAPI;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.ChannelList.Common
{
    public class ChannelUtils
    {
	    public const int PREDEFINED_RCN_MIN = 1;
	    public const int PREDEFINED_RCN_MAX = 99;

        /// <summary>
        /// Created once at type initialization and shared by all calls. Dispose nulls them, after
        /// which the query methods below cannot be used.
        /// </summary>
        private static IServiceDataUtility serviceDataUtility = TVServiceAPI.Instance().CreateServiceDataUtility(Profile.Classical, 0);
        private static IServiceNavigation serviceNavigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Classical, 0);
        private static readonly string PIPVconfKey = "db/menu/picture/pip/onoff";

        public static void Dispose()
        {
            Logger.Debug("");
            serviceDataUtility?.Dispose();
            serviceDataUtility = null;
            serviceNavigation?.Dispose();
            serviceNavigation = null;
        }

        /// <summary>
        /// Builds a fresh criteria object on each call, so Where clauses added by one query never
        /// carry into another.
        /// </summary>
        static CriteriaHelper CriteriaFetch() {
            var criteria = new CriteriaHelper();
            criteria.Fetch(CriteriaField.ServiceId);
            criteria.Fetch(CriteriaField.ServiceName);
            criteria.Fetch(CriteriaField.ServiceMode);
            criteria.Fetch(CriteriaField.OriginalServiceName);
            criteria.Fetch(CriteriaField.ServiceNumber);
            criteria.Fetch(CriteriaField.SlotOrder);
            criteria.Fetch(CriteriaField.VirtualMajorNumber);
            criteria.Fetch(CriteriaField.SourceId);
            criteria.Fetch(CriteriaField.ChannelBlind);
            criteria.Fetch(CriteriaField.ChannelHidden);
            criteria.Fetch(CriteriaField.PtcNumber);
            criteria.Fetch(CriteriaField.PresetIndex);
            criteria.Fetch(CriteriaField.PmtPid);
            criteria.Fetch(CriteriaField.AudioPidSelected);
            criteria.Fetch(CriteriaField.Rating);
            criteria.Fetch(CriteriaField.ParentalRatingRegionCode);
            criteria.Fetch(CriteriaField.ServiceStreamType);
            criteria.Fetch(CriteriaField.IsExternLocked);
            criteria.Fetch(CriteriaField.IsPincodeLocked);
            return criteria;
        }

	    internal static ServiceData GetServiceData(ulong serviceId)
	    {
            var criteria = CriteriaFetch();
            return GetServiceData(serviceId, criteria);
	    }

        /// <summary>
        /// Mutates the passed criteria with the id filter and the navigation mode: all services,
        /// sorted by virtual major number. Returns the first match, or null when none is found.
        /// </summary>
        internal static ServiceData GetServiceData(ulong serviceId, CriteriaHelper criteria)
        {
            criteria.Where(CriteriaField.ServiceId, serviceId);
             NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria, NavigationSortMode.VirtualchMajor);

			var services = new List<ServiceData>();
            Logger.Debug("get...");
            serviceNavigation.GetServiceList(criteria, services);
            Logger.Debug($"found {services.Count} services");
            if (services.Count > 0)
            {
                return services[0];
            }
            return null;
        }

        internal static ServiceData GetAdditionalServiceData(ulong serviceId)
        {
            var criteria = CriteriaFetch();
            criteria.Fetch(CriteriaField.Rating);
            criteria.Fetch(CriteriaField.ParentalRatingRegionCode);
            return GetServiceData(serviceId, criteria);
        }

        /// <summary>
        /// Results come back in the navigation sort order, not in the order of the input list. Ids
        /// without a matching service are simply missing, which is why ChannelCache rebuilds its
        /// result in its own input order.
        /// </summary>
        internal static List<ServiceData> GetServicesData(List<ulong> services)
	    {
            var criteria = CriteriaFetch();
            criteria.WhereIn(CriteriaField.ServiceId, services);
             NavigationModeHelper.GetNavigationCriteria(NavigationMode.All, ref criteria, NavigationSortMode.VirtualchMajor);
            var slist = new List<ServiceData>(services.Count);
            Logger.Debug("get...");
            serviceNavigation.GetServiceList(criteria, slist);
            Logger.Debug($"found {slist.Count} services");
            return slist;
	    }

        internal static string GetMultilanguageServiceName(ServiceData serviceData)
        {
            Logger.Debug("CreateServiceDataUtility");
            var serviceName = "";
            Logger.Debug("GetMultilanguageServiceName start");
            if (!serviceDataUtility.GetMultilanguageServiceName(serviceData, ref serviceName, TVSUtil.GetPreferredLanguage()))
            {
                Logger.Error("Fail to get MultilanguageServiceName");
            }
            // Strips trailing NUL characters from the returned name. If the lookup fails, whatever
            // the ref parameter holds is still returned after the error is logged.
            serviceName = serviceName.TrimEnd('\0');
            Logger.Debug("GetMultilanguageServiceName end");
            return serviceName;
        }

	    /// <summary>
	    /// True for 1 to 99 inclusive: 0 and 100 give false, while 1 and 99 give true.
	    /// </summary>
	    public static bool IsValidAstraChannel (int major)
	    {
	    	if ((major < PREDEFINED_RCN_MIN) || (major > PREDEFINED_RCN_MAX)) {
	    		return false;
		    }
            return true;
	    }

        public static void DisablePIP()
        {
            int mode = 0;
            // A nonzero return means the read failed, and the setting is then left alone. Only an
            // enabled value (1) is changed to disabled (0); any other value is kept.
            var ret = Vconf.GetInt(PIPVconfKey, out mode);

            if (ret != 0)
            {
                Logger.Error($"vconf get error");
            }
            else if (mode == PIPSettings.Enable)
            {
                ret = Vconf.SetInt(PIPVconfKey, PIPSettings.Disable);
                if (ret != 0)
                {
                    Logger.Error($"vconf set error");
                }
            }
        }

		static class PIPSettings
		{
			public static readonly int Disable = 0;
			public static readonly int Enable = 1;
		}

        /// <summary>
        /// Wraps IsAstra192Operator with a five-second span. IsVisualySeparated reads it through
        /// the bool conversion rather than calling the method directly.
        /// </summary>
        static TimeLimitedValue<bool> isAstra192Operator = new TimeLimitedValue<bool>(IsAstra192Operator, TimeSpan.FromSeconds(5));

        /// <summary>
        /// True only for an air antenna in AstraDigital service mode.
        /// </summary>
        public static bool IsAstra192Operator()
        {
            var tvMode = TVSUtil.GetAntenna();
            Logger.Debug($"tvmode=[{tvMode.antennaMode}, {tvMode.serviceMode}]");
            return tvMode.antennaMode == AntennaMode.Air
                && tvMode.serviceMode == ServiceMode.AstraDigital;
        }

        /// <summary>
        /// Returns false whenever the operator check fails. Otherwise any major below 100 counts,
        /// including zero and negatives: major 42 gives true and 150 gives false.
        /// </summary>
        public static bool IsVisualySeparated (int major)
        {
            Logger.Debug($"major={major}");
            if (! (bool) isAstra192Operator) {
                Logger.Debug("false");
                return false;
            }
                return (major < 100);
        }

        /// <summary>
        /// Separated channels get CP_Point1100 and others get CP_Info1100 on both text elements. An
        /// element that is missing or not a TextBox is skipped, while Disabled is set in every
        /// case.
        /// </summary>
        public static void ConfigureColorPreset(TextTileBase tile, ChannelItemData itemData)
        {
            var visualySeparated = IsVisualySeparated(itemData.Major);

            var isDisabled = itemData.IsDisabled;
            var colorPreset = visualySeparated ? "CP_Point1100" : "CP_Info1100";
            Logger.Debug("colorPreset = " + colorPreset);

            tile.Disabled = isDisabled;

            var mainText = tile.GetElement("MainText") as TextBox;
            if (mainText != null)
            {
                mainText.ThemeColor["TextColor"].ColorPreset = colorPreset;
            }

            var subText = tile.GetElement("SubText1") as TextBox;
            if (subText != null)
            {
                subText.ThemeColor["TextColor"].ColorPreset = colorPreset;
            }
        }

        public static bool GetATSC3ServiceCertWatchStatus()
        {
            Logger.Debug("");

            bool isLocked = false;
            // A new AV control is made on each call and disposed at the end of the block. If it is
            // null, ret becomes -2 for the log only and isLocked stays false.
            using (var avControl = TVServiceAPI.Instance().CreateAVControl(Profile.Classical, 1))
            {
                int ret = avControl != null ? avControl.GetATSC3ServiceCertWatchStatus(ref isLocked) : -2;
                Logger.Debug($"ret={ret}, isLocked={isLocked}");
            }
            return isLocked;
        }

        /// <summary>
        /// Locked wins over Insecure. Locked needs the lock feature in the current category, a
        /// locked item and no temporary unlock. Insecure needs the insecure feature, an insecure
        /// item and a true cert-watch status. A null item or any other mix gives Unlocked. For
        /// example, a locked and insecure item with a temporary unlock and cert-watch true yields
        /// Insecure.
        /// </summary>
        public static LockVariant GetLockVariant(ChannelItemData channelItemData)
        {
            Logger.Debug("");

            if (channelItemData != null)
            {
                bool isLocked = TVSUtil.IsSupport(Feature.Lock, CategoryCache.CurrentCategory) && channelItemData.IsLocked;
                bool isTempUnlocked = Utils.IsTempUnlockedChildLock();
                bool isInsecure = TVSUtil.IsSupport(Feature.InsecureChannel, CategoryCache.CurrentCategory) && channelItemData.IsInsecure;

                // Queried on every call, even when the result ends up Locked or the item is not
                // insecure.
                bool setChildLock = GetATSC3ServiceCertWatchStatus();

                Logger.Debug($"isLocked={isLocked} isInsecure={isInsecure} isTempUnlockedChildLock={isTempUnlocked} IsATSC3ServiceCertWatchStatus={setChildLock}");
                if (isLocked && (!isTempUnlocked))
                {
                    Logger.Debug($"Locked");
                    return LockVariant.Locked;
                }
                else if (isInsecure && (setChildLock))
                {
                    Logger.Debug($"Insecure");
                    return LockVariant.Insecure;
                }

            }

            Logger.Debug($"Unlocked");
            return LockVariant.Unlocked;
        }
    }
}
