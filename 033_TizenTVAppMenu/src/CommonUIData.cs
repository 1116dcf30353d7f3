/*
 * Builds the menu's layout metrics and its text colour markup, and provides LINQ-style helpers
 * used elsewhere in the menu. Panel sizes are fixed unscaled numbers, and EnlargeScale turns them
 * into real sizes according to the current window orientation. Keyword highlighting takes two
 * steps. SetCustomColor wraps each keyword match in a colour tag that holds a placeholder.
 * GetCustumColorDisplayString then swaps that placeholder for an ARGB hex string read from the
 * colour chip table for the tile's status. ExternalClass adds dictionary equality checks, debug
 * strings for tile lists, and counts of matching leading or trailing items.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.Menu
{

    /// <summary>
    /// Shared static layout constants and colour helpers; no instance state is used.
    /// </summary>
    internal class CommonUIData
    {
        /* 
         RES : "{ID}/{Panel size with Scale}/{Element type}/{RATIO}/{RES}"
                       Panel Width            Scale                    w x h
                       --------------------------------------------------------
                       Standard    65(317)    1.08     70(342) =>  552x540
                                              1.26     82(399) =>  588x630

                       Large       93(454)    1.08    100(489) =>  808x540
                                              1.26    117(571) =>  894x630

                       XLarge      148(722)   1.08    160(778) => 1298x540
                                              1.26    186(908) => 1420x630

         */

        public static readonly int StandardPanelWidth = 65;
        /// <summary>
        /// Panel widths are unscaled; multiplying by EnlargeScale gives the scaled column of the
        /// table above, e.g. 93 × 1.08 ≈ 100.
        /// </summary>
        public static readonly int LargePanelWidth = 93;
        public static readonly int XLargePanelWidth = 148;

        public static readonly int StandardPanelHeight = 87;
        public static readonly int TopAreaHeight = 11;
        /// <summary>
        /// Works out to 87 - 11 = 76, the panel height left below the top title area.
        /// </summary>
        public static readonly int ContentAreaHeight = StandardPanelHeight - TopAreaHeight;

        public static readonly int TopTitleWidth = 57;
        public static readonly int TopTitleWidthWithOneIcon = 53;
        public static readonly int TopTitleHeight = 7;

        public static readonly int ScrollViewTopPadding = 4;
        public static readonly int ScrollViewWidth = 59;
        /// <summary>
        /// Works out to 87 - 4 = 83, so the scroll view fills the panel below its top padding.
        /// </summary>
        public static readonly int ScrollViewHeight = StandardPanelHeight - ScrollViewTopPadding;

        public static readonly int RisWidth = 46;

        /// <summary>
        /// Values index the keyword colour choice in GetCustomKeyWordColor.
        /// </summary>
        public enum TileStatus
        {
            Normal = 0,
            NormalFocused,
            Disabled,
            DisabledFocused,
            // Name the search title tile uses.
            Focused = NormalFocused,
        }

        /// <summary>
        /// Recomputed on every read, so it follows orientation changes. Both landscape orientations
        /// give 1.08; portrait, portrait-inverse and any other value give 1.26.
        /// </summary>
        static public float EnlargeScale
        {
            get
            {
                switch (CurrentState.CurrentWindowOrientation)
                {
                    case Window.WindowOrientation.Landscape:
                    case Window.WindowOrientation.LandscapeInverse:
                        return 1.08f;
                    case Window.WindowOrientation.Portrait:
                    case Window.WindowOrientation.PortraitInverse:
                    default:
                        return 1.26f;
                }
            }
        }

        /// <summary>
        /// Cubic Bezier easing curve whose control points both end at y = 1.0, so an animation
        /// rises fast and settles slowly.
        /// </summary>
        public static readonly AlphaFunction ALPHAFUNCTION_FLUX_BEZIER = new AlphaFunction(new Vector2(0.14f, 1.0f), new Vector2(0.34f, 1.0f));

        /// <summary>
        /// Resolved once, when the class is first initialised, and used as the prefix for icon
        /// paths.
        /// </summary>
        public static readonly string RES_PATH = ResourceUtility.GetResourcePath("org.tizen.menu", "");

        /* First Depth Icon Path */
        public static string GetFistDepthIconPath(string menuID)
        {
            string defaltfileName = "";
            // The data provider fills in the icon file name for this menu ID through the ref
            // argument; the result is RES_PATH + "menu_icon/" + that name.
            Singleton<DataProvider>.GetInstance().GetResourceFile(menuID, ref defaltfileName);
            FSLogger.InfoC("path => menuID: %s1, Filepath: %s2 ", s1: menuID, s2: defaltfileName);

            return RES_PATH + "menu_icon/" + defaltfileName;
        }

        /* Custom Color Converter */

        // A <color value='0x[@CUST@]'>   Making Custom Color Start Tag
        public static readonly string CUSTOMCOLOR_START = "<color value='0x[@CUST@]'>";
        // B [@CUST@]                     Followed custom color keyword
        public static readonly string CUSTOMCOLOR_STR = "[@CUST@]";
        // C </color>                     Making  Custom Color end tag

        public static readonly string CUSTOMCOLOR_END = "</color>";

        /// <summary>
        /// Matching ignores case. For text "Wi-Fi" and keyword "wi", the result is
        /// CUSTOMCOLOR_START + "Wi" + CUSTOMCOLOR_END + "-Fi", and every further match is wrapped
        /// the same way.
        /// </summary>
        public static string SetCustomColor(string text, string keyword)
        {
            // Text: original buffer to add 'CUSTOMCOLOR_START' 'CUSTOMCOLOR_END'
            string output = text;

            int customColorLength = CUSTOMCOLOR_START.Length + CUSTOMCOLOR_END.Length;
            int count = 0;
            // The first search runs on text, which is still equal to output at this point.
            int index = text.IndexOf(keyword, count, global::System.StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                // The end tag goes in first, so that index still points at the match start when
                // the start tag is inserted.
                output = output.Insert(index + keyword.Length, CUSTOMCOLOR_END).Insert(index, CUSTOMCOLOR_START);
                // Moves the next search past the keyword and both inserted tags, so a match is
                // never wrapped twice.
                count = index + keyword.Length + customColorLength;
                index = output.IndexOf(keyword, count, global::System.StringComparison.OrdinalIgnoreCase);
            }
            // Ampersands are escaped only after the tags are added; the inserted tags contain
            // none.
            output = output.Replace("&", "&amp;");

            return output;

        }

        /// <summary>
        /// Returns eight hex digits in AARRGGBB order. Each channel in 0..1 is scaled to 0..255, so
        /// 1.0 gives FF and 0.0 gives 00.
        /// </summary>
        private static string GetColor(string chipname)
        {
            Tizen.NUI.Color clr = ColorChipTable.Instance.GetColor(chipname);
            /*   Current chip in ChipTable is something like below: need for 'ARGB => rgb' in C#
                                <ColorChip ColorName="CC_Point310" A="0.0" R="1.0" G="1.0" B="0.0" />*/
            string result = ((int)((clr.A * 255) % 256)).ToString("X2") + ((int)((clr.R * 255) % 256)).ToString("X2");
            result += ((int)((clr.G * 255) % 256)).ToString("X2");
            result += ((int)((clr.B * 255) % 256)).ToString("X2");
            return result;
        }

        /// <summary>
        /// Focused shares its value with NormalFocused, so it takes the NormalFocused chip. Any
        /// value outside the enum falls back to the Normal chip.
        /// </summary>
        static public string GetCustomKeyWordColor(TileStatus status)
        {
            switch (status)
            {
                case TileStatus.Normal:
                    return GetColor("CC_Point3100");
                case TileStatus.NormalFocused:
                    return GetColor("CC_Point4100");
                case TileStatus.Disabled:
                    return GetColor("CC_Point340");
                case TileStatus.DisabledFocused:
                    return GetColor("CC_Point440");
                default:
                    return GetColor("CC_Point3100");
            }
        }

        /// <summary>
        /// Replaces every placeholder, including the one inside CUSTOMCOLOR_START, so tagged text
        /// ends up with value='0xAARRGGBB'.
        /// </summary>
        static public string GetCustumColorDisplayString(TileStatus status, string str)
        {
            string color = GetCustomKeyWordColor(status);
            return str.Replace(CUSTOMCOLOR_STR, color);
        }

    }

    internal static class ExternalClass
    {
        /// <summary>
        /// True only when both dictionaries hold exactly the same keys with equal values. The first
        /// part collects entries of that which are missing from self or differ from it; the Union
        /// adds keys that exist only in self. These two key sets cannot overlap, so ToDictionary
        /// sees no duplicate keys. Two empty dictionaries give true.
        /// </summary>
        public static bool Compare(this Dictionary<string, string> self, Dictionary<string, string> that)
        {
            return that.Where(x =>
            {
                if (self.ContainsKey(x.Key) == false || x.Value != self[x.Key])
                    return true;
                else
                    return false;
            })
            .Union(self.Where(x => !that.ContainsKey(x.Key)))
            .ToDictionary(x => x.Key, x => x.Value).Count == 0
            ;
        }
        /// <summary>
        /// Same check as the string overload, with values compared by Equals.
        /// </summary>
        public static bool Compare(this Dictionary<int, int> self, Dictionary<int, int> that)
        {
            return that.Where(x =>
            {
                if (self.ContainsKey(x.Key) == false || !self[x.Key].Equals(x.Value))
                    return true;
                else
                    return false;
            })
            .Union(self.Where(x => !that.ContainsKey(x.Key)))
            .ToDictionary(x => x.Key, x => x.Value).Count == 0
            ;
        }
        /// <summary>
        /// Joins each row's bracketed form with "/", e.g. "[a|b]/[c]".
        /// </summary>
        public static string Describe(this IReadOnlyList<IReadOnlyList<NSTileViewModel>> list)
        {
            return string.Join("/",
                 list.Select(sublist => Describe(sublist)));
        }
        /// <summary>
        /// Shows a window of count items starting at from; GetRange throws if that window runs past
        /// the list.
        /// </summary>
        public static string Describe(this List<NSTileViewModel> list, int from, int count)
        {
            return "... |" + string.Join("|", list.GetRange(from, count).Select(t => t?.ToString())) + "| ...";
        }
        /// <summary>
        /// A null tile shows as an empty slot between the bars.
        /// </summary>
        public static string Describe(this IReadOnlyList<NSTileViewModel> list)
        {
            return "[" + string.Join("|", list.Select(t => t?.ToString())) + "]";
        }

        /// <summary>
        /// Counts equal items from the start, e.g. [1,2,3] vs [1,2,4] gives 2.
        /// </summary>
        internal static int FindCommonHeadLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, global::System.Func<T, T, bool> equals)
        {
            return FindCommonLengthImpl(self, that, equals, (list, index) => list[index]);
        }

        /// <summary>
        /// Counts equal items from the end, e.g. [1,2,3] vs [9,2,3] gives 2.
        /// </summary>
        internal static int FindCommonTailLength<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, global::System.Func<T, T, bool> equals)
        {
            return FindCommonLengthImpl(self, that, equals, (list, index) => list[list.Count - index - 1]);
        }

        /// <summary>
        /// Stops at the first pair that equals rejects. If every compared pair matches, it returns
        /// the shorter list's length, and an empty list gives 0.
        /// </summary>
        private static int FindCommonLengthImpl<T>(this IReadOnlyList<T> self, IReadOnlyList<T> that, global::System.Func<T, T, bool> equals, global::System.Func<IReadOnlyList<T>, int, T> listAccessor)
        {
            int maxCount = global::System.Math.Min(self.Count, that.Count);
            for (int i = 0; i < maxCount; i++)
            {
                T lhs = listAccessor(self, i);
                T rhs = listAccessor(that, i);
                if (!equals(lhs, rhs)) return i;
            }
            return maxCount;
        }
    }
}
