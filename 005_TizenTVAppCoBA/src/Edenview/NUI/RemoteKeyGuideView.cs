/*
 * Decides whether to show the remote-key guide as an image toast, and builds that toast. On the
 * first Show, AvailableToShow reads a cached first-show date from a file. If no date is stored, it
 * saves the current UTC time, unless the clock's year is earlier than the platform year. The guide
 * keeps showing until 120 calendar days have passed since that date. The title text depends on the
 * smart-controller type: Initialize preloads it on a background task, and a menu-language change
 * clears it so the next toast fetches it again. A "hide_toast" value hides the image toast, and
 * Dispose removes that listener.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Tv.App.CoBA.Edenview.ResourceGUI;
using static Tizen.Tv.App.CoBA.Edenview.ResourceGUI.ResourceTts;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /**
     * @brief RemoteKeyGuideView
     */
    class RemoteKeyGuideView : IDisposable, IChangeValue
    {
        /// <summary>
        /// Lazily created on first access without a lock; creating it also registers the
        /// "hide_toast" listener in the constructor.
        /// </summary>
        static RemoteKeyGuideView instance;
        public static RemoteKeyGuideView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RemoteKeyGuideView();
                }
                return instance;
            }
        }

        /// <summary>
        /// Cache file that holds a single line: the first-show date, written and parsed with the
        /// invariant culture.
        /// </summary>
        private readonly string DAYTIME_INFO_PATH = $"{DB.PATH_DATA}.dayTimeCache";
        /// <summary>
        /// Null until AvailableToShow reads the cache. It stays null when nothing is stored and the
        /// clock year is below the platform year, so the next Show reads the file again.
        /// </summary>
        private DateTime? firstShowDate = null;

        private ToastPopup toast = null;
        /// <summary>
        /// Cached toast title; null or empty means GetToastPopup must resolve it again.
        /// </summary>
        private string title = null;

        enum TextType
        {
            SETTINGS_REMOTE_KEY_GUIDE,
            SETTINGS_REMOTE_KEY_GUIDE_SC
        };

        enum ImageType
        {
            SETTINGS_REMOTE_KEY_GUIDE_BG,
            SETTINGS_REMOTE_KEY_GUIDE_COMMON_123
        }

        /// <summary>
        /// Compared against the integer read from system info; only
        /// SYSTEM_INFO_SC_TYPE_WHITE_COMPACT selects a different text.
        /// </summary>
        enum SmartControllerType
        {
            // Y22
            SYSTEM_INFO_SC_TYPE_WHITE_COMPACT = 9,

            // Y23
            SYSTEM_INFO_SC_TYPE_Y23_BLACK = 10,
            SYSTEM_INFO_SC_TYPE_Y23_BLACK_ENTRY = 11,
            SYSTEM_INFO_SC_TYPE_Y23_METAL = 12,
            SYSTEM_INFO_SC_TYPE_Y23_WHITE = 13,
            SYSTEM_INFO_SC_TYPE_Y23_BLACK_AOT = 14,
            SYSTEM_INFO_SC_TYPE_Y23_WHITE_AOT = 15,

            // Y24
            SYSTEM_INFO_SC_TYPE_Y24_ENTRY_BT = 16,
        }

        private RemoteKeyGuideView()
        {
            // Paired with UnregisterListener in Dispose, so OnChangeValue receives "hide_toast"
            // only between construction and Dispose.
            Vdb.GetInstance().RegisterListener("hide_toast", this);
        }

        public void Dispose()
        {
            FSLogger.DebugC("Dispose");

            toast = null;
            Vdb.GetInstance().UnregisterListener("hide_toast", this);
        }

        public void Initialize()
        {
            // Resolves the title off the calling thread, so title may still be null when Show
            // runs; GetToastPopup covers that case.
            FSParallelThread.Task(_ =>
            {
                ResourceTts.TextType type = GetSmartControllerType();
                title = ResourceTts.Text(type);
                return null;
            }, null, false, 5000);

            // A menu-language change clears title, so the next toast text follows the new
            // language.
            Vconf.NotifyKeyChanged("db/menu_widget/language", OnVconfMenuLanguage, IntPtr.Zero);
        }

        public void Show()
        {
            if (AvailableToShow())
            {
                Singleton.Resolve<WidgetManager>().ShowToastPopup(GetToastPopup());
            }
        }

        private bool AvailableToShow()
        {
            // The file is read only while no date is cached; later calls reuse the field.
            if (firstShowDate == null)
            {
                firstShowDate = ReadFirstShowDate(DAYTIME_INFO_PATH);
            }

            // This is false only when a stored date is 120 or more days old.
            if (!IsValidDate(firstShowDate))
            {
                return false;
            }

            FSLogger.InfoC("firstShowDate: %s1", s1: firstShowDate?.ToString() ?? "null");

            return true;
        }

        private ToastPopup GetToastPopup()
        {
            ResourceTts.TextType type = GetSmartControllerType();
            if (String.IsNullOrEmpty(title))
            {
                title = ResourceTts.Text(type);
            }
            string bgImage = GetImage(ImageType.SETTINGS_REMOTE_KEY_GUIDE_BG);
            string image = GetImage(ImageType.SETTINGS_REMOTE_KEY_GUIDE_COMMON_123);

            toast = new ToastPopup(title, ToastPopup.Type.Image, ToastPopup.Position.Bottom);
            toast.SetImageUrl(image);
            toast.SetBGImageUrl(bgImage);

            return toast;
        }

        private DateTime? ReadFirstShowDate(string path)
        {
            DateTime? firstShowDate = null;
            try
            {
                using (var reader = new FSStreamReader(path))
                {
                    // A missing file, an empty first line (ReadLine returns null) or an unparsable
                    // line all throw and end in the catch, which gives null.
                    firstShowDate = DateTime.Parse(reader.ReadLine(), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                firstShowDate = null;
                FSLogger.ErrorC("Exception :%s1", s1: ex.Message);
                return null;
            }
            return firstShowDate;
        }

        private bool IsValidDate(DateTime? startShowDate)
        {
            // https://stackoverflow.com/questions/9199692/datetime-now-utcnow-returns-utc-time-on-my-computer
            DateTime endShowDate = DateTime.UtcNow;     // Current time(UTC)
            int totalDiffDay;

            // No stored date: this counts as a first show and always returns true.
            if (startShowDate == null)
            {
                // The platform year is taken as a two-digit value, e.g. "24" gives 2024. A clock
                // that reads an earlier year is not saved, so the first date is only recorded once
                // the clock reads at least that year. A non-numeric value makes int.Parse throw
                // here.
                int year = 2000 + int.Parse(FSSystemProperty.TizenYear, CultureInfo.InvariantCulture);
                if (endShowDate.Year < year)
                {
                    FSLogger.DebugC("startShowDate is null. Current year: %d1, (%s1)", endShowDate.Year, s1: endShowDate.ToString());
                    return true;
                }
                FSLogger.DebugC("Save startShowDate: %s1", s1: endShowDate.ToString());
                // The write happens in the background, while the field is set at once so this
                // session does not read the file again.
                SaveFirstShowDate(DAYTIME_INFO_PATH, endShowDate);
                firstShowDate = endShowDate;
                return true;
            }

            // Only the date parts are compared, so the time of day is ignored: 23:59 one day and
            // 00:01 the next gives 1.
            totalDiffDay = endShowDate.Date.Subtract(startShowDate.Value.Date).Days;
            FSLogger.DebugC("startShowDate: %s1, endShowDate: %s2, total: %d1 days", totalDiffDay, s1: startShowDate.ToString(), s2: endShowDate.ToString());
            // 119 days still shows; 120 or more stops the guide for good.
            return totalDiffDay < 120 ? true : false;
        }

        private void SaveFirstShowDate(string path, DateTime firstShowDate)
        {
            FSParallelThread.Task(_ =>
            {
                try
                {
                    using (var writer = new FSStreamWriter(path))
                    {
                        // Invariant culture matches the DateTime.Parse call in ReadFirstShowDate.
                        writer.WriteLine(firstShowDate.ToString(CultureInfo.InvariantCulture));
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC("Exception :%s1", s1: ex.Message);
                }
                return null;
            }, null, false, 5000);
        }

        private ResourceTts.TextType GetSmartControllerType()
        {
            // Any integer is cast; values that are not listed simply fall back to the default
            // guide text.
            SmartControllerType type = (SmartControllerType)system_info.GetCustomInt("com.quavilor/featureconf/sc_type");
            ResourceTts.TextType textType = (type == SmartControllerType.SYSTEM_INFO_SC_TYPE_WHITE_COMPACT) ? ResourceTts.TextType.SETTINGS_REMOTE_KEY_GUIDE_SC : ResourceTts.TextType.SETTINGS_REMOTE_KEY_GUIDE;
            return textType;
        }

        private string GetImage(ImageType type)
        {
            switch (type)
            {
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_BG:
                    return ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_keyguide_bg.webp");
                case ImageType.SETTINGS_REMOTE_KEY_GUIDE_COMMON_123:
                    return ResourceUtility.GetCommonResourcePath("remote_keyguide/common_123_color.svg", ResourceUtility.ResourceSizes.Normal);
            }

            // An unhandled ImageType is logged and yields an empty path.
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        private bool IsValidSmartControllerType()
        {
            // True only when the read value is one of the listed SmartControllerType members.
            return Enum.IsDefined(typeof(SmartControllerType), (SmartControllerType)system_info.GetCustomInt("com.quavilor/featureconf/sc_type"));
        }

        /// <summary>
        /// The typed-key overloads do nothing; only the string-key overload below reacts.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        public void OnChangeValue(string key, object value)
        {
            switch (key)
            {
                case "hide_toast":
                    // Only a boolean true hides the toast; false or any non-bool value is ignored.
                    if (value is bool bValue && bValue == true)
                    {
                        Singleton.Resolve<WidgetManager>().HideImageToastPopup();
                    }
                    break;
            }
        }

        public void OnVconfMenuLanguage(IntPtr node, IntPtr userData)
        {
            // Clearing the title makes GetToastPopup fetch the text again in the new language the
            // next time it runs.
            title = null;
        }
    }
}
