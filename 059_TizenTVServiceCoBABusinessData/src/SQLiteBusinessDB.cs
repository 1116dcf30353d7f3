/*
 * Stores a tree of entities, their elements and the elements' menu items in three SQLite-backed
 * tables, each reached through its own ControlDB<T> controller built in the constructor. Before
 * the controllers are built, the constructor checks the database file; a missing, empty or
 * oversized file makes every table be treated as new, and the stored DB version is set again.
 * Order among children is kept as strings of UIDs joined by '_' in the parent row
 * (childEntityList, childElementList, childMenuItemList), edited by InsertUIDToList and
 * RemoveUIDFromList and used to order query results. The first element of an entity lives inline
 * in the entity row and appears as a synthetic TableElement with UID 0, while other elements live
 * in the element table. Delete methods remove menu items before elements and elements before
 * entities, then fix the counts and UID lists on the owning rows.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Logger = Tizen.TV.Service.CoBA.Common.FSLogger;

#pragma warning disable CS1591

namespace Tizen.TV.Service.CoBA.BusinessData
{
    /// <summary>
    /// Implements IBusinessData over three table controllers. The controllers are its only instance
    /// state, and every data call passes the caller's ControlDBHandler straight through to them.
    /// </summary>
    class SQLiteBusinessDB : IBusinessData
    {
        public static readonly int DBVersion = 1;
        /// <summary>
        /// UID that marks the default element, which is stored in the entity row itself rather than
        /// in the element table. GetDefaultElement stamps this UID, and the update, delete and
        /// menu-item methods branch on it to choose which table to write.
        /// </summary>
        private static readonly int DEFAULT_ELEMENT_UID = 0;

        /// <summary>
        /// Returned by the Create* methods when no row was stored. Also used as a placeholder count
        /// in log arguments when a list or entity is null.
        /// </summary>
        private const int ELEMENT_NONE = -1;
        /// <summary>
        /// Separator inside the UID list strings, for example "12_7_30" lists the UIDs 12, 7 and 30
        /// in that order.
        /// </summary>
        private const char CONTEXT_SPLITER = '_';
        /// <summary>
        /// Name of the SQLite journal file that RemoveDBFiles deletes from DB.PATH_SHARED_TRUSTED
        /// together with the main database file.
        /// </summary>
        private const string DB_JOURNAL = "sqlite.db-journal";
        /// <summary>
        /// Size limits in bytes, compared with the database file length in CheckDBFile. 20 * 1024 *
        /// 1024 = 20,971,520 applies to develop mode on Android TV and to release mode. 5 * 1024 *
        /// 1024 = 5,242,880 applies to develop mode on other targets.
        /// </summary>
        private const long MAX_SIZE_DB_DEV_AOT = 20 * 1024 * 1024;
        private const long MAX_SIZE_DB_DEV = 5 * 1024 * 1024;
        private const long MAX_SIZE_DB_REL = 20 * 1024 * 1024;

        /// <summary>
        /// Each of the three controllers is assigned once in the constructor. Every later method
        /// goes through them, so they must not be used before construction has finished.
        /// </summary>
        private ControlDB<TableEntity> controlDBEntity = null;
        private ControlDB<TableElement> controlDBElement = null;
        private ControlDB<TableMenuItem> controlDBMenuItem = null;

        public SQLiteBusinessDB(bool bCache = false)
        {
            Logger.InfoC("[START][Cache(%s1)] %s2", s1: bCache ? "T" : "F", s2: CCDB.PATH);
            // True means the file was missing, empty or deleted for size, or the check failed. The
            // closing log line reports this flag as forced table creation.
            bool bRemoveDBFiles = CheckDBFile();
            using (CheckTime checkTime = new CheckTime("DBInitialize"))
            {
                if (bRemoveDBFiles)
                {
                    checkTime.Check("STEP#0 : set db version to 1");
                    // Runs only for a database that starts over, so an existing file keeps the
                    // version it already has.
                    IPragmaCommand db_pragma = new SQLitePragmaCommand();
                    db_pragma.SetDBVersion(DBVersion);
                }

                checkTime.Check("STEP#1");
                // Each controller gets the same cache and force-create flags. CheckTime logs the
                // time taken by each numbered step, so the order of creation shows up in the
                // timing output.
                controlDBEntity = new ControlDB<TableEntity>(bCache, bRemoveDBFiles);

                checkTime.Check("STEP#2");
                controlDBElement = new ControlDB<TableElement>(bCache, bRemoveDBFiles);

                checkTime.Check("STEP#3");
                controlDBMenuItem = new ControlDB<TableMenuItem>(bCache, bRemoveDBFiles);
            }
            Logger.InfoC("[END][Cache(%s1)] Force CreateTable(%s2) => %s3", s1: bCache ? "T" : "F", s2: bRemoveDBFiles ? "T" : "F", s3: CCDB.PATH);
        }

        /// <summary>
        /// Creates the entity, element and menu-item tables in that order through the static
        /// CreateTable of each controller type.
        /// </summary>
        private void CreateAllTables()
        {
            ControlDB<TableEntity>.CreateTable();
            ControlDB<TableElement>.CreateTable();
            ControlDB<TableMenuItem>.CreateTable();
            Logger.InfoC("All DB Tables are created");
        }

        /// <summary>
        /// A null or empty name creates all three tables. A name equal to one of the three table
        /// type names creates only that table. The match is exact and case-sensitive, and any other
        /// name also creates all three. For example, "TableElement" creates only the element table,
        /// while "tableelement" creates every table.
        /// </summary>
        public void CreateTables(string tableName)
        {
            if (String.IsNullOrEmpty(tableName))
            {
                CreateAllTables();
            }
            else
            {
                Logger.InfoC("DB Table Name(%s1): %s2", s1: tableName, s2: CCDB.PATH);

                if (tableName.Equals(nameof(TableEntity)))
                {
                    ControlDB<TableEntity>.CreateTable();
                }
                else if (tableName.Equals(nameof(TableElement)))
                {
                    ControlDB<TableElement>.CreateTable();
                }
                else if (tableName.Equals(nameof(TableMenuItem)))
                {
                    ControlDB<TableMenuItem>.CreateTable();
                }
                else
                {
                    CreateAllTables();
                }
            }
        }

        /// <summary>
        /// Returns true when the caller must treat the database as new. That covers a missing or
        /// zero-length file, where nothing is deleted; a file over the size limit for the current
        /// mode, where both files are deleted here; and any exception during the check. For
        /// example, a 26,214,400-byte file in release mode exceeds 20,971,520, so the files are
        /// removed and the method returns true.
        /// </summary>
        private bool CheckDBFile()
        {
            try
            {
                FileInfo fi = new FileInfo(CCDB.PATH);
                // A missing or empty file needs no deletion. The tables only have to be created,
                // so the method returns true at once.
                if (!fi.Exists || fi.Length == 0)
                {
                    Logger.InfoC("DB does not exist: need to create all tables(%s1)", s1: CCDB.PATH);
                    return true;
                }

                bool bRemoveDBFiles = false;
                // In develop mode the limit depends on IsAndroidTV. For a given value of that
                // property, only one of the two checks below can match.
                if (FSSystemProperty.IsDevelopMode)
                {
                    if (FSSystemProperty.IsAndroidTV && fi.Length > MAX_SIZE_DB_DEV_AOT)
                    {
                        bRemoveDBFiles = true;
                        Logger.ErrorC("AoT Develop Mode(%d1 MB > %d2 MB): %s1", d1: fi.Length, d2: MAX_SIZE_DB_DEV, s1: CCDB.PATH);
                    }
                    if (!FSSystemProperty.IsAndroidTV && fi.Length > MAX_SIZE_DB_DEV)
                    {
                        bRemoveDBFiles = true;
                        Logger.ErrorC("Develop Mode(%d1 MB > %d2 MB): %s1", d1: fi.Length, d2: MAX_SIZE_DB_DEV, s1: CCDB.PATH);
                    }
                }
                else
                {
                    if (fi.Length > MAX_SIZE_DB_REL)
                    {
                        bRemoveDBFiles = true;
                        Logger.ErrorC("Release Mode(%d1 MB > %d2 MB): %s1", d1: fi.Length, d2: MAX_SIZE_DB_REL, s1: CCDB.PATH);
                    }
                }

                // The deletion happens here, before the constructor creates any table controller,
                // so the new controllers start on a fresh file.
                if (bRemoveDBFiles == true)
                {
                    Logger.ErrorC("[Exception] [Developmode(%s1)] The DB file size(%d1) is over Max Size(%d2)",
                        d1: fi.Length, d2: FSSystemProperty.IsDevelopMode ? MAX_SIZE_DB_DEV : MAX_SIZE_DB_REL, s1: FSSystemProperty.IsDevelopMode ? "T" : "F");
                    Logger.Exception(new Exception("The DB file size is over Max Size"));
                    RemoveDBFiles();
                }
                Logger.InfoC("Finish check DB File: Reset Flag(%s1)", s1: bRemoveDBFiles ? "T" : "F");
                return bRemoveDBFiles;
            }
            catch (Exception e)
            {
                // Any failure while reading the file info or deleting the files is logged, and the
                // method reports true so that the tables are recreated.
                Logger.Exception(e);
                return true;
            }
        }
        /// <summary>
        /// File.Delete raises no error when the file does not exist, so a missing journal file is
        /// fine. Other I/O errors propagate to the catch block in CheckDBFile.
        /// </summary>
        private void RemoveDBFiles()
        {
            string pathJournal = DB.PATH_SHARED_TRUSTED + "/" + DB_JOURNAL;
            File.Delete(CCDB.PATH);
            File.Delete(pathJournal);
            Logger.ErrorC("Delete DB Files: %s1, %s2", s1: CCDB.PATH, s2: pathJournal);
        }

        /// <summary>
        /// Splits the list on '_' and compares whole tokens with the decimal text of uid. For
        /// example, "3_15_7" with uid 15 gives true, and with uid 1 gives false, because "15" is
        /// not equal to "1". A null list gives false, and an empty list gives false because it
        /// splits into one empty token.
        /// </summary>
        public bool IsUIDExist(string uidList, int uid)
        {
            if (uidList == null)
            {
                Logger.InfoC("UID List is NULL: %d1", d1: uid);
                return false;
            }
            string[] uids = uidList.Split(CONTEXT_SPLITER);
            return Array.Exists(uids, item => (item == uid.ToString()));
        }

        /// <summary>
        /// Returns the character offset where uid's token begins, not the token's position in the
        /// list. For example, "3_15_7" with "7" is the token at position 2, so the offset is
        /// (1+1)+(2+1) = 5, and "3_15_7"[5] is '7'. With duplicate UIDs the first one wins. A null
        /// list or a missing UID gives -1.
        /// </summary>
        public int GetIndex(string uidList, string uid)
        {
            if (uidList == null)
            {
                Logger.InfoC("UID List is NULL: %s1", s1: uid);
                return -1;
            }

            string[] uids = uidList.Split(CONTEXT_SPLITER);
            int index = Array.FindIndex(uids, item => (item == uid));
            if (index == -1)
            {
                Logger.InfoC("Can not find UID from List: %s1", s1: uid);
                return index;
            }

            //Calculate index
            int idx = 0;
            for (int i = 0; i < index; i++)
            {
                // The + 1 counts the separator that follows each earlier token.
                idx += uids[i].Length + 1; //(CONTEXT_SPLITER).Length
            }
            return idx;
        }

        /// <summary>
        /// insertIndex is a character offset, such as one from GetIndex or the list length, and it
        /// must fall on a token boundary. At offset 0 the UID and a trailing '_' are put in front.
        /// At any other offset '_' and the UID are inserted, so offset = length appends. For
        /// example, "3_15" at offset 4 with UID 9 gives "3_15_9", and at offset 0 it gives
        /// "9_3_15". An empty list at offset 0 gives "9_".
        /// </summary>
        public string InsertUIDToList(string insertList, int insertIndex, int insertUID)
        {
            if(insertList == null || insertIndex == -1 || insertUID == -1)
            {
                Logger.ErrorC("[Exception] Insert List(%s1), Insert Index(%d1), Insert UID(%d2)", d1: insertIndex, d2: insertUID, s1: insertList);
                Logger.Exception(new Exception("Failed to insert uid to list: invalid parameters"));
                return null;
            }

            string insertValue;
            if (insertIndex == 0)
            {
                insertValue = insertUID.ToString() + CONTEXT_SPLITER;
            }
            else
            {
                insertValue = CONTEXT_SPLITER + insertUID.ToString();
            }
            Logger.DebugC("[InsertUIDtoList Debug] Insert List(%s1), Insert Index(%d1), Insert UID(%d2), Insert String(%s2)",
                d1: insertIndex, d2: insertUID, s1: insertList, s2: insertValue);
            // String.Insert throws ArgumentOutOfRangeException when insertIndex is greater than
            // the list length.
            return insertList.Insert(insertIndex, insertValue);
        }

        /// <summary>
        /// Returns the list without uid's token, or null for invalid input or a UID that is not in
        /// the list. Callers store the result straight back into the list field. For example,
        /// "3_15_7" without 15 is found at offset 2, steps back to 1, and removes "_15" to give
        /// "3_7". A single "3" becomes "".
        /// </summary>
        public string RemoveUIDFromList(string removeList, int removeUID)
        {
            if (removeList == null || removeUID == -1)
            {
                Logger.ErrorC("[Exception] Remove List(%s1), EntityUID(%d1)", d1: removeUID, s1: removeList);
                Logger.Exception(new Exception("Failed to remove uid from list: invalid parameters"));
                return null;
            }

            string removeUIDStripped = removeUID.ToString();
            int idx = GetIndex(removeList, removeUIDStripped);
            if (idx == -1)
            {
                Logger.ErrorC("[Exception] Can not find position index of EntityUID(%s1) from List(%s2)", s1: removeUIDStripped, s2: removeList);
                Logger.Exception(new Exception("Failed to remove uid from list: Can not find position index"));
                return null;
            }

            string removeValue;
            // A token at offset 0 has no separator before it, so only the token itself is removed.
            // Any other token is removed together with the separator before it, which is why the
            // start moves back one character.
            if (idx == 0)
            {
                removeValue = removeUIDStripped;
            }
            else
            {
                removeValue = CONTEXT_SPLITER + removeUIDStripped;
                idx--;
            }

            string removedList = removeList.Remove(idx, removeValue.Length);
            // Removing the first token of a list with more than one token leaves its following
            // separator in front. For example, "3_15_7" without 3 becomes "_15_7", and this step
            // turns it into "15_7".
            if (removedList?.Length > 0 && removedList[0] == CONTEXT_SPLITER)
            {
                removedList = removedList.Substring(1);
            }
            Logger.DebugC("[RemoveUIDFromList Debug] Before(%s1), After(%s2), EntityUID(%d1)", d1: removeUID, s1: removeList, s2: removedList);
            return removedList;
        }

        /// <summary>
        /// Switches each of the three controllers to cached mode with the given handler.
        /// ClearAllCache below reverses this. Whether the cache is on changes the query that
        /// GetElementListJoinedByTable uses.
        /// </summary>
        public void LoadAllCache(ControlDBHandler handler)
        {
            using (new CheckTime("[SQLite BusinessDB CheckTime] LoadAllCache"))
            {
                controlDBEntity.EnableCache(handler);
                controlDBElement.EnableCache(handler);
                controlDBMenuItem.EnableCache(handler);
            }
        }

        public void ClearAllCache()
        {
            using (new CheckTime("[SQLite BusinessDB CheckTime] ClearAllCache"))
            {
                controlDBEntity.DisableCache();
                controlDBElement.DisableCache();
                controlDBMenuItem.DisableCache();
            }
        }

        /// <summary>
        /// Finds the position of CurrentElement in Elements by a linear scan with ==. For example,
        /// with Elements [a, b, c] and current b, the result is 1. A null entity, null Elements or
        /// no match also gives 0, so 0 cannot tell "first element" apart from "not found".
        /// </summary>
        public int GetCurrentElementIndex(Entity entity)
        {
            if (entity == null)
            {
                Logger.Exception(new Exception("Failed to get current element index: entity is null"));
                return 0;
            }
            else if (entity.Elements == null)
            {
                Logger.ErrorC("Elements is null: %s1", s1: entity.ID);
                return 0;
            }

            for (int i = 0; i < entity.Elements.Length; i++)
            {
                if (entity.Elements[i] == entity.CurrentElement)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// True only when both objects are non-null and ID, Visible and the current element index
        /// all match. The first difference found is logged and gives false. string.Compare counts
        /// two null IDs as equal. Elements and children are not compared.
        /// </summary>
        public bool CompareEntity(Entity sour, TableEntity dest)
        {
            if (sour == null || dest == null)
            {
                Logger.ErrorC("[Exception] Entity(sour) or TableEntity(dest) is null: sour.ID(%s1) / dest.componentID(%s2)",
                    s1: sour?.ID, s2: dest?.componentID);
                Logger.Exception(new Exception("Entity(sour) or TableEntity(dest) is null"));
                return false;
            }
            else if (string.Compare(sour.ID, dest.componentID) != 0)
            {
                Logger.ErrorC("DIFF Entity: sour.ID:%s1 != dest.componentID:%s2", s1: sour.ID, s2: dest.componentID);
                return false;
            }
            else if (sour.Visible != dest.visible)
            {
                Logger.ErrorC("DIFF Entity: sour.Visible:%s1 != dest.visible:%s2", s1: sour.Visible ? "T" : "F", s2: dest.visible ? "T" : "F");
                return false;
            }

            int index = GetCurrentElementIndex(sour);
            if (index != dest.elementIndex)
            {
                Logger.ErrorC("DIFF Entity: index:%d1 != dest.elementIdx:%d2", d1: index, d2: dest.elementIndex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares ID, UIJson and Focusable in that order and stops at the first difference. Two
        /// null strings count as equal.
        /// </summary>
        public bool CompareElement(Element sour, TableElement dest)
        {
            if (sour == null || dest == null)
            {
                Logger.ErrorC("[Exception] Element(sour) or TableElement(dest) is null: sour.ElementID(%s1) / dest.elementID(%s2)",
                    s1: sour?.ElementID, s2: dest?.elementID);
                Logger.Exception(new Exception("Element(sour) or TableElement(dest) is null"));
                return false;
            }
            else if (string.Compare(sour.ElementID, dest.elementID) != 0)
            {
                Logger.ErrorC("DIFF Element: sour.ElementID:%s1 != dest.elementID:%s2", s1: sour.ElementID, s2: dest.elementID);
                return false;
            }
            else if (string.Compare(sour.UIJson, dest.UIJson) != 0)
            {
                Logger.ErrorC("DIFF Element: sour.UIJson:%s1", s1: sour.UIJson);
                Logger.ErrorC("DIFF Element: dest.UIJson:%s1", s1: dest.UIJson);
                return false;
            }
            else if (sour.Focusable != dest.elementFocusable)
            {
                Logger.ErrorC("DIFF Element: sour.Focusable:%s1 != dest.focusable:%s2", s1: sour.Focusable ? "T" : "F", s2: dest.elementFocusable ? "T" : "F");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks ID, TitleType, Title, TitleImage, Enable, Visible, VoiceType and
        /// SelectLoadingTime in that order. Only the first difference is logged.
        /// </summary>
        public bool CompareMenuItem(MenuItem sour, TableMenuItem dest)
        {
            if (sour == null || dest == null)
            {
                Logger.ErrorC("[Exception] MenuItem(sour) or TableMenuItem(dest) is null: sour.ID(%s1) / dest.menuItemID(%s2)",
                    s1: sour?.ID, s2: dest?.menuItemID);
                Logger.Exception(new Exception("MenuItem(sour) or TableMenuItem(dest) is null"));
                return false;
            }
            else if (string.Compare(sour.ID, dest.menuItemID) != 0)
            {
                Logger.ErrorC("DIFF MenuItem: sour.ID:%s1 != dest.menuItemID:%s2", s1: sour.ID, s2: dest.menuItemID);
                return false;
            }
            else if (sour.TitleType != dest.TitleType)
            {
                Logger.ErrorC("DIFF MenuItem: sour.TitleType:%s1 != dest.TitleType:%s2",
                    s1: Logger.GetEnumName(sour.TitleType), s2: Logger.GetEnumName(dest.TitleType));
                return false;
            }
            else if (string.Compare(sour.Title, dest.Title) != 0)
            {
                Logger.ErrorC("DIFF MenuItem: sour.Title:%s1 != dest.Title:%s2", s1: sour.Title, s2: dest.Title);
                return false;
            }
            else if (string.Compare(sour.TitleImage, dest.TitleImage) != 0)
            {
                Logger.ErrorC("DIFF MenuItem: sour.TitleImage:%s1 != dest.TitleImage:%s2", s1: sour.TitleImage, s2: dest.TitleImage);
                return false;
            }
            else if (sour.Enable != dest.enable)
            {
                Logger.ErrorC("DIFF MenuItem: sour.Enable:%s1 != dest.enable:%s2", s1: sour.Enable ? "T" : "F", s2: dest.enable ? "T" : "F");
                return false;
            }
            else if (sour.Visible != dest.visible)
            {
                Logger.ErrorC("DIFF MenuItem: sour.Visible:%s1 != dest.visible:%s2", s1: sour.Visible ? "T" : "F", s2: dest.visible ? "T" : "F");
                return false;
            }
            else if (sour.VoiceType != dest.VoiceType)
            {
                Logger.ErrorC("DIFF MenuItem: sour.VoiceType:%s1 != dest.VoiceType:%s2",
                    s1: Logger.GetEnumName(sour.VoiceType), s2: Logger.GetEnumName(dest.VoiceType));
                return false;
            }
            else if (sour.SelectLoadingTime != dest.SelectLoadingTime)
            {
                Logger.ErrorC("DIFF MenuItem: sour.SelectLoadingTime:%d1 != dest.SelectLoadingTime:%d2",
                    d1: sour.SelectLoadingTime, d2: dest.SelectLoadingTime);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds an entity row with empty child lists, zero counts and a cleared default-element
        /// slot. elementIndex comes from GetCurrentElementIndex. The row is then allocated in the
        /// entity table. The same object is returned, and callers read its UID. The new UID is not
        /// added to the parent's childEntityList here; callers can do that with InsertUIDToList.
        /// </summary>
        public TableEntity CreateEntityData(ControlDBHandler handler, int parentUID, Entity entity)
        {
            if (entity == null)
            {
                Logger.ErrorC("[Exception] entity is null: ParentUID(%d1), ID(%s1)", d1: parentUID, s1: entity?.ID);
                Logger.Exception(new Exception("Failed to create EntityData: entity is null"));
                return null;
            }

            TableEntity dbEntity = new TableEntity
            {
                componentID = entity.ID,
                parentUID = parentUID,
                visible = entity.Visible,

                childEntityList = null,
                childElementList = null,

                elementCount = 0,
                elementIndex = GetCurrentElementIndex(entity),

                elementID = null,
                UIJson = null,
                elementFocusable = false,

                menuItemCount = 0,
                childMenuItemList = null
            };

            // A null result from Alloc is treated as failure, and the method then returns null.
            int? entityDataID = controlDBEntity.Alloc(handler, dbEntity);
            if (entityDataID == null)
            {
                Logger.ErrorC("[Exception] Failed to alloc entity data: ParentUID(%d1), ID(%s1)", d1: parentUID, s1: entity?.ID);
                Logger.Exception(new Exception("Failed to alloc entity data"));
                return null;
            }

            return dbEntity;
        }

        /// <summary>
        /// Returns the new entity's UID, or ELEMENT_NONE (-1) when CreateEntityData returned null.
        /// </summary>
        public int CreateEntity(ControlDBHandler handler, int parentUID, Entity entity)
        {
            TableEntity dbEntity = CreateEntityData(handler, parentUID, entity);
            if (dbEntity == null)
            {
                Logger.ErrorC("[Exception] Failed to create new db entity: ParentUID(%d1), ID(%s1)", d1: parentUID, s1: entity?.ID);
                Logger.Exception(new Exception("Failed to create new db entity"));
                return ELEMENT_NONE;
            }

            return dbEntity.UID;
        }

        /// <summary>
        /// A null row is logged and skipped. Otherwise the row is saved as given.
        /// </summary>
        public void UpdateEntity(ControlDBHandler handler, TableEntity updateEntity)
        {
            if (updateEntity == null)
            {
                Logger.Exception(new Exception("[UpdateEntity Exception] Failed to update entity: TableEntity is null"));
                return;
            }
            controlDBEntity.Update(handler, updateEntity);
        }

        /// <summary>
        /// Removes entityDataID from the parent's childEntityList and saves the parent. It reads
        /// the entity row to find parentUID, so it must run before that row is deleted. A missing
        /// entity or a parentUID of 0 or less changes nothing.
        /// </summary>
        private void RemoveEntityChildList(ControlDBHandler handler, int entityDataID)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            if (dbEntity?.parentUID > 0)
            {
                TableEntity parentEntity = GetEntity(handler, dbEntity.parentUID);
                if(parentEntity?.childEntityList != null)
                {
                    parentEntity.childEntityList = RemoveUIDFromList(parentEntity.childEntityList, entityDataID);
                    UpdateEntity(handler, parentEntity);
                }
            }
        }
        /// <summary>
        /// The optional unlink runs first because it needs the entity row to still exist. Menu
        /// items and elements are then deleted by entityUID before the entity row itself. Only the
        /// result of the entity-row delete is returned. Rows of child entities are not touched.
        /// </summary>
        public bool DeleteEntity(ControlDBHandler handler, int entityDataID, bool updateChildEntityList = false)
        {
            if (updateChildEntityList)
            {
                RemoveEntityChildList(handler, entityDataID);
            }

            controlDBMenuItem.Delete(handler, "entityUID", entityDataID); //Delete menu items of elements
            controlDBElement.Delete(handler, "entityUID", entityDataID);  //Delete child elements
            bool ret = controlDBEntity.Delete(handler, entityDataID);     //Delete entity
            return ret;
        }

        /// <summary>
        /// Builds a comma-separated UID string such as "4, 9, 12" for the DeleteList calls. When
        /// requested, it unlinks each UID from its parent inside the loop, before any row is
        /// deleted. A null or empty list does nothing and returns 0. Otherwise the result of the
        /// entity table's DeleteList is returned.
        /// </summary>
        public int DeleteEntityList(ControlDBHandler handler, List<int> entityUIDList, bool updateChildEntityList = false)
        {
            if(entityUIDList == null || entityUIDList.Count == 0)
            {
                Logger.ErrorC("Entity UID List is empty", d1: entityUIDList?.Count ?? ELEMENT_NONE, s1: updateChildEntityList ? "T" : "F");
                return 0;
            }

            string entityList = null;
            foreach (int entityUID in entityUIDList)
            {
                if (entityList == null)
                {
                    entityList = entityUID.ToString();
                }
                else
                {
                    entityList += $", {entityUID}";
                }

                if (updateChildEntityList)
                {
                    RemoveEntityChildList(handler, entityUID);
                }
            }
            Logger.DebugC("Entity List(%s1)", s1: entityList);
            controlDBMenuItem.DeleteList(handler, "entityUID", entityList);
            controlDBElement.DeleteList(handler, "entityUID", entityList);
            return controlDBEntity.DeleteList(handler, "UID", entityList);
        }

        /// <summary>
        /// Looks up a single row by UID through the entity controller.
        /// </summary>
        public TableEntity GetEntity(ControlDBHandler handler, int entityDataID)
        {
            return controlDBEntity.Get(handler, entityDataID);
        }

        /// <summary>
        /// An empty column name with 0 is passed to the controller to list every entity row.
        /// </summary>
        public List<TableEntity> GetEntityList(ControlDBHandler handler)
        {
            return controlDBEntity.List(handler, string.Empty, 0);
        }

        /// <summary>
        /// Despite the parameter name, the string is matched against componentID, not against UID.
        /// </summary>
        public List<TableEntity> GetEntityList(ControlDBHandler handler, string entityDataID)
        {
            return controlDBEntity.List(handler, "componentID", entityDataID);
        }

        /// <summary>
        /// Lists the rows whose parentUID equals the given UID, in the order the controller returns
        /// them, not in childEntityList order.
        /// </summary>
        public List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentDataID)
        {
            return controlDBEntity.List(handler, "parentUID", parentDataID);
        }

        /// <summary>
        /// Returns the parent row's own childEntityList, which is the same value as
        /// GetChildEntityList for that UID. The result is null when the row is missing.
        /// </summary>
        public string GetSiblingEntityList(ControlDBHandler handler, int parentDataID)
        {
            return GetEntity(handler, parentDataID)?.childEntityList;
        }

        public string GetChildEntityList(ControlDBHandler handler, int entityDataID)
        {
            return GetEntity(handler, entityDataID)?.childEntityList;
        }

        public List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentDataID)
        {
            return GetSortedChildEntityList(handler, parentDataID);
        }

        /// <summary>
        /// A null list, from a missing row or a row with no children, gives an empty list.
        /// Otherwise the controller filters by parentUID and orders the result by the UID list
        /// string.
        /// </summary>
        public List<TableEntity> GetSortedChildEntityList(ControlDBHandler handler, int entityDataID)
        {
            string childEntityList = GetChildEntityList(handler, entityDataID);
            if (childEntityList == null)
            {
                return new List<TableEntity>();
            }

            return controlDBEntity.SortedList(handler, "parentUID", entityDataID, childEntityList);
        }

        public List<TableEntity> GetRangeSortedSiblingEntityList(ControlDBHandler handler, int start, int count, int parentDataID)
        {
            return GetRangeSortedChildEntityList(handler, start, count, parentDataID);
        }

        /// <summary>
        /// Like GetSortedChildEntityList, but it passes only the UID list string with start and
        /// count and no parentUID filter.
        /// </summary>
        public List<TableEntity> GetRangeSortedChildEntityList(ControlDBHandler handler, int start, int count, int entityDataID)
        {
            string childEntityList = GetChildEntityList(handler, entityDataID);
            if (childEntityList == null)
            {
                return new List<TableEntity>();
            }

            return controlDBEntity.RangeSortedList(handler, start, count, childEntityList);
        }

        /// <summary>
        /// The first element of an entity (elementCount 0) goes into the entity row itself. The
        /// count becomes 1, the entity row is saved, and a synthetic element with UID 0 is
        /// returned. The caller's dbEntity object is changed in place. Every later element gets its
        /// own element-table row. That branch leaves the entity's elementCount and childElementList
        /// unchanged.
        /// </summary>
        public TableElement CreateElementData(ControlDBHandler handler, TableEntity dbEntity, Element element)
        {
            if (element == null)
            {
                Logger.ErrorC("[Exception] element is null: EntityUID(%d1)", d1: dbEntity?.UID ?? ELEMENT_NONE);
                Logger.Exception(new Exception("Failed to create ElementData: element is null"));
                return null;
            }

            if (dbEntity == null)
            {
                Logger.ErrorC("[Exception] entity is null: EntityUID(%d1), ElementID(%s1)", d1: dbEntity?.UID ?? ELEMENT_NONE, s1: element.ElementID);
                Logger.Exception(new Exception("Failed to create ElementData: entity is null"));
                return null;
            }

            int entityUID = dbEntity.UID;
            TableElement dbElement;
            if (dbEntity.elementCount == 0)
            {
                dbEntity.elementCount = 1;
                dbEntity.elementID = element.ElementID;
                dbEntity.UIJson = element.UIJson;
                dbEntity.elementFocusable = element.Focusable;

                dbEntity.menuItemCount = 0;
                dbEntity.childMenuItemList = null;

                controlDBEntity.Update(handler, dbEntity);
                dbElement = GetDefaultElement(dbEntity);
            }
            else
            {
                dbElement = new TableElement
                {
                    entityUID = entityUID,

                    elementID = element.ElementID,
                    UIJson = element.UIJson,
                    elementFocusable = element.Focusable,

                    menuItemCount = 0,
                    childMenuItemList = null
                };

                // The UID from Alloc is copied onto the row so that CreateElement can return it.
                dbElement.UID = controlDBElement.Alloc(handler, dbElement);
            }

            return dbElement;
        }

        /// <summary>
        /// Returns the new element's UID, which is 0 for the first element of an entity, or
        /// ELEMENT_NONE (-1) when nothing was stored.
        /// </summary>
        public int CreateElement(ControlDBHandler handler, TableEntity dbEntity, Element element)
        {
            TableElement dbElement = CreateElementData(handler, dbEntity, element);
            if (dbElement == null)
            {
                Logger.ErrorC("[Exception] Failed to create new db element: EntityUID(%d1), ElementID(%s1)", d1: dbEntity?.UID ?? ELEMENT_NONE, s1: element?.ElementID);
                Logger.Exception(new Exception("Failed to create new db element"));
                return ELEMENT_NONE;
            }

            return dbElement.UID;
        }

        public void UpdateElement(ControlDBHandler handler, TableElement updateElement)
        {
            // updateElement must be non-null, because its entityUID is read before the overload
            // checks for null.
            TableEntity dbEntity = GetEntity(handler, updateElement.entityUID);
            UpdateElement(handler, dbEntity, updateElement);
        }

        /// <summary>
        /// The default element (UID 0) has no row of its own. Its ID, UIJson, focus flag, menu
        /// count and menu list are copied into the entity row, and that row is saved. A null entity
        /// in that case saves nothing. Any other element is saved to the element table, and
        /// updateEntity is not used.
        /// </summary>
        public void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement)
        {
            if (updateElement == null)
            {
                Logger.Exception(new Exception("[UpdateElement Exception] Failed to update element: TableElement is null"));
                return;
            }

            if (updateElement.UID == DEFAULT_ELEMENT_UID)
            {
                if (updateEntity == null)
                {
                    Logger.ErrorC("[Exception] entity is null: EntityUID(%d1), ElementUID(%d2), ElementID(%s1)", d1: updateElement.entityUID, d2: DEFAULT_ELEMENT_UID, s1: updateElement.elementID);
                    Logger.Exception(new Exception("[UpdateElement Exception] update entity is null"));
                    return;
                }

                updateEntity.elementID = updateElement.elementID;
                updateEntity.UIJson = updateElement.UIJson;
                updateEntity.elementFocusable = updateElement.elementFocusable;

                updateEntity.menuItemCount = updateElement.menuItemCount;
                updateEntity.childMenuItemList = updateElement.childMenuItemList;

                controlDBEntity.Update(handler, updateEntity);
            }
            else
            {
                controlDBElement.Update(handler, updateElement);
            }
        }

        public void UpdateElement(ControlDBHandler handler, TableElement updateElement, Element newElement)
        {
            TableEntity dbEntity = GetEntity(handler, updateElement.entityUID);
            UpdateElement(handler, dbEntity, updateElement, newElement);
        }

        /// <summary>
        /// Copies only ID, UIJson and Focusable from newElement. Menu count and menu list stay as
        /// they are, and the save is routed through the UID-0 check above.
        /// </summary>
        public void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement, Element newElement)
        {
            if(updateElement == null || newElement == null)
            {
                Logger.ErrorC("[Exception] Failed to update element: TableElementID(%s1), ElementID(%s2)", s1: updateElement?.elementID, s2: newElement?.ElementID);
                Logger.Exception(new Exception("[UpdateElement Exception] Failed to update element: TableElement or Element is null"));
                return;
            }

            updateElement.elementID = newElement.ElementID;
            updateElement.UIJson = newElement.UIJson;
            updateElement.elementFocusable = newElement.Focusable;

            UpdateElement(handler, updateEntity, updateElement);
        }

        /// <summary>
        /// The entity row is loaded by UID and the work is delegated to the overload that takes the
        /// row.
        /// </summary>
        public void DeleteElement(ControlDBHandler handler, int entityDataID, TableElement dbElement, bool updateElementList = true)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            DeleteElement(handler, dbEntity, dbElement, updateElementList);
        }

        /// <summary>
        /// Menu items are removed first without list updates, because the element's menu fields are
        /// cleared or its row is deleted anyway. For the default element only the inline slot is
        /// cleared, and no other element is moved into it.
        /// </summary>
        public void DeleteElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateElementList = true)
        {
            if (dbEntity == null)
            {
                Logger.ErrorC("[Exception] DBEntity is null: ElementUID(%d1), UpdateElementList(%s1)", d1: dbElement?.UID ?? ELEMENT_NONE, s1: updateElementList ? "T" : "F");
                Logger.Exception(new Exception("[DeleteElement Exception] DBEntity is null"));
                return;
            }

            int entityDataID = dbEntity.UID;

            if (dbElement == null)
            {
                Logger.ErrorC("[Exception] DBElement is null: EntityUID(%d1), UpdateElementList(%s1)", d1: entityDataID, s1: updateElementList ? "T" : "F");
                Logger.Exception(new Exception("[DeleteElement Exception] DBElement is null"));
                return;
            }

            DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement, false);

            if (dbElement.UID == DEFAULT_ELEMENT_UID)
            {
                dbEntity.elementID = null;
                dbEntity.UIJson = null;
                dbEntity.elementFocusable = false;

                dbEntity.menuItemCount = 0;
                dbEntity.childMenuItemList = null;

                // When updateElementList is true, the single save at the end also writes these
                // cleared fields, so the entity row is saved here only in the other case.
                if (!updateElementList)
                {
                    controlDBEntity.Update(handler, dbEntity);
                }
            }
            else
            {
                controlDBElement.Delete(handler, dbElement.UID);
            }

            // For example, with elementCount 3 and childElementList "42_57", deleting element 42
            // gives count 2 and list "57". The default element is not kept in childElementList, so
            // only the count changes for it. A count that would drop below zero is logged and held
            // at 0.
            if (updateElementList)
            {
                //Update
                dbEntity.elementCount--;
                if (dbEntity.elementCount < 0)
                {
                    Logger.ErrorC("[Exception] Invalid ElementCount(%d1), EntityUID(%d2), ElementUID(%d3), UpdateElementList(%s1)",
                            d1: dbEntity.elementCount, d2: entityDataID, d3: dbElement.UID, s1: updateElementList ? "T" : "F");
                    Logger.Exception(new Exception("[DeleteElement Exception] Invalid Element Count"));
                    dbEntity.elementCount = 0;
                }
                if (dbElement.UID != DEFAULT_ELEMENT_UID)
                {
                    dbEntity.childElementList = RemoveUIDFromList(dbEntity.childElementList, dbElement.UID);
                }
                controlDBEntity.Update(handler, dbEntity);
            }
        }

        /// <summary>
        /// The entity row is loaded by UID and the work is delegated to the overload that takes the
        /// row.
        /// </summary>
        public void DeleteAllElements(ControlDBHandler handler, int entityDataID, bool updateElementList = true)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            DeleteAllElements(handler, dbEntity, updateElementList);
        }

        /// <summary>
        /// Deletes every menu item and element-table row of the entity and clears the inline
        /// default slot. With updateElementList it also resets elementCount, elementIndex and
        /// childElementList. The entity row is saved once at the end in both cases.
        /// </summary>
        public void DeleteAllElements(ControlDBHandler handler, TableEntity dbEntity, bool updateElementList = true)
        {
            if (dbEntity == null)
            {
                Logger.ErrorC("[Exception] DBEntity is null: UpdateElementList(%s1)", s1: updateElementList ? "T" : "F");
                Logger.Exception(new Exception("[DeleteAllElements Exception] DBEntity is null"));
                return;
            }

            DeleteAllMenuItems(handler, dbEntity, false);
            controlDBElement.Delete(handler, "entityUID", dbEntity.UID);

            dbEntity.elementID = null;
            dbEntity.UIJson = null;
            dbEntity.elementFocusable = false;

            dbEntity.menuItemCount = 0;
            dbEntity.childMenuItemList = null;

            if (updateElementList)
            {
                dbEntity.elementCount = 0;
                dbEntity.elementIndex = 0;
                dbEntity.childElementList = null;
            }
            controlDBEntity.Update(handler, dbEntity);
        }

        /// <summary>
        /// UID 0 is built from the entity row, which must exist because GetDefaultElement reads its
        /// UID directly. Any other UID is read from the element table.
        /// </summary>
        public TableElement GetElement(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            if(elementDataID == 0)
            {
                return GetDefaultElement(controlDBEntity.Get(handler, entityDataID));
            }
            return controlDBElement.Get(handler, elementDataID);
        }

        /// <summary>
        /// Same routing as the overload above, but it uses the given entity row instead of loading
        /// one. dbEntity must be non-null for UID 0.
        /// </summary>
        public TableElement GetElement(ControlDBHandler handler, TableEntity dbEntity, int elementDataID)
        {
            if (elementDataID == 0)
            {
                return GetDefaultElement(dbEntity);
            }
            return controlDBElement.Get(handler, elementDataID);
        }

        /// <summary>
        /// Returns a new object on each call, built from the inline fields of dbEntity, which must
        /// be non-null. Changes to it reach the database only through UpdateElement, which writes
        /// them back to the entity row because the UID is 0.
        /// </summary>
        public TableElement GetDefaultElement(TableEntity dbEntity)
        {
            var dbElement = new TableElement
            {
                entityUID = dbEntity.UID,

                elementID = dbEntity.elementID,
                UIJson = dbEntity.UIJson,
                elementFocusable = dbEntity.elementFocusable,

                menuItemCount = dbEntity.menuItemCount,
                childMenuItemList = dbEntity.childMenuItemList,
                UID = DEFAULT_ELEMENT_UID
            };
            return dbElement;
        }

        /// <summary>
        /// Only element-table rows are listed, so default elements stored in entity rows are not
        /// included.
        /// </summary>
        public List<TableElement> GetElementList(ControlDBHandler handler)
        {
            return controlDBElement.List(handler, string.Empty, 0);
        }

        /// <summary>
        /// The entity row is loaded by UID and the work is delegated to the overload that takes the
        /// row.
        /// </summary>
        public List<TableElement> GetElementListOfEntity(ControlDBHandler handler, int entityDataID)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            return GetElementListOfEntity(handler, dbEntity);
        }

        /// <summary>
        /// The list puts the default element first. When elementCount is over 1, the entity's
        /// element-table rows follow in the order the controller returns them. elementCount must
        /// equal the row count plus 1. For example, count 3 with 2 rows gives 3 items, but count 3
        /// with 1 row is logged and returns only the default element.
        /// </summary>
        public List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity dbEntity)
        {
            List<TableElement> dbElementList = new List<TableElement>();
            if (dbEntity == null)
            {
                Logger.Exception(new Exception("[GetElementListOfEntity Exception] DBEntity is null"));
                return dbElementList;
            }

            int entityDataID = dbEntity.UID;
            if (dbEntity.elementCount == 0)
            {
                Logger.InfoC("[GetElementListOfEntity Info] There is no elements of EntityUID(%d1)", d1: entityDataID);
                return dbElementList;
            }

            TableElement dbDefaultElement = GetDefaultElement(dbEntity);
            dbElementList.Add(dbDefaultElement);

            if (dbEntity.elementCount > 1) //Add if there are child elements
            {
                List<TableElement> dbChildElementList = controlDBElement.List(handler, "entityUID", entityDataID);
                if (dbChildElementList == null || dbEntity.elementCount != dbChildElementList.Count + 1)
                {
                    Logger.ErrorC("[Exception] EntityUID(%d1): ElementCount(%d2) != ListCount(%d3)",
                        d1: entityDataID, d2: dbEntity.elementCount, d3: dbChildElementList != null ? dbChildElementList.Count + 1 : ELEMENT_NONE);
                    Logger.Exception(new Exception("[GetElementListOfEntity Exception] Element List is invalid or list count is not matched"));
                    return dbElementList;
                }

                dbElementList.AddRange(dbChildElementList);
            }
            return dbElementList;
        }

        /// <summary>
        /// Returns the raw '_'-joined UID string of the non-default elements, or null when the row
        /// is missing.
        /// </summary>
        internal string GetChildElementList(ControlDBHandler handler, int entityDataID)
        {
            return GetEntity(handler, entityDataID)?.childElementList;
        }

        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityDataID)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            return GetSortedChildElementList(handler, dbEntity);
        }

        /// <summary>
        /// Like GetElementListOfEntity, but the child rows are ordered by childElementList through
        /// SortedList, and the count is not checked against the rows. A null childElementList with
        /// a count over 1 returns only the default element.
        /// </summary>
        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity dbEntity)
        {
            List<TableElement> dbElementList = new List<TableElement>();
            if (dbEntity == null)
            {
                Logger.ErrorC("[GetSortedChildElementList Exception] DB Entity is null");
                return dbElementList;
            }

            int entityDataID = dbEntity.UID;
            if (dbEntity.elementCount == 0)
            {
                return dbElementList;
            }

            TableElement dbDefaultElement = GetDefaultElement(dbEntity);
            dbElementList.Add(dbDefaultElement);

            if (dbEntity.elementCount > 1)
            {
                //Sort Child Element List accoring to Entity.childElementList
                if (dbEntity.childElementList == null)
                {
                    Logger.ErrorC("[GetSortedChildElementList Exception] Child Element List is null: Element Count(%d1), EntityUID(%d2)",
                        d1: dbEntity.elementCount, d2: entityDataID);
                    return dbElementList;
                }

                dbElementList.AddRange(controlDBElement.SortedList(handler, "entityUID", entityDataID, dbEntity.childElementList));
            }

            return dbElementList;
        }

        /// <summary>
        /// entityDataID is used as a parent UID. The child entities of that parent are read first,
        /// and an empty result returns early with an empty list.
        /// </summary>
        public List<TableElement> GetElementListJoinedByTable(ControlDBHandler handler, int entityDataID)
        {
            List <TableElement> dbElementList = new List<TableElement>();
            List<TableEntity> dbSiblingEntityList = GetSiblingEntityListOfParent(handler, entityDataID);
            if (dbSiblingEntityList == null || dbSiblingEntityList.Count == 0)
            {
                Logger.ErrorC("[GetElementListJoinedByTable Error] EntityID(%d1)", d1: entityDataID);
                return dbElementList;
            }

            // Collects the child entity UIDs in the same '_'-joined form as the child lists, for
            // example "5_8_13", for the JoinList overload that works without a join query.
            string EntityUIDList = null;
            foreach (var dbSiblingEntity in dbSiblingEntityList)
            {
                TableElement dbDefaultElement = GetDefaultElement(dbSiblingEntity);
                dbElementList.Add(dbDefaultElement);

                if (EntityUIDList == null)
                {
                    EntityUIDList = dbSiblingEntity.UID.ToString();
                }
                else
                {
                    EntityUIDList += "_" + dbSiblingEntity.UID.ToString();
                }
            }

            if (controlDBEntity.HasCache()) /* To use cached table in DB manager, we should not use join query */
            {
                return controlDBElement.JoinList(handler, EntityUIDList);
            }

            return controlDBElement.JoinList(handler, nameof(TableEntity), "parentUID", entityDataID);
        }

        /* MenuItem */
        public TableMenuItem CreateMenuItemData(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem)
        {
            // Copies all eight MenuItem fields into a new row tagged with the given entity and
            // element UIDs and allocates it. The owning element's menuItemCount and
            // childMenuItemList are not changed here. A null menuItem, or a null result from
            // Alloc, gives null.
            if(menuItem == null)
            {
                Logger.ErrorC("[Exception] Failed to create new menuitem data: EntityUID(%d1), ElementUID(%d2)", d1: entityDataID, d2: elementDataID);
                Logger.Exception(new Exception("[CreateMenuItemData Exception] Failed to create new menuitem data"));
                return null;
            }

            TableMenuItem dbMenuItem = new TableMenuItem
            {
                entityUID = entityDataID,
                elementUID = elementDataID,

                menuItemID = menuItem.ID,
                TitleType = menuItem.TitleType,
                Title = menuItem.Title,
                TitleImage = menuItem.TitleImage,

                enable = menuItem.Enable,
                visible = menuItem.Visible,

                VoiceType = menuItem.VoiceType,
                SelectLoadingTime = menuItem.SelectLoadingTime
            };

            int? menuitemDataID = controlDBMenuItem.Alloc(handler, dbMenuItem);
            if (menuitemDataID == null)
            {
                Logger.ErrorC("[Exception] Failed to alloc menuitem data: EntityUID(%d1), ElementUID(%d2)", d1: entityDataID, d2: elementDataID);
                Logger.Exception(new Exception("[CreateMenuItemData Exception] Failed to alloc menuitem data"));
                return null;
            }

            return dbMenuItem;
        }

        /// <summary>
        /// Returns the new menu item's UID, or ELEMENT_NONE (-1) when nothing was stored.
        /// </summary>
        public int CreateMenuItem(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem)
        {
            TableMenuItem dbMenuItem = CreateMenuItemData(handler, entityDataID, elementDataID, menuItem);
            if (dbMenuItem == null)
            {
                Logger.ErrorC("[Exception] Failed to create new menuitem: EntityUID(%d1), ElementUID(%d2)", d1: entityDataID, d2: elementDataID);
                Logger.Exception(new Exception("[CreateMenuItem Exception] Failed to create new menuitem"));
                return ELEMENT_NONE;
            }

            return dbMenuItem.UID;
        }

        /// <summary>
        /// A null row is logged and skipped. Otherwise the row is saved as given.
        /// </summary>
        public void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem)
        {
            if (updateMenuItem == null)
            {
                Logger.Exception(new Exception("[UpdateMenuItem Exception] Failed to update menuitem: TableMenuItem is null"));
                return;
            }
            controlDBMenuItem.Update(handler, updateMenuItem);
        }

        /// <summary>
        /// Copies every content field from newMenuItem. entityUID and elementUID are kept, so the
        /// item stays with the same owner.
        /// </summary>
        public void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem, MenuItem newMenuItem)
        {
            if (updateMenuItem == null || newMenuItem == null)
            {
                Logger.ErrorC("[Exception] Failed to update menuitem: TableMenuItemID(%s1), MenuItem(%s2)", s1: updateMenuItem?.menuItemID, s2: newMenuItem?.ID);
                Logger.Exception(new Exception("[UpdateMenuItem Exception] Failed to update menuitem: TableMenuItem or MenuItem is null"));
                return;
            }

            updateMenuItem.menuItemID = newMenuItem.ID;
            updateMenuItem.TitleType = newMenuItem.TitleType;
            updateMenuItem.Title = newMenuItem.Title;
            updateMenuItem.TitleImage = newMenuItem.TitleImage;

            updateMenuItem.enable = newMenuItem.Enable;
            updateMenuItem.visible = newMenuItem.Visible;

            updateMenuItem.VoiceType = newMenuItem.VoiceType;
            updateMenuItem.SelectLoadingTime = newMenuItem.SelectLoadingTime;

            UpdateMenuItem(handler, updateMenuItem);
        }

        /// <summary>
        /// dbElement must be non-null, because its entityUID is read before the overload checks for
        /// null.
        /// </summary>
        public void DeleteMenuItem(ControlDBHandler handler, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true)
        {
            TableEntity dbEntity = GetEntity(handler, dbElement.entityUID);
            DeleteMenuItem(handler, dbEntity, dbElement, menuItemDataID, updateMenuItemList);
        }

        /// <summary>
        /// The row is deleted first, whether or not its UID is in the element's list. When list
        /// updates are on, an element with no count and an empty list is left as it is. Otherwise
        /// the count drops by one (held at 0) and the UID leaves the list. For example, count 2
        /// with "11_12" minus 12 gives count 1 with "11". The save goes through UpdateElement, so
        /// for UID 0 it lands in the entity row.
        /// </summary>
        public void DeleteMenuItem(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true)
        {
            if (dbElement == null)
            {
                Logger.ErrorC("[Exception] DBElement is null: MenuItemUID(%d1), UpdateMenuItemList(%s1)", d1: menuItemDataID, s1: updateMenuItemList ? "T" : "F");
                Logger.Exception(new Exception("[DeleteMenuItem Exception] DBElement is null"));
                return;
            }

            controlDBMenuItem.Delete(handler, menuItemDataID);
            if (updateMenuItemList)
            {
                if (dbElement.menuItemCount == 0 && (dbElement.childMenuItemList == null || dbElement.childMenuItemList.Length == 0))
                {
                    Logger.InfoC("[DeleteMenuItem Info] No MenuItems: EntityUID(%d1), ElementUID(%d2), MenuItemUID(%d3), UpdateMenuItemList(%s1)",
                        d1: dbElement.entityUID, d2: dbElement.UID, d3: menuItemDataID, s1: updateMenuItemList ? "T" : "F");
                    return;
                }

                dbElement.menuItemCount--;
                if (dbElement.menuItemCount < 0)
                {
                    dbElement.menuItemCount = 0;
                }
                dbElement.childMenuItemList = RemoveUIDFromList(dbElement.childMenuItemList, menuItemDataID);
                UpdateElement(handler, dbEntity, dbElement);
            }
        }

        /// <summary>
        /// dbElement must be non-null, because its entityUID is read before the overload checks for
        /// null.
        /// </summary>
        public void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableElement dbElement, bool updateMenuItemList = true)
        {
            TableEntity dbEntity = GetEntity(handler, dbElement.entityUID);
            DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement, updateMenuItemList);
        }

        /// <summary>
        /// When the element records no menu items, the table is still checked for rows that belong
        /// to it. Any rows found are logged and deleted one at a time. Each DeleteMenuItem call
        /// only removes the row, because its early-return check sees the same empty count and list.
        /// </summary>
        public void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateMenuItemList = true)
        {
            if (dbElement == null)
            {
                Logger.ErrorC("[Exception] DB Element is null: UpdateMenuItemList(%s1)", s1: updateMenuItemList ? "T" : "F");
                Logger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] DBElement is null"));
                return;
            }

            if (dbElement.menuItemCount == 0 && (dbElement.childMenuItemList == null || dbElement.childMenuItemList.Length == 0))
            {
                Logger.InfoC("[DeleteAllMenuItemsOfElement Info] No MenuItems: EntityUID(%d1), ElementUID(%d2), UpdateMenuItemList(%s1)",
                    d1: dbElement.entityUID, d2: dbElement.UID, s1: updateMenuItemList ? "T" : "F");

                List<TableMenuItem> dbMenuItemList = GetMenuItemListOfElement(handler, dbElement.entityUID, dbElement.UID);
                if (dbMenuItemList != null && dbMenuItemList.Count != 0)
                {
                    Logger.ErrorC("[Exception] MenuItemDB(Count: %d1) Error: EntityUID(%d2), ElementUID(%d3), UpdateMenuItemList(%s1)",
                        d1: dbMenuItemList.Count, d2: dbElement.entityUID, d3: dbElement.UID, s1: updateMenuItemList ? "T" : "F");
                    Logger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] MenuItemDB Error: MenuItem List count is not 0"));

                    foreach (TableMenuItem dbMenuItem in dbMenuItemList)
                    {
                        DeleteMenuItem(handler, dbEntity, dbElement, dbMenuItem.UID);
                    }
                }
            }
            else
            {
                // Menu items of every default element share elementUID 0, so deleting by
                // elementUID would also hit other entities. Instead, the UIDs in the inline list
                // are deleted one by one. A count that does not match the number of tokens is
                // logged, but every token is still deleted. Convert.ToInt32 throws on a token that
                // is not a number.
                if (dbElement.UID == DEFAULT_ELEMENT_UID)
                {
                    if (dbElement.childMenuItemList != null)
                    {
                        string[] menuItemUIDList = dbElement.childMenuItemList.Split(CONTEXT_SPLITER);
                        if (dbElement.menuItemCount != menuItemUIDList.Count())
                        {
                            Logger.ErrorC("[Exception] ChildMenuItemList(%s1): DBMenuItemCount(%d1) != DBMenuItemListCount(%d2), EntityUID(%d3), ElementUID(%d4), UpdateMenuItemList(%s2)",
                                d1: dbElement.menuItemCount, d2: menuItemUIDList.Count(), d3: dbElement.entityUID, d4: dbElement.UID, s1: dbElement.childMenuItemList, s2: updateMenuItemList ? "T" : "F");
                            Logger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] MenuItem Count Info is invalid"));
                        }

                        foreach (string menuItemUID in menuItemUIDList)
                        {
                            DeleteMenuItem(handler, dbEntity, dbElement, Convert.ToInt32(menuItemUID), false);
                        }
                    }
                }
                else
                {
                    //Delete current element's menu items
                    controlDBMenuItem.Delete(handler, "elementUID", dbElement.UID);
                }

                // The count and list are reset once after all deletions, instead of once per item.
                if (updateMenuItemList)
                {
                    dbElement.menuItemCount = 0;
                    dbElement.childMenuItemList = null;
                    UpdateElement(handler, dbEntity, dbElement);
                }
            }
        }

        /// <summary>
        /// The entity row is loaded by UID and the work is delegated to the overload that takes the
        /// row.
        /// </summary>
        public void DeleteAllMenuItems(ControlDBHandler handler, int entityDataID, bool updateMenuItemList = true)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            DeleteAllMenuItems(handler, dbEntity, updateMenuItemList);
        }

        /// <summary>
        /// Deletes every menu-item row tagged with the entity's UID in one call. With list updates,
        /// it then walks the entity's elements and clears the count and list only where they are
        /// set. The default element is saved to the entity row and the other elements are saved to
        /// the element table.
        /// </summary>
        public void DeleteAllMenuItems(ControlDBHandler handler, TableEntity dbEntity, bool updateMenuItemList = true)
        {
            if (dbEntity == null)
            {
                Logger.ErrorC("[Exception] DBEntityis null: %s1", s1: updateMenuItemList ? "T" : "F");
                Logger.Exception(new Exception("[DeleteAllMenuItems Exception] DBEntity is null"));
                return;
            }

            controlDBMenuItem.Delete(handler, "entityUID", dbEntity.UID);
            if (updateMenuItemList)
            {
                List<TableElement> dbElementList = GetElementListOfEntity(handler, dbEntity);
                foreach (TableElement dbElement in dbElementList)
                {
                    if (dbElement.UID == DEFAULT_ELEMENT_UID)
                    {
                        if (dbEntity.menuItemCount != 0 || dbEntity.childMenuItemList != null)
                        {
                            dbEntity.menuItemCount = 0;
                            dbEntity.childMenuItemList = null;
                            controlDBEntity.Update(handler, dbEntity);
                        }
                    }
                    else
                    {
                        //Update child elements
                        if (dbElement.menuItemCount != 0 || dbElement.childMenuItemList != null)
                        {
                            dbElement.menuItemCount = 0;
                            dbElement.childMenuItemList = null;
                            controlDBElement.Update(handler, dbElement);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one menu-item row by UID. There is no check of which element owns it.
        /// </summary>
        public TableMenuItem GetMenuItem(ControlDBHandler handler, int menuitemDataID)
        {
            return controlDBMenuItem.Get(handler, menuitemDataID);
        }

        public List<TableMenuItem> GetMenuItemList(ControlDBHandler handler)
        {
            return controlDBMenuItem.List(handler, string.Empty, 0);
        }

        /// <summary>
        /// The default element's menu items all have elementUID 0, whatever entity they belong to,
        /// so for UID 0 the query result is also filtered by entityUID. For example, entities 4 and
        /// 9 can both own items with elementUID 0, and asking for entity 4 keeps only its items.
        /// </summary>
        public List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            List<TableMenuItem> dbMenuItemList = controlDBMenuItem.List(handler, "elementUID", elementDataID);
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
                return dbMenuItemList?.Where(x => x.entityUID == entityDataID).ToList();
            }
            return dbMenuItemList;
        }

        /// <summary>
        /// Lists every menu item of the entity across all its elements, default included, in the
        /// order the controller returns them.
        /// </summary>
        public List<TableMenuItem> GetMenuItemListOfEntity(ControlDBHandler handler, int entityDataID)
        {
            return controlDBMenuItem.List(handler, "entityUID", entityDataID);
        }

        /// <summary>
        /// UID 0 reads the entity row's inline list. Any other UID reads the list from the
        /// element-table row. Either case gives null when the row is missing.
        /// </summary>
        internal string GetChildMenuItemList(ControlDBHandler handler, TableEntity dbEntity, int elementDataID)
        {
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
                return dbEntity?.childMenuItemList;
            }
            return GetElement(handler, dbEntity, elementDataID)?.childMenuItemList;
        }

        /// <summary>
        /// Same routing as the overload above, but it loads the entity or element by UID.
        /// </summary>
        internal string GetChildMenuItemList(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            if(elementDataID == DEFAULT_ELEMENT_UID)
            {
                return GetEntity(handler, entityDataID)?.childMenuItemList;
            }
            return GetElement(handler, entityDataID, elementDataID)?.childMenuItemList;
        }

        /// <summary>
        /// A null or empty list gives an empty result without a query. Otherwise the controller
        /// filters by elementUID and orders the result by the UID list string.
        /// </summary>
        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity dbEntity, int elementDataID)
        {
            string childMenuItemList = GetChildMenuItemList(handler, dbEntity, elementDataID);
            if (childMenuItemList == null || childMenuItemList.Length == 0)
            {
                return new List<TableMenuItem>();
            }
            return controlDBMenuItem.SortedList(handler, "elementUID", elementDataID, childMenuItemList);
        }

        /// <summary>
        /// Same as the overload above, but it takes the entity by UID, so the list is read through
        /// a fresh lookup.
        /// </summary>
        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            string childMenuItemList = GetChildMenuItemList(handler, entityDataID, elementDataID);
            if (childMenuItemList == null || childMenuItemList.Length == 0)
            {
                return new List<TableMenuItem>();
            }
            return controlDBMenuItem.SortedList(handler, "elementUID", elementDataID, childMenuItemList);
        }
    }
}
