/*
 * Applies thumbnail results to the items of the content view, then raises a "ThumbnailDone" or
 * "MusicPlayerThumbnailDone" event with the item's list index. Each result carries that list index
 * in UserData and a status code. onThumbnail and updateHrsThumbnail follow the same route: folder
 * items and failed results go to onFolderThumbDone, which sets either a default icon chosen by
 * content type or the saved path. Plain items are recorded through MCThumbStorageUtil.Add and then
 * checked on disk. cancelRequestFolderThumb cancels each queued folder request, then all requests,
 * and empties the queue, while CancelAllThumbnailRequest also cancels the HRS thumbnail and
 * metadata requests on an HRS mount.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Multimedia.ContentService;
using Folder = System.Collections.Generic.List<object>;

namespace Tizen.TV.Service.MyContents
{
	partial class MCContentViewCollection
	{
		/// <summary>
		/// Applies a result to a folder item: any code other than Done counts as failure and gives
		/// the folder a default icon chosen by contenttype, while Done copies Save_path[0] only
		/// when the folder is marked FolderExistThumbnail. Rejected input returns false; an
		/// exception is logged and the method still returns true.
		/// </summary>
		public bool onFolderThumbDone(ThumbnailResult InValue)
		{
			ThumbnailResultType eventCode = ThumbnailResultType.Thumbnail;
			bool ret = true;

			try {
				if (InValue == null) {
					MCLogger.I("nValue is null, return");
					return false;
				}
				if (MCGlobal.GetInstance ().GetTerminateStatus ()) {
					MCLogger.E ("mycontent is exiting no need to update!");
					return false;
				}
				eventCode = InValue.Thumb_error_code;
				MCLogger.E("eventCode = [" + eventCode + "]");
				// UserData holds the item's list index, and a negative value means no index was
				// attached.
				int folderIndex = InValue.UserData;
				MCLogger.E ("folder index: " + folderIndex);

				if (folderIndex < 0) {
					MCLogger.E ("Can't find folder index");
					return false;
				}
				MCContentBaseModel folderItem = GetItem (folderIndex);
				
				if (GetContentDataList() == null) {
					MCLogger.E ("GridList is null");
					return false;
				}
				
				if (folderItem == null) {
					MCLogger.E ("item is null");
					return false;
				}
				
				if (folderItem.ItemData == null) {
					MCLogger.E ("ItemData is null");
					return false;
				}
				if (folderItem.MediaItemType != MCCommonDefine.ContentItemType.eItemFolder) {
					MCLogger.E ("ItemData type is [" + folderItem.MediaItemType+ "], not folder");
					return false;
				}
				MCLogger.E ("eventCode =" + eventCode);

				// Results routed here with the Folder_Thumb code also take this branch, since only
				// Done counts as success.
				if (eventCode != ThumbnailResultType.Done) {	// thumb request failed
					MCLogger.I("updateFolderIcon eventCode fail contenttype =" + contenttype);
					// just set own file path instead of thumbnail path.
					string folderImage = null;
					
					// A plain folder keeps a null path, so its ThumbnailPath is cleared.
					// CONTENT-PVR reuses the video icon, and any other content type rejects the
					// result without changing the item.
					if (contenttype.Equals("CONTENT-FOLDER")) {
					} 
					else if (contenttype.Equals("CONTENT-MUSIC")) {
						folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_music.svg");
					} 
					else if (contenttype.Equals("CONTENT-VIDEO")) {
						folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
					} 
					else if (contenttype.Equals("CONTENT-PVR")) {
						folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_video.svg");
					} 
					else if (contenttype.Equals("CONTENT-IMAGE")) {
						folderImage = MCResourceController.GetMyContentsResourcePath("default icon/mycontents_icon_default_photo.svg");
					} 
					else {
						MCLogger.I("not folder");
						return false;
					}
					
					MCLogger.I("eventCode fail folderImage = [" + folderImage + "]");
					// After RequestThumbnailFail is set, a later Done result leaves the path
					// alone, because the success branch only acts on FolderExistThumbnail.
					folderItem.ItemData.FolderType = MCCommonDefine.FolderType.RequestThumbnailFail;
					folderItem.ItemData.ThumbnailPath = folderImage;
					
					MCLogger.I("eventCode fail thumbnail done  ");
				}
				else {
					// update folder icon thumbnail
					if (folderItem.ItemData.FolderType == MCCommonDefine.FolderType.FolderExistThumbnail) {
						MCLogger.E("eventCode success index: [" + folderIndex +"],  thumbnail path: [" + InValue.Save_path[0]+"]");
						folderItem.ItemData.ThumbnailPath = InValue.Save_path[0]; // set new thumb path
					}
					
					MCLogger.I("eventCode success thumbnail done  ");
				}
				
				// The view is notified through the ThumbnailDone event with the folder index,
				// raised from the second callback given to the task.
				ThreadMgr.StartNewTask ( () => 
				{
					MCLogger.E("on folder Thumbnail finish");
				}, (t) =>
				{
					EventMediator.Trigger ("ThumbnailDone", folderIndex);
				});

			} catch (Exception e) {
				MCLogger.E ("new  error: " + e.Message);
			}
			return ret;
		}

		public void cancelRequestFolderThumb ()
		{
			MCLogger.E ("");
			if (this.foldreqlist == null) {
				MCLogger.E ("foldreqlist is null");
				return;
			}
			int i = 0;
			// Each entry is cast to MCFolderRequestModel, so an entry of another type throws out
			// of this method before the queue is cleared.
			for (i=0; i < foldreqlist.Count; i++) {
				MCFolderRequestModel model = (MCFolderRequestModel)foldreqlist [i];
				this.sealWrap.cancelRequestFolderThumb (model);
			}
			this.sealWrap.CancelAllThumbnailRequest();
			foldreqlist.Clear ();
		}

		public void CancelAllThumbnailRequest()
		{
			try
			{
				sealWrap.CancelAllThumbnailRequest();
				// On an HRS mount the HRS thumbnail and metadata requests are cancelled too; their
				// return codes are only logged, and any exception is logged rather than thrown.
				if("HRS" == MCLaunchParamters.GetInstance().MountType)
				{
					MCLogger.I("cancel hrs thumbnail request");
					int ret = Interop.Hrs.HrsCancelAllThumbnailRequest();
					MCLogger.I($"CancelHrsThumbnai ret1 : {ret}");
					ret = Interop.Hrs.HrsCancelMetadataRequest();
					MCLogger.I($"CancelHrsMetadata ret2 : {ret}");
				}
			}
			catch (Exception e)
			{
				MCLogger.I("cancel thumbnail request error: "+e.Message);
			}
		}

		/// <summary>
		/// Dispatches a result by status code and returns false only for a null result; in
		/// terminate state the result is dropped but still reported as handled. Codes other than
		/// Folder_Thumb and Done are ignored.
		/// </summary>
		private bool onThumbnail(ThumbnailResult InValue)
		{
			MCLogger.I ("");
			if (MCAppControl.currentState == MCAppControl.AppState.Stat_Terminate)
			{
				MCLogger.I ("terminate state, no process callback");
				return true;
			}
			ThumbnailResultType eventCode = ThumbnailResultType.Folder_Thumb;

			if (InValue == null)
			{
				MCLogger.I ("InValue is null, return");
				return false;
			}
			eventCode = InValue.Thumb_error_code;
			MCLogger.E("eventCode = [" + eventCode + "]");

			switch (eventCode)
			{
				case ThumbnailResultType.Folder_Thumb:
					onFolderThumbDone (InValue);
					break;
				case ThumbnailResultType.Done:
					int indexOfList = InValue.UserData; 
					MCLogger.E ("indexOfList = [" + indexOfList + "]");

					// Expects Save_path to hold at least one entry; an empty list throws out of
					// this method.
					string thumPath = InValue.Save_path[0];
					MCLogger.E ("thumPath = [" + thumPath + "]");

					MCContentBaseModel item = GetItem (indexOfList);
					MCLogger.E("item = " + item?.ItemData?.DisplayName);
					if (item != null)
					{
						MCLogger.E("FolderType = " + item?.ItemData?.FolderType);
						// Folders are handed over with the Done code. A null ItemData also lands
						// here because null differs from Default, and onFolderThumbDone then
						// rejects it.
						if (item.ItemData?.FolderType != MCCommonDefine.FolderType.Default)
						{
							onFolderThumbDone(InValue);
							return true;
						}

						// detect mcdb, add thumbnail path, add file does not exist case
						if(MCThumbStorageUtil.Add(item.ItemData?.ThumbId, thumPath, MCCommonFunction.IsMusicExist()?"requestDataForMusicplayer":"requestDataForBrowser"))
						{
							if(item.ItemData != null)
							{
								// ThumbnailPath is set even when the file is missing, with
								// ThumbDone false; in that case the path with _TEMP appended is
								// deleted.
								if (MCFileHelper.FileExists (thumPath))
								{
									MCLogger.E("thumnail is ok");
									item.ItemData.ThumbDone = true;
								}
								else
								{
									MCLogger.E(thumPath + " ... not ok");
									MCLogger.E("remove temp thumnail for : " + item.ItemData.DisplayName);
									MCFileHelper.DeleteFile(thumPath+"_TEMP");
									item.ItemData.ThumbDone = false;	// default icon
								}

								item.ItemData.ThumbnailPath = thumPath;
								MCLogger.E("thum exist");
							}

							MCLogger.E("thumPath = " + thumPath);						
							
							// Example: a Done result with UserData 3 for a Default item whose file
							// exists sets ThumbDone true and raises ThumbnailDone with 3. If a
							// music player exists, MusicPlayerThumbnailDone is raised instead.
							ThreadMgr.StartNewTask ( () => 
							{
								MCLogger.E("finish");
							}, (t) =>
							{
								if(MCCommonFunction.IsMusicExist())
								{
									MCLogger.E("musicplayer exist, to update music thumbnail");
									EventMediator.Trigger ("MusicPlayerThumbnailDone", indexOfList);
								}
								else
								{
									MCLogger.E("browser exist, to update grid item thumbnail");
									EventMediator.Trigger ("ThumbnailDone", indexOfList);
								}
							});
						}
						else
						{
							MCLogger.E("Add err = " + item?.ItemData?.DisplayName);
						}

						MCLogger.E("eventCode = [" + eventCode + "]");
					}
					break;
				default:
					;
					break;
			}
			return true;
		}
		
		/// <summary>
		/// Only error 0 passes the image buffer to writeHrsThumb, with userData carrying the list
		/// index; any other error is only logged.
		/// </summary>
		async void hrsThumbnailRequestCB(int error, string originPath, int path_len, int height, int width, nint data, int dataSize, nint appData, nint userData)
		{
			MCLogger.E($"indexInList: {userData}  error: {error}, originPath: {originPath}, path_len: {path_len}, height : {height}, width : {width}");
			MCLogger.E($"data : {data}, data_size : {dataSize}, app_data : {appData}, ");
			if (error == 0)
			{
				writeHrsThumb(data, originPath, dataSize, appData, userData);
			}
		}

		/// <summary>
		/// Turns an HRS write outcome into a ThumbnailResult. RES true gives Done, and false gives
		/// Folder_Thumb, which onFolderThumbDone treats as a failed request.
		/// </summary>
		public void updateHrsThumbnail(JsonObject obj)
		{
			MCLogger.E("");
			if(obj == null)
			{
				MCLogger.E ("null obj, return");
				return;
			}
			// SAVEPATH, INDEX and RES are read without presence checks, so a missing key throws
			// here.
			string path = obj["SAVEPATH"].ToString();
			int indexInList = (int)obj["INDEX"];
			bool writeRes = (bool)obj["RES"];
			MCLogger.E($"to set {indexInList} thumbnail save path {path}, with writeRes: {writeRes}");
			ThumbnailResult result = new ThumbnailResult();
			result.Save_path = new List<String>();
			result.Save_path.Add(path);
			MCLogger.E("to set user data");
			result.UserData = indexInList;
			MCLogger.E($"in main thead : {writeRes}");
			result.Thumb_error_code = writeRes ? ThumbnailResultType.Done : ThumbnailResultType.Folder_Thumb;

			// Mirrors the Done branch of onThumbnail, with the folder case written as an else-if
			// instead of an early return.
			if (writeRes)
			{
				MCLogger.E($"indexOfList:  [{indexInList}]");

				string thumPath = path;
				MCLogger.E ("thumPath = [" + thumPath + "]");

				MCContentBaseModel item = GetItem (indexInList);
				MCLogger.E("item = " + item?.ItemData?.DisplayName);
				if (item != null)
				{
					MCLogger.E("FolderType: " + item.ItemData?.FolderType);
					if (item.ItemData?.FolderType != MCCommonDefine.FolderType.Default)
					{
						MCLogger.E("default thumbnail ");
						onFolderThumbDone(result);
					}
					else if(MCThumbStorageUtil.Add(item.ItemData?.ThumbId, thumPath, MCCommonFunction.IsMusicExist()?"requestDataForMusicplayer":"requestDataForBrowser"))
					{
						if(item.ItemData != null)
						{
							if (MCFileHelper.FileExists (thumPath))
							{
								MCLogger.E("thumnail is ok");
								item.ItemData.ThumbDone = true;
							}
							else
							{
								MCLogger.E(thumPath + " ... not ok");
								MCLogger.E("remove temp thumnail for : " + item.ItemData.DisplayName);
								MCFileHelper.DeleteFile(thumPath+"_TEMP");
								item.ItemData.ThumbDone = false;	// default icon
							}

							item.ItemData.ThumbnailPath = thumPath;
							MCLogger.E("thum exist");
						}

						MCLogger.E("thumPath = " + thumPath);						
						
						ThreadMgr.StartNewTask ( () => 
						{
							MCLogger.E("finish");
						}, (t) =>
						{
							if(MCCommonFunction.IsMusicExist())
							{
								MCLogger.E("musicplayer exist, to update music thumbnail");
								EventMediator.Trigger ("MusicPlayerThumbnailDone", indexInList);
							}
							else
							{
								MCLogger.E("browser exist, to update grid item thumbnail");
								EventMediator.Trigger ("ThumbnailDone", indexInList);
							}
						});
					}
					else
					{
						MCLogger.E("Add error: " + item?.ItemData?.DisplayName);
					}
				}
			}
			else
			{
				MCLogger.E("write false");
				// A failed write still reaches onFolderThumbDone, which acts only on folder items
				// and returns false for any other item.
				onFolderThumbDone(result);
			}
		}
	}
}
