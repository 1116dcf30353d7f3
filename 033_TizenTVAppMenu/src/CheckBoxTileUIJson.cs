/*
 * Tile JSON model for a checkbox tile that holds a list of entries. Its equality check combines an
 * entry-by-entry comparison of that list with the base class equality.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    internal class CheckBoxTileUIJson : TileUIJsonBase
    {
        /// <summary>
        /// ResourceOfftimerCheckBoxTile fills each entry as (menu ID, display name, item value,
        /// selected, enabled).
        /// </summary>
        public List<(string, string, string, bool, bool)> itemList { get; set; }

        public override bool Equals(object obj)
        {
            var checboxUIJson = obj as CheckBoxTileUIJson;
            if (checboxUIJson != null)
            {
                var result = true;
                // If either list is null, the instances are unequal, and that includes the case
                // where both lists are null.
                if (itemList == null || checboxUIJson.itemList == null)
                {
                    result = false;
                }
                else if (itemList.Count != checboxUIJson.itemList.Count)
                {
                    result = false;
                }
                else
                {
                    // Only the first four tuple elements are compared, so entries that differ only
                    // in the enabled flag still count as equal.
                    for (int i = 0; i < itemList.Count; ++i)
                    {
                        if (itemList[i].Item1 != checboxUIJson.itemList[i].Item1 ||
                            itemList[i].Item2 != checboxUIJson.itemList[i].Item2 ||
                            itemList[i].Item3 != checboxUIJson.itemList[i].Item3 ||
                            itemList[i].Item4 != checboxUIJson.itemList[i].Item4)
                        {
                            result = false;
                        }
                    }
                }

                // True is returned only when the list check and base.Equals both succeed.
                if (base.Equals(obj))
                {
                    if (result)
                        return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
