/*
 * Sets up a media content view: the constructor builds the view model and its helper utility,
 * subscribes handlers to named EventMediator events and, when the mount type is "HRS", registers a
 * storage-disconnect receiver and a metadata callback. A 10-second refresh timer polls the current
 * directory on a worker task. Each poll compares the directory's last write time and entry count
 * with values cached from earlier polls, and hands off to changeToMainUIThread only when both have
 * changed. The refreshEnd flag keeps one poll from starting while another is still running.
 * Thumbnail index parameters are collected into fileList, and a 300 ms delay timer is started on
 * folder-update events.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Linq;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.Components;
using MyContents;
using static Tizen.TV.Service.MyContents.Interop;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.Applications.Exceptions;

namespace Tizen.TV.Service.MyContents
{
    public partial class MCContentViewBase : IBaseView
    {
        protected BrowserView mainView = null;
        protected MCGridListView gridListView = null;

        public MCContentViewModel contentViewModel = null;

        protected MCSmartView SmartView;
        protected string storageId = "";
        /// <summary>
        /// This default is replaced in the constructor by MCGlobal's CurrentPath.
        /// </summary>
        protected string path = "/opt/media/USBDriveA";
        protected string contentType;
        protected bool isInEdit = false;
        protected string lastFolderId = "";

        private MCEditModeView editModeView;
        private MCContentBaseModel focusedItem;
        protected bool UHDContentFolder = false;
        protected string currentFolderName = "";
        public MCCommonDefine.EditType editType = MCCommonDefine.EditType.EDIT_TYPE_NONE;
        private int[] groupBorder = null;
        private long selTotalSize = 0;
        private int lastGroup = -1;
        private int lastIndex = -1;
        private string devicePath;
        private int recordingCount = 0;
        private int disableImageCount = 0;
        private MCDeviceModel device = null;
        private MCContentViewBaseUtility contentViewBaseUtility = null;
        public List<object> fileList = new List<object>();
        private bool artBreakFlag = false;
        string appInfor = "";
        private int selectCNArtCnt = 0;
        private static DateTime pageStartTime;

        private const long KB = 1024;
        private FileSystemWatcher fileSystemWatcher = null;
        /// <summary>
        /// timerDealy is created in onUpdateEachFolder and released in destroyDelayTimer;
        /// refreshTimer is created in startRefreshTimer and released in destroyRefreshTimer.
        /// </summary>
        private Timer timerDealy, delayForAwait, refreshTimer;
        /// <summary>
        /// Write time of the polled directory from an earlier refresh. It is updated whenever the
        /// new write time differs, whether or not a refresh follows.
        /// </summary>
        public DateTime lastWriteTime;
        public bool fileUpdating = false;

        /// <summary>
        /// Empty until the first poll, so the first poll always takes the path-changed branch and
        /// only records a baseline.
        /// </summary>
        public string lastPath = "";
        public global::System.IO.DirectoryInfo lastDirInfo = null;
        public global::System.IO.DirectoryInfo curDirInfo;
        public string curPath = "";
        public DateTime curWriteTime;
        private FileSystemInfo[] lastSystemInfos = null;
        private FileSystemInfo[] curfileSystem = null;
        /// <summary>
        /// Entry count from an earlier poll; it starts at 0 and is reassigned only when both the
        /// write time and the count have changed.
        /// </summary>
        private int lastCount = 0;
        private int curCount = 0;

        private Tizen.Applications.EventManager.EventReceiver receiver = null;
        private Interop.Hrs.HrsDelegateCallback hrsCB;
        /// <summary>
        /// True when no poll is running; processRefresh sets it to false on entry and back to true
        /// on exit.
        /// </summary>
        private bool refreshEnd = true;
        private bool oneBtnShow = false;
        private string CurrenFold = "";

        /// <summary>
        /// Built once from the mount path at construction, so a later change to MountPath does not
        /// update it.
        /// </summary>
        public string HiddenFolder = MCLaunchParamters.GetInstance().MountPath + "/Internal Storage";
        public bool sortChange = false;

        public MCContentViewBase()
        {
            StreamLineLog.Start(24, Interop.Streamline.AnnotateColor.Red, "ContentViewBase.construct");
            // contentType has no initializer, so it is still null here and the concatenation logs
            // it as empty.
            MCLogger.E("constructor content type: [" + contentType + "]");
            contentViewModel = new MCContentViewModel();
            path = MCGlobal.GetInstance().CurrentPath;
            MCLogger.E("... CurrentPath " + path);

            // The utility is given the same view model instance this view uses, so both work on
            // shared state.
            contentViewBaseUtility = new MCContentViewBaseUtility(contentViewModel);

            // Each constructed instance subscribes once; both "GridListViewReturnKey" and
            // "FootviewReturn" route to onReturn.
            EventMediator.On("ContentDataReady", onContentDataReady);
            EventMediator.On("EnterPtpFolder", onEnterPtPFolder);
            EventMediator.On("RequstThumbnail", onRequestThumbnail);
            EventMediator.On("RequstFolderThumbnail", OnRequestFolderThumbnail);
            EventMediator.On("ThumbnailDone", onThumbnailDone);
            EventMediator.On("SortChange", onSortIndex);
            EventMediator.On("GridListViewItemPress", onItemPress);
            EventMediator.On("LongPressDelete", onLongViewDeletePress);
            EventMediator.On("GridListViewReturnKey", onReturn);
            EventMediator.On("GridListViewPlaykey", onPlayKey);
            EventMediator.On("EnterMultiSelection", enterEdit);
            EventMediator.On("ExitMultiSelection", exitEdit);
            EventMediator.On("FootviewReturn", onReturn);
            EventMediator.On("PlaySelected", onPlaySelected);
            EventMediator.On("SelectAll", onSelectAll);
            EventMediator.On("DeleteSelected", onDeleteSelected);
            EventMediator.On("DeleteUpdate", onDeleteUpdate);
            EventMediator.On("SendToUSB", onSend);
            EventMediator.On("Refresh", onRefresh);
            EventMediator.On("GetItem", onGetItem);
            EventMediator.On("ResumeFromPlayer", onResumeFromPlayer);
            EventMediator.On("AddNewRecording", onAddNewRecording);
            EventMediator.On("SaveIndexForRequestThumbnail", onUpdateIndex);
            EventMediator.On("UpdateEachThumbnailInFirstLaunch", onUpdateEachFolder);
            EventMediator.On("PlayViceAfterSomeTime", playVoiceAfterLongPress);

            EventMediator.On("GetHrsMetaData", getHrsItemInfor);
            EventMediator.On("UpdateHrsThumbnail", updateHrsThumbnail);
            // The disconnect receiver and the metadata callback exist only for HRS mounts; for
            // other mounts hrsCB stays null.
            if (MCLaunchParamters.GetInstance().MountType == "HRS")
            {
                try
                {
                    registHrsDisconnectEvent();
                    MCLogger.E("new hrs CB");
                    // Stored in a field so the instance keeps hold of it; it forwards every
                    // argument unchanged to HrsMetaDataCallBack.
                    hrsCB = (error, index, path, contentId, duration, album, artist, genre, width, height, stitch_type, date, user_data) =>
                    {
                        HrsMetaDataCallBack(error, index, path, contentId, duration, album, artist, genre, width, height, stitch_type, date, user_data);
                    };
                }
                catch (Exception e)
                {
                    MCLogger.E("get hrs infor : " + e.Message + " ");
                }
            }
            MCLogger.E("end ");
        }

        private void registHrsDisconnectEvent()
        {
            try
            {
                MCLogger.E("");
                // The receiver is created on a thread-pool task. The surrounding try covers only
                // scheduling the task, so an exception thrown inside the lambda is not caught
                // there.
                Task.Run(() =>
                {
                    MCLogger.E("register event");
                    receiver = new Tizen.Applications.EventManager.EventReceiver("event.com.quavilor.tizen.hrs-agent.storage.storage_disconnected");
                    receiver.Received += hrsEventReceived;
                    MCLogger.E("register event end ");
                });
            }
            catch (Exception e)
            {
                MCLogger.E("regist hrs disconnect error: " + e.Message + " ");
            }
        }

        /// <summary>
        /// If the music player exists, an open popup is first closed through the router, then the
        /// player is told to exit. The whole app is asked to exit in every case.
        /// </summary>
        private void hrsEventReceived(object sender, Tizen.Applications.EventManager.EventManagerEventArgs e)
        {
            MCLogger.E("hrs disconnect");
            if (MCAppStatus.GetInstance().IsContentMusicPlayerExist)
            {
                if (MPMusicPlayerUtility.Instance.GetPopupShow())
                {
                    MCLogger.E("music popup exist");
                    MCRouter.GetInstance().Back();
                }
                MCLogger.E("hrs disconnect, to exist musicplayer");
                EventMediator.Trigger("ExitMusicplayer", null);
            }

            MCLogger.E("to exit mycontents because of bluetooth/wifi disconnected");
            EventMediator.Trigger("ExitMycontentsProcess", null);
        }

        public void startRefreshTimer()
        {
            MCLogger.E("");
            // Calling this again replaces the running timer instead of adding a second one.
            if (refreshTimer != null)
            {
                MCLogger.E("destroy exist timer");
                destroyRefreshTimer();
            }

            // The period is in milliseconds: 10000 ms polls every 10 seconds.
            int period = 10000;
            refreshTimer = new Timer((uint)period);
            MCLogger.E(" add timer 10s for refresh data");
            refreshTimer.Tick += refreshTick;
            refreshTimer.Start();
        }

        /// <summary>
        /// Returning true keeps the timer ticking; a tick that finds the previous poll unfinished
        /// is skipped rather than queued.
        /// </summary>
        private bool refreshTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E($"refreshEnd : {refreshEnd}");
            if (!refreshEnd)
            {
                MCLogger.E($"last refresh is not finished");
                return true;
            }

            // The directory I/O runs off the timer's thread. The lambda awaits nothing, so
            // processRefresh runs synchronously inside the task.
            Task.Run(async () =>
            {
                processRefresh();
            });

            MCLogger.E("end");
            return true;
        }

        /// <summary>
        /// Polls the current path and decides whether the grid needs new data, keeping the cached
        /// path, write time and count in step for the next tick.
        /// </summary>
        private void processRefresh()
        {
            //if data not changed, no need to refresh gridlist
            try
            {
                refreshEnd = false;

                MCLogger.E("Last path: " + lastPath);
                MCLogger.E($"last Count: {lastCount}");

                //get current path 
                String tempPath = MCGlobal.GetInstance().CurrentPath;
                MCLogger.E("tempPath: " + tempPath);

                if (!string.IsNullOrEmpty(tempPath))
                {
                    // Drops the "/Internal Storage" segment, so a path like mount + "/Internal
                    // Storage/Photos" becomes mount + "/Photos". If tempPath is empty, curPath
                    // keeps its previous value.
                    curPath = tempPath.Replace("/Internal Storage", "");
                }
                MCLogger.E("... hrs curPath : " + curPath);

                // The first poll, or a poll after the path changed, goes to the else branch and
                // only records a baseline.
                if (!string.IsNullOrEmpty(lastPath) && lastPath.Equals(curPath))
                {
                    //Last refresh path is same as current path
                    MCLogger.E("new directory info");
                    curDirInfo = new global::System.IO.DirectoryInfo(curPath);
                    MCLogger.E("new directory end");
                    // If the directory is missing, GetFileSystemInfos throws and the catch below
                    // logs it; curCount then keeps its previous value.
                    curfileSystem = curDirInfo?.GetFileSystemInfos();
                    if (curfileSystem != null)
                    {
                        curCount = curfileSystem.Length;
                        MCLogger.E($"curret path file count: {curCount}");
                    }

                    if (curDirInfo != null)
                    {
                        curWriteTime = curDirInfo.LastWriteTime;
                        MCLogger.E($"curDirInfo.CreationTime: {curDirInfo.CreationTime}");
                        MCLogger.E($"curDirInfo.LastWriteTime: {curDirInfo.LastWriteTime}");
                    }
                    if (lastDirInfo != null)
                    {
                        MCLogger.E($"lastDirInfo.CreationTime: {lastDirInfo.CreationTime}");
                        MCLogger.E($"lastDirInfo.LastWriteTime: {lastDirInfo.LastWriteTime}");
                    }
                    MCLogger.E($"...lastWriteTime: {lastWriteTime}");
                    MCLogger.E($"...curWriteTime: {curWriteTime}");

                    // Example: the cache holds write time 10:00 and count 5. A directory at 10:05
                    // with 6 entries sets lastWriteTime to 10:05 and lastCount to 6, then
                    // refreshes. A directory at 10:05 with 5 entries only updates lastWriteTime.
                    // The same time with a different count is logged and nothing else.
                    if (DateTime.Compare(lastWriteTime, curWriteTime) == 0)
                    {
                        MCLogger.E("same write time in same path");
                        if (lastCount != curCount)
                        {
                            MCLogger.E("diff count in same path");
                        }
                    }
                    else
                    {
                        //write time different, need to check file count
                        MCLogger.E("diff write time in same path");
                        // Stored before the count check, so a write-time change with an unchanged
                        // count is not seen as a change again on the next tick.
                        lastWriteTime = curWriteTime;

                        if (lastCount == curCount)
                        {
                            MCLogger.E("diff write time, but count not change, not refresh");
                        }
                        else
                        {
                            lastCount = curCount;
                            lastDirInfo = curDirInfo;

                            MCLogger.E("... to refresh data");
                            changeToMainUIThread();

                        }
                    }
                    MCLogger.E($"last path file count: {lastCount}");
                }
                else
                {
                    //when path changed, no need to get data
                    //when return in folder, will refresh data again if data not synced
                    MCLogger.E("different path, sync data");
                    // Only the path, directory info and entry list are recorded here;
                    // lastWriteTime and lastCount keep their older values for the next comparison.
                    lastPath = curPath;
                    lastDirInfo = new global::System.IO.DirectoryInfo(lastPath);
                    lastSystemInfos = lastDirInfo.GetFileSystemInfos();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("refresh error: " + e.Message);
            }
            // Placed after the catch, so the flag is cleared even when the poll threw.
            refreshEnd = true;
        }

        /// <summary>
        /// Does nothing when no timer exists. It unhooks refreshTick before disposing and nulls the
        /// field, so startRefreshTimer can create a fresh timer.
        /// </summary>
        private void destroyRefreshTimer()
        {
            MCLogger.E("");
            if (refreshTimer != null)
            {
                MCLogger.E("destroy refresh timer");
                refreshTimer.Stop();
                refreshTimer.Tick -= refreshTick;
                refreshTimer.Dispose();
                refreshTimer = null;
            }
        }

        /// <summary>
        /// Accepts only a JsonObject; null or any other type is logged and dropped. Entries are
        /// appended with no duplicate check.
        /// </summary>
        private void onUpdateIndex(object o)
        {
            if (o == null)
            {
                MCLogger.E("null parms, return ");
                return;
            }
            JsonObject param = new JsonObject();
            param = o as JsonObject;
            if (param == null)
            {
                MCLogger.E("null object, return ");
                return;
            }
            MCLogger.E("add index");
            fileList.Add(param);
        }

        private void onUpdateEachFolder(object o)
        {
            //may come every time from resume anr add index
            MCLogger.E($"index = [{o}]");
            // Ties a 300 ms timer to delayEvent, and destroyDelayTimer undoes this. Each call
            // assigns a new timer to the same field.
            timerDealy = new Timer(300);
            timerDealy.Tick += delayEvent;
            timerDealy.Start();
        }

        /// <summary>
        /// Does nothing when the field is null. It unhooks delayEvent before disposing, then clears
        /// the field.
        /// </summary>
        private void destroyDelayTimer()
        {
            MCLogger.E("");
            if (timerDealy != null)
            {
                MCLogger.E("dispose delay timer");
                timerDealy.Stop();
                timerDealy.Tick -= delayEvent;
                timerDealy.Dispose();
                timerDealy = null;
            }
        }
    }
}
