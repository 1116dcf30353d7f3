/*
 * Declares the abstract contract for a menu data store that both reads and changes menu records.
 * It covers lookups by ID, parent, keyword or ID list, and changes to enable state, values and
 * display strings, plus insertion and deletion. Subclasses supply every body, so callers can rely
 * on the two interfaces alone.
 */
using System.Collections.Generic;

namespace Tizen.TV.App.Menu
{
    internal abstract class DataOpr : IDataSelectOpr, IDataUpdateOpr
    {
        public abstract List<MenuDataNode> GetMenuListDataViaParentID(string menuID);
        public abstract List<string> GetChildIDList(string parentID);
        public abstract List<string> GetAllIDList();
        public abstract List<MenuDataNode> GetAllSimpleList();
        public abstract List<MenuDataNode> GetNodeList(List<string> idList);
        /// <summary>
        /// Callers that omit the parse type get DBParseType.Full.
        /// </summary>
        public abstract MenuDataNode GetMenuDataViaID(string menuID, DBParseType parseType = DBParseType.Full);
        public abstract List<MenuDataNode> GetMenuNodeListWithKeyword(string keyword);
        public abstract bool UpdateItemEnable(string menuID, bool bEnable);
        public abstract bool UpdateItemListEnable(List<MenuDataNode> itemlist);
        /// <summary>
        /// Callers may omit the display value, which then defaults to an empty string.
        /// </summary>
        public abstract bool UpdateItemValue(string menuID, string itemValue, bool updateDisplayValue, string itemDisplayValue = "");
        public abstract bool UpdateItemListValue(List<MenuUpdateNode> itemlist);
        public abstract void InsertData(MenuDataNode dataNode);
        public abstract bool DeleteItemsWithParentID(string parentMenuID);
        public abstract bool DeleteItemsWithMenuID(List<string> idList);
        public abstract bool UpdateItemDisplayString(MenuDataNode node);
    }
}
