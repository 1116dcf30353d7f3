/*
 * Keeps one shared, lazily filled view of the TV's broadcast state for the channel list: the
 * current tuner mode, the selected category and its sort order, the channel-number format, and the
 * running app context with its feature switches. Each getter returns a cached value when one is
 * present; otherwise it asks the TV service or the category and channel helper utilities and
 * stores the answer. Setters write through to the service and update or drop the cache only when
 * the write succeeds. Most lookups first need the TV mode, so GetTVMode sits at the root of the
 * category, sort and number-format paths, and Invalidate forces all of them to be fetched again.
 * The static category builders count channels per group and assemble the tab groups that
 * GetCategories returns, using one navigation handle that lives only for that call.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.BroadcastAppUtil;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.System.Information;
using Types = Tizen.TV.Broadcast.TVService.Types;
using CCCategory = Tizen.TV.Broadcast.BroadcastAppUtil.Category;
using CCSortMode = Tizen.TV.Broadcast.BroadcastAppUtil.SortMode;

namespace Tizen.TV.App.ChannelList.Common.TVS2025NameSpace
{
    /// <summary>
    /// Single process-wide state holder reached through Instance. The static category helpers also
    /// go back through Instance for the TV mode and the feature flags, so they share its caches.
    /// </summary>
    public class TVState
    {
        // -----------------------------------------------------
        // Singleton
        // -----------------------------------------------------
        private static readonly Lazy<TVState> lazy = new Lazy<TVState>(() => new TVState());
        
        /// <summary>
        /// Lazy with the default constructor builds the instance once, on first access, and makes
        /// that creation thread safe. The constructor does nothing, so all state starts empty and
        /// is filled on demand.
        /// </summary>
        public static TVState Instance => lazy.Value;
        
        
        // -----------------------------------------------------
        // Constructor
        // -----------------------------------------------------
        public TVState()
        {
        }
        
        
        // -----------------------------------------------------
        // Invalidate 
        // -----------------------------------------------------
        public void Invalidate()
        {
            // Drops the four service-derived caches, so the next GetTVMode, GetCategory,
            // GetSortMode or channel-number getter asks the service again. The app context and the
            // feature set are left as they are.
            Logger.Debug();
            m_tvMode = null;
            m_category = null;
            m_sortMode = null;
            m_channelNumberFormat = null;
        }


        // -----------------------------------------------------
        // TV Mode
        // -----------------------------------------------------
        Types.TvMode m_tvMode = null; 
        
        /// <summary>
        /// Returns the cached mode, or queries the service once and caches the answer. On failure
        /// it returns null and caches nothing, so the next call retries.
        /// </summary>
        public Types.TvMode GetTVMode()
        {
            Logger.Debug();
            if (m_tvMode != null)
            {
                Logger.Debug($"Return stored value [{m_tvMode.antennaMode}, {m_tvMode.serviceMode}]");
                return m_tvMode;
            }
            
            Logger.Debug("Need to retrieve tvmode");
            // The navigation handle comes from the wrapper on each call and is disposed at the end
            // of the using block. A null handle is tolerated through the null-conditional call.
            using (IServiceNavigation serviceNavigation = TVServiceAPIWrapper.Instance.ServiceNavigation)
            {
                Types.TvMode tvMode = new Types.TvMode();
                // A missing handle yields -2, and any result of zero or below counts as failure.
                // Only a positive return means tvMode was filled in by the service.
                int ret = serviceNavigation?.GetTvMode(tvMode) ?? -2;
                if (ret <= 0)
                {
                    Logger.Error($"GetTvMode failed! ret={ret} tvmode [antenna: {tvMode.antennaMode}, " +
                                 $"serviceMode: {tvMode.serviceMode}]");
                    return null;
                }

                // Cached only after success, which is what lets later calls skip the service.
                m_tvMode = tvMode;
            }
            
            return m_tvMode;
        }

        /// <summary>
        /// Changes the tuner mode. In countries with a factory region table it first updates the
        /// factory region for the antenna type being switched into, then sets the mode on the
        /// service. newTVMode must not be null, because its fields are read right away.
        /// </summary>
        public void SetTVMode(Types.TvMode newTVMode)
        {
            Logger.Debug($"Change from [{m_tvMode?.antennaMode}, {m_tvMode?.serviceMode}] to " +
                         $"tvMode=[{newTVMode.antennaMode}, {newTVMode.serviceMode}]");

            // The map is rebuilt from the country on each call. It is empty outside Brazil and
            // Peru, which skips the whole factory step.
            Dictionary<FactoryChangeType, FacRegionKind> factoryChangeSupportedMap = GetFactoryChangeSupportedMap();
            
            // factory reset
            if (factoryChangeSupportedMap.Count > 0)
            {
                // The current mode is needed to tell which antenna type is being entered. If it
                // cannot be read, the method throws before anything has been changed.
                Types.TvMode curTvMode = Instance.GetTVMode();
                if (curTvMode==null)
                {
                    throw new InvalidOperationException("Previous TV mode is null");
                }
                
                // check factory change type
                FactoryChangeType eFactoryChangeType = FactoryChangeType.Max;
                // The change type starts at Max and stays there when the antenna does not change
                // into Air, CableMode0 or Satellite, for example Air to Air.
                MAPIFunctions.fac_error_e factoryUpdateRet;
                
                // Only a change into a different antenna type counts. The branches are tried in
                // the order Air, CableMode0, Satellite, and the first match wins.
                if (curTvMode.antennaMode != Types.AntennaMode.Air 
                    && newTVMode.antennaMode == Types.AntennaMode.Air)
                {
                    eFactoryChangeType = FactoryChangeType.Air;
                }
                else if (curTvMode.antennaMode != Types.AntennaMode.CableMode0
                         && newTVMode.antennaMode == Types.AntennaMode.CableMode0)
                {
                    // For a move into CableMode0, the target service mode picks the cable variant:
                    // one of these four service modes selects CableINAGSAM, and any other selects
                    // CableISDB.
                    HashSet<ServiceMode> duplicatableServices =
                        new HashSet<ServiceMode>()
                        {
                            ServiceMode.Idtv2b, ServiceMode.Idtv2c, ServiceMode.VcIes, ServiceMode.VcNico2,
                        };

                    if (duplicatableServices.Contains(newTVMode.serviceMode))
                    {
                        // Example in Brazil: current Air and new CableMode0 with Idtv2b gives
                        // CableINAGSAM, which the map turns into FAC_REGION_KIND_BRA_DVB for
                        // factory_update_region.
                        eFactoryChangeType = FactoryChangeType.CableINAGSAM;
                    }
                    else
                    {
                        eFactoryChangeType = FactoryChangeType.CableISDB;
                    }
                }
                else if (curTvMode.antennaMode != Types.AntennaMode.Satellite 
                         && newTVMode.antennaMode == Types.AntennaMode.Satellite)
                {
                    eFactoryChangeType = FactoryChangeType.Satellite;
                }
                
                // Preset to failure, so a change type with no map entry, including Max, is handled
                // the same as a failed region update.
                factoryUpdateRet = MAPIFunctions.fac_error_e.FAC_ERROR_FAILURE;
                // Max is never a key in the map, so a transition that matched no branch always
                // falls to the else branch.
                if (factoryChangeSupportedMap.ContainsKey(eFactoryChangeType))
                {
                    // The region enum is passed as its integer value.
                    factoryUpdateRet = MAPIFunctions.factory_update_region((int)factoryChangeSupportedMap[eFactoryChangeType]);
                    Logger.Debug($"factory change supported: factoryChangeType:{eFactoryChangeType}, " +
                                         $"newFactory:{factoryChangeSupportedMap[eFactoryChangeType]}, " +
                                         $"update retValue:{factoryUpdateRet}");
                }
                else
                {
                    Logger.Debug($"newFactory don't have value for factoryChangeType={eFactoryChangeType}");
                }
                
                // Any result other than FAC_ERROR_NONE, including a skipped update, runs TVConfig
                // initialization. This happens before SetTvMode below, whether or not that later
                // call succeeds.
                if (factoryUpdateRet != MAPIFunctions.fac_error_e.FAC_ERROR_NONE)
                {
                    TVConfig.Instance.Initialization();
                }
            }
            
            // The mode is written whether the factory step ran, failed or was skipped.
            using (IServiceNavigation serviceNavigation = TVServiceAPIWrapper.Instance.ServiceNavigation)
            {
                // As with GetTvMode, a null handle gives -2 and any result at or below zero is a
                // failure. A failure leaves every cache unchanged.
                int ret = serviceNavigation?.SetTvMode(newTVMode, "") ?? -2;
                if (ret <= 0)
                {
                    Logger.Error($"SetTvMode failed! ret = [{ret}], tvmode [antenna: {newTVMode.antennaMode}, " +
                                 $"serviceMode: {newTVMode.serviceMode}]");
                    return;
                }

                // On success the cache takes the caller's object itself. The channel-number format
                // is dropped because it is read per TV mode. The category and sort caches are kept
                // and need Invalidate to be refreshed.
                m_tvMode = newTVMode;
                m_channelNumberFormat = null;
            }
        }

        // -----------------------------------------------------
        // Current Category
        // -----------------------------------------------------
        Category m_category = null;
        
        /// <summary>
        /// Returns the cached current category, or reads it from the category utility for the
        /// current TV mode. A fetch also refreshes the cached sort mode from that category's own
        /// sort setting, so GetCategory can change what GetSortMode returns next.
        /// </summary>
        public Category GetCategory()
        {
            Logger.Debug();
            if (m_category != null)
            {
                Logger.Debug($"Return stored value [{m_category.id}, {m_category.subID}]");
                return m_category;
            }
            
            Logger.Debug("Need to retrieve categoryId");
            CCCategoryUtil categoryUtil = new CCCategoryUtil();
            if (categoryUtil == null)
            {
                Logger.Error("Fail to create CCCategoryUtil");
                return null;
            }
            
            // Without a TV mode no category can be looked up, so the method returns null and
            // leaves both caches alone.
            Types.TvMode tvMode = Instance.GetTVMode();
            if (tvMode == null)
            {
                Logger.Error("Fail to GetTVMode");
                return null;
            }

            Logger.Error("GetCurrentCategory...");
            // A false return means no saved category exists for this mode. Null is returned and
            // the next call tries again.
            if (!categoryUtil.GetCurrentCategory(tvMode, out CCNavigationModeInfo newCCCategory))
            {
                Logger.Error("cannot find saved category");
                return null;
            }
                
            Logger.Error("GetCurrentCategory. currentNavigationMode.GetGenreIcon()=" + newCCCategory.GetGenreIcon());
            Logger.Debug($"currentNavigationMode: eMode={newCCCategory.getCategory()}, " +
                         $"mParam={newCCCategory.GetGenreId()}");
            
            // The sort mode here is taken for the current category, while GetSortMode on its own
            // asks for the All category, so the two paths can store different values.
            m_sortMode = Utils.ConvertSortMode(categoryUtil.GetCategorySortMode(tvMode, newCCCategory));
            Logger.Debug($"sortMode = {m_sortMode}");
            
            // The display name and icon are resolved once here and kept inside the cached
            // Category.
            m_category = new Category(newCCCategory, Utils.GetCategoryName(newCCCategory),
                Utils.GetCategoryIcon(newCCCategory));
            
            return m_category;
        }
        
        /// <summary>
        /// Stores a new current category through the category utility for the present TV mode.
        /// newCategory must not be null, since its ids are read first.
        /// </summary>
        public void SetCategory(Category newCategory)
        {
            Logger.Debug($"category=[{newCategory.id},{newCategory.subID}]");
            // The app-level Category is turned back into the utility's navigation info, the form
            // SetCurrentCategory takes.
            CCNavigationModeInfo ccCategoryNewNavigationInfo = Utils.GetCategoryInfo(newCategory);
            
            CCCategoryUtil categoryUtil = new CCCategoryUtil();
            if (categoryUtil == null)
            {
                Logger.Fatal("Category util instance is null");
                return;
            }
            
            Types.TvMode tvMode = Instance.GetTVMode();
            if (tvMode == null)
            {
                Logger.Fatal("TV mode is null");
                return;
            }

            Logger.Debug($"SetCurrentCategory: category[{ccCategoryNewNavigationInfo.getCategory()}], " +
                         $"param[{ccCategoryNewNavigationInfo.GetGenreId()}]");
            // On failure the old cache stays. On success the cache is cleared rather than filled
            // with newCategory, so the next GetCategory rereads the saved value and also refreshes
            // the sort-mode cache.
            if (!categoryUtil.SetCurrentCategory(tvMode, ccCategoryNewNavigationInfo))
            {
                Logger.Error("Set current category failed");
            }
            else
            {
                m_category = null;
            }
        }

        // -----------------------------------------------------
        // Factory Category
        // -----------------------------------------------------
        Dictionary<FactoryChangeType, FacRegionKind> GetFactoryChangeSupportedMap()
        {
            // Maps each kind of antenna change to the factory region to load. Countries other than
            // Brazil and Peru get an empty map.
            Dictionary<FactoryChangeType, FacRegionKind> factoryMapping =
                new Dictionary<FactoryChangeType, FacRegionKind>();
            
            SystemSettingsCountry country = TVConfig.Instance.GetCountry();
            switch (country)
            {
                case SystemSettingsCountry.Brazil:

                    // In both countries, Air and ISDB cable share the base region, while INAGSAM
                    // cable and Satellite share the DVB variant of that region.
                    factoryMapping[FactoryChangeType.Air] = FacRegionKind.FAC_REGION_KIND_BRA;
                    factoryMapping[FactoryChangeType.CableISDB] = FacRegionKind.FAC_REGION_KIND_BRA;
                    factoryMapping[FactoryChangeType.CableINAGSAM] = FacRegionKind.FAC_REGION_KIND_BRA_DVB;
                    factoryMapping[FactoryChangeType.Satellite] = FacRegionKind.FAC_REGION_KIND_BRA_DVB;

                    break;
                case SystemSettingsCountry.Peru:
                        
                    factoryMapping[FactoryChangeType.Air] = FacRegionKind.FAC_REGION_KIND_PERU;
                    factoryMapping[FactoryChangeType.CableISDB] = FacRegionKind.FAC_REGION_KIND_PERU;
                    factoryMapping[FactoryChangeType.CableINAGSAM] = FacRegionKind.FAC_REGION_KIND_PERU_DVB;
                    factoryMapping[FactoryChangeType.Satellite] = FacRegionKind.FAC_REGION_KIND_PERU_DVB;

                    break;
            } // switch (country)

            return factoryMapping;
        }
        
        /// <summary>
        /// Kinds of antenna change that can need a new factory region. Max marks that none of them
        /// applies and is never stored in the map.
        /// </summary>
        enum FactoryChangeType
        {
            Air = 0,
            CableISDB = 1,
            CableINAGSAM = 2,
            Satellite = 3,
            Max = 4,
        };
        
        // -----------------------------------------------------
        // Source
        // -----------------------------------------------------
        public Types.Source GetCurrentSource()
        {
            // Returns the current input source, or the value (Source)(-1) when the source control
            // is missing or the call returns zero or less. Callers must compare against that cast
            // value, since no named member is used for it.
            Logger.Debug("GetCurrentSource is called!");
            // The source control handle is disposed when the method returns, on both the failure
            // and the success path.
            using (ISourceControl sourceControl = TVServiceAPIWrapper.Instance.SourceControl)
            {
                // The same -1 cast seeds the ref argument, so the variable holds a defined value
                // before the service writes it.
                Types.Source curSource = (Types.Source) (-1); 
                
                int ret = sourceControl?.GetCurrentSourceInfo(ref curSource) ?? -2;
                if (ret <= 0)
                {
                    Logger.Error($"GetCurrentSource failed ret={ret}");
                    return (Types.Source) (-1);
                }
                
                Logger.Debug($"GetCurrentSource success, eCurSource is: {curSource}");
                return curSource;
            }
        }

        // -----------------------------------------------------
        // AppContext
        // -----------------------------------------------------
        const string DefaultAppName = "com.quavilor.tv.channel-list";
        /// <summary>
        /// Stays null until GetContext or SetContext runs. GetContext fills it with the default app
        /// name.
        /// </summary>
        AppContext context = null;

        /// <summary>
        /// A context created here never goes through setDefaultFeatures, so no default features are
        /// switched on for it.
        /// </summary>
        public AppContext GetContext()
        {
            if (context == null) context = new AppContext(DefaultAppName);

            Logger.Debug("Get stored context AppName: [" + context.appName + "]");
            return context;
        }

        /// <summary>
        /// Replaces the context, then adds that app's default features. Features already set stay
        /// set, because setDefaultFeatures only adds. context must not be null, since its name is
        /// logged first.
        /// </summary>
        public void SetContext(AppContext context)
        {
            Logger.Debug("Set context AppName: [" + context.appName + "]");
            this.context = context;
            setDefaultFeatures(context);
        }

        /// <summary>
        /// Set of switched-on features. Membership alone means on; there is no separate off state.
        /// </summary>
        HashSet<AppContext.Feature> features = new HashSet<AppContext.Feature>();

        /// <summary>
        /// Adding a feature that is already on, or removing one that is off, leaves the set
        /// unchanged. onOff defaults to true, so SetFeature(x) turns x on.
        /// </summary>
        public void SetFeature(AppContext.Feature feature, bool onOff = true)
        {
            Logger.Debug("Set feature: " + feature + " [" + (onOff ? "on" : "off") + "]");
            if (onOff)
            {
                features.Add(feature);
            }
            else
            {
                features.Remove(feature);
            }
        }

        /// <summary>
        /// A feature that was never set reads as off.
        /// </summary>
        public bool IsFeature(AppContext.Feature feature)
        {
            bool onOff = features.Contains(feature);
            Logger.Debug("Feature: " + feature + " [" + (onOff ? "on" : "off") + "]");
            return onOff;
        }

        private void setDefaultFeatures(AppContext context)
        {
            Logger.Debug();
            // Only the channel-manager app id gets defaults: listing every favorite slot and
            // showing deleted channels. Any other name adds nothing.
            if (context.appName == "com.quavilor.tv.channel-manager")
            {
                Logger.Debug("set default features for " + context.appName);
                SetFeature(AppContext.Feature.GetAllFavCategories);
                SetFeature(AppContext.Feature.ShowDeletedChannels);
            }
            else
            {
                Logger.Debug("no default features for " + context.appName);
            }
        }

        /// <summary>
        /// Decides whether the sort option can be shown by checking, in order: a readable TV mode,
        /// a service mode other than Freesat, a readable category, and a category that is not
        /// Favorite and holds digital channels. The first failing check returns false.
        /// </summary>
        public bool IsSortOptionEnabled()
        {
            Types.TvMode tvmode = Instance.GetTVMode();
            if (tvmode == null)
            {
                Logger.Error("tvmode is null");
                return false;
            }
            
            if (tvmode.serviceMode == Types.ServiceMode.Freesat)
            {
                Logger.Debug("service mode is SERVICE_MODE_FREESAT. Do not support sort.");
                return false;
            }

            // Reached only after the Freesat check, so on Freesat this path never calls
            // GetCategory and never fills its caches.
            Category currentCategory = Instance.GetCategory();
            if (currentCategory == null)
            {
                Logger.Error("category is null");
                return false;
            }
            
            // The Favorite test comes first, so short-circuit evaluation skips the digital-channel
            // check for favorites.
            if (currentCategory.id == Category.ID.Favorite
                || !ChannelUtil.IsExistDigitalChannelsInCurrentCategory(currentCategory))
            {
                Logger.Debug("Favorite Category or category that have no digital channels, disable sort item");
                return false;
            }

            Logger.Debug("sorting enabled");
            return true;
        }

        /// <summary>
        /// Nullable so that null means not read yet. It is filled by GetSortMode, by SetSortMode,
        /// and as a side effect of GetCategory.
        /// </summary>
        SortMode? m_sortMode = null; 
        /// <summary>
        /// Returns the cached sort mode, or reads it for the All category under the current TV
        /// mode. On failure it returns SortMode.Unknown without caching, so the next call tries
        /// again.
        /// </summary>
        public SortMode GetSortMode()
        {
            Logger.Debug();
            if (m_sortMode != null)
            {
                Logger.Debug($"Return stored value [{m_sortMode}]");
                return (SortMode)m_sortMode;
            }
            
            CCCategoryUtil categoryUtil = new CCCategoryUtil();
            if (categoryUtil == null)
            {
                Logger.Error("Fail to create CCCategoryUtil");
                return SortMode.Unknown;
            }
            
            Types.TvMode tvMode = Instance.GetTVMode();
            if (tvMode == null)
            {
                Logger.Error("Fail to GetTVMode");
                return SortMode.Unknown;
            }
            
            // The query names the All category with genre id 0 and a sort value cast from -1, not
            // the current category.
            CCSortMode sortingMode = categoryUtil.GetCategorySortMode(tvMode,
                new CCNavigationModeInfo(CCCategory.All, 0, (CCSortMode)(-1)));

            Logger.Debug($"eSortingMode={sortingMode}");
            // The utility's sort value is converted to the app's SortMode before it is cached.
            m_sortMode = Utils.ConvertSortMode(sortingMode);
            Logger.Debug($"m_sortMode={m_sortMode}");
            
            return (SortMode)m_sortMode;
        }

        /// <summary>
        /// Writes the sort mode for the category the utility reports as current, not for the cached
        /// m_category. The new mode is cached only when the write succeeds.
        /// </summary>
        public void SetSortMode(SortMode sortMode)
        {
            Logger.Debug();
            CCCategoryUtil categoryUtil = new CCCategoryUtil();
            if (categoryUtil == null)
            {
                Logger.Error("Fail to create CCCategoryUtil");
                return;
            }
            
            Types.TvMode tvMode = Instance.GetTVMode();
            if (tvMode == null)
            {
                Logger.Error("Fail to GetTVMode");
                return;
            }

            // With no current category there is nothing to attach the sort mode to, so the method
            // returns and the cache stays as it was.
            if (!categoryUtil.GetCurrentCategory(tvMode, out CCNavigationModeInfo currentNavigationMode))
            {
                Logger.Error("cannot find current category");
                return;
            }
            
            // The app SortMode is converted to the utility's enum through the same
            // Utils.ConvertSortMode name used for the reverse direction.
            bool ret = categoryUtil.SetCategorySortMode(tvMode, currentNavigationMode,
                Utils.ConvertSortMode(sortMode));
            if (!ret)
            {
                Logger.Error($"Fail to SetCategorySortMode, ret={ret}");
                return;
            }
            
            Logger.Debug($"SetCategorySortMode return ret={ret}");
            m_sortMode = sortMode;
        }

        /// <summary>
        /// Builds the category tabs as a list of groups: All first, then antenna, TV Plus, genre,
        /// channel type and favorites. Each group after All is added only when it has at least one
        /// entry. A missing TV mode or navigation handle gives an empty outer list, without even
        /// All.
        /// </summary>
        public List<List<Category>> GetCategories()
        {
            Logger.Info("Getting categories...");
            List<List<Category>> allCategories = new List<List<Category>>();
            
            Types.TvMode tvMode = Instance.GetTVMode();
            if (tvMode == null)
            {
                Logger.Error("TV mode is null");
                return (new List<List<Category>>());
            }
            
            // One navigation handle serves every group builder below and is disposed when the
            // block ends, so the builders use it only during this call.
            using (IServiceNavigation serviceNavigation = TVServiceAPIWrapper.Instance.ServiceNavigation)
            {
                if (serviceNavigation == null)
                {
                    Logger.Error("ServiceNavigation is null");
                    return (new List<List<Category>>());
                }

                // GetCategories: Step #1. Get All Category
                Logger.Info("Check All....");
                // The All count is computed once and passed to the antenna, TV Plus and
                // channel-type builders.
                int countOfAllCategory = ChannelUtil.CountChannelByCategory(Category.CategoryAll, tvMode, serviceNavigation);
                // The All tab is added whatever its count is, zero included.
                CCNavigationModeInfo allCategoryNavigationMode = new CCNavigationModeInfo(CCCategory.All, 0, (CCSortMode)(-1));
                
                List<Category> allCategory = new List<Category>();
                allCategory.Add(new Category(allCategoryNavigationMode,
                    Utils.GetCategoryName(allCategoryNavigationMode), 
                    Utils.GetCategoryIcon(allCategoryNavigationMode)));
                
                allCategories.Add(allCategory);

                // GetCategories: Step #2. Get Antenna Category
                Logger.Debug("Check Antenna category");
                List<Category> antennaCategory = GetAntennaCategory(countOfAllCategory, tvMode, serviceNavigation);
                if (antennaCategory.Count != 0)
                {
                    Logger.Info($"Check antenna found: {antennaCategory.Count}");
                    allCategories.Add(antennaCategory);
                }

                // GetCategories: Step #3. Get TVPlus Category
                Logger.Debug("Check TVPlus category");
                List<Category> tvPlusCategory = GetTVPlusCategory(countOfAllCategory, tvMode, serviceNavigation);
                if (tvPlusCategory.Count != 0)
                {
                    Logger.Info($"Check tvplus found: {tvPlusCategory.Count}");
                    allCategories.Add(tvPlusCategory);
                }

                // GetCategories: Step #4. Get Genre Category
                Logger.Debug("Check Genre category");
                List<Category> genreCategory = GetGenreCategory(tvMode, serviceNavigation);
                if (genreCategory.Count != 0)
                {
                    Logger.Info($"Check genre found: {genreCategory.Count}");
                    allCategories.Add(genreCategory);
                }

                // GetCategories: Step #5. Get Channel Type Category
                Logger.Debug("Check Genre category");
                // Channel-type groups need at least two network entries plus channels; see
                // GetChannelTypeCategory.
                List<Category> channelTypeCategory = GetChannelTypeCategory(countOfAllCategory, tvMode, serviceNavigation);
                if (channelTypeCategory.Count != 0)
                {
                    Logger.Info($"Check genre found: {channelTypeCategory.Count}");
                    allCategories.Add(channelTypeCategory);
                }

                // GetCategories: Step #6. Get Favorite Category
                Logger.Debug("Check FAVS category");
                List<Category> favoriteCategory = GetFavoriteCategory(tvMode, serviceNavigation);
                if (favoriteCategory.Count != 0)
                {
                    Logger.Info($"Check FAVS found: {favoriteCategory.Count}");
                    allCategories.Add(favoriteCategory);
                }
            }

            Logger.Info($"Categories found: {allCategories.Count}");
            return allCategories;
        }
        
        /// <summary>
        /// Appends one Satellite category per satellite that has services under the current TV
        /// mode, with the satellite id as its parameter and its service count as the number. When
        /// the mode, the handle or the service API is missing, or the list lookup fails or comes
        /// back empty, the list is left unchanged.
        /// </summary>
        public static void AddSatellitesCategoryToList(List<Tuple<CCNavigationModeInfo, int>> allCategoryNumMap,
            IServiceNavigation serviceNavigation)
        {
            Types.TvMode curTvMode = TVState.Instance.GetTVMode();
            if (curTvMode == null || serviceNavigation == null)
            {
                Logger.Debug("TVMode or ServiceNavigation is null");
                return;
            }
            
            // Asks for digital TV services, fetching name and satellite id and grouping by
            // satellite id, so the result is walked per satellite group.
            Types.CriteriaHelper srvCriteria = new Types.CriteriaHelper();
            srvCriteria.Where((int)Types.Criteria.CriteriaTag.ServiceType, (int)Types.ServiceType.DigitalTv);
            srvCriteria.Fetch((int)Types.ServiceDataTag.ServiceName);
            srvCriteria.Fetch((int)Types.ServiceDataTag.SatelliteID);
            srvCriteria.GroupBy((int)Types.ServiceDataTag.SatelliteID);
            
            List<Types.ServiceData> services = new List<Types.ServiceData>();
            using (IService service = TVServiceAPIWrapper.Instance.Service)
            {
                if (service == null)
                {
                    Logger.Error("Service API is null");
                    return;
                }
            
                // Both a -1 return and an empty result end the method. The service handle is
                // disposed before the loop, which then only reads the returned list.
                int ret = service.FindServiceList(srvCriteria, ref services);
                if (ret == -1 || services.Count == 0)
                {
                    Logger.Error("GetServiceList failed");
                    return;
                }
            }
            
            foreach (Types.ServiceData service in services)
            {
                Types.SatelliteId satId = (Types.SatelliteId)service.Get(Types.ServiceDataTag.SatelliteID);
                // Services without a defined satellite cannot form a Satellite category and are
                // skipped.
                if (satId == Types.SatelliteId.SatelliteNotDefined)
                {
                    Logger.Error($"satId[{satId}], for srv[{service.Get(Types.ServiceDataTag.ServiceName)}]");
                    continue;
                }
            
                int chTotalCount = 0;
                Types.CriteriaHelper srvCriteriaForNaviAsc = new Types.CriteriaHelper(); 
            
                // Builds the navigation criteria for this satellite. If that fails, or the count
                // below fails, only this satellite is skipped and the loop goes on.
                bool ret = Types.NavigationModeHelper.GetNavigationCriteria(
                    Types.NavigationMode.Satellite, (ulong)satId, ref srvCriteriaForNaviAsc);
                if (!ret)
                {
                    Logger.Error($"GetNavigationCriteria failed, satId[{satId}]");
                    continue;
                }
            
                int getCountRet = serviceNavigation.GetServiceCount(srvCriteriaForNaviAsc, ref chTotalCount,
                    curTvMode, Types.ServiceListType.Normal);
                if (getCountRet < 0)
                {
                    Logger.Error($"GetServiceCount failed, ret[{getCountRet}], satId[{satId}]");
                    continue;
                }
                
                Logger.Debug($"satId[{satId}] count = {chTotalCount}");
                // Example: a satellite with 120 services adds a tuple of its Satellite category
                // and 120, while one with 0 adds nothing.
                if (chTotalCount > 0)
                {
                    Logger.Error($"exist satellite channel: {satId}, {chTotalCount}");
                    allCategoryNumMap.Add(new Tuple<CCNavigationModeInfo, int>(
                        new CCNavigationModeInfo(CCCategory.Satellite, (ulong)satId, CCSortMode.Default),
                        chTotalCount));
                }
                else
                {
                    Logger.Debug($"satellite[{satId}] don't exists for tvMode[{curTvMode.antennaMode}][{curTvMode.serviceMode}]");
                }
            }
            
            // Empties the temporary list once the counts have been recorded.
            services.Clear();
        }
        
        /// <summary>
        /// Collects network-type categories with their channel counts, for DVB or Japan spec sets
        /// only; other specs get an empty list. Fixed probes come first, then a conditional second
        /// pass, then satellites when the antenna mode is Satellite.
        /// </summary>
        public static List<Tuple<CCNavigationModeInfo, int>> GetTVCategory(Types.TvMode curTvMode,
            IServiceNavigation serviceNavigation)
        {
            if (!TVConfig.Instance.IsDvbSpec() && !TVConfig.Instance.IsJapanSpec())
            {
                Logger.Debug("NOT DVB OR JAPAN SPEC");
                return new List<Tuple<CCNavigationModeInfo, int>>(); //non-empty list is for DVB/JAPAN only
            }
            
            List<Tuple<CCNavigationModeInfo, int>> allCategoryNumMap = new List<Tuple<CCNavigationModeInfo, int>>();
            // Each entry is counted in this order and kept only when it has channels.
            CCNavigationModeInfo[] categories =
            {
                new CCNavigationModeInfo(CCCategory.TvNetwork, 1, CCSortMode.Default),
                new CCNavigationModeInfo(CCCategory.TvNetwork, 2, CCSortMode.Default),
                new CCNavigationModeInfo(CCCategory.TvNetwork, 3, CCSortMode.Default),
                new CCNavigationModeInfo(CCCategory.Solo, 0, CCSortMode.Default), // ACCESS_TV
            };

            int count = 0;
            foreach (CCNavigationModeInfo category in categories)
            {
                count = ChannelUtil.CountChannelByCategory(new Category(category, "", ""), curTvMode, serviceNavigation);
                Logger.Debug($"Category[{category.getCategory()},{category.GetGenreId()}] count = {count}");
                if (count > 0)
                {
                    allCategoryNumMap.Add(new Tuple<CCNavigationModeInfo, int>(category, count));
                }
            }

            Logger.Debug($"vAllCategoryNumPair.size()={allCategoryNumMap.Count}");
            
            // The second pass runs for non-operator service modes other than AccessTv when the
            // antenna is not Satellite and the country is not Indonesia, or when the set is in
            // Brazil on CableMode0. Example: Air in a country other than Indonesia runs it; Air in
            // Indonesia does not.
            if (!ChannelUtil.IsOperatorProfileServiceMode(curTvMode.serviceMode)
                && curTvMode.serviceMode != Types.ServiceMode.AccessTv
                && (
                    (curTvMode.antennaMode != Types.AntennaMode.Satellite
                     && TVConfig.Instance.GetCountry() != SystemSettingsCountry.Indonesia)
                    || (TVConfig.Instance.GetCountry() == SystemSettingsCountry.Brazil 
                        && curTvMode.antennaMode == Types.AntennaMode.CableMode0)
                ))
            {
                CCNavigationModeInfo[] tvNetworkCategories =
                {
                    new CCNavigationModeInfo(CCCategory.TvNetwork, 2, CCSortMode.Default),
                    new CCNavigationModeInfo(CCCategory.TvNetwork, 0, CCSortMode.Default),
                };
                
                foreach (CCNavigationModeInfo category in tvNetworkCategories)
                {
                    // An entry already present with the same category and genre id is skipped, so
                    // a TvNetwork 2 found in the first pass is not counted or added twice. The
                    // sort mode is not compared.
                    if (allCategoryNumMap.Exists(t => t.Item1.getCategory() == category.getCategory()
                                                      && t.Item1.GetGenreId() == category.GetGenreId()))
                    {
                        continue;
                    }

                    count = ChannelUtil.CountChannelByCategory(new Category(category, "", ""), curTvMode, serviceNavigation);
                    Logger.Debug($"Category[{category.getCategory()},{category.GetGenreId()}] count = {count}");
                    if (count > 0)
                    {
                        allCategoryNumMap.Add(new Tuple<CCNavigationModeInfo, int>(category, count));
                    }
                }
            }

            Logger.Debug($"vAllCategoryNumPair.size()={allCategoryNumMap.Count}");
            // Satellite groups are added last, after every network entry.
            if (curTvMode.antennaMode == Types.AntennaMode.Satellite)
            {
                AddSatellitesCategoryToList(allCategoryNumMap, serviceNavigation);
            }

            Logger.Debug($"vAllCategoryNumPair.size()={allCategoryNumMap.Count}");
            return allCategoryNumMap;
        }

        /// <summary>
        /// Turns the network categories into display categories only when there are at least two of
        /// them and channels exist. Only the order is carried over; the counts in the tuples are
        /// dropped. Example: TvNetwork 1 with 5 channels and Solo with 2, with an All count of 7,
        /// gives two categories.
        /// </summary>
        public static List<Category> GetChannelTypeCategory(int countOfAllCategory, Types.TvMode tvmode,
            IServiceNavigation serviceNavigation)
        {
            List<Tuple<CCNavigationModeInfo, int>> tvCategoryList = GetTVCategory(tvmode, serviceNavigation);
            if (tvCategoryList.Count <= 1)
            {
                return new List<Category>();
            }

            // With an All count of zero the group is hidden, except in Nigeria, where it is shown
            // if TvNetwork 2 has channels. That count uses the overload that takes only the
            // category.
            bool isEnable = countOfAllCategory != 0;
            if (!isEnable && TVConfig.Instance.GetCountry() == SystemSettingsCountry.Nigeria)
            {
                CCNavigationModeInfo ccNavigationModeInfo =
                    new CCNavigationModeInfo(CCCategory.TvNetwork, 2, CCSortMode.Default);
                isEnable = (ChannelUtil.CountChannelByCategory(new Category(ccNavigationModeInfo, "", "")) > 0);
            }

            List<Category> categories = new List<Category>();
            if (isEnable && tvCategoryList.Count > 1)
            {
                foreach (Tuple<CCNavigationModeInfo, int> categoryInfo in tvCategoryList)
                {
                    categories.Add(new Category(categoryInfo.Item1, Utils.GetCategoryName(categoryInfo.Item1),
                        Utils.GetCategoryIcon(categoryInfo.Item1)));
                }
            }

            if (categories.Count == 0) return new List<Category>();
            return categories;
        }

        /// <summary>
        /// Gets the genre list from the category utility for the TV mode and makes one category per
        /// genre, using the name string the utility returns rather than Utils.GetCategoryName. A
        /// failed call or an empty list gives an empty result.
        /// </summary>
        public static List<Category> GetGenreCategory(
            Types.TvMode tvmode,
            IServiceNavigation serviceNavigation)
        {
            CCCategoryUtil categoryUtil = new CCCategoryUtil();
            if (categoryUtil == null)
            {
                Logger.Error("Fail to create CCCategoryUtil");
                return new List<Category>();
            }
            
            bool ret =
                categoryUtil.GetGenreCategories(tvmode, out List<KeyValuePair<CCNavigationModeInfo, string>> genreCheckList);
            if (!ret)
            {
                Logger.Error("Fail to GetGenreCategories");
                return new List<Category>();
            }
            
            if (genreCheckList.Count < 1)
            {
                Logger.Debug($"No genres. vCategoryNumPair.Count={genreCheckList.Count}");
                return new List<Category>();
            }
            
            List<Category> categories = new List<Category>();
            foreach (var genreInfo in genreCheckList)
            {
                categories.Add(new Category(genreInfo.Key, genreInfo.Value,
                    Utils.GetCategoryIcon(genreInfo.Key)));
            }

            return categories;
        }
        
        public static List<Category> GetAntennaCategory(
            int countOfAllCategory,
            Types.TvMode tvmode,
            IServiceNavigation serviceNavigation)
        {
            // Returns a single Ant category when the config supports antenna categories and the
            // antenna count is not zero; otherwise it returns an empty list.
            if (!TVConfig.Instance.IsAntennaCategorySupported())
            {
                Logger.Debug("AntennaCategory not supported");
                return new List<Category>();
            }
            
            int antennaChannelCount = ChannelUtil.CountChannelByCategory(Consts.CategoryAntenna, tvmode, serviceNavigation);
            Logger.Debug($"antennaChannelCount={antennaChannelCount}");

            if (antennaChannelCount == 0)
            {
                return new List<Category>();
            }
                
            CCNavigationModeInfo ccNavigationModeInfo =
                new CCNavigationModeInfo(CCCategory.Ant, 0, (CCSortMode)(-1));

            List<Category> categories =
                new List<Category>() { new Category(ccNavigationModeInfo,
                    Utils.GetCategoryName(ccNavigationModeInfo),
                    Utils.GetCategoryIcon(ccNavigationModeInfo)) };
            return categories;
        }

        public static List<Category> GetTVPlusCategory(
            int countOfAllCategory,
            Types.TvMode tvmode,
            IServiceNavigation serviceNavigation)
        {
            // Returns a single TvPlusMix category when TV Plus channels exist. On ATSC spec sets
            // the tab is hidden when every channel in All is a TV Plus channel.
            Logger.Debug($"countOfAllCategory={countOfAllCategory}");
            int tvplusChannelCount = ChannelUtil.CountChannelByCategory(Consts.CategoryTVPlus, tvmode, serviceNavigation);
            Logger.Debug($"tvplusChannelCount={tvplusChannelCount}");
            
            if (tvplusChannelCount == 0)
            {
                Logger.Error("Have no tv plus channels.");
                return new List<Category>();
            }

            if (TVConfig.Instance.IsAtscSpec())
            {
                // Example under ATSC: All 40 with TV Plus 40 hides the tab, while All 40 with TV
                // Plus 12 shows it. Outside ATSC any nonzero count shows it.
                if (countOfAllCategory == tvplusChannelCount)
                {
                    Logger.Error("Only TV PLUS channels are on channel list, hide tv plus category tab.");
                    return new List<Category>();
                }
            }
            
            CCNavigationModeInfo ccNavigationModeInfo =
                new CCNavigationModeInfo(CCCategory.TvPlusMix, 0, (CCSortMode)(-1));

            List<Category> categories =
                new List<Category>() { new Category(ccNavigationModeInfo,
                    Utils.GetCategoryName(ccNavigationModeInfo),
                    Utils.GetCategoryIcon(ccNavigationModeInfo)) };
            return categories;
        }
        
        public static List<Category> GetFavoriteCategory(
            Types.TvMode tvmode,
            IServiceNavigation serviceNavigation)
        {
            // Lists favorite slots from FAV_1 up to but not including FAV_6. Only slots that hold
            // services are shown, unless the GetAllFavCategories feature is on, in which case
            // every slot is listed. Returns empty when favorite navigation criteria are
            // unavailable or the list query returns -1.
            Logger.Debug("Checking available fav profiles...");
            List<Types.ServiceData> serviceList = new List<Types.ServiceData>();

            Types.CriteriaHelper criteria = new Types.CriteriaHelper();
            if (!Types.NavigationModeHelper.GetNavigationCriteria(
                    Types.NavigationMode.Favorite, ref criteria))
            {
                Logger.Debug("FavoriteCategory not supported");
                return new List<Category>();
            }

            // Narrows to services whose favorite flags are not 0 and groups by the flag value, so
            // each distinct value appears in the result.
            criteria.WhereNot((int)Types.ServiceDataTag.FavoriteFlags, 0);
            criteria.Fetch((int)Types.ServiceDataTag.ServiceName);
            criteria.Fetch((int)Types.ServiceDataTag.FavoriteFlags);
            criteria.GroupBy((int)Types.ServiceDataTag.FavoriteFlags);
            
            int ret = serviceNavigation.GetServiceList(criteria, serviceList, 
                tvmode, Types.ServiceListType.Normal, false);
            if (ret == -1)
            {
                Logger.Debug($"GetServiceList ret={ret}");
                return new List<Category>();
            }
            
            // With the feature on, an empty service list still yields all slots.
            bool allFavCategories = Instance.IsFeature(AppContext.Feature.GetAllFavCategories);
            if (!allFavCategories && serviceList.Count == 0)
            {
                Logger.Debug($"getAllFavCategories={allFavCategories} serviceList.Count={serviceList.Count}");
                return new List<Category>();
            }
            
            Dictionary<int, bool> favTypes = new Dictionary<int, bool>();
            foreach (Types.ServiceData service in serviceList)
            {
                int favFlags = (int)service.Get(Types.ServiceDataTag.FavoriteFlags);
                // Flag values outside the FAV_1 to FAV_6 range, upper bound excluded, are ignored.
                // The dictionary serves as a set; its value is always true.
                if (favFlags >= Category.FAV_1 && favFlags < Category.FAV_6)
                {
                    favTypes[favFlags] = true;
                }
            }
            serviceList.Clear();
            
            List<Category> categories = new List<Category>();
            for (int favType = Category.FAV_1; favType < Category.FAV_6; favType++)
            {
                CCNavigationModeInfo ccNavigationModeInfo =
                    new CCNavigationModeInfo(CCCategory.Fav, (ulong)favType, CCSortMode.Favorite);
                // A nameless Category is built only to look up the slot's display name through
                // GetCategoryInfo and GetCategoryName.
                Category tempFavoriteCategory = new Category(ccNavigationModeInfo, "", "");
                
                // Example with the feature off: if only FAV_1 and FAV_1 + 2 appear among the
                // flags, only those two slots are added, in ascending order.
                if (!allFavCategories && !favTypes.ContainsKey(favType))
                {
                    continue;
                }
                
                string favName = Utils.GetCategoryName(Utils.GetCategoryInfo(tempFavoriteCategory));
                categories.Add(new Category(ccNavigationModeInfo, favName,
                    Utils.GetCategoryIcon(ccNavigationModeInfo)));
            }
            return categories;
        }
          
        /// <summary>
        /// Channel number format for the current TV mode, null until first needed. Invalidate and a
        /// successful SetTVMode clear it, so the next getter rereads it.
        /// </summary>
        ChannelNumberFormat m_channelNumberFormat = null;
        /// <summary>
        /// Fills the format cache from the channel info utility for the current TV mode. Each
        /// getter below calls it when the cache is null.
        /// </summary>
        void GetChannelNumberFormat()
        {
            Types.TvMode m_tvMode = Instance.GetTVMode();
            Logger.Debug($"tvMode={m_tvMode}");
            
            CCChInfoUtil chInfoUtil = new CCChInfoUtil();
            m_channelNumberFormat = chInfoUtil.GetChannelNumberFormat(m_tvMode);
        }
        
        /// <summary>
        /// A nonzero MinorSeparatorSupported counts as supported.
        /// </summary>
        internal bool CheckSupportMinor()
        {
            if (m_channelNumberFormat == null)
            {
                GetChannelNumberFormat();
            }
            
            Logger.Debug($"MinorSeparatorSupported={m_channelNumberFormat.MinorSeparatorSupported}");
            return (m_channelNumberFormat.MinorSeparatorSupported != 0);
        }
        
        internal char GetMinorSeparator()
        {
            if (m_channelNumberFormat == null)
            {
                GetChannelNumberFormat();
            }
            
            Logger.Debug($"MinorSeparator={m_channelNumberFormat.MinorSeparator}");
            return m_channelNumberFormat.MinorSeparator;
        }
        
        /// <summary>
        /// Returns the digit count of MaxChannelNumber's decimal text; for example, 9999 gives 4
        /// and 999 gives 3.
        /// </summary>
        internal int GetMaxChannelNumberLength()
        {
            if (m_channelNumberFormat == null)
            {
                GetChannelNumberFormat();
            }
            
            Logger.Debug($"MaxChannelNumber={m_channelNumberFormat.MaxChannelNumber}, " +
                         $"MaxChannelNumberLength={m_channelNumberFormat.MaxChannelNumber.ToString().Length}");
            return m_channelNumberFormat.MaxChannelNumber.ToString().Length;
        }
        
        internal int GetMinChannelNumber()
        {
            if (m_channelNumberFormat == null)
            {
                GetChannelNumberFormat();
            }
            
            Logger.Debug($"MinChannelNumber={m_channelNumberFormat.MinChannelNumber}");
            return m_channelNumberFormat.MinChannelNumber;
        }
        
        /// <summary>
        /// isAnalog picks the analog maximum. Otherwise it returns the general maximum, the same
        /// value GetMaxChannelNumberLength measures.
        /// </summary>
        internal int GetMaxChannelNumber(bool isAnalog)
        {
            if (m_channelNumberFormat == null)
            {
                GetChannelNumberFormat();
            }

            if (isAnalog)
            {
                Logger.Debug($"AnalogMaxChannelNumber={m_channelNumberFormat.MaxAnalogChannelNumber}");
                return m_channelNumberFormat.MaxAnalogChannelNumber;
            }

            Logger.Debug($"MaxChannelNumber={m_channelNumberFormat.MaxChannelNumber}");
            return m_channelNumberFormat.MaxChannelNumber;
        }
    }
}
