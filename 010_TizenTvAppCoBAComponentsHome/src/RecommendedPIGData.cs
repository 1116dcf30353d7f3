/*
 * Fills a PIG tile's data from the preview-database entry named by a tile ID, then works out
 * whether the tile is rating-locked. UpdateByPreviewData holds synclock for the whole sequence. It
 * clears earlier state, stores the ID, and lets GetDataFromPreviewData parse the JSON into
 * program, action, channel, display-window and rating fields. Only after that does it call
 * UpdateRatingLock, which reads the contentRating and forceLock values set during parsing.
 * UpdateChannelInfo can later refresh just the channel number and name from a ServiceData.
 */
using System;
using System.Globalization;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class RecommendedPIGData : PIGData
    {
        /// <summary>
        /// Tiles of this kind always report that they carry channel information.
        /// </summary>
        public override bool HasChannelInfo()
        {
            return true;
        }

        /// <summary>
        /// Returns false for a null or empty id without touching any state. Otherwise the result is
        /// GetDataFromPreviewData's result, and the rating lock is recomputed only when that result
        /// is true.
        /// </summary>
        public bool UpdateByPreviewData(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            lock (synclock)
            {
                // Clearing first stops fields from the previous tile from surviving when the new
                // entry omits them. Because C# locks are re-entrant, ClearData can take synclock
                // again here.
                ClearData();

                tileID = id;

                if (!GetDataFromPreviewData())
                {
                    return false;
                }

                // The changed/unchanged result is ignored here. Callers only learn whether the
                // data loaded.
                UpdateRatingLock();
            }

            return true;
        }

        /// @note
        /// update single channel information (channel number, name)
        public bool UpdateChannelInfo(ServiceData serviceData)
        {
            // A null ServiceData leaves both fields untouched and reports no change.
            if (serviceData == null)
            {
                return false;
            }

            string channelNumber = LiveTVUtil.GetChannelNumberByServiceData(serviceData);
            string channelName = LiveTVUtil.GetChannelNameByServiceData(serviceData);
            bool isChanged = false;

            // Each field is replaced only when it differs. The tile is logged, and true returned,
            // only if at least one of them changed.
            if (ChannelNumber != channelNumber)
            {
                ChannelNumber = channelNumber;
                isChanged = true;
            }

            if (ChannelName != channelName)
            {
                ChannelName = channelName;
                isChanged = true;
            }

            if (isChanged)
            {
                PrintPIGContent();
            }

            return isChanged;
        }

        /// <summary>
        /// Returns true only when the stored lock flag flips. For example, with prev false and the
        /// rating locked, current becomes true, ratingLock is set and the method returns true. If
        /// the rating check throws, current still equals prev, so ratingLock keeps its value and
        /// false is returned.
        /// </summary>
        public override bool UpdateRatingLock()
        {
            lock (synclock)
            {
                bool prev = ratingLock;
                bool current = prev;
                try
                {
                    // A forced lock from the entry's is_lock overrides the content rating
                    // entirely.
                    if (forceLock)
                    {
                        current = forceLock;
                        FSLogger.InfoC("[%s1] Force RatingLock(%s2) %s3 -> T", ProgramName, contentRating, prev ? "T" : "F");
                    }
                    else
                    {
                        current = Singleton<RatingLockInfo>.GetInstance().IsContentRatingLocked(contentRating, IsTVPlus);
                        FSLogger.InfoC("[%s1] RatingLock(%s2) %s3 -> %s4", ProgramName, contentRating, prev ? "T" : "F", current ? "T" : "F");
                    }

                    ratingLock = current;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return prev != current;
            }
        }

        /// <summary>
        /// Resets the base fields first and then this class's own fields, so a reload starts from
        /// empty values.
        /// </summary>
        protected override void ClearData()
        {
            lock (synclock)
            {
                base.ClearData();

                tileID = "";
                TitleDisplayMode = "";
                SubtitleDisplayMode = "";
                contentRating = null;
                forceLock = false;
                ContentDetail = null;
                AdditionalDataForLock = null;
            }
        }

        protected override void PrintPIGContent()
        {
            FSLogger.DebugC("PIG Content Recommended");
            FSLogger.DebugC("    - tileID:          %s1", tileID);
            base.PrintPIGContent();
            FSLogger.DebugC("    - contentRating:   %s1", contentRating);
            FSLogger.DebugC("    - titleMode:       %s1", TitleDisplayMode);
            FSLogger.DebugC("    - subtitleMode:    %s1", SubtitleDisplayMode);
            // The force-lock line is printed only when the flag is set.
            if (forceLock) FSLogger.DebugC("    - forceLock:    %s1", forceLock ? "T" : "F");
        }

        /// <summary>
        /// Returns false only when the JSON does not deserialize or when an MBR/HTTP source or
        /// activity index cannot be resolved. Those early returns skip printing and leave the
        /// fields set so far, such as ProgramName, in place. An exception thrown while filling
        /// fields is caught, the data is cleared apart from tileID, and true is still returned.
        /// </summary>
        private bool GetDataFromPreviewData()
        {
            var previewManager = new PreviewManager();
            var gg = previewManager.Data(tileID);
            FSLogger.InfoC("%s1", tileID);
            FSLogger.InfoC("%s1", gg);

            var uiData = LiveTVUtil.DeserializeJson<UIDataPIGCh>(gg);
            if (uiData != null)
            {
                try
                {
                    // 1. Content stuff
                    ProgramName = uiData.title;
                    ThumbnailPath = uiData.focused_icon;

                    // 2. Action stuff
                    switch (uiData.action_type)
                    {
                        // An empty play URL throws here. The catch below then clears the data.
                        case "TUNER_REQUEST":
                            {
                                SourceType = SourceType.Tv;
                                ActionType = ActionType.TunnerRequest;
                                if (string.IsNullOrEmpty(uiData.action_play_url))
                                {
                                    FSLogger.Error(gg);
                                    throw new Exception("action_play_url is null or empty. (id: " + tileID + ")");
                                }

                                // A URL containing "serviceId" is read as JSON, and only that
                                // value becomes ActionData. Any other URL is kept whole and marks
                                // the tile as TV Plus.
                                if (uiData.action_play_url.Contains("serviceId"))
                                {
                                    ActionData = LiveTVUtil.GetJsonValue(uiData.action_play_url, "serviceId");
                                }
                                else
                                {
                                    IsTVPlus = true;
                                    ActionData = uiData.action_play_url;
                                }

                                MbrIndex = SourceMbrActivityIndex.Invalid;
                                ChannelNumber = LiveTVUtil.GetChannelNumberByServiceID(ActionData);
                                // A non-empty subtitle takes precedence over the name looked up
                                // from the service ID.
                                ChannelName = string.IsNullOrEmpty(uiData.subtitle) ? LiveTVUtil.GetChannelNameByServiceID(ActionData) : uiData.subtitle;
                                UpdateManualLock();

                                // The service data only fills in a channel number or name that the
                                // service-ID lookups left empty. It also sets the hybrid flag and
                                // the TV Plus modes.
                                using (var sd = LiveTVUtil.GetServiceData(ActionData))
                                {
                                    if (sd != null)
                                    {
                                        // True only when the IsHybrid tag's string form is exactly
                                        // "1". A missing tag gives false.
                                        ATSC30 = sd.Get(ServiceDataTag.IsHybrid)?.ToString() == "1" ? true : false;

                                        if (string.IsNullOrEmpty(ChannelNumber))
                                        {
                                            ChannelNumber = LiveTVUtil.GetChannelNumberByServiceData(sd);
                                        }

                                        if (string.IsNullOrEmpty(ChannelName))
                                        {
                                            ChannelName = LiveTVUtil.GetChannelNameByServiceData(sd);
                                        }

                                        // Tiles that are not TV Plus get a (-1, -1) pair as the
                                        // mode values.
                                        TVPlusTvMode = IsTVPlus ?
                                            new Tuple<AntennaMode, ServiceMode>(LiveTVUtil.GetTVPlusAntennaMode(sd), LiveTVUtil.GetTVPlusServiceMode(sd))
                                            : new Tuple<AntennaMode, ServiceMode>((AntennaMode)(-1), (ServiceMode)(-1));
                                    }
                                }
                                break;
                            }
                        // External-source request. Failing to resolve the source type or its
                        // activity index ends parsing with false.
                        case "MBR_REQUEST":
                            if (!SetSourceTypeForExternalSource(uiData.source))
                            {
                                FSLogger.ErrorC("[%s1] Failed to parse source type %s2", tileID, uiData.source);
                                return false;
                            }

                            MbrIndex = LiveTVUtil.GetMbrActivityIndex(SourceType);
                            // A negative index means the source has no usable activity.
                            if ((int)MbrIndex < 0)
                            {
                                FSLogger.ErrorC("[%s1] Failed to get valid MbrIndex %s2", tileID, FSLogger.GetEnumName(MbrIndex));
                                return false;
                            }

                            ActionType = ActionType.MbrRequest;
                            ActionData = uiData.action_play_url;
                            // For MBR requests the play URL itself is the channel number. With no
                            // subtitle it must parse as an integer, and otherwise the exception is
                            // caught and the data cleared.
                            ChannelNumber = ActionData;
                            ChannelName = string.IsNullOrEmpty(uiData.subtitle) ? LiveTVUtil.GetChannelNameBySLive(SourceType, int.Parse(ChannelNumber, NumberStyles.Any, CultureInfo.InvariantCulture), -1) : uiData.subtitle;
                            break;

                        case "HTTP_REQUEST":
                            if (!SetSourceTypeForExternalSource(uiData.source))
                            {
                                FSLogger.ErrorC("[%s1] Failed to parse source type %s2", tileID, uiData.source);
                                return false;
                            }

                            MbrIndex = LiveTVUtil.GetMbrActivityIndex(SourceType);
                            if ((int)MbrIndex < 0)
                            {
                                FSLogger.ErrorC("[%s1] Failed to get valid MbrIndex %s2", tileID, FSLogger.GetEnumName(MbrIndex));
                                return false;
                            }

                            ActionType = ActionType.HttpRequest;
                            ActionData = uiData.action_play_url;
                            // The last path segment becomes the channel number. For example,
                            // ".../live/01" gives "01", which parses to 1 for the name lookup. A
                            // trailing '/' leaves an empty segment, and with no subtitle int.Parse
                            // then throws into the catch below.
                            var splittedActionPlayUrl = ActionData.Split(new[] { '/' }); // ex) url = ...../live/01
                            if (splittedActionPlayUrl != null)
                            {
                                ChannelNumber = splittedActionPlayUrl[splittedActionPlayUrl.Length - 1];
                                ChannelName = string.IsNullOrEmpty(uiData.subtitle) ? LiveTVUtil.GetChannelNameBySLive(SourceType, int.Parse(ChannelNumber, NumberStyles.Any, CultureInfo.InvariantCulture), -1) : uiData.subtitle;
                            }
                            break;
                        // An unknown action type is only logged. Action and channel fields keep
                        // their cleared values, and parsing continues.
                        default:
                            FSLogger.ErrorC("Invalid action type %s1", uiData.action_type);
                            break;
                    }

                    // 3. Extension
                    if (uiData.@extension != null)
                    {
                        // A missing display_from or display_until is read as "0", giving 0.
                        DisplayFrom = ulong.Parse(uiData.@extension.display_from ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture);
                        DisplayUntil = ulong.Parse(uiData.@extension.display_until ?? "0", NumberStyles.Any, CultureInfo.InvariantCulture);
                        TitleDisplayMode = uiData.@extension.title_display_mode;
                        SubtitleDisplayMode = uiData.@extension.subtitle_display_mode;
                    }

                    // Missing extension data or a missing is_lock both mean no forced lock.
                    forceLock = uiData.@extension?.is_lock ?? false;
                    if (forceLock)
                    {
                        FSLogger.InfoC("[%s1] is_lock is true", ProgramName);
                    }

                    // 4. Rating
                    ContentDetail = uiData.content_detail;
                    // Rating priority: content_detail's parental_rating_values, then its
                    // parental_rating when the values are blank, then extra_data's rating, and
                    // otherwise null. For example, values "" with rating "TV-14" gives "TV-14".
                    if (ContentDetail != null)                                                             // #1 UIDataPIGCh.content_detail
                    {
                        using (var jsonMap = new JsonMap())                                                // CONTENT_DETAIL
                        {
                            // ContentDetail is an untyped object, so it is serialized back to JSON
                            // to read its nodes.
                            jsonMap.Parse(JsonMap.Serialize(ContentDetail));

                            string parentalRatingValues = jsonMap.GetValueStr(jsonMap.GetNode(
                                "parental_rating_values"));

                            string parentalRating = jsonMap.GetValueStr(jsonMap.GetNode(
                                "parental_rating"));

                            contentRating = string.IsNullOrWhiteSpace(parentalRatingValues) ? parentalRating : parentalRatingValues;
                            FSLogger.InfoC("[%s1] rating: %s2 (parental_rating_values: %s3 , parental_rating: %s4)", ProgramName, contentRating, parentalRatingValues, parentalRating);
                        }
                    }
                    else if (!string.IsNullOrEmpty(uiData.extra_data))                                     // #2 extra_data.rating
                    {
                        using (var jsonMap = new JsonMap())
                        {
                            jsonMap.Parse(uiData.extra_data);

                            string parentalRating = jsonMap.GetValueStr(jsonMap.GetNode(
                                "rating"));

                            // A blank rating is stored as null rather than as whitespace.
                            contentRating = string.IsNullOrWhiteSpace(parentalRating) ? null : parentalRating;
                            FSLogger.InfoC("[%s1] extra.rating: %s2", ProgramName, parentalRating);
                        }
                    }
                    else
                    {
                        contentRating = null;
                    }

                    AdditionalDataForLock = uiData.additionalDataForLock;
                }
                catch (Exception e)
                {
                    // ClearData resets tileID to "", so the ID is saved and restored to keep the
                    // tile identifiable in logs and later calls.
                    var id = tileID;
                    ClearData();
                    tileID = id;
                    FSLogger.ErrorC("[%s1] Clear ", tileID);
                    FSLogger.Error(e);
                }
            }
            else
            {
                FSLogger.ErrorC("%s1 - Can't parse preview db tile data. set to empty object.", tileID);
                return false;
            }

            PrintPIGContent();
            return true;
        }

        /// <summary>
        /// A null source asks SourceManager for the provider's source type. Otherwise the string
        /// must be an integer, and a non-numeric value throws into the caller's catch. Returns true
        /// only for a value above Invalid.
        /// </summary>
        private bool SetSourceTypeForExternalSource(string sourceType)
        {
            if (sourceType == null)
            {
                SourceManager.GetInstance().GetProviderSourceType(out var providerSourceType);
                SourceType = providerSourceType;
            }
            else
            {
                SourceType = (SourceType)(int.Parse(sourceType, NumberStyles.Any, CultureInfo.InvariantCulture));
            }

            return SourceType > SourceType.Invalid;
        }

        private string tileID = "";
        /// <summary>
        /// Rating string read by UpdateRatingLock. Null when the entry carries no rating.
        /// </summary>
        private string contentRating = null;
        /// <summary>
        /// Set from the entry's is_lock. When true, UpdateRatingLock locks the tile whatever the
        /// rating.
        /// </summary>
        private bool forceLock = false;
        public string TitleDisplayMode { get; private set; } = "";
        public string SubtitleDisplayMode { get; private set; } = "";
        /// <summary>
        /// Raw content_detail object kept so the element can copy it into the UI data unchanged.
        /// </summary>
        public object ContentDetail = null;
        public object AdditionalDataForLock = null;
    }
}
