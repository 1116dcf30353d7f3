/*
 * Keeps the page's content tree in memory and turns it into UI tiles: entityMap holds each parent
 * entity's ordered child list, entityTileMap gives every loaded entity its Tile, and dummyTileMap
 * holds placeholder tiles for children that the RequestManager lists as nodes but that have not
 * arrived yet. As data arrives through AddItem, UpdateItem and UpdateChild, the maps are updated,
 * child loads are requested from the RequestManager, and changed parent tiles are queued. The
 * delete and clear methods remove whole subtrees bottom-up and send DEL requests for them. Queued
 * tiles are raised as ModelDataChanged events only while UI updates are enabled. Image errors and
 * finished downloads lead back into UpdateItem, which refills the affected tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA2.BPI;
using System.Runtime;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class PageModel : PageModelBase
    {
        /// <summary>
        /// Shared instance returned by GetInstance. The constructor is public, so other instances
        /// can still be created, each with its own maps.
        /// </summary>
        private static readonly PageModel instance = new PageModel();
        /// <summary>
        /// AddItem accepts an entity with a null parent only if it has this ID, and it skips
        /// AddChild for direct children of this entity.
        /// </summary>
        private static readonly string RootID = "s/firstscreen";

        private enum MemoryState
        {
            NORMAL = 1,
            SOFT_WARNING = 2,
            HARD_WARNING = 4,
        }

        /// <summary>
        /// Scoring callback set through SetPriorityHandler; while it is null, every child scores 0
        /// in the focus-priority lookups.
        /// </summary>
        private PriorityHandler priorityHandler;
        private ImageUpdateManager imageUpdateManager;
        /// <summary>
        /// Upper limit on placeholder tiles that one GetChildren call adds.
        /// </summary>
        private const int MAX_NUM_OF_DUMMY = 5;

        /// <summary>
        /// Split point for CreateChildSyncRange: with the default of 3, the first three children
        /// are requested with the trailing flag set and the rest without it.
        /// </summary>
        public int SyncRange { get; set; } = 3;

        public static PageModel GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Set only by AddItem, when the root entity arrives with a null parent.
        /// </summary>
        Entity root = null;
        private RequestManager rm = RequestManager.GetInstance();

        /// <summary>
        /// Parent to ordered children. This order is what GetChildren returns and what MoveItem and
        /// UpdateEntityMap rearrange. GetParent finds a parent by scanning every list.
        /// </summary>
        Dictionary<Entity, List<Entity>> entityMap = new Dictionary<Entity, List<Entity>>();
        /// <summary>
        /// One tile per loaded entity. MapEntity finds the entity for a tile by scanning the
        /// values.
        /// </summary>
        Dictionary<Entity, Tile> entityTileMap = new Dictionary<Entity, Tile>();
        /// <summary>
        /// Keyed by GenerateDummyID(parent, child), so the same placeholder instance is reused
        /// across GetChildren calls until the real child replaces it.
        /// </summary>
        Dictionary<String, Tile> dummyTileMap = new Dictionary<String, Tile>();
        /// <summary>
        /// Tiles waiting to be announced. Because it is a set, several changes to one tile before a
        /// flush produce a single event. A null tile can be queued too, for example by DeleteAll
        /// with a null parent.
        /// </summary>
        readonly HashSet<Tile> notifyChangedTiles = new HashSet<Tile>();
        /// <summary>
        /// Starts false, so changes only pile up in notifyChangedTiles until EnableUiUpdate is
        /// called.
        /// </summary>
        bool uiUpdateEnabled = false;
        /// <summary>
        /// Created on the first RequestPreloadingModel call and given the live entityMap reference
        /// rather than a copy of its contents.
        /// </summary>
        PreloadingManager preloadingManager = null;

        /// <summary>
        /// Connects ImageUpdateManager to OnTileUpdateNecessary, so an image update for an entity
        /// ends in UpdateItem for that entity.
        /// </summary>
        public PageModel()
        {
            imageUpdateManager = new ImageUpdateManager(OnTileUpdateNecessary);
            ResourceManager.GetInstance().SetImageUpdateManager(imageUpdateManager);
        }

        public void EnableUiUpdate()
        {
            // Enabling flushes everything that was queued while updates were disabled.
            uiUpdateEnabled = true;
            NotifyDataChanged();
        }

        public void DisableUiUpdate()
        {
            // Tiles keep being queued while updates are disabled; nothing is lost, only delayed.
            uiUpdateEnabled = false;
        }

        /// <summary>
        /// Loads an entity's children in two steps. The first request covers positions 0 up to
        /// SyncRange with the trailing flag set. The second request starts at SyncRange with count
        /// 0, the same count SyncAllChild passes when it wants all children.
        /// </summary>
        public void CreateChildSyncRange(Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Exception(new Exception("entity is null"));
                return;
            }
            rm.RequestChild(entity, RequestType.GET, 0, SyncRange, true);
            rm.RequestChild(entity, RequestType.GET, SyncRange, 0);
        }

        /// <summary>
        /// Direct dictionary lookup; returns null for an entity that has no tile.
        /// </summary>
        public Tile GetTile(Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Exception(new Exception("entity is null"));
                return null;
            }

            if (entityTileMap.ContainsKey(entity))
            {
                return entityTileMap[entity];
            }
            else
                return null;
        }

        /// <summary>
        /// Finds a tile by entity ID through a linear scan. Without parentID, the first entity in
        /// dictionary order with that ID wins. With parentID, the entity's parent in entityMap must
        /// also have that ID, so the root never matches in that mode.
        /// </summary>
        public Tile GetTile(string ID, string parentID = null)
        {
            if (string.IsNullOrWhiteSpace(ID))
            {
                FSLogger.Exception(new Exception("ID is null"));
                return null;
            }

            // Captured by the lambdas because FirstOrDefault returns a default pair with a null
            // Value when nothing matches; the flag separates a real hit from that default.
            bool found = false;
            if (string.IsNullOrWhiteSpace(parentID))
            {
                var result = entityTileMap.FirstOrDefault(
                    x =>
                    {
                        // Once the flag turns true the predicate returns true, and FirstOrDefault
                        // stops at that element, so result is the matching pair.
                        if (x.Key.ID == ID) found = true;
                        return found;
                    });
                if (found)
                {
                    return result.Value;
                }
            }
            else
            {
                var result = entityTileMap.FirstOrDefault(
                    x =>
                    {
                        // GetParent scans all of entityMap for each ID match, which makes this
                        // branch a nested linear search.
                        if (x.Key.ID == ID)
                            if (GetParent(x.Key)?.ID == parentID)
                            {
                                found = true;
                                return found;
                            }

                        return false;
                    });

                if (found)
                {
                    return result.Value;
                }
            }

            FSLogger.ErrorC("entityTileMap is not contains [%s1]", ID);
            return null;
        }

        /// <summary>
        /// With a non-empty parent list and start set, the tiles are mapped to entities and
        /// preloading is started for them; any other call passes null to the PreloadingManager.
        /// </summary>
        public void RequestPreloadingModel(List<Tile> parents, bool start)
        {
            if (preloadingManager == null)
            {
                preloadingManager = new PreloadingManager(entityMap);
            }

            FSLogger.DebugC("RequestPreloadingModel");
            if ((parents?.Count ?? 0) > 0 && start == true)
            {
                // A tile that is not in entityTileMap becomes a null entry in this list.
                var list = parents.Select(tile => MapEntity(tile)).ToList();
                FSLogger.DebugC("RequestPreloadingModel %d1", list?.Count ?? 0);
                preloadingManager.RequestPreloadingModel(list, true);
            }
            else
            {
                preloadingManager.RequestPreloadingModel(null);
            }
        }

        /// <summary>
        /// Requests the children of an entity only if it is a direct child of root, a child of one
        /// of root's children, or root itself. For a layout of root, layer, category and item,
        /// layers and categories are requested and items are not. Requires entityMap to already
        /// hold an entry for root.
        /// </summary>
        void AddChild(Entity entity)
        {
            foreach (var element in entityMap[root])
            {
                if (element == entity)
                {
                    rm.RequestChild(element);
                    return;
                }
                if (entityMap.ContainsKey(element))
                {
                    var list = entityMap[element];
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j] == entity)
                        {
                            rm.RequestChild(entity);
                            return;
                        }
                    }
                }
            }

            if (entity == root)
            {
                // Root is requested with the trailing flag set, the same way AddItem requests it
                // when root first arrives.
                rm.RequestChild(entity, RequestType.GET, true);
            }
        }

        /// <summary>
        /// Removes every non-null child subtree of parent and returns true if there was at least
        /// one. The parent's own list is left in place; callers either replace it or remove it. The
        /// list is not modified while it is iterated, because RemoveMapAndDeleteChild only removes
        /// the children's own entries.
        /// </summary>
        bool DeleteChild(Entity parent)
        {
            FSLogger.DebugC($"Enter - {parent?.ID}");
            bool needDelete = false;
            if (parent != null && entityMap.ContainsKey(parent))
            {
                foreach (var element in entityMap[parent]) //parent가 넘어옴
                {
                    if (element == null)
                        continue;

                    needDelete = true;
                    RemoveMapAndDeleteChild(element);
                }
            }
            FSLogger.DebugC($"End - {parent?.ID}");
            return needDelete;
        }

        //entity delete 시키기 (entitymap,entityTilemap)
        void RemoveMapAndDeleteChild(Entity entity)
        {
            // Children are removed before the entity itself. The entity's own entityMap entry is
            // dropped only when it had non-null children, so an entry holding an empty list
            // remains. The entity is not removed from its parent's list here.
            if (DeleteChild(entity))
            { //자녀 중 차일드가 있는 mum은 재귀적으로 돌며 자식을 지운다
                FSLogger.DebugC($"Delete entityMap - {entity.ID}");
                entityMap.GetOrDefault(entity)?.Clear();
                entityMap.Remove(entity);
            }

            FSLogger.DebugC($"Delete Request - {entity.ID}");

            // After the local maps are cleared, the entity's children are dropped on the
            // RequestManager side and its map there is deleted.
            rm.RequestChild(entity, CoBA2.BPI.RequestType.DEL);
            rm.DeleteMap(entity);

            if (entityTileMap.ContainsKey(entity))
            {
                FSLogger.DebugC($"Delete entityTileMap - {entity.ID}");
                entityTileMap[entity] = null;
                entityTileMap.Remove(entity);
            }
            else
            {
                FSLogger.ErrorC($"Error: entityTileMap is not contains [{entity.ID}]");
            }

        }

        /// <summary>
        /// Drops all placeholders; the next GetChildren call builds new instances.
        /// </summary>
        public void ClearDummyTiles()
        {
            FSLogger.DebugC($"Clear dummytiles");
            dummyTileMap.Clear();
        }
        /// <summary>
        /// Removes a tile and its whole subtree. The entity is detached from its parent's list, its
        /// subtree is removed from the maps, and its node is deleted from the parent's node list,
        /// so both layers forget it. Requires the parent entity to have an entityMap entry. If the
        /// tile is unknown, only the parent is queued for notification.
        /// </summary>
        public void DeleteAll(Tile parent, Tile tile)
        {
            FSLogger.DebugC($"Enter - {tile?.ID}");
            Entity e1 = MapEntity(tile);
            if (e1 != null)
            {
                Entity e = MapEntity(parent);
                if (e != null)
                {
                    // RemoveMapAndDeleteChild does not touch the parent's list, so the entity has
                    // to be detached here.
                    entityMap[e].Remove(e1);
                }
                RemoveMapAndDeleteChild(e1);

                if (e != null)
                {
                    // The node is matched by ID in the RequestManager's node list for the parent.
                    var node = rm.GetNodes(e)?.Find(x => x.Id.Equals(e1.ID));
                    rm.RequestNode(e, RequestType.DEL, node, false);
                }
                TryNotifyDataChanged(tile);
            }

            TryNotifyDataChanged(parent);
            FSLogger.DebugC($"End - {tile?.ID}");
        }

        /// <summary>
        /// Trims the tree under parent, which is read as three levels: layers, categories and
        /// items. The first maintainedLayerCount layers are left untouched. In each later layer,
        /// the item count is shared across all of its categories: with maintainedItemCount 2, a
        /// category A with three items keeps two, and a following category B with two items loses
        /// both. A count of 0 or less empties every category. Returns true whenever parent maps to
        /// an entity, and false otherwise or when an exception is caught.
        /// </summary>
        public bool ClearModel(Tile parent, int maintainedLayerCount, int maintainedItemCount)
        {
            FSLogger.CheckTimeC($"Enter - {parent?.ID}");
            try
            {
                Entity e = MapEntity(parent);
                if (e != null)
                {
                    var layerList = entityMap.GetOrDefault(e);
                    FSLogger.DebugC($"maintainedLayerCount = %d1, parent = {parent.ID}, layerList = %d2", maintainedLayerCount, layerList == null ? -1 : layerList.Count);
                    for (int i = maintainedLayerCount; i < layerList?.Count; i++)
                    {
                        var category = entityMap.GetOrDefault(layerList[i]);
                        // Declared per layer rather than per category, which is why the item
                        // budget is shared across the layer's categories.
                        int count = 0;
                        FSLogger.InfoC($"layerList = %s1, ItemCount = %d1", category == null ? -1 : category.Count, layerList[i].ID);
                        for (int j = 0; j < category?.Count; j++)
                        {
                            var itemList = entityMap.GetOrDefault(category[j]);
                            FSLogger.DebugC($"Section = %s1, ItemCount = %d1", itemList == null ? -1 : itemList.Count, category[j].ID);
                            if (maintainedItemCount > 0)
                            {
                                // Deleted items are collected and taken out of the category list
                                // after the loop, because removing them during the index loop
                                // would shift the remaining indexes.
                                var removeNode = new List<Entity>();
                                for (int k = 0; k < itemList?.Count; k++)
                                {
                                    if (count > maintainedItemCount - 1)
                                    {
                                        RemoveMapAndDeleteChild(itemList[k]);

                                        var node = rm.GetNodes(category[j])?.Find(x => x.Id.Equals(itemList[k].ID));
                                        rm.RequestNode(category[j], RequestType.DEL, node, false);
                                        removeNode.Add(itemList[k]);
                                    }
                                    else
                                    {
                                        count++;
                                    }
                                }
                                for (int k = 0; k < removeNode?.Count; k++)
                                {
                                    entityMap.GetOrDefault(category[j])?.Remove(removeNode[k]);
                                }
                                removeNode.Clear();
                            }
                            else
                            {
                                // Each item subtree is removed locally first. A single DEL then
                                // clears the category's children on the RequestManager side, and
                                // an empty list replaces the old one only if the category had a
                                // list.
                                for (int k = 0; k < itemList?.Count; k++)
                                {
                                    RemoveMapAndDeleteChild(itemList[k]);
                                }

                                rm.RequestChild(category[j], RequestType.DEL, false);

                                if (itemList != null)
                                    entityMap[category[j]] = new List<Entity>();
                            }
                        }
                    }

                    FSLogger.InfoC($"ClearCategoryModel Request - {e.ID}");
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            FSLogger.CheckTimeC($"End - {parent?.ID}");
            return false;
        }

        /// <summary>
        /// Clears a tile's children but keeps the tile itself. The list is replaced with an empty
        /// one only if DeleteChild found children; the DEL request for the children is sent in
        /// either case.
        /// </summary>
        public void DeleteChild(Tile tile)
        {
            FSLogger.DebugC($"Enter - {tile?.ID}");
            Entity e = MapEntity(tile); //tile -> entity변환
            if (e != null)
            {
                if (DeleteChild(e))
                {
                    entityMap[e] = new List<Entity>();
                }

                FSLogger.DebugC($"Delete Request - {e.ID}");
                rm.RequestChild(e, RequestType.DEL, false);
                TryNotifyDataChanged(tile);
            }

            FSLogger.DebugC($"End - {tile?.ID}");
        }


        /// <summary>
        /// Adds one received entity. RequestManager.UpdateNode decides whether the entity is
        /// accepted; if it is not, the result is null. With a null parent, only an entity with
        /// RootID is stored as root; any other entity gets a tile that no map keeps. For a real
        /// parent, the entity is inserted at the position the RequestManager reports, its tile
        /// replaces any placeholder, and the parent tile is queued for notification.
        /// </summary>
        public override Tile AddItem(Entity parent, Entity entity, List<string> childList, bool force = false)
        {
            if (entity == null)
            {
                FSLogger.DebugC("Error: parameter entity is null!");
                return null;
            }

            FSLogger.DebugC($"AddItem {entity.ID}, parent = {parent?.ID}, force = {(force ? "TRUE" : "FALSE")}");
            if (!rm.UpdateNode(parent, entity, force)) //entity는 format parsing의 해석으로 ID, Type 등 있음
            { //nullparent(root)면 root~ else는 s/homepagemeida가 오기도함
                return null;
            }


            //update ChildMap 
            rm.UpdateChildMap(entity, childList, out var isEmpty); //두번째 인자 자녀들을 isempty에 올림

            // The error callback sends missing-image reports back into UpdateItem for this tile.
            Tile tile = new Tile(OnTileImageExistError);

            if (parent == null)
            {
                if (entity.ID == RootID)
                {
                    root = entity;
                    Tile.FillTile(tile, entity, RegisterUnloadedUrl);
                    entityTileMap[entity] = tile;
                    RemoveDummyTile(parent, tile.ID);
                    rm.RequestChild(entity, RequestType.GET, true); //request node send to model thread

                }
                return tile;
            }

            // Created lazily, so a parent has an entry only after its first child is added or
            // after another method creates one.
            if (!entityMap.ContainsKey(parent))
            {
                entityMap[parent] = new List<Entity>();
            }

            AddMap(parent, entity);

            Tile.FillTile(tile, entity, RegisterUnloadedUrl);
            entityTileMap[entity] = tile;
            // Only a placeholder recorded under this same parent entity is removed.
            RemoveDummyTile(parent, tile.ID);

            // Direct children of root are not requested here. AddChild only covers depths one and
            // two below root, so this call actually requests children of root's grandchildren, and
            // deeper entities get no request.
            if (parent.ID != RootID)
            {
                AddChild(entity); //foreach..부모의 자식과 비교하여 request
            }

            // Adding a child under a parent that the PreloadingManager is waiting on moves
            // preloading on to its next step.
            if (preloadingManager?.CheckPreloadingStatus(parent) ?? false)
            {
                preloadingManager.PreloadingModel(false);
            }

            if (entityTileMap.ContainsKey(parent))
            {
                TryNotifyDataChanged(entityTileMap[parent]);
            }
            else
            {
                FSLogger.ErrorC($"Error: entityTileMap is not contains [{parent.ID}] / child : [{entity.ID}]");
            }

            return tile;
        }

        /// <summary>
        /// A call with only an entity binds to the one-parameter overload below, not to this one,
        /// because C# prefers a candidate that needs no default arguments; both overloads end with
        /// all set to true.
        /// </summary>
        public bool SyncAll(Entity entity, bool all = true)
        {
            if (entity == null)
            {
                return false;
            }
            FSLogger.DebugC($"SyncData : {entity.ID}, all : {(all ? "TRUE" : "FALSE")}");
            return SyncAllChild(entity, all);
        }

        public bool SyncAll(Entity entity)
        {
            if (entity == null)
            {
                return false;
            }
            FSLogger.DebugC($"SyncData : {entity.ID}");
            return SyncAllChild(entity);
        }

        /// <summary>
        /// Walks the subtree recursively. A node whose RequestManager node list is empty or missing
        /// returns false and ends that branch. With all set, children are reloaded when the
        /// RequestManager lists more nodes than there are loaded entities: for example, 10 nodes
        /// and 4 entities lead to a CLEAR and then a GET with count 0. Without all, children are
        /// reloaded only when none are loaded, and only the first 3 are requested.
        /// </summary>
        private bool SyncAllChild(Entity entity, bool all = true)
        {
            int childCount = rm.GetNodes(entity)?.Count ?? 0;
            if (entity != null && childCount > 0)
            {
                var entities = entityMap.GetOrDefault(entity);
                int entityCount = entities?.Count ?? 0;

                FSLogger.DebugC($"entitiyCount = %d1, childCount = %d2", entityCount, childCount);
                // && binds tighter than ||, so this reads as (all and nodes exceed entities) or
                // (not all and nothing loaded).
                if (all == true && childCount > entityCount || ((all == false) && entityCount == 0))
                {
                    rm.RequestChild(entity, RequestType.CLEAR, 0, 0, true);
                    rm.RequestChild(entity, RequestType.GET, 0, all ? 0 : 3, true);

                    // The list is read again after the requests, so the recursion works on the
                    // list as it stands after them.
                    entities = entityMap.GetOrDefault(entity);
                    entityCount = entities?.Count ?? 0;
                }

                for (int i = 0; i < entityCount; i++)
                {
                    FSLogger.DebugC($"SyncData : {entities[i].ID}");
                    SyncAllChild(entities[i], all);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Clears the entity's children and then reloads the first syncRange of them, with the
        /// trailing flag set on both requests. The entity is found through its tile, so an entity
        /// without a tile cannot be synced.
        /// </summary>
        public bool SyncChild(string id, string parentID = null, int syncRange = 0)
        {
            FSLogger.DebugC("Sync Child");
            if (string.IsNullOrWhiteSpace(id))
            {
                FSLogger.ErrorC("id is null");
                return false;
            }

            var entity = GetEntity(id, parentID);
            if (entity != null)
            {
                rm.RequestChild(entity, RequestType.CLEAR, 0, syncRange, true);
                rm.RequestChild(entity, RequestType.GET, 0, syncRange, true);
                return true;
            }
            else
            {
                FSLogger.ErrorC($"Entity of {id} is null");
            }

            return false;
        }

        /// <summary>
        /// Same as SyncChild but without the trailing flag. urgent switches the load to
        /// GET_UI_FIRST.
        /// </summary>
        public bool AsyncChild(string id, string parentID = null, int syncRange = 0, bool urgent = false)
        {
            FSLogger.DebugC("Async Child");
            if (string.IsNullOrWhiteSpace(id))
            {
                FSLogger.ErrorC("id is null");
                return false;
            }

            var entity = GetEntity(id, parentID);

            if (entity != null)
            {
                rm.RequestChild(entity, RequestType.CLEAR, 0, syncRange, false);
                rm.RequestChild(entity, urgent ? RequestType.GET_UI_FIRST : RequestType.GET, 0, syncRange);
                return true;
            }
            else
            {
                FSLogger.ErrorC($"Entity of {id} is null");
            }

            return false;
        }

        /// <summary>
        /// Resolves the ID through GetTile and MapEntity, so only entities that have a tile are
        /// found.
        /// </summary>
        public Entity GetEntity(string id, string parentID = null)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                return null;
            }

            var tile = GetTile(id, parentID);
            return MapEntity(tile);
        }

        /// <summary>
        /// Example: parent s/firstscreen and child a give s/firstscreen.a. A null parent ID
        /// concatenates as an empty string, which gives .a.
        /// </summary>
        string GenerateDummyID(string parent, string id)
        {
            return parent + "." + id;
        }

        /// <summary>
        /// Removes the placeholder only if its recorded Parent is this same parent entity, so a
        /// placeholder shared by ID with another parent is kept.
        /// </summary>
        void RemoveDummyTile(Entity parent, string id)
        {
            var dummyID = GenerateDummyID(parent?.ID, id);
            if (dummyTileMap.ContainsKey(dummyID))
            {
                var dummyTile = dummyTileMap.GetOrDefault(dummyID);
                if (dummyTile?.Parent == parent)
                {
                    dummyTileMap[dummyID].Clear();
                    dummyTileMap[dummyID] = null;
                    dummyTileMap.Remove(dummyID);
                    FSLogger.DebugC($"Remove dummytile {dummyID}");
                }
            }
        }

        /// <summary>
        /// The RequestManager computes the position from its node order. A negative position leaves
        /// the child out of the list, although AddItem still gives it a tile, so GetChildren will
        /// not list it.
        /// </summary>
        void AddMap(Entity parent, Entity child)
        {
            int pos = rm.FindChildPosition(parent, entityMap[parent], child);
            if (pos >= 0)
            {
                entityMap[parent].Insert(pos, child);
            }
        }

        /// <summary>
        /// Queues the tile and then tries to flush. The flush is skipped while UI updates are
        /// disabled, but the tile stays queued.
        /// </summary>
        void TryNotifyDataChanged(Tile parent)
        {
            FSLogger.DebugC($"TryNotifyDataChanged - {parent?.ID}");
            notifyChangedTiles.Add(parent);
            NotifyDataChanged();
        }

        void NotifyDataChanged()
        {
            using (new CheckTime("NotifyDataChanged"))
            {
                if (!uiUpdateEnabled)
                {
                    FSLogger.DebugC($"skip - uiUpdateEnabled is false.");
                    return;
                }
                // The set is copied and cleared before any event is raised, so tiles queued by
                // event handlers go to the next flush instead of changing the set during the loop.
                var list = notifyChangedTiles.ToArray();
                notifyChangedTiles.Clear();
                foreach (var tile in list)
                {
                    Notify(new PageModelEventArgs(PageEventArgs.PageEventType.ModelDataChanged, null, null, null, null, tile, -1, -1));
                }
            }
        }

        #region Update

        /// <summary>
        /// Refreshes an entity in one of two modes. With replace, replace takes over the entity's
        /// tile, its child list and its slot in the parent's list, and the RequestManager is
        /// updated. Without replace, the tile is refilled from the entity, and a changed ID is
        /// passed on to the RequestManager. Returns null if the entity has no tile. A missing
        /// parent is only logged, and the method continues with a null parent.
        /// </summary>
        public override Tile UpdateItem(Entity entity, Entity replace = null)
        {
            if (entity == null)
            {
                FSLogger.DebugC("Error: parameter entity is null!");
                return null;
            }

            FSLogger.DebugC($"id = {entity.ID} replace id = {(replace != null ? replace.ID : "replace ID is null")}");

            Tile retvalue = null;
            var parent = GetParent(entity);
            if (parent == null) //entity == ChildMap여부 탐색으로 search
            {
                FSLogger.ErrorC($"Error: Parent is null. Entity: [{entity.ID}]");
                foreach (var entry in entityMap)
                {
                    FSLogger.ErrorC($"Parent: [{entry.Key.ID}], Child count: {entry.Value.Count}");
                    foreach (var child in entry.Value)
                    {
                        FSLogger.ErrorC($"Child: [{child.ID}]"); //child가 포함된 entitymap에 따라 출력
                    }
                }
            }
            if (replace != null)
            {
                if (entityTileMap.ContainsKey(entity))
                {
                    rm.UpdateItem(parent, entity, replace);
                    retvalue = entityTileMap[entity];
                    entityTileMap.Remove(entity);

                    Tile.FillTile(retvalue, replace, RegisterUnloadedUrl);
                    entityTileMap[replace] = retvalue;
                }

                if (entityMap.ContainsKey(entity))
                {
                    var list = entityMap[entity];
                    entityMap[replace] = list;
                    entityMap.Remove(entity);

                }

                if (parent != null)
                {
                    if (entityMap.ContainsKey(parent))
                    {
                        // The index is taken before removal so that replace goes into the same
                        // slot and sibling order is kept.
                        var idx = entityMap[parent].IndexOf(entity);
                        entityMap[parent].Remove(entity);
                        entityMap[parent].Insert(idx, replace);
                    }
                }

                // replace is already in the parent's list at this point, so GetParent finds the
                // real parent.
                if (preloadingManager != null && GetParent(replace) == root)
                {
                    preloadingManager.UpdateCompletedRoot(entity, replace);
                }
            }
            else
            {
                if (entityTileMap.ContainsKey(entity))
                {
                    // The tile still holds the ID from its last fill, so comparing it before
                    // FillTile overwrites it detects a renamed entity.
                    if (entityTileMap[entity].ID != entity.ID)
                    {
                        rm.UpdateId(parent, entityTileMap[entity].ID, entity.ID);
                    }
                    Tile.FillTile(entityTileMap[entity], entity, RegisterUnloadedUrl);
                    retvalue = entityTileMap[entity];
                }
                else
                {
                    FSLogger.ErrorC($"Error: entityTileMap is not contains [{entity.ID}]");
                    foreach (var entry in entityTileMap)
                    {
                        FSLogger.ErrorC($"Entity ID: [{entry.Key.ID}], Value: [{entry.Value.ID}][{(entry.Value.Dummy ? "T" : "F")}]");
                    }
                    return null;
                }
            }

            if (parent != null && entityTileMap.ContainsKey(parent))
            {
                TryNotifyDataChanged(entityTileMap[parent]);
            }
            else
            {
                FSLogger.ErrorC($"Error: entityTileMap is not contains [{parent?.ID}] / child : [{entity?.ID}]");
            }
            FSLogger.DebugC($"return, type = {retvalue?.CurrentElement?.Type}");
            return retvalue;
        }

        /// <summary>
        /// Applies a new child ID list for an entity. The RequestManager reports nodes that the new
        /// list dropped, in isEmpty. For each dropped node, any loaded child subtree is removed and
        /// the node is deleted, but only if the entity has an entityMap entry. After that the
        /// remaining children are reordered to match the list, child loads are requested, and the
        /// entity's tile is queued.
        /// </summary>
        public override void UpdateChild(Entity entity, List<string> childList)
        {

            if (entity == null)
            {
                FSLogger.DebugC("Error: parameter entity is null!");
                return;
            }
            FSLogger.DebugC($"id = {entity.ID}");
            rm.UpdateChildMap(entity, childList, out var isEmpty);

            if (isEmpty != null && isEmpty.Count > 0)
            {
                foreach (var node in isEmpty)
                {
                    FSLogger.DebugC($"[Delete] {node.Id} - {entity.ID}");
                    if (entityMap.ContainsKey(entity))
                    {
                        var child = entityMap[entity].Find(x => x.ID.Equals(node.Id));
                        if (child != null)
                        {
                            // A DEL for the child's own children is sent only when it actually had
                            // some loaded.
                            if (DeleteChild(child))
                            {
                                rm.RequestChild(child, RequestType.DEL);
                            }
                            rm.RequestNode(entity, RequestType.DEL, node);

                            entityMap[entity].Remove(child);
                            entityTileMap.Remove(child);
                        }
                        else
                        {
                            rm.RequestNode(entity, RequestType.DEL, node);
                        }
                        //Node에서 지운다.
                    }
                }
            }

            // Reordering comes before AddChild so that later requests and GetChildren see the
            // children in the new order.
            UpdateEntityMap(entity, childList);

            AddChild(entity);

            if (preloadingManager != null && GetParent(entity) == root)
            {
                preloadingManager.UpdateCompletedRoot(entity, null);
            }

            if (entityTileMap.ContainsKey(entity))
            {
                TryNotifyDataChanged(entityTileMap[entity]);
            }
            else
            {
                FSLogger.ErrorC($"Error: entityTileMap is not contains [{entity.ID}]");
            }
        }

        /// <summary>
        /// Reorders the loaded children to follow childList. removedCount counts IDs in childList
        /// that are not loaded, so the expected list slot for childList[orgIdx] is orgIdx minus
        /// removedCount. The search starts at that slot so that entries already placed stay put.
        /// Example: list [B, A] with childList [X, A, B] gives X not found, A moved to slot 0, B
        /// already at slot 1, so the result is [A, B]. Loaded children that are missing from
        /// childList end up after the ordered ones.
        /// </summary>
        void UpdateEntityMap(Entity entity, List<string> childList)
        {
            int removedCount = 0;
            try
            {
                if (entityMap.ContainsKey(entity) && entityMap[entity].Count > 0)
                {
                    //엔티티 맵과 자식 리스트가 일치하지 않을 시 엔티티 맵을 바꿈
                    //DB 리프래시로 인한 누락 오류 방지를 위한 절차
                    for (int orgIdx = 0; orgIdx < childList.Count; orgIdx++)
                    {
                        int searchIdx = -1;
                        if (orgIdx - removedCount < entityMap[entity].Count)
                        {
                            searchIdx = entityMap[entity].FindIndex(orgIdx - removedCount, x => x.ID.Equals(childList[orgIdx]));
                        }
                        if (searchIdx == -1)
                        {
                            removedCount++;
                            continue;
                        }
                        // Same as checking that searchIdx differs from the expected slot orgIdx
                        // minus removedCount.
                        if (orgIdx != searchIdx + removedCount)
                        {
                            var temp = entityMap[entity][searchIdx];
                            entityMap[entity].RemoveAt(searchIdx);
                            entityMap[entity].Insert(orgIdx - removedCount, temp);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC($"entityMap = [{string.Join("|", entityMap[entity].Select(t => t.ID))}], notFound={removedCount}");
                FSLogger.Exception(e);
            }
        }
        #endregion

        #region Move

        /// <summary>
        /// Moves curr so that it follows previous within the same parent; a null previous moves it
        /// to the front. Example: in [A, B, C, D], moving A after C gives fromIndex 0 and toIndex
        /// 3. That is reduced to 2 because removing A shifts the later items, so the result is [B,
        /// C, A, D]. The same indexes go to the tile's Move callback and to the RequestManager.
        /// </summary>
        public override bool MoveItem(Tile parent, Tile previous, Tile curr)
        {
            FSLogger.DebugC($"parent = {parent?.ID}, previous = {previous?.ID}, id = {curr?.ID}");

            if (parent == null || curr == null)
            {
                FSLogger.ErrorC("parent & curr are NULL!");
                return false;
            }

            if (previous == curr)
            {
                FSLogger.ErrorC("Skip move because same list even after move");
                return false;
            }

            Entity eParent = MapEntity(parent);
            Entity ePrevious = MapEntity(previous);
            Entity eCurr = MapEntity(curr);

            // Both tiles must have the given parent in entityMap; moving across parents is
            // refused.
            if (eParent != GetParent(eCurr) || (ePrevious != null && eParent != GetParent(ePrevious)))
            {
                FSLogger.DebugC("Moving between different groups is not supported.");
                return false;
            }

            var fromIndex = entityMap[eParent].IndexOf(eCurr);
            var toIndex = ePrevious == null ? 0 : entityMap[eParent].IndexOf(ePrevious) + 1;
            toIndex = (toIndex > fromIndex) ? toIndex - 1 : toIndex;

            entityMap[eParent].Remove(eCurr);
            entityMap[eParent].Insert(toIndex, eCurr);

            TryNotifyDataChanged(entityTileMap[eParent]);
            entityTileMap[eParent].Move?.Invoke(fromIndex, toIndex);

            rm.MoveItem(eParent, fromIndex, toIndex);

            FSLogger.DebugC($"Done  from:{fromIndex} to:{toIndex}");
            return true;
        }
        #endregion

        /// <summary>
        /// Walks up depth levels: depth 1 gives the direct parent and 2 the grandparent. Depth 0 or
        /// less, an unknown tile, or a break in the chain returns null.
        /// </summary>
        public Tile GetParent(Tile tile, int depth)
        {
            Entity parent = null;
            Entity child = MapEntity(tile);
            while (--depth >= 0)
            {
                if (child == null)
                {
                    return null;
                }
                parent = GetParent(child);
                child = parent;
            }

            if (parent != null)
                return GetTile(parent);
            else
                return null;
        }


        // Search Parent in Map
        private Entity GetParent(Entity entity)
        {
            foreach (var pair in entityMap)
            {
                if (pair.Value.Contains(entity))
                {
                    return pair.Key;
                }
            }
            return null;
        }

        #region Image Error Handling

        /// <summary>
        /// Runs when a tile reports missing images. It refreshes the tile through UpdateItem
        /// without a replacement. A tile that has already been removed from the map is only logged.
        /// </summary>
        private void OnTileImageExistError(Tile tile)
        {
            FSLogger.DebugC($"Request deal with image exist error of tile {tile.ID}");

            if (entityTileMap.ContainsValue(tile))
            {
                FSLogger.DebugC($"Some image resource used by this tile is not existed!");
                UpdateItem(entityTileMap.FirstOrDefault(x => x.Value == tile).Key);
            }
            else
            {
                FSLogger.ErrorC($"This tile has been removed!");
            }
        }

        #endregion

        #region Image Update Handling

        /// <summary>
        /// Callback given to ImageUpdateManager in the constructor.
        /// </summary>
        private void OnTileUpdateNecessary(Entity entity)
        {
            FSLogger.DebugC($"Request update of tile {entity?.ID}");
            UpdateItem(entity);
        }

        /// <summary>
        /// Passed to FillTile, so image URLs that are not loaded yet are registered for the entity
        /// with the same ImageUpdateManager that NotifyDownloadDone informs.
        /// </summary>
        private void RegisterUnloadedUrl(Entity entity, List<string> unloadedUrls)
        {
            imageUpdateManager.RegisterUrls(entity, unloadedUrls);
        }

        public override void NotifyDownloadDone(string url)
        {
            FSLogger.DebugC($"NotifyDownloadDone {url}");
            imageUpdateManager.NotifyUrlUpdate(url);
        }

        #endregion

        /// <summary>
        /// Reverse lookup by tile reference. ContainsValue is checked first because FirstOrDefault
        /// alone would give a null key for an unknown tile; both calls scan the whole map.
        /// </summary>
        public override Entity MapEntity(Tile tile)
        {
            if (tile != null && entityTileMap.ContainsValue(tile))
            {
                return entityTileMap.FirstOrDefault(x => x.Value == tile).Key;
            }
            return null;
        }

        /// <summary>
        /// Returns the child with the highest score. Because the comparison is strict, the earliest
        /// child wins a tie. With no handler set, every score is 0, so the first child is returned.
        /// Because the start value is -1, children that score -1 or lower are never chosen, and
        /// null can be returned.
        /// </summary>
        public Entity FindFocusPriorityChild(Entity parent = null)
        {
            if (parent == null)
            {
                parent = root; // root
                if (parent == null)
                {
                    FSLogger.ErrorC("root is null!");
                    return null;
                }
            }

            Entity retValue = null;
            int priority = -1;
            if (entityMap.ContainsKey(parent))
            {
                foreach (var child in entityMap[parent])
                {
                    int temp = priorityHandler?.Invoke(child) ?? 0;
                    FSLogger.DebugC($"{child?.ID}'s priority = %d1", temp);
                    if (priority < temp)
                    {
                        priority = temp;
                        retValue = child;
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Up to three children by descending score. OrderByDescending is stable, so ties keep list
        /// order. A parent without an entry gives an empty list.
        /// </summary>
        public List<Entity> FindFocusPriorityChildList(Entity parent = null)
        {
            List<Entity> retValue = new List<Entity>();
            if (parent == null)
            {
                parent = root; // root
            }

            if (entityMap.ContainsKey(parent))
            {
                retValue = entityMap[parent]?.OrderByDescending(child => priorityHandler?.Invoke(child) ?? 0).Take(3).ToList();
            }

            return retValue;
        }

        /// <summary>
        /// This class returns no view model; subclasses can override it.
        /// </summary>
        public virtual ListViewModel GetViewModel()
        {
            return null;
        }

        /// <summary>
        /// Creates or reuses the placeholder for this parent and node ID. Parent is set again on
        /// every call, which is what RemoveDummyTile checks before discarding it.
        /// </summary>
        private Tile GetDummyTile(Node node, Entity parentEntity)
        {
            var dummyID = GenerateDummyID(parentEntity?.ID, node.Id);
            var dummyTile = dummyTileMap.GetOrDefault(dummyID);
            if (dummyTile == null)
            {
                dummyTile = new Tile(null) { Visible = true, LoadError = false, NoImage = false, ID = node.Id, Dummy = true };
                dummyTile.CurrentElement = new TileElement(null);
                dummyTileMap[dummyID] = dummyTile;
            }

            dummyTile.Parent = parentEntity;

            return dummyTile;

        }

        //for ui.
        internal int GetChildCount(Tile tile) //only used with tv homepage
        {
            if (tile != null)
            {
                var nodeChildList = rm.GetNodes(tile.ViewPluginEntity);
                return nodeChildList?.Count ?? 0;
            }
            else
                return 0;
        }
        /// <summary>
        /// Builds the child tiles for a parent. When at least as many entities are loaded as there
        /// are nodes, the loaded tiles are returned in entityMap order. When fewer are loaded,
        /// nodes are walked in order and missing ones become placeholders. For example, with nodes
        /// a to g and b and d loaded, the result is dummy a, b, dummy c, d, and dummies e, f and g,
        /// and the walk stops at the fifth placeholder. With nothing loaded, the first nodes become
        /// placeholders, at most five.
        /// </summary>
        public override IReadOnlyList<Tile> GetChildren(Tile parent)
        {
            Entity parentEntity = entityTileMap.FirstOrDefault(x => x.Value == parent).Key;
            List<Entity> entityChildList = entityMap.GetOrDefault(parentEntity);
            List<Node> nodeChildList = rm.GetNodes(parentEntity);
            // 자녀 리스트를 Tile 리스트로 반환

            var tileList = new List<Tile>();
            FSLogger.DebugC($"parent = {parent?.ID} : list=%d1, childList=%d2", entityChildList?.Count ?? 0, nodeChildList?.Count ?? 0);

            if (entityChildList != null && entityChildList.Count >= nodeChildList?.Count)
            {
                foreach (var child in entityChildList)
                {
                    tileList.Add(entityTileMap[child]);
                }
            }
            else if (entityChildList != null && entityChildList.Count < nodeChildList?.Count)
            {
                int count = MAX_NUM_OF_DUMMY;
                for (int i = 0; i < nodeChildList.Count; i++)
                {
                    bool isMissing = true;
                    foreach (var child in entityChildList)
                    {
                        if (child.ID == nodeChildList[i].Id)
                        {
                            tileList.Add(entityTileMap[child]);
                            isMissing = false;
                            break;
                        }
                    }

                    if (isMissing)
                    {
                        count--;
                        tileList.Add(GetDummyTile(nodeChildList[i], parentEntity));
                    }

                    if (count == 0) break;
                }
            }
            else if (entityChildList == null && nodeChildList != null)
            {
                for (int i = 0; i < (nodeChildList.Count < MAX_NUM_OF_DUMMY ? nodeChildList.Count : MAX_NUM_OF_DUMMY); i++)
                {
                    tileList.Add(GetDummyTile(nodeChildList[i], parentEntity));
                }
            }

            FSLogger.DebugC($"tileList %d1", tileList.Count);
            return tileList;
        }


        public void SetPriorityHandler(PriorityHandler handler)
        {
            priorityHandler = handler;
        }

        /// <summary>
        /// The same path handler goes to both JsonParser and ResourceManager.
        /// </summary>
        public void SetGetURLHandler(GetPathHandler pathHandler)
        {
            JsonParser.SetPathHandler(pathHandler);
            ResourceManager.GetInstance().SetPathHandler(pathHandler);
        }

        public void SetUseDoneHandler(UseDoneImageHandler handler)
        {
            ResourceManager.GetInstance().UseDoneHandler = handler;
        }

        /// <summary>
        /// A null tile is ignored; otherwise the tile's own Selected callback handles the click.
        /// </summary>
        public void OnItemClick(Tile tile)
        {
            if (tile == null) return;
            tile.Selected?.Invoke();
        }
        #region Empty Method for virtual class's implementation

        /// <summary>
        /// A call with two arguments or a bool third argument binds to this overload rather than to
        /// the one that takes a child list, and it returns null.
        /// </summary>
        public override Tile AddItem(Entity parent, Entity entity, bool tryNotify = false)
        {
            return null;
        }

        public override void RemoveItem(Entity parent, Entity entity, bool tryNotify = false)
        {
        }

        /// <summary>
        /// A call that passes a bool as the second argument binds here instead of to
        /// UpdateItem(entity, replace), and it does nothing.
        /// </summary>
        public override Tile UpdateItem(Entity parent, bool tryNotify)
        {
            return null;
        }

        #endregion
    }
}
