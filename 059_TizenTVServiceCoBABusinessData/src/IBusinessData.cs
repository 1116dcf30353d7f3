using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    /// <summary>
    /// Data-access contract for entities, elements and menu items stored both in DB tables and in a
    /// cache. Callers pass the ControlDBHandler that each call uses for its DB work.
    /// </summary>
    internal interface IBusinessData
    {
        /// <summary>
        /// Create cache
        /// </summary>
        void CreateTables(string tableName);

        /// <summary>
        /// load all cache
        /// </summary>
        void LoadAllCache(ControlDBHandler handler);

        /// <summary>
        /// clear all caches
        /// </summary>
        void ClearAllCache();

        /// <summary>
        /// Get current index of entity.
        /// </summary>
        int GetCurrentElementIndex(Entity entity);

        /// <summary>
        /// Check if the data exist in ILIST table.
        /// </summary>
        /// <param name="uidList">UID list</param>
        /// <param name="uid">UID</param>
        bool IsUIDExist(string uidList, int uid);

        /// <summary>
        /// Get the index in comma separated UID list
        /// </summary>
        int GetIndex(string uidList, string uid);

        /// <summary>
        /// Make the new comma seperated UID list by inserting the UID into given location.
        /// </summary>
        string InsertUIDToList(string insertList, int insertIndex, int insertUID);

        /// <summary>
        /// Make the new comma seperated UID list by removing the UID.
        /// </summary>
        string RemoveUIDFromList(string removeList, int removeUID);

        /// <summary>
        /// Compare the Entity and TableEntity object.
        /// </summary>
        /// <param name="sour">Source Entity object</param>
        /// <param name="dest">Destination TableEntity object</param>
        /// <returns>true : if values are same</returns>
        bool CompareEntity(Entity sour, TableEntity dest);

        /// <summary>
        /// Compare the Element and TableElement object.
        /// </summary>
        /// <param name="sour">Source Entity object</param>
        /// <param name="dest">Destination TableEntity object</param>
        /// <returns>true : if values are same</returns>
        bool CompareElement(Element sour, TableElement dest);

        /// <summary>
        /// Compare the MenuItem and TableMenuItem object.
        /// </summary>
        /// <param name="sour">Source Entity object</param>
        /// <param name="dest">Destination TableEntity object</param>
        /// <returns>true : if values are same</returns>
        bool CompareMenuItem(MenuItem sour, TableMenuItem dest);

        /// <summary>
        /// Convert the Entity type object to the TableEntity data.
        /// </summary>
        /// <param name="parentDataID">ParentDataID</param>
        /// <param name="entity">Entity</param>
        /// <returns>TableEntity data</returns>
        TableEntity CreateEntityData(ControlDBHandler handler, int parentDataID, Entity entity);

        /// <summary>
        /// Convert the Entity type object to TableEntity data.
        /// Insert the datas to DB table and cache.
        /// </summary>
        /// <param name="parentDataID">ParentDataID</param>
        /// <param name="entity">Entity</param>
        /// <returns><0 : failed, other : DataID</returns>
        int CreateEntity(ControlDBHandler handler, int parentDataID, Entity entity);

        /// <summary>
        /// Update Entity. Table and Cache.
        /// </summary>
        void UpdateEntity(ControlDBHandler handler, TableEntity updateEntity);

        /// <summary>
        /// Delete Entity. DataID of parent and child.
        /// Get the parent_id, child_list, parent.child_list, sibling_list to be updated.
        /// </summary>
        /// <param name="updateChildEntityList">update child entity list</param>
        bool DeleteEntity(ControlDBHandler handler, int entityDataID, bool updateChildEntityList = false);

        /// <summary>
        /// Delete multiple Entity. DataID of parent and child.
        /// Get the parent_id, child_list, parent.child_list, sibling_list to be updated.
        /// </summary>
        /// <param name="updateChildEntityList">update child entity list</param>
        /// <returns>the number of deleted entity</returns>
        int DeleteEntityList(ControlDBHandler handler, List<int> entityUIDList, bool updateChildEntityList = false);

        /// <summary>
        /// Get Entity from DB with datID
        /// </summary>
        TableEntity GetEntity(ControlDBHandler handler, int entityDataID);

        /// <summary>
        /// Get entity list from DB with datID
        /// </summary>
        List<TableEntity> GetEntityList(ControlDBHandler handler);

        /// <summary>
        /// Get entity list from DB with datID list : otehrs
        /// </summary>
        /// <param name="entityDataID">targetID</param>
        List<TableEntity> GetEntityList(ControlDBHandler handler, string entityDataID);

        /// <summary>
        /// Get sibling entity list which has same parent
        /// </summary>
        List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentDataID);

        /// <summary>
        /// Find sibling entity list which has same parent
        /// </summary>
        string GetSiblingEntityList(ControlDBHandler handler, int parentDataID);

        /// <summary>
        /// Find child entity list which has same parent
        /// </summary>
        string GetChildEntityList(ControlDBHandler handler, int entityDataID);

        /// <summary>
        /// Returns all entities child entities by [0][1][2]...
        /// </summary>
        List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentDataID);

        /// <summary>
        /// Returns entity and all entities child or(and) grand child entities by [0][1][2]...
        /// </summary>
        List<TableEntity> GetSortedChildEntityList(ControlDBHandler handler, int entityDataID);

        /// <summary>
        /// start and count select a window of the sorted sibling list of entityDataID.
        /// </summary>
        List<TableEntity> GetRangeSortedSiblingEntityList(ControlDBHandler handler, int start, int count, int entityDataID);

        /// <summary>
        /// start and count select a window of the sorted child list of entityDataID.
        /// </summary>
        List<TableEntity> GetRangeSortedChildEntityList(ControlDBHandler handler, int start, int count, int entityDataID);

        /// <summary>
        /// Convert the Element type object to the TableElement data.
        /// </summary>
        /// <param name="dbEntity">TableEntity object</param>
        /// <param name="element">Element object</param>
        TableElement CreateElementData(ControlDBHandler handler, TableEntity dbEntity, Element element);

        /// <summary>
        /// Convert the Element object to the TableElement data.
        /// Insert the data to DB and cache.
        /// </summary>
        /// <param name="dbEntity">TableEntity object</param>
        /// <param name="element">Element Object</param>
        /// <returns><0 : failed, other : DataID</returns>
        int CreateElement(ControlDBHandler handler, TableEntity dbEntity, Element element);

        /// <summary>
        /// Update Element do not update to cache.
        /// Refer to the CreateElement().
        /// </summary>
        void UpdateElement(ControlDBHandler handler, TableElement updateElement);

        /// <summary>
        /// Update Element with the TableEntity
        /// Refer to the UpdateElement().
        /// </summary>
        void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement);

        /// <summary>
        /// Overload that applies the values of newElement to updateElement.
        /// </summary>
        void UpdateElement(ControlDBHandler handler, TableElement updateElement, Element newElement);

        /// <summary>
        /// Refer to the UpdateElement().
        /// </summary>
        void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement, Element newElement);

        /// <summary>
        /// Delete Element from dbEntity.
        /// </summary>
        /// <param name="dbElement">Element for deleting</param>
        void DeleteElement(ControlDBHandler handler, int entityDataID, TableElement dbElement, bool updateElementList = true);

        /// <summary>
        /// Same as the DataID overload, but takes the already loaded entity.
        /// </summary>
        void DeleteElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateElementList = true);

        /// <summary>
        /// Delete all Element from dbEntity.
        /// </summary>
        void DeleteAllElements(ControlDBHandler handler, int entityDataID, bool updateElementList = true);

        void DeleteAllElements(ControlDBHandler handler, TableEntity dbEntity, bool updateElementList = true);

        TableElement GetElement(ControlDBHandler handler, int entityDataID, int elementDataID);

        TableElement GetElement(ControlDBHandler handler, TableEntity dbEntity, int elementDataID);

        /// <summary>
        /// Needs no handler, so it works from dbEntity alone.
        /// </summary>
        TableElement GetDefaultElement(TableEntity dbEntity);

        List<TableElement> GetElementList(ControlDBHandler handler);

        /// <summary>
        /// Get TableElement objects which related with given TableEntity
        /// </summary>
        List<TableElement> GetElementListOfEntity(ControlDBHandler handler, int entityDataID);

        /// <summary>
        /// Get TableElement objects which related with given TableEntity
        /// </summary>
        List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity dbEntity);

        /// <summary>
        /// Get Element List of Child Element by Position Index
        /// </summary>
        List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityDataID);

        List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity dbEntity);

        /// <summary>
        /// Elements of the entity, gathered through a table join.
        /// </summary>
        List<TableElement> GetElementListJoinedByTable(ControlDBHandler handler, int entityDataID);

        /// <summary>
        /// Convert MenuItem objet to TableMenuItem data
        /// </summary>
        /// <param name="elementDataID">ElementDataID parent of MenuItem</param>
        /// <param name="menuItem">MenuItem</param>
        /// <returns>TableMenuItem</returns>
        TableMenuItem CreateMenuItemData(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem);

        /// <summary>
        /// Convert MenuItem object to TableMenuItem data.
        /// Insert the datas to DB tablem and cache
        /// </summary>
        /// <param name="elementDataID">ElementDataID parent of MenuItem</param>
        /// <param name="menuItem">MenuItem</param>
        /// <returns>-1 : failed, >=0 : DataID</returns>
        int CreateMenuItem(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem);

        /// <summary>
        /// Writes updateMenuItem as it is, without a new MenuItem to merge.
        /// </summary>
        void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem);

        /// <summary>
        /// Update MenuItem to the DB and cache
        /// </summary>
        void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem, MenuItem newMenuItem);

        /// <summary>
        /// Delete MenuItem from dbEntity, dbElemnet
        /// </summary>
        void DeleteMenuItem(ControlDBHandler handler, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true);

        void DeleteMenuItem(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true);

        /// <summary>
        /// Delete All MenuItem from dbEntity, dbElemnet
        /// </summary>
        void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableElement dbElement, bool updateMenuItemList = true);

        void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateMenuItemList = true);

        /// <summary>
        /// Delete All MenuItem from dbEntity
        /// </summary>
        void DeleteAllMenuItems(ControlDBHandler handler, int entityDataID, bool updateMenuItemList = true);

        void DeleteAllMenuItems(ControlDBHandler handler, TableEntity dbEntity, bool updateMenuItemList = true);

        /// <summary>
        /// Looked up by the menu item's own DataID alone, without entity or element.
        /// </summary>
        TableMenuItem GetMenuItem(ControlDBHandler handler, int menuitemDataID);

        List<TableMenuItem> GetMenuItemList(ControlDBHandler handler);

        /// <summary>
        /// Menu items that belong to one element of one entity.
        /// </summary>
        List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityDataID, int elementDataID);

        /// <summary>
        /// Get TableMenuItem objects which related with given TableEntity
        /// </summary>
        List<TableMenuItem> GetMenuItemListOfEntity(ControlDBHandler handler, int entityDataID);

        /// <summary>
        /// Get Element List of Child Element by Position Index
        /// </summary>
        List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityDataID, int elementDataID);

        /// <summary>
        /// Same as the DataID overload, but takes the already loaded entity.
        /// </summary>
        List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity dbEntity, int elementDataID);
    }
}
