/*
 * Plain data holders for the menu. RISData carries a style, text, image path and menu id, and its
 * ToString renders them as JSON. SubListItemData describes one sub-list entry with an enabled
 * flag, a value and four icon paths. Position is a fixed group and item index pair.
 */
using System.Text.Json;

namespace Tizen.TV.App.Menu
{
    public class RISData
    {
        public RISData() { }
        public RISData(string style, string text, string image, string menuid)
        {
            risStyle = style;
            risText = text;
            risImagePath = image;
            menuId = menuid;
        }

        /// <summary>
        /// Copies the four string references into a new object, so later reassigning the copy's
        /// properties leaves the source unchanged; a null argument throws NullReferenceException.
        /// </summary>
        public RISData(RISData data)
        {
            risStyle = data.risStyle;
            risText = data.risText;
            risImagePath = data.risImagePath;
            menuId = data.menuId;
        }

        public string risStyle { get; set; }
        public string risText { get; set; }
        public string risImagePath { get; set; }
        public string menuId { get; set; }
        /// <summary>
        /// With default options, System.Text.Json writes the public properties under their declared
        /// names, giving an object with keys risStyle, risText, risImagePath and menuId.
        /// </summary>
        public override string ToString()
        {
            return JsonSerializer.Serialize(this);
        }
    }

   
    public class SubListItemData
    {
        public string menuID { get; set; }
        public string displayName { get; set; }
        public bool enable { get; set; }
        public string value { get; set; }
        public string iconNormal { get; set; }
        public string iconFocused { get; set; }
        public string iconSelected { get; set; }
        public string iconDimmed { get; set; }

        public SubListItemData() { }
    }

    public class Position
    {
        /// <summary>
        /// Private setters mean only the constructor assigns Group and Item, so a Position never
        /// changes after creation.
        /// </summary>
        public int Group { get; private set; }
        public int Item { get; private set; }

        public Position(int group, int item)
        {
            Group = group;
            Item = item;
        }

        /// <summary>
        /// For example, new Position(2, 5) yields "[group=2 item=5]".
        /// </summary>
        public override string ToString()
        {
            return "[" + "group=" + Group + " item=" + Item + "]";
        }
    }
}
