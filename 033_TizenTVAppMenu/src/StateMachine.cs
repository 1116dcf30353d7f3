/*
 * Process-wide mutable state held as static members of nested static classes, read and written
 * from anywhere in the app. It covers the search keywords with the text shown for an empty result,
 * a language-ready flag, and UI lifecycle flags: first render, first-page launch, app resume,
 * recent list changes, account changes and next-depth hints. Several properties log the old and
 * new value on every write and the value on every read. FirstRender can only move from true to
 * false. CurrentDevClass asks the cursor manager once, on the first read, and caches the answer.
 */
using System;
using System.Data.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Application.Window.CursorMgrUtilExtension;

namespace Tizen.TV.App.Menu
{
    internal static class StateMachine
    {
        /// <summary>
        /// Keyword and UpdatedKeyword track the text being typed. SearchResultKeyword is the
        /// keyword the shown results belong to and drives EmptySearchResultString.
        /// </summary>
        public static class SearchStatus
        {
            public static string Keyword { get; set; } = string.Empty;
            public static string UpdatedKeyword { get; set; } = string.Empty;
            public static string SearchResultKeyword { get; set; } = string.Empty;

            /// <summary>
            /// Reading this getter has a side effect: it sets EnterKeywordGuideShowing. Read the
            /// string first if EnterKeywordGuideShowing must reflect the current keyword.
            /// </summary>
            public static string EmptySearchResultString
            {
                get
                {
                    // A null or empty result keyword shows the enter-a-keyword guide instead of a
                    // no-result message.
                    if (String.IsNullOrEmpty(SearchResultKeyword))
                    {
                        EnterKeywordGuideShowing = true;
                        return TextResourceHelper.GetText(MessageType.EnterSearchKeyWord);
                    }
                    else
                    {
                        EnterKeywordGuideShowing = false;
                        // The translated text has its "<<A>>" placeholder replaced by the keyword;
                        // e.g. with SearchResultKeyword "news", every "<<A>>" becomes "news".
                        return Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_SEARCH_MIX_CEMAR_NO_SEARCH_RESULT_FOR").Replace("<<A>>", SearchResultKeyword);
                    }
                }
            }
            public static bool EnterKeywordGuideShowing { get; set; } = false;
            /// <summary>
            /// By default only the typed keywords are cleared, so the empty-result message keeps
            /// naming the previous search.
            /// </summary>
            public static void ClearKeyword(bool clearResult = false)
            {
                FSLogger.Info("clear search keys clearResult " + clearResult.ToString());
                Keyword = string.Empty;
                UpdatedKeyword = string.Empty;
                // Passing true also empties SearchResultKeyword, which switches
                // EmptySearchResultString back to the guide text.
                if (clearResult)
                    SearchResultKeyword = string.Empty;
            }
        }

        internal class LanguageStatus
        {
            /// <summary>
            /// Public mutable field, starting true.
            /// </summary>
            public static bool Ready = true;
        }

        public static class UIStatus
        {
            public static bool Preloaded = false;

            public static string FirstPage { get; set; } = string.Empty;
            /// <summary>
            /// Public field, so writing it directly skips the one-way check in the FirstRender
            /// setter.
            /// </summary>
            public static bool firstRender = true;
            public static bool FirstRender
            {
                get
                {
                    return firstRender;
                }
                // FirstRender only moves from true to false. Setting true logs an error and
                // changes nothing; setting false again is logged and ignored.
                set
                {
                    if (value == true)
                    {
                        FSLogger.Error("error case");
                        return;
                    }
                    if (!firstRender)
                    {
                        FSLogger.Info("FirstRender already false, ignore");
                        return;
                    }
                    firstRender = value;
                    FSLogger.Info("Set FirstRender fase");
                }
            }

            /// <summary>
            /// True only when NeedPerfImprove is on, the app was not preloaded, first render has
            /// not happened yet, and FirstPage is the root menu id. For example, once Preloaded is
            /// true the result is false.
            /// </summary>
            public static bool FirstRenderForFirstPageLaunch
            {
                get
                {
                    if (CommonFlag.NeedPerfImprove == false)
                    {
                        FSLogger.Info("false no need Perf Improvement");
                        return false;
                    }
                    // The non-short-circuit & evaluates all three terms, including the FirstRender
                    // getter.
                    var ret = !Preloaded & FirstRender & (FirstPage == CommonData.RootMenuID);
                    FSLogger.Info(ret.ToString() + " Preloaded " + Preloaded.ToString() + " FirstRender " + FirstRender.ToString() + " FirstPage " + FirstPage.ToString());
                    return ret;
                }
            }
            private static bool firstPageLaunched = false;
            /// <summary>
            /// The setter logs the old value, then the new one, before storing the new value.
            /// </summary>
            public static bool FirstPageLaunched
            {
                get
                {
                    FSLogger.InfoC("Get FirstPageLaunched [" + firstPageLaunched + "]");
                    return firstPageLaunched;
                }
                set
                {
                    FSLogger.InfoC("Set FirstPageLaunched [" + firstPageLaunched + "]" + " => [" + value + "]");
                    firstPageLaunched = value;
                }
            }

            public static bool MenuItemListComplete { get; set; } = false;
            private static bool? recentListComplete = null;
            public static bool RecentListComplete
            {
                get
                {
                    return true;
                }
                set
                {
                    recentListComplete = value;
                }
            }
            private static bool waitForAppResume = false;
            public static bool WaitForAppResume
            {
                get
                {
                    FSLogger.InfoC("Get WaitForAppResume [" + waitForAppResume + "]");
                    return waitForAppResume;
                }
                set
                {
                    FSLogger.InfoC("Set WaitForAppResume [" + waitForAppResume + "]" + " => [" + value + "]");
                    waitForAppResume = value;
                }
            }

            /// <summary>
            /// Delegates to the RecentDataManager singleton.
            /// </summary>
            private static bool IfRecentListShow()
            {
                return Singleton<RecentDataManager>.GetInstance().IfRecentListShow();
            }
            private static bool recentChanged = false;
            public static bool RecentChanged
            {
                get
                {
                    FSLogger.InfoC("Get RecentChanged [" + recentChanged + "]");
                    return recentChanged;
                }
                set
                {
                    FSLogger.InfoC("Set RecentChanged [" + recentChanged + "]" + " => [" + value + "]");
                    recentChanged = value;
                }
            }
            private static bool ssoAccountChanged = false;
            public static bool SSOAccountChanged
            {
                get
                {
                    FSLogger.InfoC("Get SSOAccountChanged [" + ssoAccountChanged + "]");
                    return ssoAccountChanged;
                }
                set
                {
                    FSLogger.InfoC("Set SSOAccountChanged [" + ssoAccountChanged + "]" + " => [" + value + "]");
                    ssoAccountChanged = value;
                }
            }
            private static bool nextDepthHintComplete = false;
            public static bool NextDepthHintComplete
            {
                get
                {
                    FSLogger.InfoC("Get NextDepthHintComplete [" + nextDepthHintComplete + "]");
                    return nextDepthHintComplete;
                }
                set
                {
                    FSLogger.InfoC("Set NextDepthHintComplete [" + nextDepthHintComplete + "]" + " => [" + value + "]");
                    nextDepthHintComplete = value;
                }
            }
            /// <summary>
            /// Null means the device class has not been asked for or set yet.
            /// </summary>
            private static DevClass? currentDevClass = null;
            public static DevClass CurrentDevClass
            {
                get
                {
                    // The cursor manager is queried only while the cache is null; later reads
                    // return the stored value.
                    if (currentDevClass == null)
                    {
                        FSLogger.Info("Try to Get InputDevClass");
                        currentDevClass = Instance.CursorManagerGetLastInputDevice();
                    }
                    FSLogger.InfoC("Get CurrentDevClass [" + currentDevClass + "]");
                    return currentDevClass.Value;
                }
                // Setting a value fills the cache, so any later read skips the cursor manager
                // query.
                set
                {
                    FSLogger.InfoC("Set CurrentDevClass [" + currentDevClass + "]" + " => [" + value + "]");
                    currentDevClass = value;
                }
            }
        }
    }
}
