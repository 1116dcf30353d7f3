/*
 * Handles two parts of the content view's edit and install flow: the checks run before an APK on
 * storage is installed, and the selection toggling used in edit mode. The install path checks the
 * network, reads the package name, starts a 10 s wait timer and fetches app information over HTTP
 * off the UI thread. It then hops back to the UI scheduler, where the reply is either offered as a
 * store download or passed on to the white-list and privilege checks. The fields appInfor and
 * delayForAwait are shared between the request, the hop and the timer. Selection keeps
 * selTotalSize and the view model's per-index state in step and publishes the new totals on each
 * change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using System.Text.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.Application.Android;
using Tizen.TV.Service.Flux.SAF;
using Debug = System.Diagnostics.Debug;
using File = System.IO.File;
using Resources = TextResources.TextResources.Resources;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// class MCContentViewBase
    /// </summary>
    public partial class MCContentViewBase : IBaseView
    {
        /// <summary>
        /// <para> install selected apks </para>
        /// </summary>
        private async void checkApkInstallCondition(MCContentBaseModel itemBase)
        {
            // Entry point of the install check. On a live network it resolves the package name and
            // awaits the lookup, and only a non-empty reply moves on to checkAppInfor. An empty
            // reply or a thrown exception ends with an install_failed KPI record instead.
            MCLogger.E("");
            if(itemBase == null)
            {
                MCLogger.E("null itemBase, return");
                return;
            }

            MCContentModel item = itemBase.ItemData as MCContentModel;
            if (item == null)
            {
                MCLogger.E("null item, return");
                return;
            }

            MCLogger.E($"item FilePath :[{item.FilePath}]");

            //2017-1-17 get tv network status
            bool inNetwork = false;
            // With no network a message box is shown and nothing else runs: no timer is started
            // and no KPI is recorded.
            inNetwork = MCUtility.GetInstance().GetNetworkStatus();
            MCLogger.E($"networkStatus : [{inNetwork}]");
            if(!inNetwork)
            {
                MCLogger.E("network is disconnected");
                JsonObject param = new JsonObject();
                param["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.POPUP_MSG_NETWORK_DISCONNECT;
                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);
            }
            else
            {
                MCLogger.E("network connect ok, to check dangbei infor");

                // The item path is rewritten from the opt/media form to the mnt/media_rw form
                // before the package lookup. For example, /opt/media/USB1/a.apk becomes
                // /mnt/media_rw/USB1/a.apk. A null FilePath stays null. Any exception from the
                // lookup or the request lands in the catch below.
                try
                {
                    //2017-1-18 get current apk package name
                    string installPath = item.FilePath?.Replace("opt/media", "mnt/media_rw");
                    MCLogger.E($".package Path = [{installPath}]");
                    string curPkgName = Tizen.TV.Application.Android.PackageService.GetApkPackageName(installPath);
                    MCLogger.E($"curPkgName = [{curPkgName}]");

                    //2017-1-17 get apk infor from aries in dangbei
                    appInfor = "";
                    // The timer starts before the await, so a slow request is cut off after 10 s
                    // by its tick. appInfor was cleared just above, so a value from an earlier
                    // check is never acted on.
                    startWaitTimer();
                    // ConfigureAwait(false) lets the code after this line run on a non-UI thread.
                    // That is why the next steps go through changeToMainUIThread instead of
                    // touching the UI directly.
                    appInfor = await MCUtility.GetInstance().GetHttpContentAsync(curPkgName).ConfigureAwait(false);
                    if (!string.IsNullOrEmpty(appInfor))
                    {
                        MCLogger.E($"app infor is not null");
                        changeToMainUIThread(curPkgName, itemBase);
                    }
                    else
                    {
                        // The wait timer is not stopped on this path, so its tick later shows the
                        // retry toast.
                        MCLogger.E($"null app infor");
                        MCUtility.GetInstance().apkKpiInfor("install_failed");
                    }
                }
                catch( Exception e)
                {
                    MCLogger.E($"get app content error: [{e.Message}]");
                    // Stops the timer and shows the retry toast on the UI thread, so the user gets
                    // feedback without waiting for the timeout.
                    getApkInforException();
                    MCUtility.GetInstance().apkKpiInfor("install_failed");
                }
            }
        }

        /// <summary>
        /// 回到主线程处理应用信息
        /// </summary>
        private void changeToMainUIThread(string pkgName, MCContentBaseModel itemBase)
        {
            // The empty task is only a vehicle. Its continuation is scheduled on the UI task
            // scheduler, so the check of appInfor and the rest of the install flow run on the UI
            // thread.
            Task.Factory.StartNew(() =>
            {
                MCLogger.E($"return to main thread.");
            })
            .ContinueWith((Task task) =>
            {
                MCLogger.E($"appInfor : [{appInfor}]");
                // delayForAwait is nulled once the timer has fired, so a reply that arrives after
                // the 10 s timeout is dropped here. The user then sees only the timeout toast.
                if (!string.IsNullOrEmpty(appInfor) && delayForAwait != null)
                {
                    MCLogger.E($"infor exist, destroy timer to check it");
                    destroyAwaitTimer();
                    checkAppInfor(appInfor, pkgName, itemBase);
                }

                MCLogger.E($"check app infor end");
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// 返回信息线程发生异常～～小概率事件，co's not check
        /// </summary>
        private void getApkInforException()
        {
            MCLogger.E("");
            // Uses the same hop to the UI scheduler, because the timer and the toast must be
            // touched on the UI thread.
            Task.Factory.StartNew(() =>
            {
                MCLogger.E($"return to main thread.");
            })
            .ContinueWith((Task task) =>
            {
                destroyAwaitTimer();
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", Resources.TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// <para> add 10s overtime for waiting app content from dangbei, add for erp save user time on managing screen, from 2017-0313 </para>
        /// </summary>
        private void startWaitTimer()
        {
            MCLogger.E("");
            // NUI Timer intervals are in milliseconds, so 10000 means the tick fires 10 s after
            // Start.
            delayForAwait = new Timer(10000);
            MCLogger.E(" add timer for get dangbei infor");
            delayForAwait.Tick += delayForAwait_Tick;
            delayForAwait.Start();
        }

        private bool delayForAwait_Tick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E($"get dangbei infor exceed timer 10s");
            destroyAwaitTimer();
            MCToastPopupView.Instance.ShowView("P_PopupToast_03", Resources.TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
            // Returning false tells the NUI timer not to repeat. destroyAwaitTimer has already
            // stopped and released it.
            return false;
        }

        /// <summary>
        /// destroy await timer
        /// </summary>
        private void destroyAwaitTimer()
        {
            MCLogger.E("");
            // The method can be called more than once: after the first call delayForAwait is null
            // and later calls do nothing. The null value is also the signal changeToMainUIThread
            // uses to know the timeout already happened.
            if (delayForAwait != null)
            {
                MCLogger.E("destroy delay timer");
                delayForAwait.Stop();
                delayForAwait.Tick -= delayForAwait_Tick;
                delayForAwait.Dispose();
                delayForAwait = null;
            }
        }

        /// <summary>
        /// <para> 手机端白名单机制：CO主张网络连接失败，仍旧可以进入安装，暂时取消串p2s中check apk function</para>
        /// </summary>
        private void checkAppInfor(string appInfor, string pkgName, MCContentBaseModel itemBase)
        {
            // Decides what to do with the fetched reply. If its "list" array holds a first entry
            // with a non-empty appid, a download popup carrying that id is shown. Otherwise a
            // white-listed package installs directly and any other package goes to the privilege
            // check.
            MCLogger.E("");
            // The item is the one that started the check, not the one focused now.
            if(itemBase == null)
            {
                MCLogger.E("null itemBase, exception return");
                return;
            }

            try
            {
                bool exsitInApp = false;
                string appID = "";

                if (!string.IsNullOrEmpty(appInfor))
                {
                    MCLogger.E("to check detail app infor");
                    // Invalid JSON makes Deserialize throw. The catch below turns that into the
                    // retry toast and an install_failed record.
                    JsonObject jsonObj = JsonSerializer.Deserialize<JsonObject>(appInfor) as JsonObject;
                    if (jsonObj != null)
                    {
                        exsitInApp = jsonObj.ContainsKey("list");
                        MCLogger.E($"app list infor exist? :{exsitInApp}");
                        if (exsitInApp)
                        {
                            if (jsonObj["list"] != null)
                            {
                                // The "list" value is written out and parsed again as an array. If
                                // it is not an array, AsArray throws and the catch handles it.
                                JsonArray appDatas = JsonNode.Parse(jsonObj["list"].ToString()).AsArray();
                                MCLogger.E($"in dangbei store appDataArray: {appDatas}");
                                if (appDatas != null && appDatas.Count > 0)
                                {
                                    if (appDatas[0] != null)
                                    {
                                        MCLogger.E($"list 0 infor: {appDatas[0]}");
                                        // If the first entry has no "appid" key, the indexer gives
                                        // null and ToString throws, which also ends in the catch.
                                        appID = appDatas[0]["appid"].ToString();
                                        MCLogger.E($"appid: {appID}");
                                        if (!string.IsNullOrEmpty(appID))
                                        {
                                            JsonObject param = new JsonObject();
                                            param["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.POPUP_MSG_APK_DOWN_TO_TV;
                                            // The return skips the white-list and privilege
                                            // checks, so a package found in the store is never
                                            // installed from the local file here.
                                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param, appID);
                                            return;
                                        }
                                    }
                                }
                                else
                                {
                                    MCLogger.E($"not in dangbei");
                                }
                            }
                        }
                    }
                }

                MCLogger.E($"null app infor, not in dangbei");
                // Reached when the reply has no usable list, an empty list, or an empty appid.
                if (MCUtility.GetInstance().IsInWhiteList(pkgName))
                {
                    MCLogger.E("in white list,install directly");
                    confirmInstallApk(itemBase);
                }
                else
                {
                    MCLogger.E("not in dangbei, not in whitelist, check privilege");
                    checkApkPrivilege(itemBase);
                }
            }
            catch(Exception e)
            {
                // Any parse or lookup failure gives the same result the user sees elsewhere: the
                // retry toast plus an install_failed KPI record.
                MCLogger.E($"apk detail infor error :  [{e.Message}]");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", Resources.TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                MCUtility.GetInstance().apkKpiInfor("install_failed");
            }
        }

        /// <summary>
        /// check apk privilege
        /// </summary>
        private void checkApkPrivilege(MCContentBaseModel itemBase)
        {
            MCLogger.E("");

            if (itemBase == null)
            {
                MCLogger.E("null item base");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", Resources.TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                MCUtility.GetInstance().apkKpiInfor("install_failed");
                return;
            }

            int privilegeCode = -1;
            // Code 1 means a privilege is required and installation is refused. Code 0 means a
            // normal install. Any other value, including the initial -1, is treated as a failed
            // check.
            privilegeCode = MCUtility.GetInstance().NeedInstallPrivilege(itemBase?.ItemData?.FilePath);

            if (1 == privilegeCode)
            {
                MCLogger.E("need privilege, show toast");
                // The "{0}" placeholder in the resource text is replaced with the product name. A
                // null resource string gives a null tip.
                string deviceTip = Resources.TV_SID_CHI_HOME_CCSEP_APP_NOT_INSTALLED_UNEXCEPTED_PROBLEM?.Replace("{0}", MCGlobal.GetInstance().GetProductName());
                MCLogger.E("no privilege Str: " + deviceTip);
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", deviceTip);
                MCUtility.GetInstance().apkKpiInfor("permission_denied");
            }
            else if(0 == privilegeCode)
            {
                MCLogger.E("not in dangbei, no privilege, normal install");
                confirmInstallApk(itemBase);
            }
            else
            {
                // Covers every code other than 0 and 1, so an unexpected return value never goes
                // on to install.
                MCLogger.E("fail to check privilege, exception error");
                MCToastPopupView.Instance.ShowView("P_PopupToast_03", Resources.TV_SID_CHI_HOME_CCSEP_INSTALL_ERR_PLZ_AGAIN);
                MCUtility.GetInstance().apkKpiInfor("install_failed");
            }
        }

        /// <summary>
        /// <para> long press delete key, do de-selectAll to directly delete selected item </para>
        /// </summary>
        private void onLongViewDeletePress(object o)
        {
            MCLogger.E("onLongViewDeletePress ");

            // Without a focused item there is no index to act on, so the current selection is left
            // as it is.
            if (focusedItem == null)
            {
                MCLogger.E("onLongViewDeletePress focusedItem is null, return");
                return;
            }

            // Every selection is cleared and the size total reset before the focused item is
            // marked. A long press therefore leaves the focused item as the only selection for the
            // delete that follows.
            contentViewModel.DeSelectAllItems();
            //reset selTotalSize
            selTotalSize = 0;
            int pageIndex = focusedItem.IndexOfCsf;//cur index

            MCLogger.E("onLongViewDeletePress index :  " + pageIndex.ToString());
            // IndexOfCsf is used as the flat index that the view model stores selection under.
            setItemSelectStatus(pageIndex);
        }

        private bool getSelectState(int index)
        {
            return contentViewModel.GetSelectStatus(index);
        }

        private int getSelectCount()
        {

            return contentViewModel.GetSelectCount();
        }

        private void setItemSelectStatus(int pageindex)
        {
            // selectItems calls this same method both to select and to unselect, so callers must
            // check getSelectState first to know which way it goes.
            contentViewModel.SetItemSelectStatus(pageindex);
        }

        /// <summary>
        /// <para> do item select operation in editmode when user select/unselect content </para>
        /// </summary>
        private void selectItems(MCContentBaseModel itemBase, int itemIndex, int groupIndex)
        {
            MCLogger.E($"selectItems itemIndex:{itemIndex}, groupIndex:{groupIndex}");
            if (itemBase == null)
            {
                MCLogger.E("selectItems itemBase is null, return");
                return;
            }

            // The view model indexes items across all groups, so the in-group index is offset by
            // the border of the previous group. For example, with borders {12, 20}, item 3 of
            // group 2 maps to 3 + 20 = 23. Group 0 needs no offset.
            int pageindex = 0;
            pageindex = itemIndex;
            try
            {
                if (groupIndex > 0)
                {
                    MCLogger.E($"ContentViewBase, selectItems groupIndex = :{groupIndex}");
                    int []borders = gridListView.GetgridGroupBorder();
                    pageindex += borders[groupIndex - 1];
                    MCLogger.E($"ContentViewBase, selectItems index = :{pageindex}");
                }

            }
            catch (Exception e)
            {
                // If the border lookup fails, the error is only logged and pageindex stays the
                // in-group index.
                MCLogger.E("ContentViewBase selectItems  error: " + e.Message);
            }
            MCContentModel item = itemBase.ItemData;
            // PVR items are never selectable in copy mode. In delete mode a recording in progress
            // is also skipped, so it cannot be deleted while recording.
            if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)
            {
                bool isRecording = item.IsRecording;
                MCLogger.E("ContentViewBase,editModeItemPress isRecording:" + isRecording);
                if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)//copy mode, do nothing
                {
                    return;
                }
                else if (editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE && isRecording)//recording item do not perform select operation in DELETE mode
                {
                    MCLogger.E($"[ContentViewBase]selectItems itemRecording = {isRecording}");
                    return;
                }
            }

            // The same item size is added on select and subtracted on unselect, which keeps
            // selTotalSize equal to the sum of the selected items.
            long itemSize = item.Size;
            //select-unselect operation
            if (getSelectState(pageindex))
            {
                MCLogger.E("selectItems isSelect is true");
                itemBase.IsSelected = false;
                MCLogger.E($"index = [{pageindex}]");
                setItemSelectStatus(pageindex);
                selTotalSize = selTotalSize - itemSize;
                contentViewBaseUtility.playVoiceUnChecked();
                updateSelectItems();

                //更新page
                ImageTileBottom imageTileBottom = null;
                if (gridListView != null)
                {
                    if ((gridListView.GetList() as ListBase) != null)
                    {
                        // GetLoadedItemView takes the group and in-group index, not pageindex. It
                        // gives null when the tile is not loaded, and then only the model state
                        // changes.
                        imageTileBottom = (gridListView.GetList() as ListBase).GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom;
                    }
                }

                if (imageTileBottom != null && imageTileBottom?.Checked != null)
                {
                    imageTileBottom.Checked = false;
                }
            }
            else
            {
                MCLogger.E("editModeItemPress unselect status");
                // The size is added before the limits are checked. Each rejected case subtracts it
                // again before returning, so a refused selection leaves the total unchanged.
                selTotalSize = selTotalSize + itemSize;
                //limitation check for copy to tv
                if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                {
                    MCLogger.E($" selTotalSize/MB  = [{selTotalSize}]");
                    if (MCUtility.GetInstance().IsArtGallerySupport)
                    {
                        MCLogger.E($".....selectCNArtCnt :{selectCNArtCnt}");
                        // selectCNArtCnt holds the count from before this item, so this refuses
                        // the selection once ART_GALLERY_NUM items are already chosen.
                        if (selectCNArtCnt > MCOSDDefines.ART_GALLERY_NUM-1)
                        {
                            JsonObject param = new JsonObject();
                            param["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.POPUP_MSG_ART_GALLERY_NUM_OVERFLOW;
                            PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);

                            selTotalSize = selTotalSize - itemSize;
                            MCLogger.E("..... select count exceed 30");
                            return;
                        }
                    }

                    // The running total is divided by 1024 before it is compared with the
                    // available storage. For example, a total of 5,242,880 is compared as 5120.
                    if ((ulong)selTotalSize / 1024 > MCUtility.GetInstance().GetArtAppAvailabelStorage())
                    {
                        JsonObject param = new JsonObject();
                        param["msgBoxType"] = (int)MCCommonDefine.MsgBoxType.POPUP_MSG_SEND_TO_TV_LIMITATION_CHECK;
                        PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);

                        selTotalSize = selTotalSize - itemSize;
                        MCLogger.E($"...... selTotalSize = [{selTotalSize}]");
                        return;
                    }
                }

                // Reached only after the copy-to-TV limits pass, or straight away in any other
                // edit mode.
                itemBase.IsSelected = true;
                MCLogger.E($"index = [{pageindex}]");
                setItemSelectStatus(pageindex);

                updateSelectItems();

                //更新page
                ImageTileBottom imageTileBottom = null;
                if (gridListView != null)
                {
                    if ((gridListView.GetList() as ListBase) != null)
                    {
                        imageTileBottom = (gridListView.GetList() as ListBase).GetLoadedItemView(groupIndex, itemIndex) as ImageTileBottom;
                    }
                }

                if (imageTileBottom != null && imageTileBottom?.Checked != null)
                {
                    imageTileBottom.Checked = true;
                }

                contentViewBaseUtility.playVoiceChecked();
            }
        }

        /// <summary>
        /// update total counts of selected content and size
        /// </summary>
        private void updateSelectItems()
        {
            // Recomputes the counts from the view model and publishes them through the
            // EditUpdateSelectedNum event, so the edit UI can refresh. It runs after every select
            // or unselect.
            int totalItemCount = 0;
            EditCountParam countParam = new EditCountParam();
            int selectItemCount = getSelectCount();
            MCLogger.E("selectItemCount:" + selectItemCount.ToString());
            if (MCUtility.GetInstance().IsArtGallerySupport)
            {
                if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
                {
                    // The art count is refreshed only in copy-to-TV mode with art gallery support,
                    // and it is the value that selectItems checks next time.
                    selectCNArtCnt = selectItemCount;
                    MCLogger.E("selectCNArtCnt:" + selectCNArtCnt.ToString());
                }
            }
            contentViewModel.GetEachCount(countParam);
            //get recording count ,do not delete
            recordingCount = contentViewModel.GetRecordingCount();
            // By default the total covers all eight content counts, recordings included. The
            // delete mode keeps this sum.
            totalItemCount = countParam.imagecount + countParam.musiccount + countParam.recordcount + countParam.videocount + countParam.uhdcount + countParam.scsacount + countParam.video360count + countParam.image360count;

            if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
            {
                // Copy mode leaves recordings out of the total, in line with PVR items not being
                // selectable there.
                totalItemCount = countParam.imagecount + countParam.musiccount + countParam.videocount + countParam.uhdcount + countParam.scsacount + countParam.video360count + countParam.image360count;
            }
            else if (editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
            {
                MCLogger.E("delete updateSelectItems recordcount: " + countParam.recordcount.ToString() + ", recordingCount = " + recordingCount.ToString());
            }
            //for send to tv, count the disable image count to make sure send text right; 17.3.20
            else if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY_TO_TV)
            {
                // Only images count for copy to TV, less the disabled ones. For example, 8 images,
                // 2 image360 and 3 disabled give 10 - 3 = 7. The subtraction is skipped when the
                // total is 0.
                totalItemCount = countParam.imagecount + countParam.image360count;//send to tv only support image & image360 now
                if (totalItemCount > 0)
                {
                    totalItemCount -= disableImageCount;
                }

                MCLogger.E($"send to TV imagecount:  [{countParam.imagecount}], image360count = [{countParam.image360count}], disableImageCount = [{disableImageCount}]");
            }

            JsonObject jobj = new JsonObject();
            jobj["selectItemCount"] = selectItemCount;
            jobj["selectTotalSize"] = selTotalSize;
            jobj["totalItemCount"] = totalItemCount;
            jobj["upfolderCount"] = countParam.upperFolderCount;
            jobj["recordingCount"] = recordingCount;
            //2017.3.20 add for disable image count
            jobj["disableImageCount"] = disableImageCount;
            MCLogger.E("updateSelectItems: totalItemCount = " + totalItemCount.ToString());
            // The payload carries the selected count, the size total, the per-mode total, the
            // upper-folder count, the recording count and the disabled image count.
            EventMediator.Trigger("EditUpdateSelectedNum", jobj);
        }
    }
}
