/*
 * Static helpers shared by the home-screen source components. They build the payload for the
 * source edit menu, convert external IDs into source-layer component IDs, check component IDs,
 * start a source change or an app launch (directly or through multi-screen), pick launcher icon
 * paths, and expose device feature flags that are read once and then cached. Most methods look up
 * a SourceInfo through SourceManager and turn its category into a ResourceSource.EditMenuItem with
 * ConvertSourceDeviceTypeToMenuItem. The Internal region keeps a cache of launcher source lists
 * keyed by vconf key, guarded by applistLock. SetLauncherSourceLists fills it and
 * GetLauncherSourceLists returns copies from it.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Diagnostics;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using System.IO;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public static partial class CompSourceCommon
    {
        /// <summary>
        /// Prefix that every non-exempt class ID must start with in IsValidComponentID; its length
        /// is also used there to cut off the class suffix that the instance ID is compared against.
        /// </summary>
        private static readonly string SOURCE_CLASSID_PREFIX = "s/source.layer.";
        /// <summary>
        /// Category IDs for the home categories; MEDIA_CATEGORY_ID is the value isMediaCategory
        /// compares against.
        /// </summary>
        internal static readonly string MEDIA_CATEGORY_ID = "d/media.category";
        internal static readonly string GAME_CATEGORY_ID = "d/game.category";
        internal static readonly string DAILYPLUS_CATEGORY_ID = "d/lifeplus.category";

        /// <summary>
        /// Substrings that exempt a component ID from the class and instance checks in
        /// IsValidComponentID. Matching uses Contains on the whole ID, so an ID holding one of
        /// these anywhere, in either part, passes.
        /// </summary>
        private static string[] exceptionalSourceType = new string[]
        {
            "tv",
            "connectionguide",
            "universalremote",
            "remoteworkspace",
            Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW,
            Globals.CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE,
            Globals.CLASS_ID_EXTERNAL_TV_TO_LUXO,
            Globals.CLASS_ID_EXTERNAL_TV_TO_LUXO_DEVICE_LIST
        };

        #region Public
        /// <summary>
        /// 최근 편집 이력을 반환한다.
        /// </summary>
        public static void GetPayloadForEditMenu(string instanceID, out Dictionary<string, string> payload)
        {
            FSLogger.Info();

            // GetSourceInfo gives null for an unknown ID, and that is raised as an exception, so
            // the out payload is never assigned on that path and callers must catch it.
            SourceManager.GetInstance().GetSourceInfo(instanceID, out SourceInfo sourceInfo);
            if (sourceInfo == null)
            {
                throw new Exception(Globals.EXCEPTION_NON_EXIST_SOURCE_ID + $" : [{instanceID}]");
            }
 
            // The resource lookup key is normally the SourceType name, but every brand-logo source
            // uses the single resource entry keyed by the BRAND_LOGO flag name.
            string key = sourceInfo.SourceType.ToString();
            if (sourceInfo.Conditions.HasFlag(SourceCondition.BRAND_LOGO))
            {
                key = SourceCondition.BRAND_LOGO.ToString();
            }
            // resourceInfo supplies the defaults used below: Item1 is the default name and Item2
            // the default icon path.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, key, out Tuple<string, string, string, string, string> resourceInfo);
            // The category reported by SourceManager is parsed by name into an edit-menu item; a
            // category with no matching item becomes UNKNOWN.
            SourceCategory sourceDeviceType = SourceManager.GetInstance().SourceCategory(sourceInfo);
            ResourceSource.EditMenuItem menuItem = ConvertSourceDeviceTypeToMenuItem(sourceDeviceType.ToString());

            bool editedSource = IsUserEditedSource(sourceInfo, menuItem);

            // deviceType is the stored edit type, or the literal "none" when none was stored. It
            // is then replaced by the category's menu item name only for a source with no detected
            // name and a known item. Example: EditDeviceType empty, DetectedName null, category
            // mapping to a real item gives that item's name; with a detected name it stays "none".
            string editedDeviceType = string.IsNullOrEmpty(sourceInfo.EditDeviceType) ? "none" : sourceInfo.EditDeviceType;
            if (editedDeviceType == "none" && string.IsNullOrEmpty(sourceInfo.DetectedName) && menuItem != ResourceSource.EditMenuItem.UNKNOWN)
            {
                editedDeviceType = menuItem.ToString();
            }

            // A detected name wins over the resource title, and OrgIconPath is used as the icon
            // only when a detected name exists. For an added GENERAL source, sourceName is the
            // resource title unless the source is an external device whose edit name is not "PC",
            // in which case the edit name is kept. Any other source uses its edit name when set.
            // ReplacedSourceName carries the resource title only for added sources, otherwise
            // "none".
            Dictionary<string, string> payloadForMenu = new Dictionary<string, string>(){
                { "sourceId", instanceID },
                { "sourceNumber", Convert.ToInt32(sourceInfo.SourceType).ToString() },
                { "sourceTypeName",  sourceInfo.DetectedName ?? resourceInfo.Item1},
                { "sourceIcon", string.IsNullOrEmpty(sourceInfo.DetectedName) ? resourceInfo.Item2 : sourceInfo.OrgIconPath ?? resourceInfo.Item2 },
                { "mbrIndex", Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString() },
                { "deviceType", editedDeviceType },
                { "sourceName", (sourceInfo.SourceCategory == SourceCategory.GENERAL && sourceInfo.Conditions.HasFlag(SourceCondition.ADDED)) ?
                        (sourceInfo.Conditions.HasFlag(SourceCondition.EXTERNAL_DEVICE) ?
                            ((sourceInfo.EditName == "PC") ? resourceInfo.Item1 : sourceInfo.EditName) :
                            resourceInfo.Item1
                        ) :
                        (sourceInfo.EditName ?? resourceInfo.Item1) },
                { "ReplacedSourceName",  sourceInfo.Conditions.HasFlag(SourceCondition.ADDED) ? resourceInfo.Item1 : "none" }
            };

            // Every entry is logged before the empty ones are pruned, so the log shows the full
            // set.
            foreach (KeyValuePair<string, string> e in payloadForMenu)
            {
                FSLogger.Info($"  {e.Key} - {e.Value}");
            }

            // Entries whose value is an empty string are dropped so the menu receives only filled
            // fields. The keys are copied into a list first because removing from a dictionary
            // while enumerating it throws.
            var keysToRemove = payloadForMenu.Keys.Where(k => payloadForMenu[k].Length == 0).ToList();
            foreach (var key2 in keysToRemove)
            {
                payloadForMenu.Remove(key2);
            }
            
            payload = payloadForMenu;
        }

        /// <summary>
        /// 최근 편집 이력을 저장한다.
        /// </summary>
        public static void SetEditInfo(Dictionary<string, string> previousEditPayload, string result)
        {
            // A null payload means there is no earlier edit to record, so nothing is written.
            if (previousEditPayload == null)
            {
                FSLogger.Info("Previous Edit Payload is null... SKIP");
                return;
            }
            // A failure while writing the edit into the source list is logged and swallowed so the
            // caller's flow goes on.
            try
            {
                SourceManager.GetInstance().SetEditInfoToSourceList(previousEditPayload, result);
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception: {e.Message}");
            }
        }

        /// <summary>
        /// ComponentID로부터 Instance ID 만을 추출해서 반환
        /// </summary>
        public static string InstanceID(string id)
        {
            // Only the instance part of the split ID is returned; the class part is discarded.
            Component.SeperateComponentID(id, out string cid, out string iid);
            return iid;
        }

        /// <summary>
        /// SourceCategory.ID로부터 ComponentID 생성
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType)
        {
            // Uses the enum name as the instance ID, so a SourceType value named X becomes
            // instance "X" under that type's class ID.
            return GenerateComponentID(sourceType, sourceType.ToString());
        }

        /// <summary>
        /// SourceCategory.ID로부터 ComponentID 생성
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType, string sourceID)
        {
            try
            {
                // The class ID comes from SourceIDConverter.SourceClassID. If that call or the ID
                // composition throws, the error is logged and null is returned, so callers must
                // handle a null ID.
                return Component.ComponentID(SourceIDConverter.SourceClassID(sourceType), sourceID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return null;
        }

        /// <summary>
        /// 외부 모듈에서 들어온 ID를 CompSource Component에서 사용하는 ID로 변환
        /// </summary>
        public static string CompSourceIDFromExtID(string id)
        {
            // 이미 CompSource포멧으로 처리된 경우
            if (id.StartsWith(Globals.CLASS_ID_SOURCE_LAYER))
            {
                return id;
            }
            else if (id.StartsWith(Globals.LIVETV_CLASSID))
            {
                // A live-TV ID is split so its instance can be checked. HDMI instances are moved
                // into the source-layer HDMI class by replacing the "livetv" text in the whole ID.
                // Every other live-TV instance maps to the one TV component with instance "TV".
                Component.SeperateComponentID(id, out string cid, out string iid);
                if (iid.StartsWith("HDMI"))
                {
                    return id.Replace("livetv", "source.layer.hdmi");
                }
                else
                {
                    return Component.ComponentID(Globals.CLASS_ID_TV, "TV");
                }
            }

            // IDs of any other class have no CompSource counterpart, so null is returned.
            return null;
        }

        /// <summary>
        /// Maps a category name to an edit-menu item; it never throws and gives UNKNOWN for a name
        /// it cannot map.
        /// </summary>
        public static ResourceSource.EditMenuItem ConvertSourceDeviceTypeToMenuItem(string sourceDeviceType)
        {
            try
            {
                // Parsing ignores case, so a category name in any casing matches its member. A
                // name with no member makes Enum.Parse throw, which is logged and becomes UNKNOWN.
                // A numeric string is also accepted by Enum.Parse and yields that value even if no
                // member has it.
                ResourceSource.EditMenuItem convedValue = (ResourceSource.EditMenuItem)Enum.Parse(typeof(ResourceSource.EditMenuItem), sourceDeviceType, true);
                FSLogger.Info($"  [{FSLogger.GetEnumName(convedValue)}]");
                return convedValue;
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception: {e.Message}");
            }
            return ResourceSource.EditMenuItem.UNKNOWN;
        }

        /// <summary>
        /// Reports whether the user renamed the source away from the default title of the menu item
        /// that matches its category.
        /// </summary>
        public static bool IsUserEditedSource(SourceInfo sourceInfo, ResourceSource.EditMenuItem menuItem)
        {
            try
            {
                // The result is true when EditName differs from that title; for example, an
                // EditName equal to the title gives false, and a null EditName against a non-null
                // title gives true. If the title lookup throws, the result is false.
                string editedSourceName = ResourceSource.EditMenuItemTitle(menuItem);
                FSLogger.Info($"EditName: [{sourceInfo.EditName}]");
                FSLogger.Info($"EditMenu: [{editedSourceName}]");
                return sourceInfo.EditName != editedSourceName;
            }
            catch (Exception e)
            {
                FSLogger.Info($"Exception: {e.Message}");
            }
            return false;
        }

        public static bool IsMovableState(bool originalComponent, Component comp)
        {
            // Only a non-original component in WAIT status (waiting for a user reply on its
            // parent) counts as movable; the original component is never movable here.
            if (!originalComponent && comp.GetStatus() == Component.Status.WAIT)
            {
                FSLogger.Info($"MovableState : {comp.ID} is waiting for user response on {comp.Parent?.ID}.");
                return true;
            }

            return false;
        }

        public static bool IsValidComponent(string componentID, Component component)
        {
            List<Component> components = new List<Component>();
            // A new AppListManager is asked for every component registered under this ID. The
            // given instance is valid only if one of them compares equal to it with ==; a failed
            // lookup or no match gives false.
            if (new AppListManager(null).GetComponents(componentID, ref components))
            {
                if (components.Any(comp => comp == component))
                {
                    FSLogger.Error($"Valid [{componentID}]");
                    return true;
                }
            }

            FSLogger.Error($"Invalid [{componentID}]");

            return false;
        }

        public static bool IsValidComponentID(string componentID)
        {
            try
            {
                // Splitting can throw on a malformed ID. Every exception, including the two raised
                // below, is logged and turns into false, so this method never throws.
                Component.SeperateComponentID(componentID, out string classID, out string instanceID);

                // 예외처리 대상은 예외
                if (exceptionalSourceType.Any(id => componentID.Contains(id)))
                {
                    return true;
                }

                // A non-exempt ID must carry the source-layer class prefix.
                if (!classID.StartsWith(SOURCE_CLASSID_PREFIX))
                {
                    throw new Exception($"[{componentID}] wrong ClassID");
                }

                // The instance ID must start with the class suffix in upper case. For example,
                // class "s/source.layer.hdmi" with instance "HDMI2" passes, while instance "AV1"
                // fails.
                if (!instanceID.StartsWith((classID.Substring(SOURCE_CLASSID_PREFIX.Length)).ToUpperInvariant()))
                {
                    throw new Exception($"[{componentID}] wrong InstanceID");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Switches to a source, either directly through SourceChangeContext or by handing a
        /// payload to the multi-screen launcher.
        /// </summary>
        public static void ChangeSource(string sourceID, Tuple<string, string> resourceInfo = null, string prefixTitle = null, bool viaMultiScreen = false)
        {
            // An unknown source ID is logged and ignored instead of being thrown.
            SourceManager.GetInstance().GetSourceInfo(sourceID, out SourceInfo sourceInfo);
            if (sourceInfo == null)
            {
                FSLogger.Error($"{sourceID} sourceInfo is null");
                return;
            }

            // Through multi-screen, the change is passed as a payload and no direct switch
            // happens. The name falls back from EditName to DetectedName to the optional
            // resourceInfo title, and the icon from IconPath to the resource icon. Since
            // resourceInfo may be null, those values can end up null.
            if (viaMultiScreen)
            {
                Dictionary<string, string> payload = new Dictionary<string, string>() {
                    { "change_source",  ((int)sourceInfo.SourceType).ToString() },
                    { "sourceName", sourceInfo.EditName ?? sourceInfo.DetectedName ?? resourceInfo?.Item1 },
                    { "sourceIcon",  sourceInfo.IconPath ?? resourceInfo?.Item2},
                    { "mbrIndex",  ((int)sourceInfo.MbrActivityIndex).ToString() },
                    { "uniqueKey", sourceInfo.UniqueKey }
                };

                CompSourceMultiviewCommon.LaunchMultiScreenForSourceChange(payload);
                return;
            }

            try
            {
                // Direct path: SourceChangeContext performs the switch with the optional resource
                // info and title prefix. Its failures are logged, not rethrown.
                SourceChangeContext.ChangeSource(sourceInfo, resourceInfo, prefixTitle);
            }
            catch (Exception e)
            {
                FSLogger.Error($"[{sourceID}] - Source Change Error : {e.Message} ");
            }
        }

        /// <summary>
        /// Launches an app, or with viaMultiScreen routes only the payload to the multi-screen
        /// launcher.
        /// </summary>
        public static void LaunchApp(string appID, Dictionary<string, string> payload = null, bool viaMultiScreen = false)
        {
            // In the multi-screen branch appID is not used and the payload is passed as given,
            // null included.
            if (viaMultiScreen)
            {
                CompSourceMultiviewCommon.LaunchMultiScreenForSourceChange(payload);
            }
            else
            {
                // CheckTime spans the whole block and is disposed after the launch call returns,
                // so the measured time covers the focus request as well as the launch.
                using (new CheckTime("LaunchApp : [" + appID + "]"))
                {
                    // The boost flag is added to the caller's own dictionary, so the caller sees
                    // it afterwards. A null payload stays null and is launched without the flag.
                    // Add throws if the key is already present.
                    payload?.Add("__K_EX_FORCE_BOOST", "enable");

                    // The focused VSID is requested before the launch begins.
                    CompSourceMultiviewCommon.RequestToSetFocusedVSID(appID);

                    FSLogger.CheckTime($"BEGIN - LaunchApp : [{appID}]");
                    AppLauncher.LaunchApp(appID, payload);
                    FSLogger.CheckTime($"END - LaunchApp : [{appID}]");

                }
            }
        }

        /// <summary>
        /// Chooses launcher icon paths in priority order: an edited icon, then a brand logo, then
        /// the MBR activity mode. The first branch that succeeds sets info and returns. A branch
        /// that throws falls through to the next, and if nothing applies, info is null.
        /// </summary>
        public static void CoordinateIconPath(SourceInfo sourceInfo, out Tuple<string, string, string> info)
        {
            var editSrcName = sourceInfo.EditName;
            var sourceDeviceType = SourceManager.GetInstance().SourceCategory(sourceInfo);
            var isBrandLogoSource = sourceInfo.Conditions.HasFlag(SourceCondition.BRAND_LOGO_ICON);
            var isBrandLogoIconOn = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath) && !string.IsNullOrEmpty(sourceInfo.LauncherUnfocusedIconPath);
            // An icon counts as edited only when IconPath is set and differs from OrgIconPath.
            // With a null IconPath the comparison gives null, which is not false, so the icon is
            // not treated as edited.
            var isEditedIcon = sourceInfo.IconPath?.Equals(sourceInfo.OrgIconPath) == false;

            if (isEditedIcon)
            {
                FSLogger.Info("try to get Edit resources");
                try
                {
                    string cateogry = sourceDeviceType.ToString(); // 중요 Category.ToString() 으로 해야 "icon" 값을 가져올 수 있음
                    ResourceSource.EditMenuItem menuItem = ConvertSourceDeviceTypeToMenuItem(cateogry);
                    ResourceSource.GetEditMenuResource(menuItem, sourceInfo.SourceType.ToString(), out Tuple<string, string, string> res);
                    // For an edited icon, the first path is kept only when the category maps to a
                    // real menu item. With UNKNOWN it is null, while the focused and unfocused
                    // resource paths are still used.
                    info = new Tuple<string, string, string>(menuItem != ResourceSource.EditMenuItem.UNKNOWN ? res.Item1 : null, res.Item2, res.Item3);
                    return;
                }
                catch (Exception e)
                {
                    FSLogger.Info($"Exception: {e.Message}");
                }
            }

            if (isBrandLogoSource)
            {
                FSLogger.Info("try to get Brand Logo resources");
                try
                {
                    // A brand-logo source keeps its own IconPath as the first path. The other two
                    // paths come from the source when both launcher paths are non-empty. Otherwise
                    // they come from the edit-menu resource for sourceInfo.SourceCategory, not the
                    // category SourceManager reported above.
                    if (isBrandLogoIconOn)
                    {
                        info = new Tuple<string, string, string>(sourceInfo.IconPath, sourceInfo.LauncherFocusedIconPath, sourceInfo.LauncherUnfocusedIconPath);
                    }
                    else
                    {
                        ResourceSource.EditMenuItem menuItem = ConvertSourceDeviceTypeToMenuItem(sourceInfo.SourceCategory.ToString());
                        ResourceSource.GetEditMenuResource(menuItem, sourceInfo.SourceType.ToString(), out Tuple<string, string, string> res);
                        info = new Tuple<string, string, string>(sourceInfo.IconPath, res.Item2, res.Item3);
                    }
                    return;
                }
                catch (Exception e)
                {
                    FSLogger.Info($"Exception: {e.Message}");
                }
            }

            // MBR
            var mbrActivityMode = SourceManager.GetInstance().MbrActivityMode(sourceInfo);
            // MBR resources are used only when the MBR condition is set and the mode is known. The
            // mode name is parsed case-insensitively into the resource enum, and a null resource
            // result falls through to the null outcome.
            if (sourceInfo.Conditions.HasFlag(SourceCondition.MBR) && mbrActivityMode != SourceMbrActivityMode.UNKNOWN)
            {
                FSLogger.Info("try to get MBR resources");
                try
                {
                    ResourceSource.MbrActivityMode mbrActivity = (ResourceSource.MbrActivityMode)Enum.Parse(typeof(ResourceSource.MbrActivityMode), mbrActivityMode.ToString(), true);
                    ResourceSource.GetActivityModeResource(mbrActivity, out Tuple<string, string, string> res);
                    if (res != null)
                    {
                        info = new Tuple<string, string, string>(res.Item1, res.Item2, res.Item3);
                        return;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Info($"Exception: {e.Message}");
                }
            }

            FSLogger.Info("NOTHING to get ... ");

            info = null;
        }

        /// <summary>
        /// Reads the top-level "title" node from the UI JSON. Any exception while parsing or
        /// looking it up returns defaultTitle. A lookup that does not throw returns whatever
        /// GetValueStr gives, with no fallback to defaultTitle.
        /// </summary>
        public static string ExtractTitle(string id, string UIJson, string defaultTitle)
        {
                string extractedTitle = null;
                try
                {
                    JsonMap map = new JsonMap();
                    map.Parse(UIJson);
                    extractedTitle = map.GetValueStr(map.GetNode("title"));
                    FSLogger.Info($"[{id}] Extracted Tile : {extractedTitle}");
                    map.Dispose();
                }
                catch (Exception e)
                {
                    FSLogger.Info($"[{id}] No Title : {e.Message}");
                    extractedTitle = defaultTitle;
                }
                return extractedTitle;
        }

        /// <summary>
        /// Null until the first successful evaluation, then holds the cached answer for
        /// IsOnlySupportVirtualService.
        /// </summary>
        private static bool? isOnlySupportVirtualService = null;

        public static bool IsOnlySupportVirtualService
        {
            get
            {
                if (isOnlySupportVirtualService == null)
                {
                    try
                    {
                        // True only when the device has no tuner and TV Plus support is on. If
                        // reading the properties throws, false is returned and nothing is cached,
                        // so the next read tries again.
                        isOnlySupportVirtualService = (FSSystemProperty.NumberOfTuner == 0 && FSSystemProperty.IsTVPLUSSupport);
                        FSLogger.Debug($"[IsOnlySupportVirtualService] : {(isOnlySupportVirtualService == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e.Message}");

                        return false;
                    }
                }

                return isOnlySupportVirtualService.Value;
            }
        }

        /// <summary>
        /// Only components of the TV class get a TV type; every other class gives None.
        /// </summary>
        public static Globals.TVType GetTVTypeFromComponent(Component component)
        {
            if (component.ClassID != Globals.CLASS_ID_TV)
            {
                return Globals.TVType.None;
            }

            if (component.Parent == null)
            {
                // Top-level TV component. In sidebar mode it is Both unless only the virtual
                // service is supported. In that case, and always outside sidebar mode, instance
                // TV_TV maps to TV and any other instance maps to TVPlus.
                return (Globals.TVType)(IsSidebarMode ?
                                            (IsOnlySupportVirtualService ? (component.InstanceID == Globals.TV_TV ? 
                                                                                Globals.TVType.TV : Globals.TVType.TVPlus) : Globals.TVType.Both) :
                                            (component.InstanceID == Globals.TV_TV ? Globals.TVType.TV : Globals.TVType.TVPlus));
                   
            }

            else
            {
                // A nested TV component counts only when its parent is a source layer.
                if (component.Parent.ClassID != Globals.CLASS_ID_SOURCE_LAYER)
                {
                    return Globals.TVType.None;
                }

                // If the parent layer supports TV Plus, or only the virtual service exists, the
                // instance chooses between TV and TVPlus. Otherwise both flags are combined.
                if (CompSourceMultiviewCommon.HasSupportFeature(component.Parent.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS) || IsOnlySupportVirtualService)
                {
                    return (Globals.TVType)(component.InstanceID == Globals.TV_TV ? Globals.TVType.TV : Globals.TVType.TVPlus);
                }

                return Globals.TVType.TV | Globals.TVType.TVPlus;
            }
        }

        /// <summary>
        /// Narrows a requested TV type to the kinds that have content. TV is returned unchanged.
        /// For any other type, the TV Plus channel database is queried, and TV Plus counts only
        /// when the query succeeds and reports at least one channel.
        /// </summary>
        public static Globals.TVType RealTVType(Globals.TVType type)
        {
            if (type.Equals(Globals.TVType.TV))
            {
                return Globals.TVType.TV;
            }
            else
            {
                int channels = 0;
                bool dataAccess = Singleton<VirtualService>.GetInstance().GetAllTVPlusChannelsInDB(out channels);
                if (type.Equals(Globals.TVType.TVPlus))
                {
                    // Example: TVPlus with 0 channels gives None and with 5 gives TVPlus. Any
                    // other requested type, such as Both, gives TV with 0 channels and Both with
                    // 5.
                    return (Globals.TVType)((dataAccess && channels > 0) ? Globals.TVType.TVPlus : Globals.TVType.None);
                }

                return (Globals.TVType)((dataAccess && channels > 0) ? Globals.TVType.Both : Globals.TVType.TV);
            }
        }

        public static bool IsTVTileAvailableForExternalLayer()
        {
            // The TV tile is shown when at least one RF channel exists, or when TV key profiles
            // exist and the current TV mode is a TV key mode, even with zero RF channels.
            int rfChannels = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            FSLogger.Info($"GetRFChannelCount - [RF:{rfChannels}]");
            bool isRF = rfChannels > 0; // RF 채널이 하나라도 있으면 반드시 tiles에 넣는다.

            // Support Limit
            // workaround! to display TV tile on External layer
            // the SI UI layer has TV Tile but depend on Developer type
            TVKeyManager.TVKeyCacheData tvkeycacheData;
            Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out tvkeycacheData);
            // Null or empty profile data skips the mode check, so the RF result alone decides.
            if ((tvkeycacheData != null) && (tvkeycacheData.profiles.Count > 0))
            {
                Tizen.TV.Broadcast.TVService.Types.TvMode tvMode;
                Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out tvMode);
                if (Singleton<TVKeyManager>.GetInstance().IsTVKeyTvMode(tvMode))
                {
                    FSLogger.Info($"current is tvkey tvmode. ({FSLogger.GetEnumName(tvMode.antennaMode)}, {FSLogger.GetEnumName(tvMode.serviceMode)})");
                    isRF = true;
                }
            }

            return isRF;
        }

        public static bool IsTVPlusTileAvailableForExternalLayer()
        {
            int channels = 0;
            // TV Plus tile availability rests only on the stored virtual channel count; the tile
            // is available only when that count is positive.
            Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().GetConfigInt(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey.DB_VIRTUAL_CHANNEL_COUNT_COUNT, out channels);
            return channels > 0;
        }

        private static readonly string FMS_NO_HDMI_IDENT = "com.quavilor/featureconf/hdmi_cable_ident_dont_support";
        /// <summary>
        /// Lazy cache: null until the first successful read, then reused. A read that throws
        /// returns false without caching, so later reads retry.
        /// </summary>
        private static bool? noHdmiIdent = null;
        public static bool IsNoHdmiIdent
        {
            get
            {
                if (noHdmiIdent == null)
                {
                    try
                    {
                        noHdmiIdent = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_NO_HDMI_IDENT);
                        FSLogger.Debug($"[{FMS_NO_HDMI_IDENT}|{(noHdmiIdent == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception:[{FMS_NO_HDMI_IDENT}] - {e.Message}");
                        return false;
                    }
                }

                return (bool)noHdmiIdent;
            }
        }

        private static readonly string FMS_ANDROID_ON_TIZEN_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";
        /// <summary>
        /// Cached the same way as noHdmiIdent; a feature value that changes after the first
        /// successful read is not seen.
        /// </summary>
        private static bool? isSupportAoT = null;
        public static bool IsSupportAoT
        {
            get
            {
                if (isSupportAoT == null)
                {
                    try
                    {
                        isSupportAoT = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_ANDROID_ON_TIZEN_SUPPORT);
                        FSLogger.Debug($"[{FMS_ANDROID_ON_TIZEN_SUPPORT}|{(isSupportAoT == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception:[{FMS_ANDROID_ON_TIZEN_SUPPORT}] - {e.Message}");
                        return false;
                    }
                }

                return (bool)isSupportAoT;
            }
        }

        /// <summary>
        /// Cached for the life of the process after the first check; it never retries because
        /// File.Exists does not throw for a missing file.
        /// </summary>
        private static bool? sidebarMode = null;
        public static bool IsSidebarMode
        {
            get
            {
                if (sidebarMode == null)
                {
                    string sidebarFile = DB.PATH_ROOT + "shared/res/SidebarMode";
                    // Sidebar mode depends only on whether a marker file exists under
                    // DB.PATH_ROOT. Creating or deleting the file after the first read has no
                    // effect.
                    sidebarMode = File.Exists(sidebarFile);
                    FSLogger.Error($"SidebarMode : {(((bool)sidebarMode) ? "T" : "F")}");
                }

                return (bool)sidebarMode;
            }
        }

        private static readonly string FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT = "com.quavilor/featureconf/connectionguide.first_screen_icon_support";
        private static bool? isConnectionGuideSupported = null;
        public static bool IsConnectionGuideSupported
        {
            get
            {
                if (isConnectionGuideSupported == null)
                {
                    try
                    {
                        // Read once; a thrown read returns false and leaves the cache empty for a
                        // retry.
                        isConnectionGuideSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT);
                        FSLogger.Debug($"[{FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT}|{(isConnectionGuideSupported == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception:[{FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT}] - {e.Message}");
                        return false;
                    }
                }

                return (bool)isConnectionGuideSupported;
            }
        }

        private static readonly string FMS_MULTIVIEW_MULTISOURCELAYER_SUPPORT = "com.quavilor/featureconf/multiview.launch_through_multisource_support";
        private static bool? isLastMultiSourceLayerSupported = null;
        public static bool IsLastMultiSourceLayerSupported
        {
            get
            {
                if (isLastMultiSourceLayerSupported == null)
                {
                    try
                    {
                        // Read once; a thrown read returns false and leaves the cache empty for a
                        // retry.
                        isLastMultiSourceLayerSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_MULTIVIEW_MULTISOURCELAYER_SUPPORT);
                        FSLogger.Debug($"[{FMS_MULTIVIEW_MULTISOURCELAYER_SUPPORT}|{(isLastMultiSourceLayerSupported == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception:[{FMS_MULTIVIEW_MULTISOURCELAYER_SUPPORT}] - {e.Message}");
                        return false;
                    }
                }

                return (bool)isLastMultiSourceLayerSupported;
            }
        }

        private static readonly string FMS_USBCAM_SOURCELIST_SUPPORT = "com.quavilor/featureconf/signagehome.sourcelist.usbcam_support";
        private static readonly string FMS_B2B_CAM_SUPPORT = "com.quavilor/featureconf/camera_module_supported";
        private static bool? isUSBCamSupported = null;
        public static bool IsUSBCamSupported
        {
            get
            {
                // The whole decision runs once. After a successful evaluation, every later read
                // returns the cached value without checking the B2B or signage state again.
                if (isUSBCamSupported == null)
                {
                    try
                    {
                        bool isB2bTarget = false;
                        FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.PRODUCT_INFRA_B2B_TARGET, out isB2bTarget);

                        // On B2B targets the cached value is the inverse of the camera module flag,
                        // so the first and later reads agree.
                        if (isB2bTarget)
                        {
                            isUSBCamSupported = !Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_B2B_CAM_SUPPORT);
                            FSLogger.Debug($"[{FMS_B2B_CAM_SUPPORT}|{(isUSBCamSupported == true ? "F" : "T")}]");
                            return (bool)isUSBCamSupported;
                        }

                        // Non-B2B signage devices use the signage source-list feature value; every
                        // other non-B2B device reports true without reading any feature.
                        if (FSSystemProperty.IsSignage)
                        {
                            isUSBCamSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_USBCAM_SOURCELIST_SUPPORT);
                            FSLogger.Debug($"[{FMS_USBCAM_SOURCELIST_SUPPORT}|{(isUSBCamSupported == true ? "T" : "F")}]");
                        }
                        else
                        {
                            isUSBCamSupported = true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception - {e.Message}");
                        // On a read error the default depends on the device, false on signage and
                        // true otherwise. This default is not cached, so the next read evaluates
                        // again.
                        return (FSSystemProperty.IsSignage ? false : true);
                    }
                }

                return (bool)isUSBCamSupported;
            }
        }

        private static readonly string FMS_SCREENMIRRORING_SOURCELIST_SUPPORT = "com.quavilor/featureconf/signagehome.sourcelist.screenmirroring_support";
        private static bool? isScreenMirroringSupported = null;
        public static bool IsScreenMirroringSupported
        {
            get
            {
                if (isScreenMirroringSupported == null)
                {
                    try
                    {
                        isScreenMirroringSupported = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_SCREENMIRRORING_SOURCELIST_SUPPORT);
                        FSLogger.Debug($"[{FMS_SCREENMIRRORING_SOURCELIST_SUPPORT}|{(isScreenMirroringSupported == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception:[{FMS_SCREENMIRRORING_SOURCELIST_SUPPORT}] - {e.Message}");
                        // The error default follows IsUSBCamSupported: false on signage, true
                        // elsewhere, and it is not cached.
                        return (FSSystemProperty.IsSignage ? false : true);
                    }
                }

                return (bool)isScreenMirroringSupported;
            }
        }

        private static readonly string FMS_USB_INPUT_PORT_SETUP_SUPPORT = "com.quavilor/featureconf/product.usb_source_type";
        /// <summary>
        /// Holds the last raw value read. The property below reads system_info again on every
        /// access instead of caching, and any non-zero value counts as supported.
        /// </summary>
        private static int isUsbInputPortSetUpSupport = 0;

        public static bool IsUsbInputPortSetUpSupport
        {
            get
            {
                isUsbInputPortSetUpSupport = Tizen.TV.System.Config.system_info.GetCustomInt(FMS_USB_INPUT_PORT_SETUP_SUPPORT);
                FSLogger.DebugC($"[{FMS_USB_INPUT_PORT_SETUP_SUPPORT}|{isUsbInputPortSetUpSupport}]");
                if (isUsbInputPortSetUpSupport == 0)
                {
                    return false;
                }
                return true;
            }
        }

        private static readonly string FMS_USB_HUB_COUNT = "com.quavilor/featureconf/product.usb_hub_count";
        private static int? numberOfUsbHubCount = null;
        public static int NumberOfUsbHubCount
        {
            get
            {
                try
                {
                    // The hub count is cached after the first successful read. If the read throws,
                    // 0 is returned and the next access tries again.
                    if (numberOfUsbHubCount == null)
                    {
                        numberOfUsbHubCount = Tizen.TV.System.Config.system_info.GetCustomInt(FMS_USB_HUB_COUNT);
                        FSLogger.DebugC($"numberOfUsbHubCount: {numberOfUsbHubCount}");
                    }

                    return (int)numberOfUsbHubCount;
                }
                catch (Exception e)
                {
                    FSLogger.Info($"Exception: {e.Message}");
                }

                return 0;
            }
        }

        private static readonly string FMS_MANUAL_HDD_FORMAT_SUPPORT = "com.quavilor/featureconf/product.manual_hdd_format_support";
        private static bool? isManualHDDFormatSupport = null;
        public static bool IsManualHDDFormatSupport
        {
            get
            {
                if (isManualHDDFormatSupport == null)
                {
                    try
                    {
                        isManualHDDFormatSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_MANUAL_HDD_FORMAT_SUPPORT);
                        FSLogger.Error($"[{FMS_MANUAL_HDD_FORMAT_SUPPORT}|{(isManualHDDFormatSupport == true ? "T" : "F")}]");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception:[{FMS_MANUAL_HDD_FORMAT_SUPPORT}] - {e.Message}");
                        return false;
                    }
                }
                // The current value is logged on every access, whether it came from the cache or a
                // fresh read.
                FSLogger.Error($"isManualHDDFormatSupport : {isManualHDDFormatSupport}");
                return (bool)isManualHDDFormatSupport;
            }
        }

        private static readonly string FMS_HOME_CATEGOYR_SUPPORT = "com.quavilor/featureconf/eden.home_category_support";
        private static bool? isHomeCategorySupport = null;
        internal static bool IsHomeCategorySupport
        {
            get
            {
                try
                {
                    // A failed read is logged at Info level and gives false, uncached, so the next
                    // access retries.
                    if (isHomeCategorySupport == null)
                    {
                        isHomeCategorySupport = Tizen.TV.System.Config.system_info.GetCustomBoolean(FMS_HOME_CATEGOYR_SUPPORT);
                    }

                    return (bool)isHomeCategorySupport;
                }
                catch (Exception e)
                {
                    FSLogger.Info($"Exception: {e.Message}");
                }
                return false;
            }
        }
        #endregion // public

        #region Internal
        /// <summary>
        /// Guards LauncherSourceLists. SetLauncherSourceLists holds it for the whole rebuild,
        /// including config reads and parsing, while GetLauncherSourceLists holds it only for the
        /// lookup.
        /// </summary>
        private static object applistLock = new object();
        /// <summary>
        /// Maps each launcher vconf key to its list of source IDs. Each key gets a new empty list
        /// before ParseVconf is called with that key and its raw value.
        /// </summary>
        private static Dictionary<string, List<string>> LauncherSourceLists = new Dictionary<string, List<string>>();

        /// <summary>
        /// Recognises one fixed launcher list key by exact, case-sensitive string match.
        /// </summary>
        private static bool isMediaAppList(string key)
        {
            if (key == "db/eden/launcher/list")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against MEDIA_CATEGORY_ID.
        /// </summary>
        private static bool isMediaCategory(string key)
        {
            if (key == CompSourceCommon.MEDIA_CATEGORY_ID)
            {
                return true;
            }

            return false;
        }

        internal static void SetLauncherSourceLists(string key, string changeValue)
        {
            lock (applistLock)
            {
                try
                {
                    // A null or empty key rebuilds everything: the cache is cleared, each key in
                    // SourceCategoryInfoManager.LauncherVconfKey gets an empty list, and its
                    // current config value is read and parsed. A duplicate key in that list makes
                    // Add throw; the catch logs it and any keys after it are skipped.
                    if (string.IsNullOrEmpty(key))
                    {
                        LauncherSourceLists.Clear();
                        foreach (string vconf in SourceCategoryInfoManager.LauncherVconfKey)
                        {
                            LauncherSourceLists.Add(vconf, new List<string>());
                            FSConfigAdapter.GetInstance().GetConfigStr(vconf, out string vconfValue);
                            ParseVconf(vconf, vconfValue);
                        }
                    }
                    else
                    {
                        // A single key is reset to a new empty list, added first if unknown, and
                        // parsed from the given changeValue. Other keys are left as they are.
                        if (!LauncherSourceLists.ContainsKey(key))
                        {
                            LauncherSourceLists.Add(key, null);
                        }
                        LauncherSourceLists[key] = new List<string>();
                        ParseVconf(key, changeValue);
                    }
                }
                catch (Exception e)
                {
                    // Errors are logged while the lock is held, and the cache keeps whatever was
                    // filled before the failure.
                    FSLogger.Error(e);
                }
            }
        }

        internal static List<string> GetLauncherSourceLists(string instanceID)
        {
            var launcherVconfKeys = new List<string>();
            // TVPLUS and RF share the TV source's launcher list.
            if (instanceID == "TVPLUS" || instanceID == "RF")
            {
                instanceID = "TV";
            }

            SourceManager.GetInstance().GetSourceInfo(instanceID, out SourceInfo sourceInfo);

            // The source's category, as a string, picks the vconf key whose cached list is
            // returned.
            string key = Singleton<SourceCategoryInfoManager>.GetInstance().GetLauncherVconfKeyByCategory(sourceInfo?.SourceCategory.ToString());

            lock (applistLock)
            {
                // A key with no cached entry gives an empty list.
                if (LauncherSourceLists.ContainsKey(key))
                {
                    launcherVconfKeys = LauncherSourceLists[key];
                }
            }

            // A copy is returned, so changes the caller makes do not reach the cached list.
            return new List<string>(launcherVconfKeys);
        }

        /// <summary>
        /// Shows a message box with the TV Plus disabled title and text and a single OK button; no
        /// handler is attached to the button here.
        /// </summary>
        internal static void ShowMsgTVplusDisabledStatus()
        {
            List<Button> buttons = new List<Button>
            {
                new Button(ResourceSource.GetText(ResourceSource.TextType.OK))
            };
            var title = ResourceSource.GetText(ResourceSource.TextType.TVPLUS_DISABLED_TITLE);
            var content = ResourceSource.GetText(ResourceSource.TextType.TVPLUS_DISABLED_CONTENT);

            MessageBox mb = new MessageBox(title, content, buttons);
            mb.Show();
        }
        #endregion // internal
    }
}
