/*
 * Sits between UI code and MCContentViewCollection. The constructor hooks the collection's
 * data-ready callback to dataReady, which republishes each result through EventMediator as
 * MusicPlayerDataReady or ContentDataReady. It also hooks this model's own PropertyChanged to
 * ChangeContent, which chooses a first-step PTP request, a smart-view request or a plain list
 * request. Most other methods forward straight to the collection for paging, thumbnails,
 * selection, send and delete. Send and DeleteItem hand native callbacks to the collection; these
 * copy the share status and republish it on the UI task scheduler as SendEvent or
 * UpdateProgressBarInfo.
 */
using System;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Threading;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Flux.SAF;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Tizen.TV.Service.MyContents{
    public class MCContentViewModel : ModelBase{
        /// <summary>The content agent's navigation while browsing (Normal) or while a send/delete runs (Edit).</summary>
        public enum EditMode
        {
            Normal = Navigation.Open,
            Edit = Navigation.Close,
        }

        /// <summary>
        /// Created once in the constructor and not reassigned in this class. Only the three request
        /// helpers check it for null; every forwarding method dereferences it directly.
        /// </summary>
        private MCContentViewCollection contentViewCollection = null;

        /// <summary>
        /// The same object RequestListOption returns. Writing this field directly raises no
        /// PropertyChanged, so it starts no request by itself.
        /// </summary>
        public MCRequestOption requestOption;
        /// <summary>
        /// Both callbacks are built once and held in fields for the model's lifetime. The delegate
        /// object handed to native code then stays referenced, and the garbage collector cannot
        /// collect it while native code may still call back.
        /// </summary>
        private ShareNetCompleteCB sendCB;
        private ShareNetCompleteCB delCB;
        /// <summary>
        /// Starts true and is set false by the PTP first-step branch or by any plain list request.
        /// The smart-view branch leaves it unchanged.
        /// </summary>
        private bool firstEnterPtp = true;

        public MCContentViewModel(){
            MCLogger.E("Constuct MCContentViewModel");
            contentViewCollection = new MCContentViewCollection();
            // Bound before any request can be made, so every result the collection reports reaches
            // dataReady.
            contentViewCollection.BindDataReadyCommand(dataReady);

            this.requestOption = new MCRequestOption();

            MCLogger.E("Binding update command");
            // ChangeContent does not check PropertyName, so any property change this model raises
            // starts a new request, not only a change to RequestListOption.
            base.PropertyChanged += ChangeContent;

            this.sendCB = new ShareNetCompleteCB(onSendEvent);
            this.delCB = new ShareNetCompleteCB(onDeleteEvent);
        }


        //触发ContentDataReady或MusicPlayerDataReady事件，同时传递content数据
        private void dataReady(object o) {
            MCLogger.E("dataReady");
            if (o == null)
            {
                MCLogger.E("null parameter, return");
                return;
            }
            // A payload that is not a JsonObject, or has a missing or empty RequestType, is
            // dropped without an event; only a null payload is logged.
            JsonObject jsonOb = o as JsonObject;
            string requestType = "";
            if (jsonOb != null && jsonOb["RequestType"] != null && jsonOb["RequestType"].ToString() != "")
            {
                requestType = jsonOb["RequestType"].ToString();
                MCLogger.E(" dataReady requestType = [" + requestType + "]");
                // The exact string "requestDataForMusicplayer" sends the whole payload to
                // MusicPlayerDataReady. Any other non-empty type goes to ContentDataReady.
                if (requestType.Equals("requestDataForMusicplayer"))
                {
                    EventMediator.Trigger("MusicPlayerDataReady", o);
                    return;
                }
                EventMediator.Trigger("ContentDataReady", o);
                return;
            }
        }

        //请求数据参数
        public MCRequestOption RequestListOption{
            get{
                return requestOption;
            }
            set{
                requestOption = value;
                MCLogger.E("will set content to ContentModel, and to trigger propertychanged event");
                SetProperty(ref requestOption, value, "RequestListOption");
            }
        }

        /// <summary>
        /// Forwards the list index and the set flag unchanged to the collection.
        /// </summary>
        public MCContentBaseModel GetItem(int indexOfList, bool set = false){
            MCLogger.I("GetItem");
            return contentViewCollection.GetItem(indexOfList, set);
        }

        public void UpdateHRSThumb(JsonObject obj)
        {
            MCLogger.I("");
            contentViewCollection.updateHrsThumbnail(obj);
        }

        /// <summary>
        /// Maps a content id to a page index; the result comes from the collection.
        /// </summary>
        public int GetPageIndex(string contentid){
            return contentViewCollection.GetPageIndex(contentid);
        }

        public void ClearDataList() {
            contentViewCollection.Clear();
        }

        public void clearSmartViewData() {
            contentViewCollection.clearSmartViewData();
        }
        public List<string> getSmartView2ndFolderId() {
            return contentViewCollection.getSmartView2ndFolderId();
        }

        public List<object> GetDataList(){
            return contentViewCollection.GetContentDataList();
        }
        public int GetRecordingCount() {
            return contentViewCollection.GetRecordingCount();
        }
        public List<object> GetGropList() {
            return contentViewCollection.GetGroupList();
        }

        //请求列表
        public void ChangeContent(object sender,PropertyChangedEventArgs arg){
            MCLogger.E("... ChangeContent ScanPath: ["+requestOption.param_scan_path+"]");
            MCLogger.E("... request type : ["+requestOption.param_type+"]");
            // Plain string equality, so the scan path and folder id must match exactly, case
            // included.
            if (firstEnterPtp && requestOption.param_scan_path == "ptp" && requestOption.param_folder_id == "/")
            {
                requestFirstStepthDataOfPtp();
                firstEnterPtp = false;
                return;
            }

            // Music-player requests skip the smart-view branch even on a smart-view device and go
            // to requestList instead.
            if (requestOption.param_type != "requestDataForMusicplayer"
                && MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                MCLogger.E("request smart view data");
                requestSmartViewData();
                return;
            }

            // Once any plain list request has run, the PTP first-step branch can no longer be
            // taken.
            firstEnterPtp = false;

            MCLogger.E("ChangeContent to requestList");
            requestList();
        }

        /// <summary>
        /// The three request helpers return the collection's result, which ChangeContent discards.
        /// Exceptions from the collection are logged and swallowed, and the helper then returns
        /// false.
        /// </summary>
        private bool requestFirstStepthDataOfPtp() {
            MCLogger.E("requestFirstStepthDataOfPtp thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
            bool result = false;
            try
            {
                if (contentViewCollection != null)
                {
                    // Passes the whole request option; the collection decides what the first-step
                    // data is.
                    result = contentViewCollection.requestFirstData(requestOption);
                }
                else
                {
                    MCLogger.E("requestFirstStepthDataOfPtp contentViewCollection == null");
                }
            }
            catch (Exception e)
            {
                MCLogger.E("ChangeContent error: " + e.Message);
            }
            return result;
        }

        private bool requestSmartViewData()
        {
            MCLogger.E("requestSmartViewData thread id:" + Thread.CurrentThread.ManagedThreadId.ToString());
            bool result = false;
            try
            {
                if (contentViewCollection != null)
                {
                    // The content type is passed separately although it also sits inside
                    // requestOption.
                    result = contentViewCollection.requestSmartViewData(requestOption, requestOption.param_content_type);
                }
                else
                {
                    MCLogger.E("requestSmartViewData contentViewCollection == null");
                }
            }
            catch (Exception e)
            {
                MCLogger.E("requestSmartViewData error: " + e.Message);
            }
            return result;
        }

        private bool requestList()
        {
            MCLogger.E("requestList");
            bool result = false;
            try
            {
                if (contentViewCollection == null)
                {
                    MCLogger.E(" requestList contentViewCollection == null, return");
                    return false;
                }
                // The call runs on the caller's thread; the data itself comes back later through
                // dataReady.
                result = contentViewCollection.requestList(requestOption);
            }
            catch (Exception e)
            {
                MCLogger.E("requestList error: " + e.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns false in both branches, whatever the collection does.
        /// </summary>
        public bool requestThumbnail(int index, string savePath, MCCommonDefine.CSFSourceType source)
        {
            // Case-sensitive comparison with "HRS".
            if ("HRS" == MCLaunchParamters.GetInstance().MountType)
            {
                MCLogger.E("hrs thumb request");
                // For HRS mounts the request runs on the thread pool and is not awaited. The
                // caller never blocks, and exceptions inside the task are not observed here.
                Task.Run(() =>
                {
                    MCLogger.E("to request hrs thumb");
                    contentViewCollection.HrsThumbnailRequest(index, savePath, source);
                });
            }
            else
            {
                MCLogger.E("to request thumb");
                // For other mounts the request runs synchronously on the caller's thread.
                contentViewCollection.requestThumbnail(index, savePath, source);
            }
            return false;
        }

        public void requestFolderThumbnail(int index, int width, int height, MCCommonDefine.CSFSourceType source, string contentType) {
            MCLogger.E("requestFolderThumbnail");
            contentViewCollection.requestFolderThumbnail(index, width, height, source, contentType);
        }

        public void CancelRequestFolderThumb()
        {
            MCLogger.E("cancelRequestFolderThumb");
            contentViewCollection.cancelRequestFolderThumb();
        }

        /// <summary>
        /// Drops pending item thumbnail requests in the collection.
        /// </summary>
        public void CancelAllThumbnailRequest() {
            contentViewCollection.CancelAllThumbnailRequest();
        }
        public string GetPrepareData()
        {
            return contentViewCollection.GetPrepareData();
        }

        public string GetSortType(){
            return contentViewCollection.GetSortType();
        }

        /// <summary>
        /// Fills the passed EditCountParam in place rather than returning counts.
        /// </summary>
        public void GetEachCount(EditCountParam editCountParam) {
            contentViewCollection.GetEachCount(editCountParam);
        }

        public bool GetSelectStatus(int index){
            return contentViewCollection.GetSelectStatus(index);
        }

        public int GetSelectCount() {
            return contentViewCollection.GetSelectCount();
        }

        public void SetItemSelectStatus(int pageindex) {
            contentViewCollection.SetItemSelectStatus(pageindex);
        }
        /// <summary>
        /// The returned count is logged as a size and passed back unchanged.
        /// </summary>
        public long SetSelectAllItems(int[] typeList){
            var ret = contentViewCollection.SetSelectAllItems(typeList);
            MCLogger.E($"SetSelectAllItems size = [{ret}]");
            return ret;
        }
        public void DeSelectAllItems(){
            contentViewCollection.DeSelectAllItems();
        }
        /// <summary>
        /// Progress for this delete arrives through onDeleteEvent.
        /// </summary>
        public void DeleteItem() {
            contentViewCollection.DeleteItem(delCB);
        }
        /// <summary>
        /// Native delete callback. It copies the status and returns true at once; the copy is read
        /// later inside a continuation on the UI scheduler, so UpdateProgressBarInfo listeners run
        /// on the UI thread.
        /// </summary>
        private bool onDeleteEvent(IntPtr pUserData, ShareHandle share, EventType eventtype, IntPtr pShareStatus)
        {
            MCLogger.E("");
            // pShareStatus is valid only while the callback runs, so it is copied here and the
            // continuation reads the copy.
            ShareStatusInfo info = (ShareStatusInfo)Marshal.PtrToStructure(pShareStatus, typeof(ShareStatusInfo));
            // The first task does nothing but log. Its continuation is what matters, because it
            // runs on the UI scheduler and captures the copied info and the event type.
            Task.Factory.StartNew(() =>
            {
                MCLogger.E("update progress, Send event to main thread.");
            }).ContinueWith((task) =>
            {
                MCLogger.E("onUpdateCsfSendData update delete progress!");
                JsonObject data = new JsonObject();
                // The event type is stored as its integer value so it fits in the JSON payload.
                data["param_event"] = (int)eventtype;
                data["param_share_total_file_count"] = info.ulTotalFileCount;
                data["param_share_done_file_count"] = info.ulDoneFileCount;
                data["param_share_current_file_name"] = info.strCurrentFileName;
                data["param_share_current_file_size"] = info.llCurFileSize;
                data["param_share_success_file_size"] = info.llSuccessFileSize;
                data["param_share_progress_file_size"] = info.llProgressedFileSize;
                data["param_share_total_file_size"] = info.llTotalFileSize;
                EventMediator.Trigger("UpdateProgressBarInfo", data);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            return true;
        }
        /// <summary>
        /// The destination string is passed through unchanged; progress arrives through
        /// onSendEvent.
        /// </summary>
        public void Send(string dest) {
            contentViewCollection.Send(sendCB, dest);
        }

        /// <summary>
        /// Builds the same payload as onDeleteEvent but publishes it under SendEvent, so send and
        /// delete listeners stay separate.
        /// </summary>
        private bool onSendEvent(IntPtr pUserData, ShareHandle share, EventType eventtype, IntPtr pShareStatus)
        {
            MCLogger.E("");
            // The status structure is copied while the callback runs; the UI thread reads the copy
            // after the callback has already returned true.
            ShareStatusInfo info = (ShareStatusInfo)Marshal.PtrToStructure(pShareStatus, typeof(ShareStatusInfo));
            Task.Factory.StartNew(() =>
            {
                MCLogger.E("update progress, Send event to main thread.");
            }).ContinueWith((task) =>
            {
                MCLogger.E("onUpdateCsfSendData update send progress!");
                JsonObject data = new JsonObject();
                // The same integer encoding of the event type as the delete payload, so both
                // listeners can read it the same way.
                data["param_event"] = (int)eventtype;
                data["param_share_total_file_count"] = info.ulTotalFileCount;
                data["param_share_done_file_count"] = info.ulDoneFileCount;
                data["param_share_current_file_name"] = info.strCurrentFileName;
                data["param_share_current_file_size"] = info.llCurFileSize;
                data["param_share_success_file_size"] = info.llSuccessFileSize;
                data["param_share_progress_file_size"] = info.llProgressedFileSize;
                data["param_share_total_file_size"] = info.llTotalFileSize;
                // Triggered from the continuation, so SendEvent handlers run on the UI thread.
                EventMediator.Trigger("SendEvent", data);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
            return true;
        }
        /// <summary>
        /// Takes a raw integer; the enum above assigns its members from Navigation values.
        /// </summary>
        public void SetNavigation(int navi) {
            contentViewCollection.SetNavigation(navi);
        }
        /// <summary>
        /// The suspend value goes to the collection unchanged.
        /// </summary>
        public void StopSend(int SuspendValue) {
            contentViewCollection.StopSend(SuspendValue);
        }
        public void SetItemValueForMusic(int index,int value){
            contentViewCollection.SetItemValueForMusic(index,value);
        }
        public void setUsbLaunchItem(JsonObject param){
            contentViewCollection.setUsbLaunchItem(param);
        }
        /// <summary>
        /// Forwards to the collection, which owns the connection.
        /// </summary>
        public void DisconnectCsf() {
            MCLogger.E(" to disconnect  Csf");
            contentViewCollection.DisconnectCsf();
        }
    }
}
