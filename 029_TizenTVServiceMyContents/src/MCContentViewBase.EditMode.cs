/*
 * Drives the edit mode of the content grid: entering and leaving it, select and deselect all,
 * playing, sending or deleting the selection, and converting between flat data indices and
 * group/item positions. genGroupBorder fills the shared groupBorder array with running group
 * sizes, and getIndexInCollection and getGroupAndIndex read it, so it has to be rebuilt after the
 * group list changes and before either conversion runs. enterEdit clears the selection, stops the
 * refresh timer, pushes the edit state to the grid, toggles the edit buttons through EventMediator
 * and shows checkboxes. exitEdit undoes these steps. playItem launches the player for the item's
 * media type, then stores last-position info in Vconf and logs a click event.
 */
using Tizen.TV.FLUX.Component;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using Tizen.TV.FLUX;
using System.Text.Json.Nodes;
using System.Text.Json;

namespace Tizen.TV.Service.MyContents
{
	public partial class MCContentViewBase : IBaseView
	{
		private void deselectAllItem()
		{
			int dataCount = 0;
			// Cleared before the empty-list check, so the counter is reset even when the method
			// returns early.
			selectCNArtCnt = 0;

			if (contentViewModel.GetDataList() != null)
			{
				dataCount = contentViewModel.GetDataList().Count;
			}
			// With no data the method returns early, so selTotalSize, the checkboxes and
			// updateSelectItems are left as they were.
			if (dataCount == 0)
			{
				MCLogger.E("deselectAllItem number is 0 ");
				return;
			}

			// The view model's selection is cleared first, then each item's IsSelected flag.
			// Entries that are not MCContentBaseModel fail the `as` cast and are skipped.
			contentViewModel.DeSelectAllItems();
			selTotalSize = 0;

			List<object> list = contentViewModel.GetDataList();
			for (int i = 0; i < dataCount; i++)
			{
				MCContentBaseModel itemData = list[i] as MCContentBaseModel;
				if (itemData != null)
				{
					itemData.IsSelected = false;
				}
			}

			selectAllCheckBox(false);

			updateSelectItems();
		}

		//*
		// This function is used to process select/deselect all items
		//*
		private void onSelectAll(Object obj)
		{
			MCLogger.E("onSelectAll");
			// obj must be a boxed bool; any other value makes this cast throw.
			bool isSelectAll = (bool)obj;
			string tempStr = "";
			if (isSelectAll)
			{
				selectAllItem();
				tempStr = TextResources.TextResources.Resources.COM_SID_SELECT_ALL + TextResources.TextResources.Resources.TV_SID_BUTTON;
			}
			else
			{
				deselectAllItem();
				tempStr = TextResources.TextResources.Resources.COM_SID_DESELECT_ALL + TextResources.TextResources.Resources.TV_SID_BUTTON;
			}
			MCLogger.End("onSelectAll");
		}

		//*
		// This function is used to process play selected album/audio/video
		//*
		private void onPlaySelected(Object obj)
		{
			int dataCount = 0;
			if (contentViewModel.GetDataList() != null)
			{
				dataCount = contentViewModel.GetDataList().Count;
			}
			MCContentBaseModel targetItem = null;
			List<object> onplayTempGroupList = null;
			int groupCount = 0;
			int onPlaygroupIndex;
			int onPlayitemIndex;
			int tempEmptyCount = 0;

			MCLogger.E("onPlaySelected");

			// Only the first selected item found is played, because each loop breaks after
			// playItem.
			onplayTempGroupList = contentViewModel.GetGropList();
			if (onplayTempGroupList != null)
			{
				groupCount = onplayTempGroupList.Count;
				MCLogger.E("onPlaySelected groupLength = " + groupCount.ToString());

				int[] itemCountInEachGroup = new int[groupCount];
				for (int i = 0; i < groupCount; i++)
				{
					MCContentGroupModel tmpItem = (MCContentGroupModel)onplayTempGroupList[i];
					int groupSize = tmpItem.Size;
					// Marks groups with an odd size with 1 and even-sized groups with 0; later
					// loops count earlier odd groups to shift the selection index.
					if (groupSize % 2 == 0)
					{
						itemCountInEachGroup[i] = 0;
					}
					else
					{
						itemCountInEachGroup[i] = 1;
					}
					MCLogger.E("onPlaySelected itemCountInEachGroup in group: " + i.ToString() + ":" + itemCountInEachGroup[i].ToString());
				}

				for (int index = 0; index < dataCount; index++)
				{
					getGroupAndIndex(out onPlaygroupIndex, out onPlayitemIndex, index);

					MCLogger.E($"onPlaySelected tempEmptyCount: [{tempEmptyCount}], groupIndex: [{onPlaygroupIndex}], itemIndex: [{onPlayitemIndex}], index: [{index}]");
					// tempEmptyCount becomes the number of groups before this item's group that
					// have an odd size. For example, with group sizes 3 and 4 (borders [3,7]),
					// index 3 lands in group 1, group 0 is odd, so tempEmptyCount is 1 and
					// indexOfItemInSeal is 4.
					if (onPlaygroupIndex == 0)
					{
						tempEmptyCount = 0;
					}
					else
					{
						for (int i = 0; i < onPlaygroupIndex; i++)
						{
							if (itemCountInEachGroup[i] != 0)
							{
								tempEmptyCount++;
							}
						}
					}
					MCLogger.E("startPlaySelItem tempEmptyCount: " + tempEmptyCount.ToString());

					int indexOfItemInSeal = index + tempEmptyCount;
					MCLogger.E("startPlaySelItem select index  in mycontent: " + index.ToString());
					MCLogger.E("startPlaySelItem select index  in indexOfItemInSeal: " + indexOfItemInSeal.ToString());
					// The shifted index is used only for getSelectState. The item itself is
					// fetched by the plain data index.
					if (getSelectState(indexOfItemInSeal))
					{
						MCLogger.E("startPlaySelItem  select status is true of item: " + indexOfItemInSeal.ToString());
						targetItem = contentViewModel.GetItem(index, false);

						playItem(targetItem, true);
						break;
					}
					// Reset so the next item's count starts from zero instead of adding to this
					// one.
					tempEmptyCount = 0;
				}
			}
			else
			{
				MCLogger.E("startPlaySelItem no group");
				// With no group list, the data index and the selection index are the same.
				for (int i = 0; i < dataCount; i++)
				{
					if (getSelectState(i))
					{
						MCLogger.E("startPlaySelItem select index = " + i.ToString());
						targetItem = contentViewModel.GetItem(i, false);

						playItem(targetItem, true);
						break;
					}
				}
			}
		}

		//*
		// This function is used to process send selected image/audio/video
		//*
		private void onSend(object obj)
		{
			MCLogger.E("");

			// A null argument returns before navigation or sending, so no progress popup appears.
			if (obj == null)
			{
				MCLogger.E("null obj, error, return");
				return;
			}

			string editKey = (string)obj;

			MCLogger.E("editKey: " + editKey);
			string dest = "";

			// An empty key leaves dest empty, but Send is still called with that empty
			// destination.
			if (!string.IsNullOrEmpty(editKey))
			{
				// The global art flag is checked first, so it takes precedence when both art flags
				// are set.
				if (MCUtility.GetInstance().IsGlobalSendToArt)
				{
					dest = MCCommonDefine.ART_APP_PATH;
				}
				else if (MCUtility.GetInstance().IsAOTSendToArt)
				{
					dest = MCCommonDefine.CNART_GALLERY_PATH;
				}
				else
				{
					dest = editKey;
				}
			}

			MCLogger.E("onSend dest: " + dest);

			// Navigation is set to 1 before Send is called.
			contentViewModel.SetNavigation(1);
			contentViewModel.Send(dest);

			// Both art destinations show the art-mode progress popup, which gets the original
			// editKey as "type", not the resolved dest.
			if (dest == MCCommonDefine.ART_APP_PATH || dest == MCCommonDefine.CNART_GALLERY_PATH)
			{
				JsonObject jsonStrInfo = new JsonObject();
				jsonStrInfo["type"] = editKey;
				MCLogger.E("show send art path");
				PopupController.ShowPopup(MCCommonDefine.PopupType.SendProgressArtModePopup, null, jsonStrInfo, contentViewModel);
			}
			else
			{
				PopupController.ShowPopup(MCCommonDefine.PopupType.SendProgressPopup, null, null, contentViewModel);
			}
		}

		//*
		// This function is used to process delete selected items
		//*
		private void onDeleteSelected(Object obj)
		{
			// Only opens the delete progress popup with the view model; obj is not read.
			PopupController.ShowPopup(MCCommonDefine.PopupType.DeleteProgressPopup, null, null, contentViewModel);
		}

		//*
		// This function is used to ask user whether installapk
		//*
		private void confirmInstallApk(MCContentBaseModel itemBase)
		{
			MCLogger.E("show confirm poup");
			JsonObject jsonMsgBoxString = new JsonObject();
			jsonMsgBoxString["msgBoxType"] = 15;

			// The item is passed as the popup's data object along with the message box settings.
			PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, jsonMsgBoxString, itemBase);
		}

		private void playItem(MCContentBaseModel itemBase, bool selectPlay = false)
		{
			MCLogger.E("playItem");
			// A null item or null ItemData returns before the last-memory write and the click log,
			// so nothing is recorded.
			if (itemBase == null)
			{
				MCLogger.E("playItem itemBase is null, return");
				return;
			}

			MCContentModel item = itemBase.ItemData;
			if (item == null)
			{
				MCLogger.E("playItem item is null, return");
				return;
			}

			// Photos and videos release the music player before launching, so playback does not
			// overlap. PVR items launch without that release.
			if ((item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto) ||
				(item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo))
			{
				// Start and End use the same channel value, 1 shifted left by 6 (64), so the
				// annotation pair matches.
				StreamLineLog.Start((uint)0x01 << 6, Interop.Streamline.AnnotateColor.Red, "Mycontents.LauncherPhotoPlayer");
				MCLogger.E("to release music player before launch photo");
				MPMmplayerApi.GetInstance().ReleasePlayer();
				MCPhotoController.PlayPhoto(item, contentViewModel, contentType, selectPlay);
				MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Player;

				StreamLineLog.End((uint)0x01 << 6);

			}
			else if ((item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo)
					|| (item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
					|| (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo))
			{
				MCLogger.E("to release music player before launch video");
				MPMmplayerApi.GetInstance().ReleasePlayer();
				if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
				{
					MCVideoController.PlayUHDVideo();
				}
				else
				{
					MCVideoController.PlayVideo(item, contentViewModel, contentType, selectPlay);
				}
				MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Player;

			}
			else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPvr)
			{
				MCVideoController.PlayPvr(item, contentViewModel, contentType, selectPlay);
				MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Player;
			}
			else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
			{
				// Whether the device type supports music TV decides between the TV music view and
				// the regular music player.
				if (MCGlobal.GetInstance().IsSupportMusicTV(MCLaunchParamters.GetInstance().DeviceType))
				{
					MPMusicController.PlayMusicTv(contentViewModel, item, selectPlay);
				}
				else
				{
					MPMusicController.PlayMusicPlayer(contentViewModel, item, selectPlay);
				}

			}

			// Runs for every non-null item, including media types that matched no branch above and
			// launched nothing.
			MCLogger.E("to write last mem infor");

			// Each id and name list is serialized to a string and stored inside the outer JSON.
			// The counts are also stored as strings.
			JsonObject jsonObject = new JsonObject();
			string[] mediaIdArray = MCGlobal.GetInstance().GetMediaIdArray();
			int stackDepth = MCGlobal.GetInstance().GetMediaIdStackDepth();
			JsonArray idListArray = new JsonArray();

			// Only the first stackDepth entries of the media id array are copied.
			for (int i = 0; i < stackDepth; i++)
			{
				idListArray.Add(mediaIdArray[i]);
			}

			jsonObject["folder_id_count"] = stackDepth.ToString();
			jsonObject["folder_id_list"] = idListArray.ToString();


			string[] folderPathArray = MCGlobal.GetInstance().GetFolderPathArray();
			int folderPathStackDepth = MCGlobal.GetInstance().GetPathStackDepth();

			JsonArray nameListArray = new JsonArray();

			for (int i = 0; i < folderPathStackDepth; i++)
			{
				nameListArray.Add(folderPathArray[i]);
			}
			jsonObject["folder_name_count"] = folderPathStackDepth.ToString();
			jsonObject["folder_name_list"] = nameListArray.ToString();

			jsonObject["is_smartview"] = MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType);

			Vconf.SetString(MCCommonDefine.DB_MEMORY_LAST_INFO, jsonObject.ToString());

			JsonObject contentInfo = new JsonObject();

			contentInfo["type"] = MCGlobal.GetInstance().getItemTypeString(item.MediaItemType);
			contentInfo["device"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
			contentInfo["ent"] = MCLaunchParamters.GetInstance().EntryPoint;

			MCKpiLogger.AddEventLog("CONTENT_CLICK", contentInfo);

			MCLogger.E("end");

		}

		//*
		// This function is used to show/hide check box
		//*
		private void showCheckBox(bool flag)
		{
			MCLogger.E("showCheckBox : " + flag.ToString());

			// Needs both the grid and its list; without them, no tile is touched.
			if (gridListView == null || gridListView.GetList() == null)
			{
				MCLogger.E("showCheckBox  gridListView is null return");
				return;
			}

			for (int i = 0; i < gridListView.GetGroupCount(); i++)
			{
				for (int j = 0; j < gridListView.GetItemCount(i); j++)
				{
					// Only loaded item views are returned. Null ones are skipped, and the hard
					// cast throws if a loaded view is not an ImageTileBottom.
					ImageTileBottom item = (ImageTileBottom)gridListView.GetList().GetLoadedItemView(i, j);
					if (item != null)
					{
						// Enabled tiles are always unchecked, whatever the flag. Disabled tiles
						// keep both their check state and checkbox visibility.
						if (item?.Disabled == false)
						{
							MCLogger.E($"item {j}: uncheck status");
							item.Checked = false;
							item.CheckBoxVisibility = flag;
						}
						else
						{
							MCLogger.E($"item {j} disabled status");
						}
					}
				}
			}
		}

		private void enterEdit(Object obj)
		{
			MCLogger.E("enterEdit o :" + obj?.ToString());
			// The refresh timer is stopped so the data is not refreshed while the user is
			// selecting.
			destroyRefreshTimer();
			// obj must be a boxed EditType, or this cast throws.
			editType = (MCCommonDefine.EditType)obj;
			contentViewBaseUtility.setFirstEnterEdit(true);
			contentViewModel.DeSelectAllItems();
			selTotalSize = 0;

			// Set before SetEditStatus, which receives this flag.
			isInEdit = true;

			if (gridListView != null)
			{
				MCLogger.E("gridListView != null!");
				MCLogger.I("for send data for EditModeView, for play voice text while no need to request data");

				// Must run before checkAllItemIsUnableToselect, which reads recordingCount in
				// delete mode.
				getEachTypeCount();
				gridListView.SetEditStatus(isInEdit, editType);
				dimUnselectableItem();

				MCLogger.E("enterEdit recordingCount = " + recordingCount.ToString());
				// When nothing can be selected, both Select All and the operation button are
				// disabled. Otherwise only Select All is enabled, and the operation button keeps
				// its current state.
				if (checkAllItemIsUnableToselect())
				{
					MCLogger.E("enterEditMode item type is folder or no item!");
					EventMediator.Trigger("EditSetButtonDisable", "EditModeView_SelectAll");
					EventMediator.Trigger("EditSetButtonDisable", "EditModeView_Operation");
					MCLogger.E("disable selectAll and operation!");
				}
				else
				{
					MCLogger.E("item exist, enable selectAll button!");
					EventMediator.Trigger("EditSetButtonEnable", "EditModeView_SelectAll");
				}
				showCheckBox(true);
			}
		}

		private void exitEdit(Object obj = null)
		{
			MCLogger.E("exitEdit");
			// The refresh timer restarts only for the "HRS" mount type; for other mounts it stays
			// stopped after edit mode ends.
			if ("HRS" == MCLaunchParamters.GetInstance().MountType)
			{
				startRefreshTimer();
			}

			selectCNArtCnt = 0;

			isInEdit = false;

			contentViewBaseUtility.setFirstEnterEdit(false);

			editType = MCCommonDefine.EditType.EDIT_TYPE_NONE;
			if (gridListView != null)
			{
				gridListView.SetEditStatus(isInEdit, editType);
			}
			// Clears selection flags and re-enables loaded tiles before showCheckBox(false) hides
			// the checkboxes.
			exitMultiSelectView();

			showCheckBox(false);
		}

		private void exitMultiSelectView()
		{
			MCLogger.E("exitMultiSelectView()");

			ImageTileBottom itemPosition = null;

			if (gridListView == null)
			{
				return;
			}

			int dataCount = 0;
			if (contentViewModel.GetDataList() != null)
			{
				dataCount = contentViewModel.GetDataList().Count;
			}

			List<object> list = contentViewModel.GetDataList();

			for (int i = 0; i < dataCount; i++)
			{
				MCContentBaseModel itemData = list[i] as MCContentBaseModel;
				if (itemData != null)
				{
					itemData.IsSelected = false;
				}

				int groupIndex = 0;
				int indexInGroup = 0;
				// Maps the flat data index to the grid's group/item position using groupBorder.
				getGroupAndIndex(out groupIndex, out indexInGroup, i);

				MCLogger.E($"exitMultiSelectView gropIndex: [{groupIndex}], indexInGroup: [{indexInGroup}]");

				if (gridListView.GetList() != null)
				{
					itemPosition = gridListView.GetList().GetLoadedItemView(groupIndex, indexInGroup) as ImageTileBottom;
				}
				if (itemPosition != null)
				{
					itemPosition.Disabled = false;
				}
			}
		}

		public bool checkAllItemIsUnableToselect()
		{
			bool result = false;
			EditCountParam countParam = new EditCountParam();

			MCLogger.E("there is no content or not!");
			contentViewModel.GetEachCount(countParam);
			MCLogger.E("totalCount:" + countParam.totalCount.ToString() + ", folderCount:" + countParam.folderCount.ToString());
			MCLogger.E("upperFolderCount:" + countParam.upperFolderCount.ToString() + ", imagecount:" + countParam.imagecount.ToString());
			MCLogger.E("musiccount:" + countParam.musiccount.ToString() + ", recordcount:" + countParam.recordcount.ToString());
			MCLogger.E("scsacount:" + countParam.scsacount.ToString() + ", uhdcount:" + countParam.uhdcount.ToString());
			MCLogger.E("videocount:" + countParam.videocount.ToString());
			MCLogger.E("emptycount:" + countParam.emptycount.ToString());
			MCLogger.E("video360count:" + countParam.video360count.ToString());
			MCLogger.E("image360count:" + countParam.image360count.ToString());

			// Returns true when there are no items, or when every item is a folder, upper folder
			// or empty entry. For example, 4 items made of 3 folders and 1 upper folder gives
			// true.
			if ((countParam.totalCount == 0) || ((countParam.totalCount != 0) && ((countParam.folderCount + countParam.upperFolderCount + countParam.emptycount) == countParam.totalCount)))
			{
				result = true;
			}
			else if (editType == MCCommonDefine.EditType.EDIT_TYPE_COPY)
			{
				// Copy mode also treats recordings as unselectable. For example, a total of 5 with
				// 2 folders, 1 upper folder and 2 recordings gives true.
				if ((countParam.folderCount + countParam.upperFolderCount + countParam.recordcount + countParam.emptycount) == countParam.totalCount)
				{
					result = true;
				}
			}
			else if (editType == MCCommonDefine.EditType.EDIT_TYPE_DELETE)
			{
				MCLogger.E("recordingCount = " + recordingCount.ToString());
				// Delete mode uses the recordingCount field set by getEachTypeCount, not
				// countParam.recordcount, and it ignores empty entries. Edit types with no branch
				// here return false.
				if ((countParam.folderCount + countParam.upperFolderCount + recordingCount) == countParam.totalCount)
				{
					result = true;
				}
				else
				{
					MCLogger.E("folderCount + upperFolderCount + recordingCount != totalCount");
					MCLogger.E("the record item existed for selecting of deleting , so return false");
					result = false;
				}
			}

			MCLogger.E($"ret = [{result}]");
			return result;
		}

		private void genGroupBorder()
		{
			int groupCount = 0;

			MCLogger.E("");

			List<object> tempGroupList = contentViewModel.GetGropList();
			MCLogger.E("list is null: " + (tempGroupList == null).ToString());

			if (tempGroupList != null)
			{
				List<object> tempList = contentViewModel.GetDataList();
				groupCount = tempGroupList.Count;
				MCLogger.E("groupCount = " + groupCount.ToString());

				// Each slot holds the running item total through that group. For example, group
				// sizes 3, 4 and 2 give [3, 7, 9].
				groupBorder = new int[groupCount];

				// An empty non-null group list leaves the borders array empty.
				MCContentGroupModel tmpItem = groupCount > 0 ? tempGroupList[0] as MCContentGroupModel : null;
				// If the first entry is not a group model, every slot stays 0.
				if (tmpItem != null)
				{
					groupBorder[0] = tmpItem.Size;
					MCLogger.E("groupBorder [0]: " + groupBorder[0].ToString());

					for (int i = 1; i < groupCount; i++)
					{
						tmpItem = tempGroupList[i] as MCContentGroupModel;
						if (tmpItem != null)
						{
							groupBorder[i] = groupBorder[i - 1] + tmpItem.Size;
						}
						MCLogger.E("groupBorder " + i.ToString() + ":" + groupBorder[i].ToString());
					}
				}
			}
			else
			{
				// A null group list clears the borders, so both index conversions treat every item
				// as belonging to group 0.
				groupBorder = null;
			}
		}

		private int getIndexInCollection(int groupIndex, int indexInGroup)
		{
			MCLogger.E($"groupIndex: [{groupIndex}] indexInGroup: [{indexInGroup}]");

			int index = 0;
			// Group 0, or no borders, means the index inside the group already equals the flat
			// index.
			if (groupBorder == null || groupIndex == 0)
			{
				index = indexInGroup;
			}
			else
			{
				// Adds the previous group's running total. For example, with borders [3, 7, 9],
				// group 2 item 1 gives 7 + 1 = 8.
				index = groupBorder[groupIndex - 1] + indexInGroup;
			}

			MCLogger.E($"return index: [{index}]");

			return index;
		}

		protected void getGroupAndIndex(out int groupIndex, out int indexInGroup, int indexInCollection)
		{
			int groupIndes = 0;
			int length = 0;

			MCLogger.E($"indexInCollection: [{indexInCollection}]");

			if (groupBorder != null)
			{
				length = groupBorder.Length;
				// Finds the first border greater than the flat index. For example, with [3, 7, 9],
				// index 8 stops at group 2, and 8 - 7 gives item 1.
				for (int i = 0; i < length; i++)
				{
					if (indexInCollection < groupBorder[i])
					{
						groupIndes = i;
						break;
					}
				}

				// When no border exceeds the index, groupIndes stays 0, so an index past the last
				// border comes back unchanged as group 0.
				if (groupIndes > 0)
				{
					indexInGroup = indexInCollection - groupBorder[groupIndes - 1];
				}
				else
				{
					indexInGroup = indexInCollection;
				}

				groupIndex = groupIndes;
			}
			else
			{
				indexInGroup = indexInCollection;
				groupIndex = 0;
			}
		}
	}
}
