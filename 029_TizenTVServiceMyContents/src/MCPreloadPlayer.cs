/*
 * Delays predecoding of the focused media item so that a quick focus move cancels the previous
 * item's pending preload before it runs. Preload stores the item and browse context in shared
 * fields, stops any pending timer and starts a one-shot timer: 200 ms for music, 500 ms for other
 * items. When that timer fires, music is handed to the in-process player through MPMmplayerApi,
 * while video and photo items get a bundle from buildBundle sent over a message port to the video
 * or photo player. Both callbacks first check the status machine, the app pause state and the edit
 * flag. cancelDecodeVideo and cancelDecodePhoto send the matching cancel message on the same
 * ports.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.MyContents
{
	public class MCPreloadPlayer
	{
		/// <summary>
		/// Eagerly created shared instance returned by GetInstance. The timers and focus fields
		/// below belong to it, so callers must use this instance for stopPredecodeTimer to cancel
		/// what Preload started.
		/// </summary>
		private static MCPreloadPlayer instance = new MCPreloadPlayer();

		/// <summary>
		/// At most one of these two timers is live after Preload, because Preload stops both before
		/// creating one.
		/// </summary>
		private Timer timerForMusic = null;
		private Timer timerForOtherItem = null;
		/// <summary>
		/// Written by Preload and read later by the timer callbacks, so a new Preload replaces what
		/// a pending callback would use.
		/// </summary>
		private MCContentBaseModel focusedItem = null;

		private string contentType;
		private string sortType;
		private string storageId;
		private bool isInEdit = false;
		/// <summary>
		/// ItemData of focusedItem, cached so the non-music callback can switch on its type and
		/// file path.
		/// </summary>
		MCContentModel item = null;

		public static MCPreloadPlayer GetInstance()
		{
			return instance;
		}

		public MCPreloadPlayer()
		{

		}

		/// <summary>
		/// Public alias of stopPredecodeTimer for callers that only need pending preloads
		/// cancelled.
		/// </summary>
		public void ReleaseTimer()
		{
			stopPredecodeTimer();
		}

		/// <summary>
		/// Saves the arguments in fields because the timer callbacks read them later. A null item
		/// or null ItemData stops the old timer and returns without starting a new one.
		/// </summary>
		public void Preload(MCContentBaseModel focusedItem, bool isInEdit, string contentType, string sortType, string storageId)
		{
			MCLogger.E("");

			this.focusedItem = focusedItem;
			this.contentType = contentType;
			this.sortType = sortType;
			this.storageId = storageId;
			this.isInEdit = isInEdit;

			// Null-conditional read: a null focusedItem yields null here and takes the early
			// return, so no timer starts without an item.
			item = focusedItem?.ItemData;
			if (item == null)
			{
				MCLogger.E("Invalid item, return");
				stopPredecodeTimer();
				return;
			}

			// Stops the previous item's timer first. Without this, an older callback would still
			// fire and predecode using the newly stored fields, giving a second preload.
			stopPredecodeTimer();

			if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemMusic)
			{
				MCLogger.E(" music file");
				// With MountType "HRS" no music timer is started, so nothing is preloaded for
				// music on that mount.
				if (MCLaunchParamters.GetInstance().MountType == "HRS")
				{
					MCLogger.E("hrs music file, not preload for fix focus stuck issue");
					return;
				}
				// Example: focus lands on a song, and 200 ms later musicTimerCallback runs once. A
				// focus move within that window stops this timer, and nothing is set on the
				// player.
				timerForMusic = new Timer(200);
				timerForMusic.Tick += musicTimerCallback;
				timerForMusic.Start();
			}
			else
			{
				timerForOtherItem = new Timer(500);
				timerForOtherItem.Tick += otherItemTimerCallback;
				timerForOtherItem.Start();
			}
		}

		/// <summary>
		/// Runs once, because returning false from a NUI Timer Tick handler stops the timer. Work
		/// happens only while the status is BROWSER_ACITVE, the app is not paused, edit mode is off
		/// and FocusFlag is set; otherwise the tick does nothing.
		/// </summary>
		private bool otherItemTimerCallback(Object timer, EventArgs eventArgs)
		{
			MCLogger.E("");
			if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE
					&& MCAppControl.currentState != MCAppControl.AppState.Stat_Pause)
			{
				if (!isInEdit)
				{
					if (MCGlobal.GetInstance().FocusFlag)
					{
						try
						{
							MCLogger.E("to release music player before preload ");
							// Released before any predecode message is sent. For item types other
							// than video or photo, this release is the only effect.
							MPMmplayerApi.GetInstance().ReleasePlayer();

							if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo || item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
							{
								preDecodeVideo(focusedItem, contentType, sortType, storageId, item.FilePath);
							}
							else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto || item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
							{
								preDecodePhoto(focusedItem, contentType, sortType, storageId, item.FilePath);
							}

						}
						catch (Exception e)
						{
							// Exceptions from the release or the send are logged and swallowed, so
							// the TTS step below still runs.
							MCLogger.E("predecode error: " + e.Message);
						}

						// Triggered only inside the FocusFlag branch here, whereas the music
						// callback triggers it after every outcome.
						if (MCGlobal.GetInstance().IsTTSOn)
						{
							MCLogger.E("photo video record... tts is on, to play tts");
							EventMediator.Trigger("PlayViceAfterSomeTime", null);
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Also one-shot. Reads focusedItem.ItemData directly; Preload starts this timer only after
		/// checking ItemData, and a later Preload with a null item stops the timer first.
		/// </summary>
		private bool musicTimerCallback(Object timer, EventArgs eventArgs)
		{
			MCLogger.E("music disp name: [" + focusedItem.ItemData.DisplayName + "]");

			try
			{
				if (MCStatusMachine.GetCurrentStatus() == StatusMachine_Status.BROWSER_ACITVE
						&& MCAppControl.currentState != MCAppControl.AppState.Stat_Pause)
				{
					MCLogger.E("musicfile name: " + focusedItem.ItemData.FilePath);
					if (!isInEdit)
					{
						MCLogger.E("preload status about musicplayer");
						// Initialize is called only while FirstInit is false. The URL, converted
						// by HttpChangeToDlna, is set in either case.
						if (!MPMmplayerApi.instance.FirstInit)
						{
							MCLogger.E(". to initplayer async in preload");
							MPMmplayerApi.instance.Initialize();
						}

						MPMmplayerApi.instance.SetUrl(MCUtility.GetInstance().HttpChangeToDlna(focusedItem.ItemData.FilePath));

						MCLogger.E("..init set end");
					}
				}
			}
			catch (Exception e)
			{
				MCLogger.E("preDecode music error: [" + e.Message + "]");
			}

			// Outside the try and the status checks, so the TTS event fires on every tick while
			// TTS is on, even when nothing was preloaded.
			if (MCGlobal.GetInstance().IsTTSOn)
			{
				EventMediator.Trigger("PlayViceAfterSomeTime", null);
			}

			MCLogger.E("perload music end");
			return false;
		}

		/// <summary>
		/// Each timer is stopped, unsubscribed, disposed and nulled only if present, so a call with
		/// nothing pending does nothing.
		/// </summary>
		public void stopPredecodeTimer()
		{
			MCLogger.E("");
			if (timerForMusic != null)
			{
				timerForMusic.Stop();
				timerForMusic.Tick -= musicTimerCallback;
				timerForMusic.Dispose();
				timerForMusic = null;
			}
			if (timerForOtherItem != null)
			{
				MCLogger.E("stopTimer");
				timerForOtherItem.Stop();
				timerForOtherItem.Tick -= otherItemTimerCallback;
				timerForOtherItem.Dispose();
				timerForOtherItem = null;
			}
		}

		/// <summary>
		/// Sends init=cancel-background-playback on the same port the video predecode uses. A
		/// failure is only logged.
		/// </summary>
		public void cancelDecodeVideo()
		{
			MCLogger.E("cancelDecodeVideo video file");
			try
			{
				Bundle remoteAppControl = new Bundle();
				if (remoteAppControl != null)
				{
					remoteAppControl.AddItem("init", "cancel-background-playback");
					MCGlobal.GetInstance().MessagePortInstance.Send(remoteAppControl, "org.tizen.mycontent-video-player-tv", "VIDEO_PLAYER_MESSAGE_PORT");
					remoteAppControl.Dispose();
					MCLogger.E("cancelDecodeVideo to dispose video message");
				}
			}
			catch (Exception e)
			{
				MCLogger.E("error: " + e.Message);
			}
		}

		/// <summary>
		/// Photo counterpart of cancelDecodeVideo on the photo port. The bundle is created before
		/// the try, so only AddItem and Send failures are caught.
		/// </summary>
		public void cancelDecodePhoto()
		{
			MCLogger.E("cancelDecodePhoto photo file");
			Bundle remoteAppControl = new Bundle();
			try
			{
				if (remoteAppControl != null)
				{
					remoteAppControl.AddItem("init", "cancel-background-playback");
					MCGlobal.GetInstance().PhotoMessagePortInstance.Send(remoteAppControl, "org.tizen.mycontent-photo-player-tv", "PHOTO_PLAYER_MESSAGE_PORT");
					remoteAppControl.Dispose();
					MCLogger.E("Dispose photo message");
				}
				MCLogger.E("cancelDecodePhoto send message end");
			}
			catch (Exception e)
			{
				MCLogger.E("error: " + e.Message);
			}
		}

		/// <summary>
		/// The item parameter hides the item field, and videoFile is used only in the log. A null
		/// from buildBundle means nothing is sent.
		/// </summary>
		private void preDecodeVideo(MCContentBaseModel item, string contentType, string sortType, string storageId, string videoFile)
		{
			MCLogger.E("");

			Bundle remoteAppControl = buildBundle(item, contentType, sortType, storageId);

			if (remoteAppControl != null)
			{
				MCLogger.E(" to send video predecode message: " + videoFile);
				MCGlobal.GetInstance().MessagePortInstance.Send(remoteAppControl, "org.tizen.mycontent-video-player-tv", "VIDEO_PLAYER_MESSAGE_PORT");
				remoteAppControl.Dispose();
			}
		}

		/// <summary>
		/// Same flow as preDecodeVideo, but sent to the photo player's port; photoFile is used only
		/// in the log.
		/// </summary>
		private void preDecodePhoto(MCContentBaseModel item, string contentType, string sortType, string storageId, string photoFile)
		{
			MCLogger.E("");

			Bundle remoteAppControl = buildBundle(item, contentType, sortType, storageId);

			if (remoteAppControl != null)
			{
				MCLogger.E(" to send photo predecode message: " + photoFile);
				MCGlobal.GetInstance().PhotoMessagePortInstance.Send(remoteAppControl, "org.tizen.mycontent-photo-player-tv", "PHOTO_PLAYER_MESSAGE_PORT");
				remoteAppControl.Dispose();
			}
		}

		/// <summary>
		/// Returns null, after disposing its own bundle, when item or ItemData is null. Otherwise
		/// both callers dispose the returned bundle after sending it.
		/// </summary>
		private Bundle buildBundle(MCContentBaseModel item, string contentType, string sortType, string storageId)
		{
			Bundle remoteAppControl = new Bundle();

			if(item == null || item.ItemData == null)
			{
				MCLogger.E("buildBundle item is null, invalid parameter");

				if(remoteAppControl != null)
				{
					MCLogger.E("buildBundle dispose message");
					remoteAppControl.Dispose();
				}
				return null;
			}

			// On a wall TV the init key depends on type and resolution. Photos above 3840x2160 and
			// videos above 4096x2160 get background-parse, other videos with a size get
			// background-playback, and a 0x0 video gets no init key at all. Example: a 7680x4320
			// photo is parsed, while a 4096x2160 video is not above either limit and gets
			// background-playback. Other item types get no init key here.
			if(MCGlobal.GetInstance().IsWallTV())
			{
				MCLogger.E("buildBundle wall TV");
				if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemPhoto || item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo)
				{
					if (item.ItemData.Width > 3840 || item.ItemData.Height > 2160)
					{
						remoteAppControl.AddItem("init", "background-parse");
						MCLogger.E("buildBundle wallTV, 8K photo");
					}
					else
						remoteAppControl.AddItem("init", "background-playback");
				}
				else if (item.MediaItemType == MCCommonDefine.ContentItemType.eItemVideo || item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video || item.MediaItemType == MCCommonDefine.ContentItemType.eItemUHDVideo)
				{
					if( item.ItemData.Width > 4096 || item.ItemData.Height > 2160)
					{
						remoteAppControl.AddItem("init", "background-parse");
						MCLogger.E("buildBundle wallTV, 8K video");
					}
					else
					{
						if(item.ItemData.Width == 0 && item.ItemData.Height == 0)
						{
							MCLogger.E("buildBundle wallTV, not 8K video, has no resolution, not send background-playback");
						}
						else
						{
							MCLogger.E("buildBundle wallTV, not 8K video, has resolution");
							remoteAppControl.AddItem("init", "background-playback");
						}
					}
				}
			}
			else	// not wall tv
			{
				// Off wall TVs, every item gets background-playback whatever its size.
				MCLogger.E("buildBundle not wall TV");
				remoteAppControl.AddItem("init", "background-playback");
			}
			
			remoteAppControl.AddItem("app_id", "mycontents");
			remoteAppControl.AddItem("source_type", MCUtility.GetInstance().GetCurrentSource(MCLaunchParamters.GetInstance().DeviceType));
			remoteAppControl.AddItem("file_name", item.ItemData.DisplayName);
			remoteAppControl.AddItem("content_type", contentType);
			remoteAppControl.AddItem("category_type", sortType);
			remoteAppControl.AddItem("device_id", storageId);
			remoteAppControl.AddItem("folder_id", "");
			remoteAppControl.AddItem("full_path", item.ItemData.FilePath);
			// StitchType 1 maps to "1" and 2 maps to "0"; any other value leaves stitch_type out
			// of the bundle.
			if(item.ItemData.StitchType == 1)
			{
				remoteAppControl.AddItem("stitch_type", "1");
			}
			else if(item.ItemData.StitchType == 2)
			{
				remoteAppControl.AddItem("stitch_type", "0");
			}

			MCLogger.E("buildBundle to set 360 content state");
			// 360_content is "1" for 360 photos and for 360 videos up to 4096x2160, and "0"
			// otherwise. For example, a 360 video at 5760x2880 exceeds the width limit and is sent
			// as "0".
			if(item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Photo || item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video)
			{
				if( item.MediaItemType == MCCommonDefine.ContentItemType.eItem360Video && (item.ItemData.Width > 4096 || item.ItemData.Height > 2160))
				{
					remoteAppControl.AddItem("360_content", "0");
					MCLogger.E("buildBundle 360 video 8K content, set it with 0");
				}
				else
				{
					remoteAppControl.AddItem("360_content", "1");
					MCLogger.E("buildBundle 360 content, set it with 1");
				}
			}
			else
			{
				remoteAppControl.AddItem("360_content", "0");
				MCLogger.E("buildBundle non 360 content, set it with 0");
			}
			
			remoteAppControl.AddItem("media_id", item.ItemData.ContentId);
			remoteAppControl.AddItem("root_path", MCLaunchParamters.GetInstance().MountPath);
			remoteAppControl.AddItem("group_index", "0");
			remoteAppControl.AddItem("device_name", MCLaunchParamters.GetInstance().DeviceName);
			remoteAppControl.AddItem("thumbnail_path", item.ItemData.ThumbnailPath);
			// storageId is appended directly to the base path, with no separator added here.
			remoteAppControl.AddItem("thumbnail_folder_path", MCThumbStorageUtil.GetThumbnailBasePath() + storageId);
			remoteAppControl.AddItem("url", item.ItemData.FilePath);

			return remoteAppControl;
		}
	}
}
