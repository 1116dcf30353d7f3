/*
 * Builds a two-level list of tile view models from the data manager and keeps a listening view in
 * step with data changes. The groups are the root tile's children, and each group's items are that
 * child's own children. SetRoot builds both lists and sends a reset. Later model events arrive
 * through OnNotify, which swaps the page UI JSON, replaces one item, refreshes every item's UI
 * JSON, or rebuilds everything. A rebuild saves the old lists in the backup fields, regenerates
 * them, and runs a head/tail diff that recurses from groups into items, turning each difference
 * into insert, remove or update notifications before a final diff-finished event.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;



namespace Tizen.TV.App.Menu
{
    internal class SettingListViewModel : SettingPageViewModelBase
    {
        /// <summary>
        /// The member order matters: ExecuteDiff finds the next depth by adding one to the current
        /// value, so Group leads to Item and Item leads to None, where RecursiveDiff does nothing.
        /// </summary>
        private enum DiffLevel
        {
            Group,
            Item,
            None
        }
        /// <summary>
        /// Signature shared by the insert, remove and update callbacks that ExecuteDiff receives.
        /// Remove callbacks are called with a null tile, so the defaults let a lambda ignore
        /// whichever argument it does not need.
        /// </summary>
        private delegate void DiffAction(NSTileViewModel tile = null, int itemIndex = -1);
        /// <summary>
        /// Parallel to items: groups[i] is the view model of the root's i-th child, and items[i]
        /// holds that child's children.
        /// </summary>
        private List<NSTileViewModel> groups;
        private List<List<NSTileViewModel>> items;
        /// <summary>
        /// The backups hold the lists from before a rebuild. They are set only for the duration of
        /// UpdateAndNotifyViewChange, so the diff can compare old against new, and are cleared
        /// afterwards.
        /// </summary>
        private List<NSTileViewModel> groupsBackup;
        private List<List<NSTileViewModel>> itemsBackup;

        private PageUIJsonBase UIJson;
        /// <summary>
        /// Non-null only while a UI JSON comparison is running; UIJsonDiff reads it as the "before"
        /// value.
        /// </summary>
        private PageUIJsonBase UIJsonBackup;

        /// <summary>
        /// Counts rebuild passes within one OnDataChanged call. It reaches two or more only when a
        /// rebuild triggers another data change.
        /// </summary>
        private int consequentUpdateCount = 0;
        /// <summary>
        /// Set by a re-entrant OnDataChanged call so that the running loop does one more pass
        /// instead of nesting a second rebuild.
        /// </summary>
        private bool updateRequested = false;
        private bool updateInProgress = false;
        /// <summary>
        /// Set during a diff whenever any insert, remove or update is sent. It is reported in the
        /// ViewModelDiffFinished event so listeners know whether the visible children changed.
        /// </summary>
        private bool childrenChangedAfterOnNotify = false;

        public override void SetRoot(NSTile rootTile)
        {
            FSLogger.Info("SetRoot Start");
            base.SetRoot(rootTile);
            // The lists must be built before the reset is sent, because listeners read them back
            // through GetGroupList and GetDataList.
            RefreshViewModel();
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelReset));
        }

        private void RefreshViewModel()
        {
            FSLogger.Info("RefreshViewModel Start");
            // UIJson is replaced first, then groups and items are regenerated together. Any
            // backups have to be taken before this call, since it overwrites the fields.
            UIJson = GeneratePageUIJson();
            (groups, items) = GenerateGroupsAndItems();
            // For non-root menus, the title is refreshed from the data manager's current copy of
            // the tile. The RootTile object itself is kept, and only its title changes.
            if(RootTile.MenuID != CommonData.RootMenuID)
            {
                NSTile updatedRootTile = Singleton<DataManager>.GetInstance().GetTile(RootTile.MenuID);
                if(updatedRootTile != null)
                {
                    RootTile.title = updatedRootTile.title;
                }
            }
            FSLogger.Info("RefreshViewModel End");
        }

        public PageUIJsonBase GetUIJson()
        {
            return UIJson;
        }

        public IReadOnlyList<NSTileViewModel> GetGroupList()
        {
            return groups;
        }

        public IReadOnlyList<IReadOnlyList<NSTileViewModel>> GetDataList()
        {
            return items;
        }

        /// <summary>
        /// Returns null for negative indices and for any pair outside the current lists, so callers
        /// can probe positions without range checks.
        /// </summary>
        public NSTileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            FSLogger.Info("groupIndex: %d1, itemIndex: %d2, groupCount: %d3, itemGroups: %d4", groupIndex, itemIndex, groups.Count, items.Count);
            if (groupIndex < 0 || itemIndex < 0)
            {
                return null;
            }
            // Checks against items, not groups, because items is the list that is actually
            // indexed.
            if (groupIndex < items.Count && itemIndex < items[groupIndex].Count)
            {
                FSLogger.Info("itemCount: %d1", items[groupIndex].Count);
                return items[groupIndex][itemIndex];
            }
            return null;
        }

        public Position GetPosition(NSTile tile)
        {
            return FindTilePosition(tile);
        }

        /// <summary>
        /// Sums the sizes of every group's item list; groups with no items add zero.
        /// </summary>
        public int GetAllItemsCount()
        {
            int allItemsCount = 0;
            for (int groupIndex = 0; groupIndex < items.Count; groupIndex++)
            {
                allItemsCount += items[groupIndex].Count;
            }
            return allItemsCount;
        }

        protected virtual PageUIJsonBase GeneratePageUIJson()
        {
            return Singleton<ResourceManager>.GetInstance().GetPageUIJson(RootTile);
        }

        protected virtual (List<NSTileViewModel> viewModelGroups, List<List<NSTileViewModel>> viewModelsInfo) GenerateGroupsAndItems()
        {
            // Each child of the root becomes a group. The children of each child, fetched in the
            // loop below, become that group's items, so items[i] lines up with children[i].
            List<NSTile> children = Singleton<DataManager>.GetInstance().GetChildren(RootTile).ToList();
            List<NSTileViewModel> groups = TransClass.TransList(children);
            List<List<NSTileViewModel>> items = new List<List<NSTileViewModel>>();
            foreach (NSTile group in children)
            {
                FSLogger.Info("group: %s1", group.MenuID);
                items.Add(TransClass.TransList(Singleton<DataManager>.GetInstance().GetChildren(group).ToList()));
            }
            // Only the first group's item IDs are logged, as a debugging aid. Nothing is returned
            // from this block.
            if (items.Count > 0)
            {
                foreach (NSTileViewModel group in items[0])
                {
                    FSLogger.Info("group: %s1", group.MenuID);
                }
            }
            return (groups, items);
        }

        public override void OnNotify(PageModelEventArgs args)
        {
            FSLogger.Info("SettingListViewModel OnNotify, MenuID: %s1 | %s2 | %s3", RootTile.MenuID, args?.Parent?.MenuID, args?.Tile?.MenuID);

            // While the app is paused, events are dropped, except on the page whose root ID is
            // "searchpage".
            if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
            {
                FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                return;
            }

            // Only events whose parent is this page's root are handled. The incoming parent
            // replaces RootTile so later work uses the newest tile object.
            if (RootTile.MenuID == args?.Parent?.MenuID)
            {
                RootTile = args?.Parent;
                if (args?.Type == PageEventArgs.PageEventType.ViewModelUIJsonChange)
                {
                    // The old UI JSON is kept just long enough for UIJsonDiff to compare it with
                    // the new one, and is then released.
                    UIJsonBackup = UIJson;
                    UIJson = GeneratePageUIJson();
                    UIJsonDiff();
                    UIJsonBackup = null;
                }
                else if (args?.Type == PageEventArgs.PageEventType.ViewModelChange)
                {
                    OnDataChanged();
                }
                else if (args?.Type == PageEventArgs.PageEventType.ViewModelUpdateItem)
                {
                    NSTile newTile = args?.Tile;
                    if (newTile != null)
                    {
                        OnItemDataChanged(newTile);
                    }
                }
                else if (args?.Type == PageEventArgs.PageEventType.ViewModelUpdateAllItem)
                {
                    // Params[0] must be a ViewModelItemUpdateType, otherwise nothing happens. An
                    // optional bool in Params[1] can turn off the per-item update notifications,
                    // which default to on.
                    if (args?.Params?.Length > 0)
                    {
                        if (args?.Params[0] is PageEventArgs.ViewModelItemUpdateType updateType)
                        {
                            bool notifyTileUpdate = true;
                            if (args?.Params?.Length > 1)
                            {
                                if (args?.Params[1] is bool noti)
                                {
                                    notifyTileUpdate = noti;
                                }
                            }

                            // Every item's UI JSON is updated in place; the group and item lists
                            // themselves are not rebuilt.
                            for (int groupIndex = 0; groupIndex < items.Count; groupIndex++)
                            {
                                for (int itemIndex = 0; itemIndex < items[groupIndex].Count; itemIndex++)
                                {
                                    Singleton<ResourceManager>.GetInstance().UpdateTileUIJson(items[groupIndex][itemIndex], updateType);
                                    if (notifyTileUpdate)
                                    {
                                        NotifyUpdateChild(items[groupIndex][itemIndex], groupIndex, itemIndex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        protected virtual void OnDataChanged()
        {
            FSLogger.Info("OnDataChanged Start");
            // Loop protection
            if (consequentUpdateCount >= 2)
            {
                FSLogger.Error("Too many update iteration, please check the logs");
            }

            // Re-entrancy guard: a call that arrives while a rebuild is running, for example from
            // a listener reacting to a notification, only sets the flag. The outer loop then runs
            // another full pass once the current one ends.
            updateRequested = true;
            if (updateInProgress)
            {
                return;
            }
            while (updateRequested)
            {
                updateRequested = false;
                updateInProgress = true;
                ++consequentUpdateCount;

                UpdateAndNotifyViewChange();

                updateInProgress = false;
            }
            FSLogger.Info("OnDataChanged End");
            // Reset only after the loop ends, so the count spans all the chained passes of one
            // top-level call.
            consequentUpdateCount = 0;
        }

        protected void UpdateAndNotifyViewChange()
        {
            FSLogger.Info("UpdateAndNotifyViewChange [%s1] Start", RootTile.MenuID);
            // Backups are taken before RefreshViewModel replaces the fields. Without them, the
            // diff would compare the new lists with themselves.
            childrenChangedAfterOnNotify = false;
            // backup previous state
            groupsBackup = groups;
            itemsBackup = items;
            UIJsonBackup = UIJson;

            RefreshViewModel();

            // The UI JSON change is reported before any group or item changes, so listeners apply
            // the new layout first.
            UIJsonDiff();
            UIJsonBackup = null;

            // group level diff
            RecursiveDiff(level: DiffLevel.Group);

            // The backups are dropped after the diff, so a later call to ExecuteDiff outside a
            // rebuild cannot reuse stale lists.
            groupsBackup = null;
            itemsBackup = null;
            FSLogger.Info("childrenChangedAfterOnNotify: %s1", childrenChangedAfterOnNotify.ToString());
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelDiffFinished, childrenChangedAfterOnNotify));
            FSLogger.Info("UpdateAndNotifyViewChange [%s1] End", RootTile.MenuID);
        }

        protected virtual void OnItemDataChanged(NSTile newTile)
        {
            // Finds the tile by menu ID and replaces only that slot with a new view model. Other
            // items and the group list stay as they are, and a tile that is not found is ignored.
            Position position = GetPosition(newTile);
            if((position != null) &&
                (position.Group >= 0) && (position.Group < items.Count) &&
                (position.Item >= 0) && (position.Item < items[position.Group].Count))
            {
                items[position.Group][position.Item] = new NSTileViewModel(newTile);
                NotifyUpdateChild(items[position.Group][position.Item], position.Group, position.Item);
            }
        }

        private void UIJsonDiff()
        {
            // Uses Equals on the stored UI JSON objects; a ViewModelUIJsonChange is sent only when
            // they differ.
            if (!UIJsonBackup.Equals(UIJson))
            {
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelUIJsonChange));
            }
        }

        /// <summary>
        /// Function that recursively check view data list diff in group and items.
        /// calls Group level first and internally calls item level
        /// </summary>
        /// <param name="beforeIndex">Index of group/item before view data change (only use in item level)</param>
        /// <param name="afterIndex">Index of group/item after view data change</param>
        private void RecursiveDiff(int beforeIndex = -1, int afterIndex = -1, DiffLevel level = DiffLevel.Group)
        {
            if(level == DiffLevel.Group)
            {
                ExecuteDiff(
                    groupsBackup, groups,
                    (tile, index) => NotifyInsertGroup(tile, index),
                    (tile, index) => NotifyRemoveGroup(index),
                    (tile, index) => NotifyUpdateGroup(tile, index),
                    level
                );
            }
            else if(level == DiffLevel.Item)
            {
                // When beforeIndex is -1 the "before" side is an empty list, so every item in
                // items[afterIndex] is reported as an insert. Otherwise the old item list at
                // beforeIndex is compared with the new one at afterIndex, so a group that moved is
                // still compared with its own old items.
                ExecuteDiff(
                    beforeIndex == -1 ? new List<NSTileViewModel>() : itemsBackup[beforeIndex], items[afterIndex],
                    (tile, index) => NotifyInsertChild(tile, afterIndex, index),
                    (tile, index) => NotifyRemoveChild(afterIndex, index),
                    (tile, index) => NotifyUpdateChild(tile, afterIndex, index),
                    level
                );
            }
        }

        /// <summary>
        /// Function that check the diff between two data lists and call the specific method.
        /// After that, search all items recursively.
        /// </summary>
        /// <param name="beforeItems">view data list before change</param>
        /// <param name="afterItems">view data list after change</param>
        /// <param name="insertCallback">notify insert method</param>
        /// <param name="removeCallback">notify remove method</param>
        /// <param name="updateCallback">notify update method</param>
        /// <param name="level">current depth (Group, Item)</param>
        private void ExecuteDiff(List<NSTileViewModel> beforeItems, List<NSTileViewModel> afterItems, DiffAction insertCallback, DiffAction removeCallback, DiffAction updateCallback, DiffLevel level)
        {
            // Group becomes Item and Item becomes None, so the recursion goes exactly one level
            // below groups.
            DiffLevel nextLevel = (DiffLevel)((int)level + 1);
            int beforeItemCount = beforeItems.Count;
            int afterItemCount = afterItems.Count;

            // Head and tail runs match items by menu ID only. Matched pairs are later compared
            // with IsSame, which can still find a change and cause an update notification.
            int commonHeadLength = ExternalClass.FindCommonHeadLength(beforeItems, afterItems, (tile1, tile2) => tile1.IsSameVMMenuID(tile2));
            int commonTailLength = ExternalClass.FindCommonTailLength(beforeItems, afterItems, (tile1, tile2) => tile1.IsSameVMMenuID(tile2));
            // Logs both lists in detail only when they differ beyond the common head, that is,
            // when positions will change.
            if (commonHeadLength != beforeItemCount || beforeItemCount != afterItemCount)
            {
                CommonUtil.PrintfLongStrArr("ExecuteDiff",
                    new string[] {
                        "   before", ExternalClass.Describe(beforeItems),
                        "   after", ExternalClass.Describe(afterItems),
                        "   Keeping head", ExternalClass.Describe(beforeItems, 0, commonHeadLength),
                        "   Keeping tail", ExternalClass.Describe(beforeItems, beforeItems.Count - commonTailLength, commonTailLength),
                        "   beforeid", string.Join("|", beforeItems.Select(t => t.MenuID).ToList()),
                        "   afterid", string.Join("|", afterItems.Select(t => t.MenuID).ToList())
                    },
                    LongStrPrintType.Debug
                );
            }

            // Keeping head items
            for (int beforeIndex = 0; beforeIndex < commonHeadLength; beforeIndex++)
            {
                // Every loop checks the pause state before each notification. A pause makes this
                // call return at once; a group-level caller then stops at its own next check, and
                // no rollback is done.
                if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
                {
                    FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                    return;
                }
                if (!beforeItems[beforeIndex].IsSame(afterItems[beforeIndex]))
                {
                    CommonUtil.PrintfLongStrArr("ExecuteDiff Replacing", new string[] {
                        "   Replacing", beforeItems[beforeIndex].ToString(),
                        "   With", afterItems[beforeIndex].ToString()
                    }, LongStrPrintType.Debug);
                    childrenChangedAfterOnNotify = true;
                    updateCallback(afterItems[beforeIndex], beforeIndex);
                }
                // Each kept head position is compared at item level using the same index before
                // and after, since the head does not shift.
                RecursiveDiff(beforeIndex, beforeIndex, nextLevel);
            }

            // Update remaining minimal set
            if(beforeItemCount == commonHeadLength && beforeItemCount == afterItemCount)
            {
                // Nothing more to do
                return;
            }
            // Shrinking or same size with changes: the middle slots that exist in both lists are
            // reported as updates, then the leftover old slots are removed. For example, before A
            // B C D and after A X D, with a head and tail of 1: index 1 is updated to X, then
            // index 2 (C) is removed.
            if(beforeItemCount >= afterItemCount)
            {
                // Result: n -> 0 : simple count decrease in both cases
                // Result: n -> m : insert/update until m - commonTailLength
                for (int index = commonHeadLength; index < afterItemCount - commonTailLength; index++)
                {
                    if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
                    {
                        FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                        return;
                    }
                    CommonUtil.PrintfLongStrArr("ExecuteDiff Replacing", new string[] {
                        "   Replacing", beforeItems[index].ToString(),
                        "   With", afterItems[index].ToString()
                    }, LongStrPrintType.Debug);
                    childrenChangedAfterOnNotify = true;
                    updateCallback(afterItems[index], index);
                    RecursiveDiff(index, index, nextLevel);
                }
                // Removes from the highest index down, so the indices still to be removed do not
                // shift under earlier removals. The loop stops at afterItemCount -
                // commonTailLength, the first slot the tail will occupy.
                for(int index = beforeItemCount - commonTailLength - 1; index >= afterItemCount - commonTailLength; index--)
                {
                    if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
                    {
                        FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                        return;
                    }
                    CommonUtil.PrintfLongStrArr("ExecuteDiff Removing", new string[] {
                        "   Removing", beforeItems[index].ToString()
                    }, LongStrPrintType.Debug);
                    childrenChangedAfterOnNotify = true;
                    removeCallback(null, index);
                }
            }
            else
            {
                // Growing: the old middle slots become updates, then new slots are inserted after
                // them. For example, before A B and after A X Y B, with a head and tail of 1:
                // there are no updates, X is inserted at 1 and Y at 2, and B is then checked at
                // old index 1 against new index 3.
                for (int index = commonHeadLength; index < beforeItemCount - commonTailLength; index++)
                {
                    if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
                    {
                        FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                        return;
                    }
                    CommonUtil.PrintfLongStrArr("ExecuteDiff Replacing", new string[] {
                        "   Replacing", beforeItems[index].ToString(),
                        "   With", afterItems[index].ToString()
                    }, LongStrPrintType.Debug);
                    childrenChangedAfterOnNotify = true;
                    updateCallback(afterItems[index], index);
                    RecursiveDiff(index, index, nextLevel);
                }
                // Inserts in ascending order at the new-list indices, so each insert sits directly
                // after the one before it.
                for(int index = beforeItemCount - commonTailLength; index < afterItemCount - commonTailLength; index++)
                {
                    if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
                    {
                        FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                        return;
                    }
                    CommonUtil.PrintfLongStrArr("ExecuteDiff Inserting", new string[] {
                        "   Inserting", afterItems[index].ToString(),
                        "   to", index.ToString()
                    }, LongStrPrintType.Debug);
                    childrenChangedAfterOnNotify = true;
                    // Inserted groups get no item-level RecursiveDiff here. Their items reach
                    // listeners only through the group's own notification.
                    insertCallback(afterItems[index], index);
                }
            }

            // Keeping tail items
            for (int count = commonTailLength; count > 0; count--)
            {
                if ((CurrentState.CurrentMode == AppStatus.ContextManager_Pause) && (RootTile.MenuID != "searchpage"))
                {
                    FSLogger.Info("Already Pause [%s1]!", RootTile.MenuID);
                    return;
                }
                FSLogger.Info("%d1, %d2, %d3, %d4, %d5", beforeItems.Count, beforeItemCount, afterItems.Count, afterItemCount, count);
                if (!beforeItems[beforeItemCount - count].IsSame(afterItems[afterItemCount - count]))
                {
                    CommonUtil.PrintfLongStrArr("ExecuteDiff Replacing", new string[] {
                        "   Replacing", beforeItems[beforeItemCount - count].ToString(),
                        "   With", afterItems[afterItemCount - count].ToString()
                    }, LongStrPrintType.Debug);
                    childrenChangedAfterOnNotify = true;
                    updateCallback(afterItems[afterItemCount - count], afterItemCount - count);
                }
                // The tail's item diff passes separate before and after indices, because a group
                // in the tail may have moved position.
                RecursiveDiff(beforeItemCount - count, afterItemCount - count, nextLevel);
            }
        }

        /// <summary>
        /// Linear search by menu ID across all groups that returns the first match. It returns null
        /// when the tile is not present, which OnItemDataChanged treats as nothing to update.
        /// </summary>
        private Position FindTilePosition(NSTile tile)
        {
            for (int groupIndex = 0; groupIndex < items.Count; groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < items[groupIndex].Count; itemIndex++)
                {
                    if (items[groupIndex][itemIndex].Tile.MenuID == tile.MenuID)
                    {
                        return new Position(groupIndex, itemIndex);
                    }
                }
            }
            return null;
        }

        private void NotifyReset()
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelReset));
        }

        /// <summary>
        /// The insert, remove and update helpers all send PageViewModelEventArgs that carry only
        /// the event type, the tile and the indices. The remove helpers pass no tile, and the group
        /// helpers pass no item index.
        /// </summary>
        private void NotifyInsertChild(NSTileViewModel tile, int groupIndex, int itemIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelInsertItem, null, null, null, tile, null, groupIndex, itemIndex));
        }

        private void NotifyInsertGroup(NSTileViewModel tile, int groupIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelInsertGroup, null, null, null, tile, null, groupIndex));
        }

        private void NotifyRemoveChild(int groupIndex, int itemIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelRemoveItem, null, null, null, null, null, groupIndex, itemIndex));
        }

        private void NotifyRemoveGroup(int groupIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelRemoveGroup, null, null, null, null, null, groupIndex));
        }

        private void NotifyUpdateChild(NSTileViewModel tile, int groupIndex, int itemIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelUpdateItem, null, null, null, tile, null, groupIndex, itemIndex));
        }

        private void NotifyUpdateGroup(NSTileViewModel tile, int groupIndex)
        {
            Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ViewModelUpdateGroup, null, null, null, tile, null, groupIndex));
        }
    }
}
