/*
 * Runs one background worker that empties a shared queue of menu data commands, woken by a
 * counting semaphore. Callers add work through InsertDataUpdateCommand, which filters,
 * deduplicates and orders commands under a lock on the list and then releases the semaphore once.
 * The worker wakes, takes commands from the front until the list is empty, and sends each one by
 * type to the data, provider or language managers. Results reach listeners through callbacks
 * posted with FSEventManager that raise menuDataListUpdated. Initialize starts the thread; Finish
 * sets escape, releases the semaphore and interrupts the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Linq;
using System.Globalization;

namespace Tizen.TV.App.Menu
{
    public class LazyDataCommandTask
    {
        /// <summary>
        /// Guards Initialize so that only the first call starts the worker thread.
        /// </summary>
        private static bool flag = false;
        /// <summary>
        /// Set by Finish; the worker checks it after each wake and before each command.
        /// </summary>
        private static bool escape = false;
        /// <summary>
        /// Page IDs for which an incoming UpdatePageDataAuto is queued as UpdatePageDataEnable
        /// instead; UpdatePageIDList replaces the whole list.
        /// </summary>
        private static List<string> listPageIDs = new List<string>();
        /// <summary>
        /// Pending commands, with index 0 as the next one to run; every read and write happens
        /// under lock(listCommand).
        /// </summary>
        private static List<DataCommandArgs> listCommand = new List<DataCommandArgs>();
        /// <summary>
        /// Starts at 0 with a maximum of 200. Each accepted insert releases one count, and a
        /// release past the maximum throws. The worker empties the whole list per wake, so any
        /// leftover counts only cause empty passes.
        /// </summary>
        private static readonly Semaphore sem = new Semaphore(0, 200);
        private static global::System.Threading.Thread taskThread = null;
        public static MenuDataListUpdated menuDataListUpdated;

        /// <summary>
        /// Returns true only on the call that starts the thread, and false on every later call.
        /// </summary>
        public static bool Initialize()
        {
            if (flag)
                return false;

            flag = true;

            taskThread = new Thread(new ParameterizedThreadStart((_) =>
            {
                LazyMainLoop();
            }))
            {
                Name = "MenuTaskThread"
            };
            taskThread.Start();

            return true;
        }

        ~LazyDataCommandTask()
        {

        }

        /// <summary>
        /// escape is set before Release so the woken worker sees it and stops; Interrupt breaks a
        /// wait or a blocking call already in progress.
        /// </summary>
        public static void Finish()
        {
            FSLogger.Info("start");
            try
            {
                escape = true;
                sem.Release();
                taskThread?.Interrupt();
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
            FSLogger.Info("end");
        }

        /// <summary>
        /// The outer loop runs once per semaphore count, and the inner loop drains the list until
        /// it is empty or escape is set.
        /// </summary>
        private static void LazyMainLoop()
        {
            FSThread.SetName("SettingDataLazyThread");
            try
            {
                // WaitOne without a timeout only returns true, so this loop ends through break,
                // return or an exception.
                while (sem.WaitOne())
                {
                    if (escape == true)
                    {
                        FSLogger.Error("Stopped");
                        break;
                    }

                    bool dataListEmpty = false;
                    while (dataListEmpty == false)
                    {
                        if (escape == true)
                        {
                            FSLogger.Error("Stopped");
                            break;
                        }

                        DataCommandArgs command = null;
                        // Only the dequeue is under the lock, and the long syncs below run outside
                        // it, so inserts are not blocked while a command is processed.
                        lock (listCommand)
                        {
                            if (listCommand.Count <= 0)
                            {
                                dataListEmpty = true;
                                break;
                            }

                            command = listCommand[0];
                            listCommand.RemoveAt(0);

                            FSLogger.InfoC("HandleDataUpdateCommand  %s1  MenuID: %s2 Count: %d1", listCommand.Count, FSLogger.GetEnumName(command.CommandType), command.CommandID);
                        }

                        using (new CheckTime($"Working...{command.CommandType} / {command.CommandID}"))
                        {
                            try
                            {
                                switch (command.CommandType)
                                {
                                    case DataCommand.UpdatePageData:
                                        UpdataPageData(command.CommandType, command.CommandID);
                                        break;
                                    case DataCommand.UpdatePageDataAuto:
                                        // UpdatePageDataAuto passes false as the second argument,
                                        // while UpdatePageDataEnable and UpdataPageData pass true,
                                        // the enable-state sync described in UpdataPageData.
                                        DataManager.GetInstance().SyncPageData(command.CommandID, false, true);
                                        FSLogger.Info("Complete UpdatePageDataAuto");
                                        break;
                                    case DataCommand.UpdatePageDataEnable:
                                        DataManager.GetInstance().SyncPageData(command.CommandID, true, true);
                                        FSLogger.Info("Complete UpdatePageDataEnable");
                                        break;
                                    case DataCommand.UpdatePageDataAll:
                                        DataManager.GetInstance().InitDatabaseForAll();
                                        break;
                                    case DataCommand.UpdateSpeakerList:
                                        // CommandID must be integer text here; otherwise the
                                        // FormatException goes to the catch below, is logged, and
                                        // the worker moves on to the next command.
                                        int id = int.Parse(command.CommandID, CultureInfo.InvariantCulture);
                                        DataProvider.GetInstance().UpdateSpeaker(id);

                                        String currentMenuId = CurrentState.CurrentPageMenuID;
                                        FSLogger.InfoC("%s1", currentMenuId);

                                        // Only the two sound pages are resynced and announced; on
                                        // other pages this command just updates the speaker data.
                                        if (currentMenuId == "soundoutput" || currentMenuId == "sound")
                                        {
                                            DataManager.GetInstance().SyncPageData(currentMenuId);
                                            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(unused =>
                                            {
                                                // command is declared inside the inner loop, so each
                                                // posted callback keeps the command it was created
                                                // for.
                                                menuDataListUpdated?.Invoke(currentMenuId, command.CommandType);
                                            }), null);
                                        }
                                        break;
                                    case DataCommand.UpdateLanguage:
                                        // The named page is translated first, and the returned
                                        // menu ID list is then passed to the update for all pages.
                                        var menuIdList = Singleton.Resolve<LanguageManager>().UpdateLanguageForPage(command.CommandID);
                                        Singleton.Resolve<LanguageManager>().UpdateLanguageForAll(command.CommandType, menuIdList);
                                        break;
                                    case DataCommand.UpdateLanguageForData:
                                        Singleton.Resolve<LanguageManager>().UpdateLanguageForAll(command.CommandType);
                                        FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((_) =>
                                        {
                                            RecentDataManager.GetInstance().UpdateRecentName();
                                            Singleton.Resolve<SuggestionManager>().OnLanguageChanged();
                                            SearchRecentManager.GetInstance().ResetRecentData();
                                        }), null);
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                // Walks the exception and its InnerException chain. If a
                                // ThreadInterruptedException appears anywhere, for example wrapped
                                // inside another exception, the worker thread returns and stops.
                                // Any other failure is logged, and continue moves on to the next
                                // queued command.
                                var interruptOccurred = true;
                                for (Exception _ = e; _ != null; _ = _.InnerException)
                                {
                                    if (_ is ThreadInterruptedException)
                                    {
                                        interruptOccurred = false;
                                        FSLogger.Info("ThreadInterruptedException");
                                        FSLogger.Info(e.ToString());
                                        return;
                                    }
                                }
                                if (interruptOccurred)
                                {
                                    FSLogger.Exception(e);
                                    continue;
                                }
                            }
                        }

                    }
                }
            }
            catch (ThreadInterruptedException e)
            {
                // Reached when the interrupt arrives outside the per-command try, for example
                // while blocked in WaitOne; the thread then ends.
                FSLogger.Info("ThreadInterruptedException");
                FSLogger.Info(e.ToString());
            }

        }

        /// <summary>
        /// Clears FirstRender, syncs the page, refreshes suggestions when the page is mainmenu, and
        /// then posts the update notification.
        /// </summary>
        private static void UpdataPageData(DataCommand commondType, string commondID)
        {
            StateMachine.UIStatus.FirstRender = false;
            // The items are synced with their enable states (an item built without them reads as disabled).
            DataManager.GetInstance().SyncPageData(commondID, true);
            var updateID = commondID;
            if (updateID == "mainmenu")
            {
                FSLogger.Info("Update Suggestion");
                Singleton.Resolve<SuggestionManager>().UpdateForFirstPageUpdate();
            }
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(unused =>
            {
                menuDataListUpdated?.Invoke(updateID, commondType);
            }), null);
        }


        /// <summary>
        /// Rejects empty IDs and two specific ignored cases, drops duplicates, picks a queue
        /// position, and releases the semaphore once per accepted command.
        /// </summary>
        public static void InsertDataUpdateCommand(DataCommandArgs command)
        {
            if (string.IsNullOrEmpty(command.CommandID))
            {
                FSLogger.ErrorC("Error CommandID");
                return;
            }

            if (command.CommandID == "soundoutput_1000")
            {
                FSLogger.ErrorC("no soundoutput_1000 page");
                return;
            }

            if (command.CommandID == "searchpage" && command.CommandType == DataCommand.UpdatePageData)
            {
                FSLogger.Error("no need to update searchpage");
                return;
            }

            lock (listCommand)
            {
                // Same command cannot be inserted.
                if (listCommand.Find(o => o.Equals(command)) != null)
                {
                    FSLogger.ErrorC("Same Command already be exist at command List, ignore this item! [%s1]", command.CommandID);
                    return;
                }

                // && binds tighter than ||, so this reads as (Auto for the root menu) or
                // UpdatePageDataAll. In either case every queued Auto and UpdateLanguageForData
                // command is removed before the new one is added.
                if (command.CommandType == DataCommand.UpdatePageDataAuto && command.CommandID == CommonData.RootMenuID || command.CommandType == DataCommand.UpdatePageDataAll)
                {
                    // Remove same type item in the list
                    listCommand.RemoveAll(o => o.CommandType == DataCommand.UpdatePageDataAuto);
                    listCommand.RemoveAll(o => o.CommandType == DataCommand.UpdateLanguageForData);
                }

                // Auto commands for listed pages go to the front as Enable commands. Auto, All and
                // UpdateLanguageForData commands go to the back, and all others go to the front.
                // Example: starting from [Auto a], inserting UpdatePageData b gives [b, Auto a],
                // and then inserting UpdateLanguage c gives [c, b, Auto a].
                if (listPageIDs.Contains(command.CommandID) && command.CommandType == DataCommand.UpdatePageDataAuto)
                {
                    listCommand.Insert(0, new DataCommandArgs(DataCommand.UpdatePageDataEnable, command.CommandID));
                }
                else if (command.CommandType == DataCommand.UpdatePageDataAuto || command.CommandType == DataCommand.UpdatePageDataAll || command.CommandType == DataCommand.UpdateLanguageForData)
                {
                    listCommand.Add(command);
                }
                else
                {
                    listCommand.Insert(0, command);
                }

                FSLogger.InfoC("InsertDataUpdateCommand  %s1  MenuID: %s2 Count: %d1", listCommand.Count, FSLogger.GetEnumName(command.CommandType), command.CommandID);
            }

            // Released outside the lock. If the count is already at its maximum, the exception is
            // logged and the queued command waits for a later wake.
            try
            {
                sem.Release();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Clear empties the list object passed by the previous caller before the new caller's list
        /// is stored by reference. Later changes the caller makes to that list are therefore seen
        /// by InsertDataUpdateCommand.
        /// </summary>
        public static void UpdatePageIDList(List<string> pageIDs)
        {
            listPageIDs.Clear();
            listPageIDs = pageIDs;

            foreach (var id in listPageIDs)
            {
                FSLogger.ErrorC("UpdatePageIDList [%s1]", id);
            }
        }
    }
}
