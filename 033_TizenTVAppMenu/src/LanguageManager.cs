/*
 * Refreshes the language-dependent strings of menu items: display name, help text, value and
 * description. It works either synchronously for one page and its children, or on a background
 * task for every row of the DB cache. For each item, GetUpdateType builds a bit mask of the fields
 * that are currently non-blank. UpdateLanguageForNode then fetches fresh strings for just those
 * fields from DataProvider, writes them into the tile list and returns a MenuDataNode that the
 * caller stores in DataDBCache. The background pass shares static task, token-source and stop-flag
 * state, so starting a new full update cancels the previous one. DataCommandArgs pairs a command
 * type with an ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;

#pragma warning disable RCS1102

namespace Tizen.TV.App.Menu
{
    internal class LanguageManager : SingletonObj
    {
        /// <summary>
        /// Static, so it is shared by every instance; this class only reads it to log its Id and
        /// Status.
        /// </summary>
        private static Task languageTask = null;
        /// <summary>
        /// Token source of the latest full update; StopPreviousLanguageTask cancels it.
        /// </summary>
        private static CancellationTokenSource languageTaskCTS = null;
        /// <summary>
        /// True once the current token source has been cancelled, so Cancel runs at most once per
        /// started task; UpdateLanguageForAll sets it back to false for each new task.
        /// </summary>
        private static bool languageStop = false;

        /// <summary>
        /// Static, so after the first Stop on any instance, later Stop calls (including those from
        /// finalizers) only log.
        /// </summary>
        private static bool destroyed = false;

        public LanguageManager()
        {
        }

        /// <summary>
        /// Collecting an instance cancels a running full update unless Stop has already run.
        /// </summary>
        ~LanguageManager()
        {
            Stop();
        }

        public override void Stop()
        {
            FSLogger.Info("Stop");
            if (destroyed)
            {
                FSLogger.Info("Already destroyed");
                return;
            }
            destroyed = true;


            StopPreviousLanguageTask();
        }


        /// <summary>
        /// Runs on the caller's thread and clears the ready flag first. Returns the page ID
        /// followed by its child IDs, or null when the page itself could not be updated.
        /// </summary>
        public List<string> UpdateLanguageForPage(string menuID)
        {
            BoostControl.Instance.StartBoostForData();

            InitLanguageReadyFlag();

            return UpdatePageLanguage(menuID);
        }

        /// <summary>
        /// Returns at once; the work runs on a thread-pool task. IDs listed in updatedList are
        /// skipped during the full pass.
        /// </summary>
        public void UpdateLanguageForAll(DataCommand commandType, List<string> updatedList = null)
        {
            FSLogger.Info("Update Language For All");
            InitLanguageReadyFlag();

            // Must come before the new token source is created, because afterwards languageTaskCTS
            // no longer refers to the old task's source.
            StopPreviousLanguageTask();
            languageTaskCTS = new CancellationTokenSource();
            var cancelToken = languageTaskCTS.Token;
            // Re-arms StopPreviousLanguageTask so a later Stop or full update can cancel this
            // task.
            languageStop = false;

            // The token passed to Task.Run only prevents the task from starting; once running,
            // cancellation is checked only inside UpdateLanguageInDBCache.
            languageTask = Task.Run(() =>
            {
                try
                {
                    //Wait until the CacheReady flag value goes to true
                    CheckIfCacheReady();
                    // Cleared again after the wait, so a Ready value set while waiting does not
                    // carry into this pass.
                    InitLanguageReadyFlag();
                    FSLogger.Info("Start languagetask");

                    var ret = UpdateLanguageInDBCache(cancelToken, updatedList);
                    // Ready becomes true only when the pass ran to the end without being
                    // cancelled.
                    if (ret == true)
                    {
                        StateMachine.LanguageStatus.Ready = true;
                    }

                    FSLogger.Error($"Complete languagetask ret {ret} command {commandType.ToString()}");
                    // The page refresh and hiding of the loading view happen only for the
                    // UpdateLanguage command. They are posted through FSEventManager at PRIORITY_1
                    // rather than run on this worker thread.
                    if ((ret == true) && (commandType == DataCommand.UpdateLanguage))
                    {
                        FSLogger.Error("command " + commandType.ToString() + " hide loading");
                        FSEventManager.Send(
                            new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
                            {
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdateAllPagesInStack, null);
                                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.HideLoading, true);
                            }
                            ),
                            null,
                            FSEventManager.Priority.PRIORITY_1
                                );
                    }

                    // Runs even when the pass was cancelled or returned false, but not when an
                    // exception was thrown earlier.
                    Singleton<DataManager>.GetInstance().ClearSubListDataSaveInMemory();
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed, so the task itself never ends faulted.
                    FSLogger.Error(ex.ToString());
                }

            }, languageTaskCTS.Token);
            FSLogger.Error($"Start languagetask {languageTask?.Id}");
        }

        public static void InitLanguageReadyFlag()
        {
            StateMachine.LanguageStatus.Ready = false;
            FileUtil.RemoveFile(ConfigFile.LANGUAGE_READY_FLAG);
        }

        /// <summary>
        /// Polls every 100 ms, at most 400 times (about 40 s), then continues whether or not the
        /// cache became ready. Returns true if it waited at least once; the caller ignores the
        /// result.
        /// </summary>
        private bool CheckIfCacheReady()
        {
            var retry_count = 0;
            var isWait = false;
            while (DataDBCache.CacheReady == false && retry_count < 400)
            {
                isWait = true;
                retry_count++;
                // Blocks the current thread-pool thread during each wait.
                Task.Delay(100).Wait();
                FSLogger.Info($"start wait CacheReady {DataDBCache.CacheReady} retry {retry_count}");
            }

            return isWait;
        }


        /// <summary>
        /// A no-op when the current source was already cancelled; languageTaskCTS may be null
        /// before the first full update.
        /// </summary>
        private static void StopPreviousLanguageTask()
        {
            if (languageStop == false)
            {
                FSLogger.Error($"Stop languagetask {languageTask?.Id} {languageTask?.Status}");
                languageTaskCTS?.Cancel();
                languageStop = true;
            }
        }

        /// <summary>
        /// Example: page "A" with children "B" and "C" returns ["A","B","C"]. A failure on a child
        /// is ignored, and that child is still listed.
        /// </summary>
        private List<string> UpdatePageLanguage(string menuID)
        {
            FSLogger.Info("update page " + menuID);

            if (UpdateLanguageForUINode(menuID) == false)
            {
                FSLogger.Error("Cannot update page for " + menuID);
                return null;
            }

            List<string> updatedItemList = new List<string>();
            updatedItemList.Add(menuID);

            var childIDList = Singleton<DataManager>.GetInstance().GetChildMenuIDListFromTileChildrenMap(menuID);
            // A null child list means only the page ID is returned.
            if (childIDList == null)
                return updatedItemList;

            FSLogger.Info("Update child items LanguageForNode " + menuID);
            foreach (var child in childIDList)
            {
                UpdateLanguageForUINode(child);
            }

            updatedItemList.AddRange(childIDList);

            FSLogger.Error("complete update " + menuID);
            return updatedItemList;
        }

        /// <summary>
        /// Each changed row is written to the in-memory cache at once, and all of them are written
        /// to the DB in one batch at the end. On cancellation it returns false before the DB write
        /// and before StopForData, while the cache entries already updated stay changed.
        /// </summary>
        private bool UpdateLanguageInDBCache(CancellationToken cancelToken, List<string> updatedList)
        {
            BoostControl.Instance.StartBoostForData();

            var result = Singleton.Resolve<DataDBCache>().GetAllSimpleList();
            List<MenuDataNode> updateMenuDataList = new List<MenuDataNode>();

            if (result != null)
            {
                foreach (var row in result)
                {
                    FSLogger.Debug("update language for " + row.strCurrentMenuID + " DisplayName " + row.strDisplayName);

                    // Items already refreshed by the caller are not fetched again.
                    if ((updatedList != null) && (updatedList.Contains(row.strCurrentMenuID)))
                    {
                        FSLogger.Info("Already update language for " + row.strCurrentMenuID);
                        continue;
                    }
                    else
                    {
                        var updateType = GetUpdateType(row.strCurrentMenuID, row.strDisplayName, row.strHelpText,
                            row.strItemDisplayValue, row.strItemValue, row.strDescription);

                        // Zero means a terms item or all fields blank, so nothing is fetched.
                        if (updateType > 0)
                        {
                            var one = UpdateLanguageForNode(row.strCurrentMenuID, null, updateType);
                            if (one != null)
                            {
                                updateMenuDataList.Add(one);

                                Singleton.Resolve<DataDBCache>().UpdateItemDisplayStringInCache(one);

                                // Cancellation is checked only after a successful node update,
                                // plus once after the loop.
                                if (cancelToken.IsCancellationRequested)
                                {
                                    FSLogger.Error("Cancelled languagetask");
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            if (cancelToken.IsCancellationRequested)
            {
                FSLogger.Error("Cancelled languagetask");
                return false;
            }

            Singleton.Resolve<DataDBCache>().UpdateListDisplayStringInDB(updateMenuDataList);

            FSLogger.Info("complete");

            BoostControl.Instance.StopForData();

            return true;
        }

        /// <summary>
        /// Returns false only for an empty ID or a missing tile. It returns true when nothing
        /// needed updating, and also when the node update failed.
        /// </summary>
        private bool UpdateLanguageForUINode(string menuID)
        {
            FSLogger.Info("update for UI " + menuID);
            if (string.IsNullOrEmpty(menuID))
                return false;

            var tile = Singleton<DataManager>.GetInstance().GetTile(menuID);
            if (tile == null)
            {
                FSLogger.Error("cannot find " + menuID);
                return false;
            }

            FSLogger.Debug("update language for " + menuID + " DisplayName " + tile.title);
            // A blank tile title falls back to the display name in the UI data.
            int updateType = GetUpdateType(menuID, string.IsNullOrWhiteSpace(tile.title) ? tile.UIData?.strDisplayName : tile.title,
                tile.HelpData?.strHelpText, tile.UIData?.strItemDisplayValue, tile.UIData?.strItemValue, tile.HelpData?.strDescription);

            if (updateType <= 0)
                return true;

            MenuDataNode one = UpdateLanguageForNode(menuID, tile, updateType);
            if (one != null)
                Singleton.Resolve<DataDBCache>().UpdateItemDisplayString(one);

            return true;
        }

        /// <summary>
        /// Fields not selected by the mask stay empty strings and are passed on as such, both to
        /// UpdateDisplayStringInTileList and in the returned node. tile is null on the full-pass
        /// path. Any exception yields null.
        /// </summary>
        private MenuDataNode UpdateLanguageForNode(string menuID, NSTile tile, int updateType)
        {
            try
            {
                string displayName = string.Empty;
                string helpText = string.Empty;
                string displayValue = string.Empty;
                string itemValue = string.Empty;
                string description = string.Empty;

                if (NeedUpdateDisplayName(updateType) == true)
                {
                    FSLogger.Debug("get displayname " + menuID);
                    Singleton<DataProvider>.GetInstance().GetItemDisplayName(menuID, ref displayName);
                }

                if (NeedUpdateHelpText(updateType) == true)
                {
                    FSLogger.Debug("get helptext " + menuID);
                    Singleton<DataProvider>.GetInstance().GetItemHelpText(menuID, ref helpText);
                }

                if (NeedUpdateValue(updateType) == true)
                {
                    FSLogger.Debug("get value " + menuID);
                    Singleton<DataProvider>.GetInstance().GetItemValue(menuID, ref displayValue, ref itemValue);
                }

                if (NeedUpdateDescription(updateType) == true)
                {
                    FSLogger.Debug("get description " + menuID);
                    Singleton<DataProvider>.GetInstance().GetItemDescriptionText(menuID, ref description);
                }

                FSLogger.Info("start to update tile " + menuID);

                Singleton<DataManager>.GetInstance().UpdateDisplayStringInTileList(menuID, tile, displayName, helpText, displayValue,
                    itemValue, description);

                return new MenuDataNode()
                {
                    strCurrentMenuID = menuID,
                    strDisplayName = displayName,
                    strHelpText = helpText,
                    strItemDisplayValue = displayValue,
                    strItemValue = itemValue,
                    strDescription = description
                };
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Single-bit flags combined by GetUpdateType; adding each flag at most once gives the same
        /// result as OR.
        /// </summary>
        private static readonly int UPDATE_DISPLAYNAME = 0x01;
        private static readonly int UPDATE_HELPTEXT = 0x02;
        private static readonly int UPDATE_VALUE = 0x04;
        private static readonly int UPDATE_DESCRIPTION = 0x08;

        /// <summary>
        /// Example: displayName "Picture", blank help text, itemValue "1" and null description give
        /// 0x01 + 0x04 = 5. IDs with the terms prefix always give 0.
        /// </summary>
        private int GetUpdateType(string menuID, string displayName, string helpText, string itemDisplayValue, string itemValue, string description)
        {
            int ret = 0;

            if (menuID.StartsWith(CommonData.TermsItemMenuIDPrefix))
            {
                FSLogger.Debug(menuID + " not change for language");
                return ret;
            }

            if (string.IsNullOrWhiteSpace(displayName) == false)
                ret += UPDATE_DISPLAYNAME;

            if (string.IsNullOrWhiteSpace(helpText) == false)
                ret += UPDATE_HELPTEXT;

            // One flag covers both value strings, because GetItemValue fills both in a single
            // call.
            if ((string.IsNullOrWhiteSpace(itemDisplayValue) == false) || (string.IsNullOrWhiteSpace(itemValue) == false))
                ret += UPDATE_VALUE;

            if (string.IsNullOrWhiteSpace(description) == false)
                ret += UPDATE_DESCRIPTION;

            return ret;
        }

        /// <summary>
        /// Each NeedUpdate helper tests one bit; for example, 5 &amp; 0x01 is non-zero, so the
        /// display name is fetched.
        /// </summary>
        private bool NeedUpdateDisplayName(int type)
        {
            if ((type & UPDATE_DISPLAYNAME) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// With a mask of 5, 5 &amp; 0x02 is 0, so no help text is fetched.
        /// </summary>
        private bool NeedUpdateHelpText(int type)
        {
            if ((type & UPDATE_HELPTEXT) > 0)
                return true;

            return false;
        }

        private bool NeedUpdateValue(int type)
        {
            if ((type & UPDATE_VALUE) > 0)
                return true;

            return false;
        }

        private bool NeedUpdateDescription(int type)
        {
            if ((type & UPDATE_DESCRIPTION) > 0)
                return true;

            return false;
        }
    }

    /// <summary>
    /// Holds a command type and an ID.
    /// </summary>
    public class DataCommandArgs
    {
        public DataCommand CommandType;
        public string CommandID;

        public DataCommandArgs(DataCommand commandType, string commandID)
        {
            CommandType = commandType;
            CommandID = commandID;
        }

        /// <summary>
        /// An overload, not an override of object.Equals, so code relying on default equality does
        /// not call it. Two instances match when both fields are equal, with string == comparing
        /// values ordinally; a null argument gives false.
        /// </summary>
        public bool Equals(DataCommandArgs args)
        {
            if (args == null)
                return false;

            return (this.CommandType == args.CommandType && this.CommandID == args.CommandID);
        }
    }
}
