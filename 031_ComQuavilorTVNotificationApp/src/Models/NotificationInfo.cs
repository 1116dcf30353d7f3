/*
 * Wraps one platform notification event and turns its raw fields and extra-data bundles into the
 * values the notification views show: texts, icons, buttons, progress, video, pin and pair data,
 * banner kind and timeouts. The pin and addition bundles and the pair and image-only bundles are
 * read once in the constructor. Everything else is derived on first access and cached in private
 * fields, several of which use a marker (-99, Undefined, null or a loaded flag) to mean not yet
 * computed. The active style arguments feed the buttons, the auto-remove flag and both timeouts,
 * so a failed style lookup falls back to defaults throughout. Instances order newest first by
 * creation time.
 */
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Com.Quavilor.TV.NotificationApp.Models
{
    public sealed class NotificationInfo : IComparable<NotificationInfo>
    {
        private const int NOTIFICATION_REMOVE_TIME_DEFAULT = 60;    // 1 minute
        private const int NOTIFICATION_REMOVE_TYPE_MIN = 3;         // 3 second
        private const int NOTIFICATION_HIDE_TYPE_MIN = 5;           // 5 second
        private const int PAIR_NOTI_HIDE_TIME_MIN = 3;              // 3 second

        /// <summary>
        /// String fields read from a bundle by key; a missing key leaves its field null.
        /// </summary>
        public class VdDetails
        {
            public string serviceid;
            public string ssoId;
            public string notiType;
            public string toastType;
            public string skip_hide_at_viewAll;
            public bool updateWithOutShowing = false;
            public VdDetails(Bundle vdDetails)
            {
                vdDetails.TryGetItem("service_id", out serviceid);
                vdDetails.TryGetItem("sso_id", out ssoId);
                vdDetails.TryGetItem("noti_type", out notiType);
                // Only the presence of the key matters: any value, even "false", sets
                // updateWithOutShowing.
                if (vdDetails.TryGetItem("update_without_showing", out string value))
                {
                    updateWithOutShowing = true;
                }
                vdDetails.TryGetItem("toastType", out toastType);
                vdDetails.TryGetItem("skip_hide_at_viewAll", out skip_hide_at_viewAll);
            }
        }

        public class Video
        {
            public enum VideoType
            {
                IoT,
                MM
            }

            internal Video(VideoType type, string uri)
            {
                this.Type = type;
                this.Uri = uri;
            }

            public VideoType Type { get; private set; }
            public string Uri { get; private set; }
        }

        public VdDetails Details { get; set; } = null;

        public bool HasDefaultButton { get; private set; } = false;

        private NotificationEventArgs notificationEventArgs = null;

        /// <summary>
        /// Throws on a null argument. The pin and addition bundles stay null when absent, which is
        /// what HasPinInfo and HasAdditionInfo test. Pair and image-only parsing run here, so a
        /// malformed value in those bundles (a non-numeric number or an unrecognised boolean)
        /// throws out of the constructor.
        /// </summary>
        public NotificationInfo(NotificationEventArgs e)
        {
            notificationEventArgs = e ?? throw new NullReferenceException("param is null");
            notificationEventArgs.TryGetExtraData("pin_info", out pinInfo);
            notificationEventArgs.TryGetExtraData("addition_info", out additionInfo);
            ParsePairInfo();
            ParseImageOnlyInfo();
        }

        ~NotificationInfo()
        {
            notificationEventArgs = null;
            Buttons.Clear();
            buttons = null;
            activeStyleArgs = null;
            indicatorStyleArgs = null;
            Details = null;
            pairInfo = null;
            imageOnlyInfo = null;
            videoInfo = null;
            progressTime = null;
        }

        /// <summary>
        /// Cached result of GetNotificationType, filled on the first default hide-time lookup.
        /// </summary>
        private string _notificaionType = null;

        /// <summary>
        /// Undefined means not yet computed; ItemType replaces it on first read.
        /// </summary>
        private NotificationInfo.ItemTypeEnum _itemType = ItemTypeEnum.Undefined;
        public enum ItemTypeEnum
        {
            Undefined = -99,

            None = 0,
            SingleEvent = 1,
            Thumbnail = 3,
            OngoingEvent = 4,
            OngoingProgress = 5
        }

        private NotificationInfo.ItemValueTypeEnum _itemValueType = ItemValueTypeEnum.Undefined;
        public enum ItemValueTypeEnum
        {
            Undefined = -99,

            Percent = 0,
            Time = 1,
            PendingBar = 2,
            None = 3,
        }

        /// <summary>
        /// Undefined until BannerType first computes it.
        /// </summary>
        private BannerViewType bannerType = BannerViewType.Undefined;


        private NotificationEventArgs.ActiveStyleArgs activeStyleArgs = null;
        /// <summary>
        /// Fetched from the event once. A lookup that throws is logged and cached as null, and the
        /// loaded flag stops any retry, so callers must handle a null style on every read.
        /// </summary>
        public NotificationEventArgs.ActiveStyleArgs ActiveStyleArgs
        {
            get
            {
                if (!isActiveStyleArgsLoaded)
                {
                    try
                    {
                        activeStyleArgs = notificationEventArgs.GetStyle<NotificationEventArgs.ActiveStyleArgs>();
                    }
                    catch (Exception e)
                    {
                        NotiLogger.Error("Exception in ActiveStyleArgs.GetStyle: " + e.ToString());
                        activeStyleArgs = null;
                    }
                    isActiveStyleArgsLoaded = true;
                }
                return activeStyleArgs;
            }
        }
        public NotificationEventArgs.ProgressArgs ProgressArgs => notificationEventArgs.Progress;

        private NotificationEventArgs.IndicatorStyleArgs indicatorStyleArgs = null;
        /// <summary>
        /// Same load-once pattern as ActiveStyleArgs; a null result makes SubText null.
        /// </summary>
        public NotificationEventArgs.IndicatorStyleArgs IndicatorStyleArgs
        {
            get
            {
                if (!isIndicatorStyleArgsLoaded)
                {
                    try
                    {
                        indicatorStyleArgs = notificationEventArgs.GetStyle<NotificationEventArgs.IndicatorStyleArgs>();
                    }
                    catch (Exception e)
                    {
                        NotiLogger.Error("Exception in IndicatorStyleArgs.GetStyle: " + e.ToString());
                        indicatorStyleArgs = null;
                    }
                    isIndicatorStyleArgsLoaded = true;
                }
                return indicatorStyleArgs;
            }
        }

        public int UniqueId => notificationEventArgs.UniqueNumber;
        public string AppID => notificationEventArgs.AppID;
        public string IconPath => notificationEventArgs.Icon;
        public string ThumbnailPath => notificationEventArgs.SubIcon;
        /// <summary>
        /// An empty string replaces a null title or content.
        /// </summary>
        public string TitleText => notificationEventArgs.Title ?? string.Empty;
        public string DescriptionText => notificationEventArgs.Content ?? string.Empty;

        public bool VisibleMode => notificationEventArgs.IsVisible;
        public bool IsAutoRemove
        {
            get
            {
                if (ActiveStyleArgs == null) return false;
                else return ActiveStyleArgs.IsAutoRemove;
            }
        }
        public bool HasCheckBox => notificationEventArgs.CheckBox;
        public bool CheckBoxDefault => notificationEventArgs.CheckedValue;
        /// <summary>
        /// Ticks of the event timestamp; CompareTo sorts on this value.
        /// </summary>
        public long CreateTime => notificationEventArgs.TimeStamp.Ticks;

        /// <summary>
        /// Reading VideoInfo here triggers parsing of the video bundle.
        /// </summary>
        public bool IsDisabledShowInCenter => IsVideoNotification && !VisibleMode;

        /// <summary>
        /// Only two outcomes are produced: OngoingProgress when the event carries progress data,
        /// otherwise None. The other members are never assigned by this class.
        /// </summary>
        public ItemTypeEnum ItemType
        {
            get
            {
                if (_itemType == ItemTypeEnum.Undefined)
                {
                    if (ProgressArgs != null)
                    {
                        _itemType = ItemTypeEnum.OngoingProgress;
                    }
                    else
                    {
                        _itemType = ItemTypeEnum.None;
                    }
                }
                return _itemType;
            }
        }

        /// <summary>
        /// Category is cast by its integer value, so these enum numbers must match the progress
        /// category numbers. Without progress data the result is None.
        /// </summary>
        public ItemValueTypeEnum ItemValueType
        {
            get
            {
                if (_itemValueType == ItemValueTypeEnum.Undefined)
                {
                    if (ProgressArgs != null)
                    {
                        _itemValueType = (ItemValueTypeEnum)ProgressArgs.Category;
                    }
                    else
                    {
                        _itemValueType = ItemValueTypeEnum.None;
                    }
                }
                return _itemValueType;
            }
        }

        #region Bundle-data
        /// <summary>
        /// Readonly, yet filled by the constructor through its out arguments.
        /// </summary>
        private readonly Bundle pinInfo = null;
        private readonly Bundle additionInfo = null;
        private ImageOnlyInfo imageOnlyInfo = null;
        private PairInfo pairInfo = null;
        /// <summary>
        /// Null means not yet read; ProgressTime caches the first value it finds.
        /// </summary>
        private string progressTime = null;
        #endregion Bundle-data

        private List<ButtonInfo> buttons = null;
        /// <summary>
        /// Built on first read. A buttonless notification gets an empty list, and a single button
        /// without text becomes one default OK button with HasDefaultButton set. Otherwise each
        /// style button is copied with its action. HasDefaultButton therefore stays false until
        /// something reads this list.
        /// </summary>
        private List<ButtonInfo> Buttons
        {
            get
            {
                if (buttons == null)
                {
                    buttons = new List<ButtonInfo>();

                    if (IsButtonless)
                    {
                        NotiLogger.Error($"has no button -> {IsButtonless}");
                    }
                    else if (ActiveStyleArgs != null && ActiveStyleArgs.Button != null && ActiveStyleArgs.Button.Count == 1 && ActiveStyleArgs.Button[0].Text == null)
                    {
                        // buttons is already assigned above, so this getter call returns the same
                        // list rather than building it again.
                        Buttons.Add(ButtonInfo.CreateDefaultButtonInfo());
                        HasDefaultButton = true;
                    }
                    else if (ActiveStyleArgs != null && ActiveStyleArgs.Button != null)
                    {
                        foreach (var button in ActiveStyleArgs.Button)
                        {
                            buttons.Add(new ButtonInfo(button.Text, button.Action));
                        }
                    }

                }
                return buttons;
            }
        }

        /// <summary>
        /// A pair notification counts as buttonless even when its style carries buttons.
        /// </summary>
        public bool IsButtonless => ActiveStyleArgs == null || ActiveStyleArgs.Button == null || ActiveStyleArgs.Button.Count == 0 || IsPair;

        /// <summary>
        /// Picks the first match in the order Progress, ImageOnly, Rich, Basic and caches it; for
        /// example a progress notification with a thumbnail is Progress. When SystemConfig.IsFlip
        /// is set, Basic is forced on every read, overwriting any cached value.
        /// </summary>
        public BannerViewType BannerType
        {
            get
            {
                if (SystemConfig.IsFlip)
                {
                    bannerType = BannerViewType.Basic;
                }

                if (bannerType == BannerViewType.Undefined)
                {
                    if (ItemType == ItemTypeEnum.OngoingProgress)
                    {
                        bannerType = BannerViewType.Progress;
                    }
                    else if (HasImageOnlyInfo)
                    {
                        bannerType = BannerViewType.ImageOnly;
                    }
                    else if (HasThumbnail || IsVideoNotification)
                    {
                        bannerType = BannerViewType.Rich;
                    }
                    else
                    {
                        bannerType = BannerViewType.Basic;
                    }
                }

                return bannerType;
            }
        }

        /// <summary>
        /// -99 means unset; AssignHideTime never produces it, since every path yields at least 3.
        /// </summary>
        private int hideTime = -99;
        public int BannerHideTimeOut
        {
            get
            {
                if (hideTime == -99)
                {
                    AssignHideTime();
                }

                return hideTime;
            }
        }

        /// <summary>
        /// -99 means unset; AssginRemoveTime clamps to at least 3, so the marker never survives a
        /// read.
        /// </summary>
        private int removeTime = -99;
        public int DataRemoveTimeOut
        {
            get
            {
                if (removeTime == -99)
                {
                    AssginRemoveTime();
                }

                return removeTime;
            }
        }
        public int ButtonNum => Buttons.Count;
        /// <summary>
        /// Current and Max are cast to int; both read 0 without progress data.
        /// </summary>
        public int CurrentProgressValue => ProgressArgs == null ? 0 : (int)ProgressArgs.Current;
        public int MaxProgressValue => ProgressArgs == null ? 0 : (int)ProgressArgs.Max;
        public string SubText => IndicatorStyleArgs == null ? null : IndicatorStyleArgs.SubText;

        public bool HasEventFlag => notificationEventArgs.HasEventFlag;

        #region Video
        private Video videoInfo;
        /// <summary>
        /// When no usable video bundle exists, videoInfo stays null and BindVideoInfo runs again on
        /// every read.
        /// </summary>
        public Video VideoInfo
        {
            get
            {
                if (videoInfo == null)
                {
                    BindVideoInfo();
                }
                return videoInfo;
            }
        }
        #endregion Video
        
        /// <summary>
        /// A missing time_info bundle returns an empty string without caching, so the lookup
        /// repeats. A bundle without a value key returns null and is retried as well.
        /// </summary>
        public string ProgressTime
        {
            get
            {
                if (progressTime == null)
                {
                    Bundle bundle = null;
                    notificationEventArgs?.TryGetExtraData("time_info", out bundle);
                    if (bundle == null)
                    {
                        return "";
                    }

                    bundle.TryGetItem("value", out string result);
                    progressTime = result;
                }

                return progressTime;
            }
        }
        public bool IsVideoNotification => VideoInfo != null;
        /// <summary>
        /// True for any non-empty sub icon path, whitespace included.
        /// </summary>
        public bool HasThumbnail => !string.IsNullOrEmpty(ThumbnailPath) || !string.IsNullOrWhiteSpace(ThumbnailPath);

        #region Extras
        public bool HasPinInfo => pinInfo != null;

        /// <summary>
        /// Reads pinInfo without a null check, so it is meant for use only when HasPinInfo is true.
        /// A missing pin_code gives an empty string.
        /// </summary>
        public string PinText
        {
            get
            {
                if (pinInfo.TryGetItem("pin_code", out string value))
                    return value;
                else
                    return string.Empty;
            }
        }
        
        public bool HasAdditionInfo => additionInfo != null;

        public bool HasImageOnlyInfo => imageOnlyInfo != null;

        public ImageOnlyInfo GetImageOnlyInfo => imageOnlyInfo;

        public class ImageOnlyInfo
        {
            public bool IsFrameImage { get; set; }
            public string JsonUrl { get; set; }
            public string ArrayFolder { get; set; }
            public string[] ArrayFiles { get; set; }
            public string Url { get; set; }
        }

        /// <summary>
        /// The presence of the pair_info bundle alone makes this true, even when it holds none of
        /// the known keys.
        /// </summary>
        public bool IsPair => pairInfo != null;

        public PairInfo GetPairInfo => pairInfo;

        public class PairInfo
        {
            public int PairType { get; set; }
            public bool IsLoading { get; set; }
            public int TextColor { get; set; }
        }
        #endregion Extras

        /// <summary>
        /// Exact string comparisons: only "05" here and only lowercase "true" below match.
        /// </summary>
        public bool IsToast05 => Details != null && Details.toastType == "05";

        public bool IsSkipHideAtViewAll => Details != null && Details.skip_hide_at_viewAll == "true";

        /// <summary>
        /// Like PinText, this and AdditionMessage rely on HasAdditionInfo being true; missing keys
        /// give empty strings.
        /// </summary>
        public string AdditionIconUrl
        {
            get
            {
                if (additionInfo.TryGetItem("icon_url", out string value))
                    return value;
                else
                    return string.Empty;
            }
        }

        public string AdditionMessage
        {
            get
            {
                if (additionInfo.TryGetItem("message", out string value))
                    return value;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only a default-button notification is affected: its one button is replaced by a new OK
        /// button, so the text is read again from the resources. Because HasDefaultButton is set
        /// while Buttons is built, this does nothing before the list exists.
        /// </summary>
        public void Update()
        {
            if (HasDefaultButton)
            {
                Buttons.Clear();
                Buttons.Add(new ButtonInfo(NotificationAppTextResources.Resources.COM_SID_OK, null));
            }
        }

        /// <summary>
        /// Returns the close text when there are no buttons. In banner view, a button whose
        /// action's extra data has LATER_BUTTON equal to "true" is also labelled close. Default and
        /// buttonless notifications have no action, so that check never matches for them.
        /// </summary>
        public string GetButtonText(int idx)
        {
            string isLaterButton;

            if (Buttons.Count == 0)
            {
                return NotificationAppTextResources.Resources.COM_SID_CLOSE;
            }

            if (AppStatus.CurrentStatus == AppStatus.Status.BANNER_VIEW)
            {
                if (GetBtnAction(idx)?.ExtraData?.TryGet("LATER_BUTTON", out isLaterButton) == true &&
                (isLaterButton?.Equals("true") ?? false))
                {
                    NotiLogger.Error($"later button {idx}");
                    return NotificationAppTextResources.Resources.COM_SID_CLOSE;
                }
            }

            return Buttons[idx]?.text;
        }

        /// <summary>
        /// Default and buttonless notifications report no action. Otherwise idx indexes Buttons
        /// directly and must lie within 0 to ButtonNum - 1.
        /// </summary>
        public AppControl GetBtnAction(int idx)
        {
            if (HasDefaultButton || IsButtonless)
            {
                return null;
            }

            return Buttons[idx]?.action;
        }

        /// <summary>
        /// Reads the noti_type item from the noti_type extra bundle. The values app, system and
        /// user_requested are kept, while an unknown value, a missing entry or an exception all
        /// yield "app".
        /// </summary>
        private string GetNotificationType()
        {
            string result = null;

            try
            {
                if (notificationEventArgs?.GetExtraData("noti_type")?.TryGetItem("noti_type", out result) == true)
                {
                    switch (result)
                    {
                        case "app":
                        case "system":
                        case "user_requested":
                            break;
                        default:
                            result = "app";
                            break;
                    }
                }
                else
                {
                    NotiLogger.Error($"Exception : Failed to get a notification's type. type will be 'app' by default");
                    result = "app";
                }
            }
            catch (Exception e)
            {
                NotiLogger.Error($"Exception : {e.ToString()} - Failed to get a notification's type. type will be 'app' by default");
                result = "app";
            }

            return result;
        }

        /// <summary>
        /// app, system and any other value give 10; user_requested gives the one-minute default of
        /// 60.
        /// </summary>
        private int GetDefaultHideTime()
        {
            if (_notificaionType == null)
            {
                _notificaionType = GetNotificationType();
            }

            switch (_notificaionType)
            {
                case "app":
                case "system":
                    return 10;

                case "user_requested":
                    return NOTIFICATION_REMOVE_TIME_DEFAULT;
            }

            return 10;
        }

        /// <summary>
        /// A uri starting with "rtsp" is typed IoT and any other uri MM. A missing bundle or uri
        /// leaves videoInfo null.
        /// </summary>
        private void BindVideoInfo()
        {
            notificationEventArgs.TryGetExtraData("video_info",
                out Bundle videoInfo);
            if (videoInfo == null)
            {
                return;
            }

            videoInfo.TryGetItem("uri", out string uri);
            if (uri == null)
            {
                return;
            }

            this.videoInfo =
                new Video(uri.StartsWith("rtsp") ? Video.VideoType.IoT : Video.VideoType.MM, uri);

        }

        private bool isActiveStyleArgsLoaded = false;
        private bool isIndicatorStyleArgsLoaded = false;
        /// <summary>
        /// Without style arguments the type-based default applies (10 or 60). Otherwise the
        /// caller's HideTimeout is raised to a floor: 3 for pair notifications, 5 for others. For
        /// example, a HideTimeout of 4 gives 4 for a pair and 5 for a plain notification.
        /// </summary>
        private void AssignHideTime()
        {
            if (ActiveStyleArgs == null)
            {
                NotiLogger.Debug("Set HideTimer by default");
                hideTime = GetDefaultHideTime();
            }
            else
            {
                if (IsPair)
                {
                    if (ActiveStyleArgs.HideTimeout < PAIR_NOTI_HIDE_TIME_MIN)
                    {
                        NotiLogger.Debug("Set HideTimer by pair_min");
                        hideTime = PAIR_NOTI_HIDE_TIME_MIN;
                    }
                    else
                    {
                        NotiLogger.Debug("Set HideTimer by caller");
                        hideTime = ActiveStyleArgs.HideTimeout;
                    }
                }
                else
                {
                    if (ActiveStyleArgs.HideTimeout < NOTIFICATION_HIDE_TYPE_MIN)
                    {
                        NotiLogger.Debug("Set HideTimer by default");
                        hideTime = NOTIFICATION_HIDE_TYPE_MIN;
                    }
                    else
                    {
                        NotiLogger.Debug("Set HideTimer by caller");
                        hideTime = ActiveStyleArgs.HideTimeout;
                    }
                }
            }
        }
        /// <summary>
        /// No style arguments gives 60. Otherwise DeleteTimeout is used with a floor of 3, so 0
        /// becomes 3 and 30 stays 30.
        /// </summary>
        private void AssginRemoveTime()
        {
            if (ActiveStyleArgs == null)
            {
                removeTime = NOTIFICATION_REMOVE_TIME_DEFAULT;
            }
            else
            {
                if (ActiveStyleArgs.DeleteTimeout < NOTIFICATION_REMOVE_TYPE_MIN)
                {
                    removeTime = NOTIFICATION_REMOVE_TYPE_MIN;
                }
                else
                {
                    removeTime = ActiveStyleArgs.DeleteTimeout;
                }
            }
        }

        /// <summary>
        /// Known keys are read as strings: pair_type and text_color go through invariant int.Parse,
        /// loading goes through ParserIsTextTrue, and unknown keys are ignored. A non-numeric or
        /// non-boolean value throws and aborts construction.
        /// </summary>
        private void ParsePairInfo()
        {
            notificationEventArgs.TryGetExtraData("pair_info", out Bundle pairBundle);
            if (pairBundle != null)
            {
                pairInfo = new PairInfo();

                foreach (string key in pairBundle.Keys)
                {
                    switch (key)
                    {
                        case "pair_type":
                            {
                                string value = pairBundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                pairInfo.PairType = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                        case "loading":
                            {
                                string value = pairBundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                pairInfo.IsLoading = ParserIsTextTrue(value);
                            }
                            break;
                        case "text_color":
                            {
                                string value = pairBundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                pairInfo.TextColor = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Accepts only the lower, capitalised and upper spellings. Anything else, "tRue" or null
        /// included, throws ArgumentOutOfRangeException named after the text.
        /// </summary>
        private bool ParserIsTextTrue(string text)
        {
            if ("true".Equals(text) || "True".Equals(text) || "TRUE".Equals(text))
            {
                return true;
            }
            else if ("false".Equals(text) || "False".Equals(text) || "FALSE".Equals(text))
            {
                return false;
            }
            else
            {
                throw new ArgumentOutOfRangeException(text ?? "");
            }
        }

        /// <summary>
        /// Maps known keys to ImageOnlyInfo properties and ignores the rest. array_image_files is
        /// read as a string array, with each entry logged. is_frame_image goes through
        /// ParserIsTextTrue and throws on any other text.
        /// </summary>
        private void ParseImageOnlyInfo()
        {
            notificationEventArgs.TryGetExtraData("imageonly_info", out Bundle bundle);
            if (bundle != null)
            {
                NotiLogger.Debug("ImageOnly banner!");
                imageOnlyInfo = new ImageOnlyInfo();

                foreach (string key in bundle.Keys)
                {
                    switch (key)
                    {
                        case "is_frame_image":
                            {
                                string value = bundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                imageOnlyInfo.IsFrameImage = ParserIsTextTrue(value);
                            }
                            break;
                        case "normal_image_url":
                            {
                                string value = bundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                imageOnlyInfo.Url = value;
                            }
                            break;
                        case "json_image_url":
                            {
                                string value = bundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                imageOnlyInfo.JsonUrl = value;
                            }
                            break;
                        case "array_image_folder":
                            {
                                string value = bundle.GetItem<string>(key);
                                NotiLogger.Info(key + "=" + value);
                                imageOnlyInfo.ArrayFolder = value;
                            }
                            break;
                        case "array_image_files":
                            {
                                string[] value = bundle.GetItem<string[]>(key);
                                foreach (string v in value)
                                {
                                    NotiLogger.Info(v ?? "");
                                }
                                imageOnlyInfo.ArrayFiles = value;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the usual order: with this at 100 ticks and other at 200, the result is 1, so
        /// newer notifications sort first.
        /// </summary>
        public int CompareTo(NotificationInfo other) => other.CreateTime.CompareTo(this.CreateTime);

        private class ButtonInfo
        {
            public string text;
            public AppControl action;

            public ButtonInfo(string text, AppControl action)
            {
                // A null or empty text becomes a single space.
                this.text = string.IsNullOrEmpty(text) ? " " : text;
                this.action = action;
            }

            /// <summary>
            /// Carries no action, matching GetBtnAction's null result for default buttons.
            /// </summary>
            public static ButtonInfo CreateDefaultButtonInfo()
            {
                return new ButtonInfo(NotificationAppTextResources.Resources.COM_SID_OK, null);
            }
        }
    }
}
