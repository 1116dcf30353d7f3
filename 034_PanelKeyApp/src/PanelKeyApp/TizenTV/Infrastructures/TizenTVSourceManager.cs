/*
 * Builds an ordered list of the TV's input sources and steps through it when asked.
 * PrepareSourceData must run first. It rebuilds _sourceList from the platform source list, keeps
 * only the types in legacySource and follows their order, and may put a TV Plus entry in front. It
 * then stores the current source's position in _currIndex, which SwitchToNextSource advances with
 * wrap-around before it power-syncs and asks the viewer app to change source. Separate queries
 * read the live current source from the TV service to classify it as PC, external or DP, or read a
 * vconf counter for TV Plus.
 */
using System;
using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenTVSourceManager : ISourceManager
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Shared between loading and switching. _currIndex indexes into this list, so the list
        /// must not change between PrepareSourceData and a switch without the index being found
        /// again.
        /// </summary>
        private readonly List<SourceItem> _sourceList = new List<SourceItem>();
        /// <summary>
        /// A value of -1 means the current source was not found in the list or no preparation has
        /// run yet, and either case blocks switching.
        /// </summary>
        private int _currIndex = -1;

        /// <summary>
        /// Sets both which platform sources are kept and the order the switch cycles through them.
        /// A source type missing here never enters _sourceList.
        /// </summary>
        private static readonly List<Source> legacySource = new List<Source>{
            Source.Atv0,
            Source.HDMI1,
            Source.HDMI2, 
            Source.HDMI3,
            Source.HDMI4,
            Source.USBC1,
            Source.USBC2,
            Source.ReservedPromotionApp,
            Source.Moip,
            Source.Miracast,
            Source.Http,
            Source.ReservedRVU,
            Source.ReservedAirPlay,
            Source.AV1,
            Source.AV2,
            Source.AV3,
            Source.Component1,
            Source.Component2,
            Source.Component3,
            Source.Swing,
            Source.SVideo1,
            Source.SVideo2,
            Source.SVideo3,
            Source.DVI1,
            Source.DVI2,
            Source.DVI3,
            Source.Scart1,
            Source.Scart2,
            Source.Scart3,
            Source.PC1,
            Source.PC2,
            Source.PC3,
            Source.DP
            };

        public TizenTVSourceManager(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Must be called before CanSwitchToNextSource or SwitchToNextSource. Calling it again
        /// rebuilds the list and finds the position again.
        /// </summary>
        public void PrepareSourceData()
        {
            LoadSourceList();

            // Starts at Unknown so that a read that leaves the value untouched only matches an
            // item whose type is Unknown, which normally gives -1.
            var currSrc = Source.Unknown;
            GetCurrentSource(ref currSrc);

            _currIndex = GetCurrentSourceIndex(_sourceList, currSrc);

            _logger.Info($"currIndex: {_currIndex}");
        }


        /// <summary>
        /// Switching needs at least two entries and a known current position. These are the same
        /// two guards SwitchToNextSource applies.
        /// </summary>
        public bool CanSwitchToNextSource()
        {
            _logger.Info($"count: {_sourceList.Count}, currIndex:{_currIndex}");

            return (_sourceList.Count > 1 && _currIndex >= 0);
        }

        public void SwitchToNextSource()
        {
            if (_sourceList.Count <= 1)
            {
                return;
            }

            if (_currIndex < 0)
            {
                return;
            }
            // Wraps around. For example, with 3 entries and _currIndex 2, (2 + 1) % 3 = 0, so the
            // first entry, such as TV Plus when it was added, comes next.
            _currIndex = (_currIndex + 1) % _sourceList.Count;

            var srcItem = _sourceList[_currIndex];
            _logger.Info($"power sync, switch to {srcItem.sourceType}");
            // Power sync for the target type runs before the viewer launch request in SetSource.
            Tizen.TV.System.Mbr.Mbr.Powersync(srcItem.sourceType);

            SetSource(srcItem);
        }

        /// <summary>
        /// A null or empty edit name falls back to the detected name. A single space is not empty,
        /// so the TV Plus item's " " edit name is the one returned.
        /// </summary>
        private string GetSourceName(SourceItem srcItem)
        {
            var sourceName = string.IsNullOrEmpty(srcItem.editName) ? srcItem.detectedName : srcItem.editName;
            _logger.Error("sourceName -> " + sourceName);
            return sourceName;
        }

        private void SetSource(SourceItem srcItem)
        {
            // The source change is not applied directly. It is requested by launching the viewer
            // app with the target described in ExtraData.
            var appcontrol = new AppControl
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.tv-viewer",
            };

            // The MBR activity index is set on the platform before the launch and is also passed
            // to the viewer as "mbrIndex".
            MbrActivityIndex mbrActivityIndex = (MbrActivityIndex)srcItem.mbrActivityIndex;
            Tizen.TV.System.Mbr.Mbr.SetActivityIndex(mbrActivityIndex);

            // Because of the null-conditional calls, if ExtraData is null the request is sent with
            // no extra keys.
            appcontrol.ExtraData?.Add("change_source", srcItem.sourceType.ToString());
            _logger.Info("[Source Changed] Source Type " + srcItem.sourceType.ToString());

            string sourceName = GetSourceName(srcItem);
            // The "sourceName" and "sourceIcon" keys are optional and are added only when their
            // text is non-empty.
            if (!string.IsNullOrEmpty(sourceName))
            {
                appcontrol.ExtraData?.Add("sourceName", sourceName);
                _logger.Info("[Source Changed] sourceName " + sourceName);
            }

            if (!string.IsNullOrEmpty(srcItem.iconPath))
            {
                appcontrol.ExtraData?.Add("sourceIcon", srcItem.iconPath.ToString());
                _logger.Info("[Source Changed] sourceIcon " + srcItem.iconPath.ToString());
            }

            appcontrol.ExtraData?.Add("mbrIndex", srcItem.mbrActivityIndex.ToString());
            _logger.Info("[Source Changed] nMbrActivityIndex " + srcItem.mbrActivityIndex.ToString());

            appcontrol.ExtraData?.Add("__K_EX_LAUNCH_REQUESTOR", "user");
            appcontrol.ExtraData?.Add("__K_EX_FORCE_BOOST", "enable");
            // No reply callback is passed and the task is not awaited, so a failed launch is not
            // seen here.
            AppControl.SendLaunchRequestAsync(appcontrol, null);
            _logger.Info(Environment.NewLine);
        }

        /// <summary>
        /// Builds a synthetic entry that does not come from the platform source list and has a
        /// fixed name, icon path and MBR index 0.
        /// </summary>
        private void AddTVPlusSource()
        {
            SourceItem tvplusSrcItem = 
                new SourceItem(
                        0,                                                 // logical index
                        PanelKeyAppTextResource.Resources.COM_TV_SID_QUAVILOR_TV_PLUS,   // detected name
                        " ",                                               // edit name
                        "/usr/apps/com.quavilor.tv.theme-resource/shared/res/org.tizen.tv-viewer/source_icon_device_quavilortvplus.svg", // icon path
                        " ",
                        true,                                              // Plug in detect
                        0,                                                 // MbrActivityIndex
                        -2);
            
            _logger.Info($"Add TV Plus Source to 1st src -> SourceType:{tvplusSrcItem.sourceType.ToString()} DetectName:{tvplusSrcItem.detectedName} EditName:{tvplusSrcItem.editName}");
            
            // Inserting at 0 into the list that LoadSourceList has just cleared puts TV Plus ahead
            // of every legacy source in the cycle.
            _sourceList.Insert(0, tvplusSrcItem);
        }

        private void LoadSourceList()
        {
            _sourceList.Clear();

            // Both flags come from custom system feature keys.
            bool isSmartMonitor = Tizen.TV.System.Config.system_info.GetCustomBoolean(@"com.quavilor/featureconf/product.smart_monitor_feature_support");
            bool bHasNoTVService = !Tizen.TV.System.Config.system_info.GetCustomBoolean(@"com.quavilor/featureconf/product.connectivity.rf_tuner_support");
            _logger.Info($"bHasNoTVService : {bHasNoTVService}");

            // TV Plus is offered only on a smart monitor or a set without an RF tuner, and only
            // when the virtual service count is non-zero.
            if (isSmartMonitor || bHasNoTVService)
            {
                if (IsTVPlusAvailable())
                {
                    AddTVPlusSource();
                }
            }

            SourceList.GetSourceList(out List<SourceItem> sInfo);

            // The loop over legacySource is the outer one, so the result follows legacySource
            // order rather than platform order. Every platform item with a matching type is added,
            // duplicates included.
            foreach (Source leg in legacySource)
            {
                foreach (var item in sInfo)
                {
                    if (item.sourceType == ((int)leg))
                    {
                        _logger.Info($"sourceType: {(Source)item.sourceType}({item.sourceType}) | connection: {item.connectionState} | detectedName: {item.detectedName} | uniqueKey: {item.uniqueKey}");
                        _sourceList.Add(item);
                    }
                }
            }
        }

        private void GetCurrentSource(ref Source source)
        {
            // The source control is created for a single profile and disposed after one query. Its
            // result code is not examined in this method.
            using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Single, 0))
            {
                sourceControl.GetCurrentSourceInfo(ref source);
                _logger.Info($"{source}");
            }
        }

        /// <summary>
        /// Returns the first entry whose type matches, or -1 when none does, for example when the
        /// current type is not in legacySource.
        /// </summary>
        private int GetCurrentSourceIndex(List<SourceItem> sourceList, Source currSrc)
        {
            for (int i = 0; i < sourceList.Count; ++i)
            {
                if (sourceList[i].sourceType == (int)currSrc)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Queries the live source rather than _sourceList, so it works without PrepareSourceData.
        /// </summary>
        public bool IsPCSource()
        {
            Source mCurrentSource = Source.Unknown;
            try
            {
                int ret = 0;

                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Single, 0))
                {
                    ret = sourceControl.GetCurrentSourceInfo(ref mCurrentSource);
                }

                // Only a result of 1 counts as success. Any other value throws, and the catch
                // below turns that into a false result.
                if (ret != 1)
                {
                    throw new InvalidOperationException($"Cannot get current source type from GetCurrentSourceInfo!!! result : {ret}");
                }

                _logger.Error("Current source is: " + mCurrentSource.ToString());

                SourceList.GetSourceEditName((int)mCurrentSource, out string editName);
                SourceList.GetSourceDeviceType((int)mCurrentSource, out int sourceNameType);
                _logger.Info($"edit name {editName} and sourceNameType {sourceNameType}");
                // The source counts as PC if its edit name is exactly "PC" or its device type is 9
                // or 11.
                return ((editName == "PC") || (sourceNameType == 9) || (sourceNameType == 11));
            }
            catch (Exception e)
            {
                // Any failure in the query or the name and type lookups is logged, and the method
                // returns false.
                _logger.Error("Exception: " + e.Message);
            }

            return false;
        }

        public bool IsExternalSource()
        {
            var e_SourceType = Source.Unknown;
            GetCurrentSource(ref e_SourceType);

            bool isExternalSource = false;

            // Only the listed connector types count as external. Unknown, tuner, AV, component and
            // network sources fall to default and give false.
            switch (e_SourceType)
            {
                case Source.PC1:
                case Source.PC2:
                case Source.PC3:
                case Source.HDMI1:
                case Source.HDMI2:
                case Source.HDMI3:
                case Source.HDMI4:
                case Source.DVI1:
                case Source.DVI2:
                case Source.DVI3:
                case Source.DP:
                case Source.USBC1:
                case Source.USBC2:
                case Source.Swing:
                    {
                        isExternalSource = true;
                        break;
                    }
                default:
                    {
                        isExternalSource = false;
                        break;
                    }
            }
            _logger.Info($"{isExternalSource}");
            return isExternalSource;
        }

        public bool IsDPSource()
        {
            var e_SourceType = Source.Unknown;
            GetCurrentSource(ref e_SourceType);
            _logger.Info($"{e_SourceType}");
            // Reads the live source on each call and compares it with DP only.
            return (Source.DP == e_SourceType);
        }

        public bool IsTVPlusAvailable()
        {
            // TV Plus counts as available whenever this vconf count is anything other than 0,
            // negative values included.
            Vconf.GetInt("db/mw/number_of_virtualservices", out int cnt);
            _logger.Info($"number_of_virtualservices: {cnt}");

            bool isAvailable = ((cnt != 0) ? true : false);
            _logger.Info($"{isAvailable}");

            return isAvailable;
        }
    }
}
