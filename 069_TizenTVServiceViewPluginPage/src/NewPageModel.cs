/*
 * Keeps an in-memory tree of tiles for a TV page, each registered tile filled from an entity, and
 * raises change events for parent tiles. Two dictionaries hold the structure: one from a parent
 * tile to its ordered children, one from each registered tile to its entity. A tile's parent is
 * found by scanning the children lists, and a tile for an entity by scanning the entity map's
 * values. Add, insert, update, remove and move edit these maps and then queue the affected parent,
 * and NotifyDataChanged sends one ModelDataChanged event per queued parent, but only while UI
 * updates are enabled. Image handling loops back: URLs not yet loaded are registered while tiles
 * are filled, and a finished download goes to the image update manager, whose callback runs
 * UpdateItem again for the entity.
 */
using System; 
using System.Collections.Generic; 
using System.IO; 
using System.Linq; 
using Tizen.TV.NUI; 
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A single shared instance is exposed through GetInstance; the constructor is public, so each
    /// new instance runs its own handler registration.
    /// </summary>
    public class NewPageModel : PageModelBase
    {
        /// <summary>
        /// Created by the static initializer, which runs the constructor and its handler
        /// registrations.
        /// </summary>
        private static readonly NewPageModel instance = new NewPageModel();

        /// <summary>
        /// Maps a parent tile to its children in display order; InsertItem and MoveItem work on
        /// list positions, and GetParent scans these lists to find a tile's parent.
        /// </summary>
        Dictionary<Tile, List<Tile>> tileChildrenMap = new Dictionary<Tile, List<Tile>>();
        /// <summary>
        /// Holds each registered tile and the entity it was filled from; the root is entered here
        /// but is in no children list, so it has no parent. Lookups by entity scan the values, so
        /// their cost grows with the tile count.
        /// </summary>
        Dictionary<Tile, Entity> tileEntityMap = new Dictionary<Tile, Entity>();
        /// <summary>
        /// Parents waiting for a ModelDataChanged event; being a set, a parent queued many times
        /// while updates are disabled yields one event.
        /// </summary>
        private readonly HashSet<Tile> notifyChangedTiles = new HashSet<Tile>();

        private Tile root;
        /// <summary>
        /// Starts false, so changes only queue until EnableUiUpdate is called.
        /// </summary>
        private bool uiUpdateEnabled = false;

        private ImageUpdateManager imageUpdateManager;
        private ImageDownloadManager imageManager;

        /// <summary>
        /// Its property names match the JSON keys read by GetDefaultFocus and GetRuntimeFocus.
        /// </summary>
        class PriorityExtension
        {
            public string runtime_focus { get; set; }
            public string default_focus { get; set; }
        }

        /// <summary>
        /// AddItem keeps a parentless entity only when its ID equals this; InsertItem checks the
        /// same literal.
        /// </summary>
        private static readonly string RootID = "s/firstscreen";

        // Value the logger treats as "no number given".
        private const long LogNoNumber = 9999999L;

        public static NewPageModel GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Wires the image pipeline: the update manager calls back OnTileUpdateNecessary, the
        /// download manager reports finished URLs to NotifyDownloadDone, and its path methods
        /// become the path resolvers for JSON parsing and ResourceManager.
        /// </summary>
        public NewPageModel()
        {
            imageUpdateManager = new ImageUpdateManager(OnTileUpdateNecessary);
            ResourceManager.GetInstance().SetImageUpdateManager(imageUpdateManager);

            imageManager = new ImageDownloadManager();
            imageManager.Create(NotifyDownloadDone);
            JsonParser.SetPathHandler(imageManager.NewGetPath);
            ResourceManager.GetInstance().SetPathHandler(imageManager.GetPath);
            ResourceManager.GetInstance().SetResizedPathHandler(imageManager.GetResizedPath);
        }

        public int SyncRange { get; set; } = 3;

        /// <summary>
        /// Turning updates on sends events for every parent queued while they were off, in one
        /// pass.
        /// </summary>
        public void EnableUiUpdate()
        {
            uiUpdateEnabled = true;
            NotifyDataChanged();
        }

        public void DisableUiUpdate()
        {
            uiUpdateEnabled = false;
        }

        /// <summary>
        /// Finds the tile whose mapped entity equals the argument by scanning the map's values; an
        /// entity never added, or already removed, gives null.
        /// </summary>
        public Tile GetTile(Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Exception(new Exception("entity is null"));
                return null;
            }

            if (tileEntityMap.ContainsValue(entity))
            {
                return tileEntityMap.FirstOrDefault(x => x.Value == entity).Key;
            }

            return null;
        }

        public Entity GetEntity(Tile tile)
        {
            if (tile == null)
            {
                FSLogger.Exception(new Exception("entity is null"));
                return null;
            }

            if (tileEntityMap.ContainsKey(tile))
            {
                return tileEntityMap[tile];
            }

            return null;
        }

        /// <summary>
        /// Returns the first registered tile with this ID, in dictionary enumeration order; with a
        /// parentID the tile's direct parent must also carry that ID, which tells apart the same ID
        /// placed under several parents.
        /// </summary>
        public Tile GetTile(string ID, string parentID = null)
        {
            if (string.IsNullOrWhiteSpace(ID))
            {
                FSLogger.Exception(new Exception("ID is null"));
                return null;
            }

            bool found = false;

            if (string.IsNullOrWhiteSpace(parentID))
            {
                // The found flag marks a real match, because FirstOrDefault on key-value pairs
                // yields a default pair rather than null when nothing matches.
                var result = tileEntityMap.FirstOrDefault(x => { if (x.Key.ID == ID) return found = true; else return false; });
                if (found)
                {
                    return result.Key;
                }
            }
            else
            {
                var result = tileEntityMap.FirstOrDefault(x => { if (x.Key.ID == ID) if (GetParent(x.Key)?.ID == parentID) return found = true; return false; });
                if (found)
                {
                    return result.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds a check on the ancestor grandParentDepth levels up, so depth 2 means the parent's
        /// parent; a blank grandParentID falls back to the two-argument lookup, and a blank
        /// parentID skips the direct-parent check.
        /// </summary>
        public Tile GetTile(string ID, string parentID, string grandParentID, int grandParentDepth)
        {
            if (string.IsNullOrWhiteSpace(grandParentID))
            {
                return this.GetTile(ID, parentID);
            }

            if (string.IsNullOrWhiteSpace(ID))
            {
                FSLogger.Exception(new Exception("ID is null"));
                return null;
            }

            bool found = false;

            if (string.IsNullOrWhiteSpace(parentID))
            {
                var result = tileEntityMap.FirstOrDefault(x => { if (x.Key.ID == ID) if (GetParent(x.Key, grandParentDepth)?.ID == grandParentID) return found = true; return false; });
                if (found)
                {
                    return result.Key;
                }
            }
            else
            {
                var result = tileEntityMap.FirstOrDefault(x => { if (x.Key.ID == ID) if (GetParent(x.Key)?.ID == parentID) if (GetParent(x.Key, grandParentDepth)?.ID == grandParentID) return found = true; return false; });
                if (found)
                {
                    return result.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a tile for the entity and appends it to the end of the parent's children; the
        /// parent entity must already be mapped to a tile.
        /// </summary>
        public override Tile AddItem(Entity parent, Entity entity, bool tryNotify = true)
        {
            if (entity == null)
            {
                FSLogger.ErrorC("Error: parameter entity is null!");
                return null;
            }

            FSLogger.InfoC("AddItem %s1, parent = %s2, force = %s3", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID, (parent == null?"parent is null":parent.ID), (tryNotify ? "TRUE" : "FALSE"));

            var entityTile = new Tile(this.OnTileImageExistError);
            // With no parent, only the root ID is filled, registered and stored as root; any other
            // entity gets back a new tile that is neither filled nor kept in either map.
            if (parent == null)
            {
                if (entity.ID == RootID)
                {
                    Tile.FillTile(entityTile, entity, RegisterUnloadedUrl);
                    tileEntityMap[entityTile] = entity;
                    root = entityTile;
                }
                return entityTile;
            }

            Tile parentTile = GetTile(parent);
            if (parentTile == null)
            {
                FSLogger.ErrorC("parentTile is null");
                return null;
            }

            // The first child of a parent creates its list.
            if (!tileChildrenMap.ContainsKey(parentTile))
            {
                tileChildrenMap[parentTile] = new List<Tile>();
            }

            Tile.FillTile(entityTile, entity, RegisterUnloadedUrl);
            tileChildrenMap[parentTile].Add(entityTile);
            tileEntityMap[entityTile] = entity;

            // The parent, not the new child, is queued, so listeners refresh the parent's child
            // list.
            if (tileEntityMap.ContainsKey(parentTile) & tryNotify)
            {
                FSLogger.DebugC("TryNotifyDataChanged AddItem");
                TryNotifyDataChanged(parentTile);
            }
            else if (tryNotify)
            {
                FSLogger.ErrorC("Error: entityTileMap is not contains [%s1] / child : [%s2]", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, parent.ID, entity.ID);
            }
            return entityTile;
        }

        /// <summary>
        /// Appends each entity in list order under an already mapped parent and queues one
        /// notification for the whole batch rather than one per child; an empty list logs and
        /// returns before any children list is created.
        /// </summary>
        public void AddItems(Entity parent, List<Entity> ChildList, bool tryNotify = true)
        {
            Tile parentTile = GetTile(parent);
            if (parentTile == null)
            {
                FSLogger.ErrorC("parentTile is null");
                return;
            }

            if ((ChildList.Count <= 0))
            {
                FSLogger.ErrorC("child.Count[%d1]", ChildList.Count);
                return;
            }

            if (!tileChildrenMap.ContainsKey(parentTile))
            {
                tileChildrenMap[parentTile] = new List<Tile>();
            }


            for (int i = 0; i < ChildList.Count; i++)
            {
                Tile entityTile = new Tile(this.OnTileImageExistError);
                Tile.FillTile(entityTile, ChildList[i], RegisterUnloadedUrl);
                tileChildrenMap[parentTile].Add(entityTile);
                tileEntityMap[entityTile] = ChildList[i];
            }


            if (tryNotify)
            {
                TryNotifyDataChanged(parentTile);
            }

        }

        /// <summary>
        /// Places the new tile directly after previous among parent's children, or first when
        /// previous is null or not among them; unlike AddItem it takes the parent as a tile and by
        /// default does not notify.
        /// </summary>
        public Tile InsertItem(Tile parent, Tile previous, CoBA.BPI.Entity entity, bool tryNotify = false)
        {
            if (entity == null)
            {
                FSLogger.ErrorC("Error: parameter entity is null!");
                return null;
            }

            FSLogger.DebugC("InsertItem id = %s1, to parent = %s2", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID, parent?.ID ?? "null");

            // A null parent is accepted only for the root ID and then resolves to the stored root
            // tile, so the entity becomes a child of root.
            if (parent == null)
            {
                if (entity.ID != "s/firstscreen")
                {
                    FSLogger.ErrorC("Trying to add item %s1 as root item", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID);
                    return null;
                }
                parent = root;
                if (parent == null)
                {
                    FSLogger.ErrorC("root is null!");
                    return null;
                }
            }

            var entityTile = new Tile(this.OnTileImageExistError);

            Tile.FillTile(entityTile, entity, RegisterUnloadedUrl);

            if (!tileChildrenMap.ContainsKey(parent))
            {
                tileChildrenMap[parent] = new List<Tile>();
            }

            // if previous is null, insert to start.
            var index = tileChildrenMap[parent].IndexOf(previous);
            // IndexOf gives -1 for a null or absent previous, which maps to slot 0; otherwise the
            // slot after it is used, so previous at index 2 puts the new tile at index 3.
            index = index == -1 ? 0 : index + 1;

            tileChildrenMap[parent].Insert(index, entityTile);
            lock (tileEntityMap)
            {
                tileEntityMap[entityTile] = entity;
            }

            if (tryNotify)
            {
                TryNotifyDataChanged(parent);
            }
            return entityTile;
        }

        /// <summary>
        /// Detaches a registered entity's tile together with its subtree, drops their image URL
        /// registrations, then queues the former parent, or root when there was none.
        /// </summary>
        public override void RemoveItem(Entity parent, Entity entity, bool tryNotify = true)
        {
            if (entity == null || !tileEntityMap.ContainsValue(entity))
            {
                FSLogger.ErrorC("Error: parameter entity is null!");
                return;
            }

            FSLogger.DebugC("RemoveItem %s1, parent = %s2, force = %s3", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID, (parent == null ? "parent is null" : parent.ID), (tryNotify ? "TRUE" : "FALSE"));

            Tile tileForRemove = GetTile(entity);
            if (tileForRemove != null)
            {
                // The parent must be found before removal, because GetParent scans the children
                // lists that the next steps edit.
                Tile removalTileZero = GetParent(tileForRemove);
                // Clears the subtree below the tile first; the tile itself is still in its
                // parent's list at this point.
                RemoveChild(tileForRemove);

                // A tile with no parent, such as the root, keeps its own map entry; only its
                // descendants go.
                if (removalTileZero != null)
                {
                    List<Tile> list = tileChildrenMap[removalTileZero];
                    if (list.Remove(tileForRemove) == true)
                    {
                        this.imageUpdateManager.Remove(tileEntityMap[tileForRemove]);
                        tileEntityMap.Remove(tileForRemove);
                    }
                }

                if (tryNotify)
                {
                    TryNotifyDataChanged(removalTileZero ?? root);
                }

                // The parent's Remove subscribers get the entity after the model is already
                // updated and the parent queued.
                removalTileZero?.Remove?.Invoke(entity);
            }
        }

        /// <summary>
        /// Despite the parameter name, removes everything beneath the given tile depth-first: each
        /// child's subtree is cleared before the child leaves tileEntityMap and the image manager.
        /// The given tile keeps its map entry and its place in its parent's list, and nothing is
        /// queued.
        /// </summary>
        public void RemoveChild(Tile parent)
        {
            if (parent != null && tileChildrenMap.ContainsKey(parent))
            {
                foreach (Tile item in tileChildrenMap[parent])
                {
                    if (item != null)
                    {
                        FSLogger.DebugC("RemoveItem %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, item.ID);
                        RemoveChild(item);
                        if (tileEntityMap.ContainsKey(item))
                        {
                            this.imageUpdateManager.Remove(tileEntityMap[item]);
                            tileEntityMap.Remove(item);
                        }
                    }
                }

                if (tileChildrenMap.ContainsKey(parent))
                {
                    tileChildrenMap.Remove(parent);
                }
            }
        }

        /// <summary>
        /// Any tile, null included, goes into the pending set; the event is sent now only if
        /// updates are enabled.
        /// </summary>
        public void TryNotifyDataChanged(Tile parent)
        {
            FSLogger.DebugC("TryNotifyDataChanged - %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, parent == null ? "parent is null" : parent.ID);

            notifyChangedTiles.Add(parent);
            NotifyDataChanged();
        }

        private void NotifyDataChanged()
        {
            using (CheckTime check = new CheckTime())
            {
                if (!uiUpdateEnabled)
                {
                    FSLogger.DebugC("skip - uiUpdateEnabled is false.");
                    return;
                }

                // Copying and then clearing before sending means a handler that queues more tiles
                // while events go out adds them to the emptied set, not to the array being
                // iterated.
                var changedTiles = notifyChangedTiles.ToArray();
                notifyChangedTiles.Clear();

                foreach (var item in changedTiles)
                {
                    Notify(new PageModelEventArgs(PageEventArgs.PageEventType.ModelDataChanged, null, null, null, null, item));
                }
            }
        }

        /// <summary>
        /// Refills the tile already mapped to this entity and queues its parent; replace only
        /// appears in the log. As the only overload callable with one argument, it is the one
        /// OnTileImageExistError and OnTileUpdateNecessary use.
        /// </summary>
        public override Tile UpdateItem(Entity entity, Entity replace = null)
        {
            if (entity == null)
            {
                FSLogger.DebugC("Error: parameter entity is null!");
                return null;
            }

            FSLogger.DebugC("id = %s1, replace id = %s2", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID, replace != null ? replace.ID : "id is null");

            Tile currSelect = GetTile(entity);

            if (currSelect == null)
            {
                FSLogger.DebugC("Error: parameter curr is null!");
                return null;
            }

            Tile.FillTile(currSelect, entity, RegisterUnloadedUrl);

            if (tileEntityMap.ContainsKey(currSelect))
            {
                tileEntityMap[currSelect] = entity;
            }
            else
            {
                FSLogger.ErrorC("Error: entityTileMap is not contains [%s1]", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID);
                return null;
            }

            // A root tile has no parent, so refreshing it logs an error and sends no event.
            Tile zero = GetParent(currSelect);
            if (zero != null)
            {
                TryNotifyDataChanged(zero);
            }
            else
            {
                FSLogger.ErrorC("Error: entityTileMap is not contains [%s1] / child : [%s2]", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, zero?.ID, entity?.ID);
            }

            FSLogger.DebugC("return, type = %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, currSelect.CurrentElement?.Type);
            return currSelect;
        }

        /// <summary>
        /// Same refill as the other overload, but the parent is queued only when tryNotify is set;
        /// tryNotify is logged in the replace slot.
        /// </summary>
        public override Tile UpdateItem(Entity entity, bool tryNotify)
        {
            if (entity == null)
            {
                FSLogger.DebugC("Error: parameter entity is null!");
                return null;
            }

            FSLogger.DebugC("id = %s1, replace id = %s2", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID, tryNotify ? "T" : "F");

            Tile currSelect = GetTile(entity);

            if (currSelect == null)
            {
                FSLogger.DebugC("Error: parameter curr is null!");
                return null;
            }

            Tile.FillTile(currSelect, entity, RegisterUnloadedUrl);

            if (tileEntityMap.ContainsKey(currSelect))
            {
                tileEntityMap[currSelect] = entity;
            }
            else
            {
                FSLogger.ErrorC("Error: entityTileMap is not contains [%s1]", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity.ID);
                return null;
            }

            if (tryNotify)
            {
                Tile zero = GetParent(currSelect);
                if (zero == null)
                {
                    FSLogger.ErrorC("Error: entityTileMap is not contains [%s1] / child : [%s2]", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, zero?.ID, entity?.ID);
                }
                else
                {
                    TryNotifyDataChanged(zero);
                }
            }

            FSLogger.DebugC("return, type = %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, currSelect.CurrentElement?.Type);
            return currSelect;
        }

        /// <summary>
        /// Reorders a child within its own parent so it lands right after previous, or first when
        /// previous is null; moves across parents are refused.
        /// </summary>
        public override bool MoveItem(Tile parent, Tile previous, Tile curr)
        {
            FSLogger.DebugC("parent = %s1, previous = %s2, id = %s3", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, parent?.ID, previous?.ID, curr?.ID);

            if (parent == null || curr == null)
            {
                FSLogger.ErrorC("parent & curr are NULL!");
                return false;
            }

            // Do not move if previous is same as current.
            if (previous == curr)
            {
                FSLogger.ErrorC("Skip move because same list even after move");
                return false;
            }

            // do not move if curr's parent is different from previous, we don't support this feature yet.
            if (parent != GetParent(curr) || previous != null && parent != GetParent(previous))
            {
                FSLogger.DebugC("Moving between different groups is not supported.");
                return false;
            }

            // backup index info from first.
            var from = tileChildrenMap[parent].IndexOf(curr);
            var to = previous == null ? 0 : tileChildrenMap[parent].IndexOf(previous) + 1;

            // removing before list insert.
            to = to > from ? to - 1 : to;
            tileChildrenMap[parent].Remove(curr);
            tileChildrenMap[parent].Insert(to, curr);

            // Listeners get both the data-changed event and, through Move, the from and to
            // indexes.
            TryNotifyDataChanged(parent);

            // publish to sub-scription.
            parent.Move?.Invoke(from, to);

            FSLogger.DebugC("Done  from:" + from + " to:" + to);
            return true;
        }

        /// <summary>
        /// Walks up depth steps: 1 gives the parent, 2 the grandparent, and 0 or less gives null
        /// without looking; running out of ancestors early also gives null.
        /// </summary>
        public Tile GetParent(Tile tile, int depth)
        {
            Tile ret = null;
            while (--depth >= 0)
            {
                if (tile == null)
                {
                    return null;
                }

                ret = GetParent(tile);
                tile = ret;
            }

            return ret;
        }

        /// <summary>
        /// Returns the first key whose list contains the tile, so a tile listed under several
        /// parents resolves to whichever the dictionary enumerates first; the root and unlisted
        /// tiles give null.
        /// </summary>
        private Tile GetParent(Tile tile)
        {
            foreach (var item in tileChildrenMap)
            {
                if (item.Value.Contains(tile))
                {
                    return item.Key;
                }
            }

            return null;
        }

        /// <summary>
        /// Each tile built here gets this callback; a still-registered tile is refilled from its
        /// entity and its parent queued through UpdateItem, while a removed tile is only logged.
        /// </summary>
        private void OnTileImageExistError(Tile tile)
        {
            FSLogger.DebugC("Request deal with image exist error of tile %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, tile.ID);
            if(this.tileEntityMap.ContainsKey(tile))
            {
                FSLogger.DebugC("Some image resource used by this tile is not existed!");
                UpdateItem(tileEntityMap[tile]);
            }
            else
            {
                FSLogger.ErrorC("This tile has been removed!");
            }

        }

        /// <summary>
        /// Called by the image update manager, which was built with this method in the constructor;
        /// UpdateItem logs and gives null if the entity has no tile.
        /// </summary>
        private void OnTileUpdateNecessary(Entity entity)
        {
            FSLogger.DebugC("Request update of tile %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, entity?.ID);
            UpdateItem(entity);
        }

        /// <summary>
        /// Download completion is forwarded to the image update manager, which holds
        /// OnTileUpdateNecessary as its callback for refreshing entities.
        /// </summary>
        public override void NotifyDownloadDone(string url)
        {
            FSLogger.DebugC("NotifyDownloadDone %s1", LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, url);
            imageUpdateManager.NotifyUrlUpdate(url);
        }

        /// <summary>
        /// Reads default_focus from the parent's UI extension JSON and returns the direct child
        /// with that ID, or null if the JSON, the key or the child is missing.
        /// </summary>
        private Tile GetDefaultFocus(Tile parent)
        {
            Tile defaultFocusTile = null;
            if (parent?.CurrentElement?.UiExtensionObject == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return defaultFocusTile;
            }

            JsonMap jMap = new JsonMap();
            jMap.Parse(parent.CurrentElement.UiExtensionObject);
            var parseNode = jMap.GetNode("default_focus");

            string defaultFocus = jMap.GetValueStr(parseNode);

            if (!string.IsNullOrEmpty(defaultFocus))
            {
                // A parent with no children list gives null.
                defaultFocusTile = tileChildrenMap.GetOrDefault(parent, null)?.Find(e => e.ID == defaultFocus);
            }

            jMap.Dispose();
            return defaultFocusTile;
        }

        /// <summary>
        /// With no parent the search starts at root, and only then may checkDefault return the
        /// default_focus child; otherwise the child with the highest Priority wins. Strict
        /// comparison keeps the first of equal priorities, so [2,5,5] picks the second child, and
        /// since the running maximum starts at -1, priorities below 0 are never chosen.
        /// </summary>
        public Tile FindFocusPriorityChild(Tile parent = null, bool checkDefault = false)
        {
            Tile focusPriorityTile = null;

            if (parent == null)
            {
                parent = root;
                if (parent == null)
                {
                    FSLogger.ErrorC("root is null!");
                    return null;
                }

                if (checkDefault)
                {
                    focusPriorityTile = GetDefaultFocus(parent);
                    if (focusPriorityTile != null)
                    {
                        return focusPriorityTile;
                    }
                }
            }

            int maxPriority = -1;
            if (tileChildrenMap.ContainsKey(parent))
            {
                foreach (Tile child in tileChildrenMap[parent])
                {
                    var childPriority = GetDefaultFocusPriority(child);
                    if (maxPriority < childPriority)
                    {
                        maxPriority = childPriority;
                        focusPriorityTile = child;
                    }
                }
            }
            return focusPriorityTile;
        }

        /// <summary>
        /// Returns up to three children by descending Priority, ties kept in list order since
        /// OrderByDescending is stable; a missing root or a parent with no children list gives an
        /// empty list.
        /// </summary>
        public List<Tile> FindFocusPriorityChildList(Tile parent = null)
        {
            List<Tile> ret = new List<Tile>();

            if (parent == null)
            {
                parent = root;
            }

            if (parent != null && tileChildrenMap.ContainsKey(parent))
            {
                ret = tileChildrenMap[parent]?.OrderByDescending(child => GetDefaultFocusPriority(child))?.Take(3)?.ToList();
            }

            return ret;
        }

        /// <summary>
        /// A null tile or element counts as priority 0; the priority fills the first numeric log
        /// slot to match the %d1 marker.
        /// </summary>
        private int GetDefaultFocusPriority(Tile tile)
        {
            if (tile?.CurrentElement == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return 0;
            }
            
            int priority = tile.CurrentElement.Priority;
            FSLogger.InfoC("%s1's priority: %d1", priority, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, tile.ID);
            return priority;
        }

        /// <summary>
        /// Reads runtime_focus from the tile's UI extension JSON, giving an empty string rather
        /// than null when there is no JSON.
        /// </summary>
        private string GetRuntimeFocus(Tile tile)
        {
            FSLogger.DebugC("Get runtimeFocus from DB");
            if (tile?.CurrentElement?.UiExtensionObject == null)
            {
                FSLogger.ErrorC("UIJson is null");
                return "";
            }

            JsonMap jMap = new JsonMap();
            jMap.Parse(tile.CurrentElement.UiExtensionObject);
            var parseNode = jMap.GetNode("runtime_focus");

            string runtimeFocus = jMap.GetValueStr(parseNode);

            jMap.Dispose();
            return runtimeFocus;
        }

        /// <summary>
        /// Returns null here; derived classes may override it.
        /// </summary>
        public virtual ListViewModel GetViewModel()
        {
            return null;
        }

        /// <summary>
        /// Returns the stored list itself, so callers see later edits to it; a tile with no
        /// children list gets a new empty list on each call.
        /// </summary>
        public override IReadOnlyList<Tile> GetChildren(Tile parent)
        {
            var list = tileChildrenMap.GetOrDefault(parent, null);
            FSLogger.DebugC("%d1", list == null ? 0 : list.Count);
            return list ?? new List<Tile>();
        }

        public void OnItemClick(Tile tile)
        {
            if (tile == null) return;

            tile.Selected?.Invoke();
        }

        /// <summary>
        /// Passed to FillTile; hands the entity's not-yet-loaded URLs to the image update manager,
        /// then empties the same list object the caller passed.
        /// </summary>
        private void RegisterUnloadedUrl(Entity entity, List<string> unloadedUrls)
        {
            imageUpdateManager.RegisterUrls(entity, unloadedUrls);
            unloadedUrls?.Clear();
        }

        /// <summary>
        /// Replaces the children list only for a tile that already has one; tileEntityMap and
        /// notifications are left untouched, so tiles in the new list are not registered by this
        /// call.
        /// </summary>
        public void UpdateTileMap(Tile tile, List<Tile> childList)
        {
            FSLogger.InfoC("UpdateTileMap[%s1] - [%d1]", childList?.Count ?? 0, LogNoNumber, LogNoNumber, LogNoNumber, LogNoNumber, tile?.ID);

            if (tile != null)
            {
                if (tileChildrenMap.ContainsKey(tile))
                {
                    tileChildrenMap[tile] = childList;
                }
            }
        }

        /// <summary>
        /// This overload creates nothing and always returns null.
        /// </summary>
        public override Tile AddItem(Entity parent, Entity entity, List<string> childList, bool force = false)
        {
            return null;
        }

        /// <summary>
        /// Has an empty body in this class.
        /// </summary>
        public override void UpdateChild(Entity entity, List<string> childList)
        {
        }

        /// <summary>
        /// Returns null without looking up the tile.
        /// </summary>
        public override Entity MapEntity(Tile tileObj)
        {
            return null;
        }
    }
}
