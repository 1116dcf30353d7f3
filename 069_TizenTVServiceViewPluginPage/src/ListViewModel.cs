/*
 * Builds a two-level list of visible groups and their items from a root tile's children in the
 * page model, and turns later model changes into fine-grained view notifications. SetRoot rebuilds
 * the lists and sends a full reset. A child insertion reported through OnNotify runs
 * OnDataChanged, which keeps the old lists as backups, rebuilds, and diffs old against new. The
 * diff works on groups first, then on the items of each matching group, and emits insert, remove
 * and update events. Their indexes are given in the order a listener applies them, so each index
 * is valid at the moment it arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Holds the current groups and items as parallel lists: groups[g] is shown with the item list
    /// items[g]. Subclasses adjust the build through the virtual hooks and the three protected
    /// flags.
    /// </summary>
    public class ListViewModel : PageViewModelBase
    {
        /// <summary>
        /// Prefix for log lines, set in the constructor from the runtime type name.
        /// </summary>
        protected string LogTag;

        /// <summary>
        /// Tile whose visible children become the groups. It is replaced by SetRoot and nulled by
        /// Clear.
        /// </summary>
        protected Tile root = null;

        /// <summary>
        /// Replaced as a whole on each rebuild, never edited in place, so a reference obtained
        /// earlier keeps showing the previous snapshot.
        /// </summary>
        protected List<TileViewModel> groups { get; private set; } = new List<TileViewModel>();
        protected List<List<TileViewModel>> items { get; private set; } = new List<List<TileViewModel>>();

        /// <summary>
        /// Non-null only while UpdateAndNotifyViewChange is diffing. They hold the lists from
        /// before the rebuild, and GetTileViewModel uses itemsBackup to tell that a diff is
        /// running.
        /// </summary>
        private List<TileViewModel> groupsBackup = null;
        private List<List<TileViewModel>> itemsBackup = null;

        /// <summary>
        /// Location of an item as group index and item index within that group. Positions built in
        /// this file leave Offset at its default of -1.
        /// </summary>
        public class Position
        {
            public Position(int group, int item, int offset = -1)
            {
                Group = group;
                Item = item;
                Offset = offset;
            }

            public int Group { get; private set; }

            public int Item { get; private set; }

            public int Offset { get; private set; }

            public override string ToString()
            {
                return $"[group={Group} item={Item} offset={Offset}]";
            }
        }

        /// <summary>
        /// When true, a visible group whose visible item list is empty is still listed. When false,
        /// it is dropped and counted among hiddenGroups.
        /// </summary>
        protected bool KeepEmptyGroups { get; set; } = false;

        /// <summary>
        /// When false, item-level diffs between lists of equal length try to report a single moved
        /// tile as one remove plus one insert, instead of a run of updates.
        /// </summary>
        protected bool UseBridgeMove { get; set; } = true;

        /// <summary>
        /// When false, any change in the number of groups is sent as a full reset instead of group
        /// insert and remove events.
        /// </summary>
        protected bool NeedNotifyGroup { get; set; } = false;

        public ListViewModel(PageModelBase model) : base(model)
        {
            var name = GetType().Name;
            // Cuts the last nine characters off the type name whatever they are. "ListViewModel"
            // gives "[List]". A subclass name shorter than nine characters makes Substring throw.
            LogTag = $"[{name.Substring(0, name.Length - "ViewModel".Length)}]";
        }

        /// <summary>
        /// Real children of the root that did not make it into groups, either because they are
        /// invisible or because they had no visible items. OnNotify still reacts to insertions
        /// under them, since an insertion can make such a group appear.
        /// </summary>
        private List<Tile> hiddenGroups = new List<Tile>();

        /// <summary>
        /// Rebuilds at once and announces a full reset rather than a diff. Any previous content is
        /// simply replaced in the view.
        /// </summary>
        public void SetRoot(Tile rootTile)
        {
            if (rootTile == null)
            {
                FSLogger.DebugC("rootTile is null");
            }
            else
            {
                FSLogger.DebugC($"rootTile ID: {rootTile.ID}");
            }
            FSLogger.DebugC($"{LogTag}");
            root = rootTile;
            RefreshViewModel();
            FSLogger.DebugC($"{LogTag} resetting...");
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelReset));
            FSLogger.DebugC($"{LogTag} done");
        }

        public Tile GetRoot()
        {
            return root;
        }

        /// <summary>
        /// Only drops the root. groups and items keep their content and no notification is sent, so
        /// the view is unchanged until the next rebuild.
        /// </summary>
        public void Clear()
        {
            root = null;
        }

        /// <summary>
        /// Wraps each visible child of parent in a new TileViewModel and keeps the model's order. A
        /// null parent, or a null child list, yields an empty list. allowNullElement is true for
        /// groups, which need no element. It is false for items, so a visible tile without a
        /// CurrentElement is logged and skipped.
        /// </summary>
        protected virtual IReadOnlyList<TileViewModel> GetVisibleChildren(Tile parent, bool allowNullElement)
        {
            var allChildren = parent != null ? refModel.GetChildren(parent) : null;
            allChildren = allChildren ?? new List<Tile>();
            var visibleChildren = new List<TileViewModel>(allChildren.Count);
            // The model's own child list is held locked for the whole iteration.
            lock (allChildren)
            {
                foreach (var tile in allChildren)
                {
                    if (tile?.IsVisible() == true)
                    {
                        if (allowNullElement || tile.CurrentElement != null)
                        {
                            visibleChildren.Add(new TileViewModel(tile));
                        }
                        else
                        {
                            FSLogger.ErrorC("Null CurrentElement for tile: %s1", tile.ID);
                        }
                    }
                }
            }
            var invisibleCount = allChildren.Count > visibleChildren.Count ? $" invisible {allChildren.Count - visibleChildren.Count} items" : "";
            return visibleChildren;
        }

        /// <summary>
        /// Uses the same test as item building (non-null, visible, with a CurrentElement) but only
        /// counts. It returns 0 for a null parent or a null child list.
        /// </summary>
        protected int CountVisibleChildren(Tile parent)
        {
            int visibleCount = 0;
            var allChildren = parent != null ? refModel.GetChildren(parent) : null;
            if (allChildren == null)
                return visibleCount;

            lock (allChildren)
            {
                foreach (var tile in allChildren)
                {
                    if (tile != null && tile.IsVisible() && tile.CurrentElement != null)
                        visibleCount++;
                }
            }
            return visibleCount;
        }

        /// <summary>
        /// Default build: every visible child of the root is a candidate group, and its visible
        /// items with elements form its item list. For example, root children G1 (2 items), G2 (0
        /// items) and G3 (invisible) give groups [G1] and items [[..2..]]; with KeepEmptyGroups
        /// they give [G1, G2] and [[..2..], []].
        /// </summary>
        protected virtual (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
        {
            var groups = GetVisibleChildren(root, true);
            var items = new List<List<TileViewModel>>();
            var resultGroups = new List<TileViewModel>();
            foreach (var group in groups)
            {
                var tiles = GetVisibleChildren(group.Tile, false);
                // Groups and their item lists are added together here, which keeps both result
                // lists the same length when GenerateItems adds one list per call.
                if (tiles.Count > 0 || KeepEmptyGroups)
                {
                    GenerateItems(group.Tile.ID, tiles, ref items);
                    resultGroups.Add(group);
                }
                FSLogger.DebugC("%s1 Group %s2, Item count = %d1", tiles.Count, LogTag, group.Tile.ID);
            }
            return (resultGroups, items);
        }

        /// <summary>
        /// Hook for subclasses to shape or split the item list of one group. The default appends
        /// one list copied from tileList.
        /// </summary>
        protected virtual void GenerateItems(string groupID, IReadOnlyList<TileViewModel> tileList, ref List<List<TileViewModel>> items)
        {
            items.Add(tileList.ToList());
        }

        /// <summary>
        /// Rebuilds groups and items from the model and recomputes hiddenGroups by comparing all
        /// root children with the groups that were kept.
        /// </summary>
        private void RefreshViewModel()
        {
            FSLogger.DebugC("%s1 with root = %s2", LogTag, root == null ? "root is null" : root.ID);
            // Root children are read without a visibility filter, so invisible groups count as
            // hidden too.
            var realGroups = refModel.GetChildren(root) ?? new List<Tile>();
            (groups, items) = GenerateGroupsAndItems();
            hiddenGroups = realGroups.Where((Tile group) => groups.Find((vm) => vm.Tile == group) == null).ToList();
            FSLogger.DebugC("%s1" + "groups= %s2 items = %s3", LogTag, TileUtils.Describe(groups), TileUtils.Describe(items));
        }

        /// <summary>
        /// Counts only the filtered items, summed over all groups. It returns 0 when there are no
        /// groups.
        /// </summary>
        public int GetTotalCount()
        {
            return items.Sum((List<TileViewModel> sublist) => sublist.Count);
        }

        /// <summary>
        /// Asks the PageModel for the child count of the group tile, without this class's
        /// visibility filter. So it can differ from items[groupIndex].Count. It returns 0 for an
        /// index out of range or when the model is not a PageModel.
        /// </summary>
        public int GetChildCount(int groupIndex)
        {
            PageModel pm = refModel as PageModel;
            if (pm != null)
            {
                if (groupIndex >= 0 && groupIndex < groups.Count)
                {
                    return pm.GetChildCount(groups[groupIndex].Tile);
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the live items list as a read-only view. After a rebuild it is a different
        /// object, so callers should fetch it again.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<TileViewModel>> GetDataList()
        {
            return items;
        }

        public IReadOnlyList<TileViewModel> GetGroupList()
        {
            return groups;
        }

        /// <summary>
        /// Returns -1 when the tile is not among the kept groups, including when it is a hidden
        /// group.
        /// </summary>
        public int FindGroupIndex(Tile group)
        {
            return groups.FindIndex((vm) => vm.Tile == group);
        }

        /// <summary>
        /// Linear scan, group by group and then item by item, that returns the first match. It
        /// returns null when the tile is not an item in the current lists.
        /// </summary>
        public virtual Position FindChildPosition(Tile tile)
        {
            for (int gi = 0; gi < items.Count; gi++)
            {
                for (int ii = 0; ii < items[gi].Count; ii++)
                {
                    if (items[gi][ii].Tile == tile)
                    {
                        return new Position(gi, ii);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Clamps a requested position to the nearest existing item at or before it. With item
        /// counts [3,0,2], (1,5) becomes (0,2), because group 1 is empty and the last item of group
        /// 0 is index 2. (2,9) becomes (2,1). (7,0) becomes (2,1), since Take only yields existing
        /// groups. Null means every group up to groupIndex is empty, or groupIndex is negative.
        /// </summary>
        public Position GetMaxBoundPosition(int groupIndex, int itemIndex)
        {
            int maxGroupIndex = Math.Min(groupIndex, items.Take(groupIndex + 1).ToList().FindLastIndex((it) => it.Count > 0));
            if (maxGroupIndex == -1)
            {
                return null;
            }
            int maxItemIndex;
            // If the requested group itself has items, only the item index is clamped. Otherwise
            // the position falls back to the last item of the earlier group.
            if (maxGroupIndex == groupIndex)
            {
                maxItemIndex = Math.Min(itemIndex, items[groupIndex].Count - 1);
            }
            else
            {
                maxItemIndex = items[maxGroupIndex].Count - 1;
            }
            return new Position(maxGroupIndex, maxItemIndex);
        }

        /// <summary>
        /// Scans in display order and returns the first item whose element reports TileFocusable.
        /// It returns null when no item qualifies or the list is empty.
        /// </summary>
        public Position GetInitialFocusPosition()
        {
            for (var gi = 0; gi < items.Count; gi++)
            {
                for (var ii = 0; ii < items[gi].Count; ii++)
                {
                    if (items[gi][ii].CurrentElement?.TileFocusable == true)
                    {
                        FSLogger.DebugC("tile(%d1,%d2) is first focusable!", gi, ii);
                        return new Position(gi, ii);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ignores prevFocusTile and always returns the first focusable position.
        /// </summary>
        public Position GetNextFocusablePosition(Tile prevFocusTile)
        {
            return GetInitialFocusPosition();
        }

        public Position GetPosition(Tile tile)
        {
            return FindChildPosition(tile);
        }

        /// <summary>
        /// Returns null instead of throwing for any index out of range, and logs an error.
        /// </summary>
        public TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            if (groupIndex < 0 || itemIndex < 0)
            {
                FSLogger.ErrorC("%s1 Shouldn't get TileViewModel for item (%d1:%d2)", LogTag, groupIndex, itemIndex);
                return null;
            }
            if (groupIndex >= items.Count)
            {
                FSLogger.ErrorC("%s1 Avoid beyond upper bound: group=%d1 item=%d2 groupCount=%d3", LogTag, groupIndex, itemIndex, items.Count);
                return null;
            }
            // While a diff is running, listeners may still ask for an index taken from the old,
            // longer list. The index is then clamped to the last item of the new list. If that
            // list is empty, it becomes -1 and the next check rejects it.
            if (itemIndex >= items[groupIndex].Count && itemsBackup != null)
            {
                itemIndex = items[groupIndex].Count - 1;
            }
            if (itemIndex >= items[groupIndex].Count || itemIndex < 0)
            {
                FSLogger.ErrorC("%s1 Avoid beyond upper bound: group=%d1 item=%d2 itemCount=%d3", LogTag, groupIndex, itemIndex, items[groupIndex].Count);
                return null;
            }
            return items[groupIndex][itemIndex];
        }

        /// <summary>
        /// Only ModelChildInserted is handled here. Every event still reaches the base class first.
        /// </summary>
        public override void OnNotify(PageModelEventArgs args)
        {
            FSLogger.DebugC("%s1 %s2", LogTag, args.ToString());
            base.OnNotify(args);
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.ModelChildInserted:
                    {
                        // Ignores insertions under tiles that are neither the root, a kept group,
                        // nor a hidden group, such as children of an item.
                        if (root != args.Parent && FindGroupIndex(args.Parent) == -1 && !hiddenGroups.Contains(args.Parent))
                            break;
                        FSLogger.DebugC("%s1 at parent = %s2", LogTag, args.Parent == null ? "Parent is null" : args.Parent.ID);
                        OnDataChanged();
                        break;
                    }
            }
        }

        /// <summary>
        /// Coalesces updates that arrive while one is running. A re-entrant call only sets
        /// updateRequested and returns, and the outer call loops until no request is left. So the
        /// view receives consecutive diffs, never nested ones.
        /// </summary>
        protected virtual void OnDataChanged()
        {
            // Reached with a count of 2 or more only when a call comes in re-entrantly after at
            // least two passes of the current loop. This is logged but not stopped.
            if (consequentUpdateCount >= 2)
            {
                FSLogger.ErrorC("Too many update iteration, please check the logs");
            }
            updateRequested = true;
            if (updateInProgress)
            {
                return;
            }
            while (updateRequested)
            {
                updateRequested = false;
                updateInProgress = true;
                consequentUpdateCount++;
                UpdateAndNotifyViewChange();
                updateInProgress = false;
            }
            // Reset once the loop settles, so the next unrelated change starts counting from zero.
            consequentUpdateCount = 0;
        }

        /// <summary>
        /// Set by each call to OnDataChanged and cleared at the start of each pass. A call made
        /// during a pass therefore causes one more pass.
        /// </summary>
        private bool updateRequested = false;

        /// <summary>
        /// True only while UpdateAndNotifyViewChange runs inside the loop. It marks re-entrant
        /// calls.
        /// </summary>
        private bool updateInProgress = false;

        /// <summary>
        /// Number of passes made by the current OnDataChanged loop.
        /// </summary>
        private int consequentUpdateCount = 0;

        /// <summary>
        /// Keeps the old lists, rebuilds, sends the diff events, then drops the backups and sends
        /// ViewModelDiffFinished. The backups must be taken before RefreshViewModel replaces the
        /// lists, since RecursiveDiff compares the two.
        /// </summary>
        protected void UpdateAndNotifyViewChange()
        {
            try
            {
                FSLogger.DebugC(LogTag);
                groupsBackup = groups;
                itemsBackup = items;
                RefreshViewModel();
                RecursiveDiff();
                // Clearing the backups ends the index clamping in GetTileViewModel before
                // listeners get the finished event.
                groupsBackup = null;
                itemsBackup = null;
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelDiffFinished));
            }
            catch (Exception e)
            {
                // An exception is logged and swallowed. ViewModelDiffFinished is then not sent for
                // this pass.
                FSLogger.Exception(e);
            }
        }

        private void NotifyReset()
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelReset));
        }

        private void NotifyInsertChild(TileViewModel tile, int groupIndex, int itemIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelInsertItem, tile: tile, groupIndex: groupIndex, itemIndex: itemIndex));
        }

        private void NotifyInsertGroup(TileViewModel group, int groupIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelInsertGroup, tile: group, groupIndex: groupIndex));
        }

        private void NotifyRemoveChild(int groupIndex, int itemIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelRemoveItem, groupIndex: groupIndex, itemIndex: itemIndex));
        }

        private void NotifyRemoveGroup(int groupIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelRemoveGroup, groupIndex: groupIndex));
        }

        private void NotifyUpdateChild(TileViewModel tile, int groupIndex, int itemIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelUpdateItem, tile: tile, groupIndex: groupIndex, itemIndex: itemIndex));
        }

        private void NotifyUpdateGroup(TileViewModel tile, int groupIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelUpdateGroup, tile: tile, groupIndex: groupIndex));
        }

        /// <summary>
        /// Indexes are not checked, so an index out of range throws. The tile is passed to
        /// whichever of the two model types refModel turns out to be.
        /// </summary>
        public virtual void OnItemClick(int groupIndex, int itemIndex)
        {
            (refModel as PageModel)?.OnItemClick(items[groupIndex][itemIndex].Tile);
            (refModel as NewPageModel)?.OnItemClick(items[groupIndex][itemIndex].Tile);
        }

        /// <summary>
        /// Callback used by ExecuteDiff. Remove calls pass a null tile, and itemIndex is the
        /// position within the list being diffed.
        /// </summary>
        private delegate void DiffAction(TileViewModel tile = null, int itemIndex = -1);

        /// <summary>
        /// Ordered so that level + 1 steps from Group to Item to None. None ends the recursion.
        /// </summary>
        private enum DiffLevel
        {
            Group,
            Item,
            None
        }

        /// <summary>
        /// Diffs two lists at one level and sends callbacks in an order where every index refers to
        /// the listener's list as changed by the callbacks before it. A common head and tail are
        /// kept, and only changed versions are updated. The middle is replaced slot by slot, with
        /// surplus slots removed or missing slots inserted. Each kept, replaced or inserted slot is
        /// then diffed one level down.
        /// </summary>
        private void ExecuteDiff(List<TileViewModel> beforeItems, List<TileViewModel> afterItems, DiffAction insertCallback, DiffAction removeCallback, DiffAction updateCallback, DiffLevel level)
        {
            DiffLevel nextLevel = level + 1;
            var beforeCount = beforeItems.Count;
            var afterCount = afterItems.Count;

            // Head and tail are matched by tile identity. Version differences inside them become
            // updates, not structural changes.
            int headLength = beforeItems.FindCommonHeadLength(afterItems, (tile1, tile2) => tile1.SameTile(tile2));
            int tailLength = beforeItems.FindCommonTailLength(afterItems, (tile1, tile2) => tile1.SameTile(tile2));
            if (headLength != beforeCount || beforeCount != afterCount)
            {
                FSLogger.DebugC("%s1 Diff between:", LogTag);
                FSLogger.DebugC("%s1 Diff between:", LogTag);
                FSLogger.DebugC("                before= %s1", TileUtils.Describe(beforeItems));
                FSLogger.DebugC("                 after= %s1", TileUtils.Describe(afterItems));
                FSLogger.DebugC("Keeping head %s1", TileUtils.Describe(beforeItems, 0, headLength));
                FSLogger.DebugC("Keeping tail %s1", TileUtils.Describe(beforeItems, beforeItems.Count - tailLength, tailLength));
            }
            // Head slots keep the same index in both lists, so i is used as both before and after
            // index.
            for (int i = 0; i < headLength; i++)
            {
                if (!beforeItems[i].HasSameVersion(afterItems[i]))
                {
                    FSLogger.DebugC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                    updateCallback(afterItems[i], i);
                }
                RecursiveDiff(i, i, nextLevel);
            }
            // Returning here skips the tail loop, which would otherwise diff the same slots a
            // second time.
            if (headLength == beforeCount && beforeCount == afterCount)
            {
                return;
            }
            else if (!UseBridgeMove && beforeCount == afterCount && level == DiffLevel.Item )
            {
                // True when the changed middle is exactly two slots wide. Example: before
                // [A,B,C,D], after [A,C,B,D] gives head 1, tail 1, and 4-1-1-1 = 1.
                bool beforeSingleDiff = afterCount - tailLength - 1 - headLength == 1;
                // Two swapped tiles: the one whose version is unchanged is treated as moved. The
                // other is removed and inserted again with its new data.
                if (beforeSingleDiff && beforeItems[headLength].Tile == afterItems[headLength + 1].Tile
                    && beforeItems[headLength + 1].Tile == afterItems[headLength].Tile)
                {
                    if (beforeItems[headLength].HasSameVersion(afterItems[headLength + 1]))
                    {
                        // Special case for Move (Case 1)
                        FSLogger.InfoC("%s1 Removing %s2", LogTag, beforeItems[headLength + 1].ToString());
                        // Case 1: the later tile is removed first, then the earlier one is
                        // inserted before the remaining tile. [P,Q] becomes [Q,P] while both
                        // indexes stay valid.
                        removeCallback(null, headLength + 1);
                        FSLogger.InfoC("%s1 Inserting %s2 to %d1", headLength, LogTag, afterItems[headLength].ToString());
                        insertCallback(afterItems[headLength], headLength);
                        RecursiveDiff(-1, headLength, nextLevel);
                    }
                    else if (beforeItems[headLength + 1].HasSameVersion(afterItems[headLength]))
                    {
                        // Special case for Move (Case 2)
                        FSLogger.InfoC("%s1 Removing %s2", LogTag, beforeItems[headLength].ToString());
                        // Case 2: the first slot is removed, and the tile from after[headLength +
                        // 1] is inserted behind the one that moved up.
                        removeCallback(null, headLength);
                        FSLogger.InfoC("%s1 Inserting %s2 to %d1", headLength + 1, LogTag, afterItems[headLength + 1].ToString());
                        insertCallback(afterItems[headLength + 1], headLength + 1);
                        RecursiveDiff(-1, headLength + 1, nextLevel);
                    }
                    else
                    {
                        // Both swapped tiles changed version, so both slots are just replaced.
                        for (int i = headLength; i < afterCount - tailLength; i++)
                        {
                            FSLogger.InfoC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                            updateCallback(afterItems[i], i);
                            RecursiveDiff(i, i, nextLevel);
                        }
                    }
                }
                else
                {
                    // The tile now first in the middle used to be last in it, which could mean one
                    // tile moved toward the front.
                    if (afterItems[headLength].Tile == beforeItems[afterCount - tailLength - 1].Tile)
                    {
                        bool hadlePreParent = true;
                        // Every other tile of the old middle must have slid down by one, including
                        // with a two-slot middle.
                        {
                            for (int i = headLength; i < afterCount - tailLength - 1; i++)
                            {
                                if (!beforeItems[i].HasSameVersion(afterItems[i + 1]))
                                {
                                    hadlePreParent = false;
                                    break;
                                }
                            }
                        }
                        // Case 3: removing the old last slot, then inserting at headLength, shifts
                        // the rest down by one as the new list shows.
                        if (hadlePreParent)
                        {
                            // Special case for Move (Case 3)
                            FSLogger.InfoC("%s1 Removing %s2", LogTag, beforeItems[afterCount - tailLength - 1].ToString());
                            // The old last middle index is still valid before the insert, because
                            // counts are equal and nothing has changed yet in this range.
                            removeCallback(null, afterCount - tailLength - 1);
                            FSLogger.InfoC("%s1 Inserting %s2 to %d1", headLength, LogTag, afterItems[headLength].ToString());
                            insertCallback(afterItems[headLength], headLength);
                            RecursiveDiff(-1, headLength, nextLevel);
                        }
                        else
                        {
                            for (int i = headLength; i < afterCount - tailLength; i++)
                            {
                                FSLogger.InfoC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                                updateCallback(afterItems[i], i);
                                RecursiveDiff(i, i, nextLevel);
                            }
                        }
                    }
                    else if (beforeItems[headLength].Tile == afterItems[afterCount - tailLength - 1].Tile)
                    {
                        // Mirror case: the tile first in the old middle is now last. Every other
                        // middle tile must have moved up by one with an unchanged version.
                        bool hadleNexParent = true;
                        for (int i = headLength + 1; i < afterCount - tailLength; i++)
                        {
                            if (!beforeItems[i].HasSameVersion(afterItems[i - 1]))
                            {
                                hadleNexParent = false;
                                break;
                            }
                        }
                        // The front slot is removed first, so the insert index afterCount -
                        // tailLength - 1 refers to the list already one shorter.
                        if (hadleNexParent)
                        {
                            FSLogger.InfoC("%s1 Removing %s2", LogTag, beforeItems[headLength].ToString());
                            removeCallback(null, headLength);
                            FSLogger.InfoC("%s1 Inserting %s2 to %d1", afterCount - tailLength - 1, LogTag, afterItems[afterCount - tailLength - 1].ToString());
                            insertCallback(afterItems[afterCount - tailLength - 1], afterCount - tailLength - 1);
                            RecursiveDiff(-1, afterCount - tailLength - 1, nextLevel);
                        }
                        else
                        {
                            for (int i = headLength; i < afterCount - tailLength; i++)
                            {
                                FSLogger.InfoC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                                updateCallback(afterItems[i], i);
                                RecursiveDiff(i, i, nextLevel);
                            }
                        }
                    }
                    else
                    {
                        // No single move explains the change, so every middle slot is replaced in
                        // place.
                        for (int i = headLength; i < afterCount - tailLength; i++)
                        {
                            FSLogger.InfoC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                            updateCallback(afterItems[i], i);
                            RecursiveDiff(i, i, nextLevel);
                        }
                    }
                }
            }
            else if (beforeCount >= afterCount)
            {
                // Shrinking, or equal length when move detection does not apply: the first
                // afterCount - tailLength - headLength middle slots are replaced. Example: before
                // [A,B,C,D], after [A,X,D] replaces index 1 with X.
                for (int i = headLength; i < afterCount - tailLength; i++)
                {
                    FSLogger.DebugC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                    updateCallback(afterItems[i], i);
                    RecursiveDiff(i, i, nextLevel);
                }
                // Surplus slots are removed from the highest index down, so lower indexes stay
                // valid. In the example only index 2 (C) is removed.
                for (int i = beforeCount - tailLength - 1; i >= afterCount - tailLength; i--)
                {
                    FSLogger.DebugC("%s1 Removing %s2", LogTag, beforeItems[i].ToString());
                    removeCallback(null, i);
                }
            }
            else
            {
                // Growing: the slots that exist in both lists are replaced first.
                for (int i = headLength; i < beforeCount - tailLength; i++)
                {
                    FSLogger.DebugC("%s1 Replacing %s2 with %s3", LogTag, beforeItems[i].ToString(), afterItems[i].ToString());
                    updateCallback(afterItems[i], i);
                    RecursiveDiff(i, i, nextLevel);
                }
                // Missing slots are inserted in ascending order, each right after the one before.
                // Example: before [A,D], after [A,X,Y,D] inserts X at 1, then Y at 2.
                for (int i = beforeCount - tailLength; i < afterCount - tailLength; i++)
                {
                    FSLogger.DebugC("%s1 Inserting %s2 to %d1", i, LogTag, afterItems[i].ToString());
                    insertCallback(afterItems[i], i);
                    // beforeIndex -1 makes the next level diff against an empty list, so every
                    // item of a new group is sent as an insert.
                    RecursiveDiff(-1, i, nextLevel);
                }
            }
            // Tail slots are addressed by distance from the end. Their update index is the after
            // index, because the size change has already been sent.
            for (int i = tailLength; i > 0; i--)
            {
                if (!beforeItems[beforeCount - i].HasSameVersion(afterItems[afterCount - i]))
                {
                    updateCallback(afterItems[afterCount - i], afterCount - i);
                }
                RecursiveDiff(beforeCount - i, afterCount - i, nextLevel);
            }
        }

        /// <summary>
        /// Group level compares groupsBackup with groups. Item level compares one old item list
        /// with one new one, and a beforeIndex of -1 stands for an empty old list. It relies on the
        /// backups, so it is only valid during UpdateAndNotifyViewChange.
        /// </summary>
        private void RecursiveDiff(int beforeIndex = -1, int afterIndex = -1, DiffLevel level = DiffLevel.Group)
        {
            switch (level)
            {
                case DiffLevel.Group:
                    // With NeedNotifyGroup off, any change in group count skips fine-grained
                    // events and sends one reset.
                    if (groupsBackup.Count != groups.Count && !NeedNotifyGroup)
                    {
                        NotifyReset();
                        return;
                    }
                    ExecuteDiff(groupsBackup, groups, (tile, index) => NotifyInsertGroup(tile, index), (_, index) => NotifyRemoveGroup(index), (tile, index) => NotifyUpdateGroup(tile, index), level);
                    break;
                case DiffLevel.Item:
                    // The item callbacks bind afterIndex as the group index, which is the group's
                    // position in the new list.
                    ExecuteDiff(beforeIndex != -1 ? itemsBackup[beforeIndex] : new List<TileViewModel>(), items[afterIndex], (tile, index) => NotifyInsertChild(tile, afterIndex, index), (_, index) => NotifyRemoveChild(afterIndex, index), (tile, index) => NotifyUpdateChild(tile, afterIndex, index), level);
                    break;
                // DiffLevel.None: items have no deeper level, so the recursion stops here.
                default:
                    break;
            }
        }
    }
}
