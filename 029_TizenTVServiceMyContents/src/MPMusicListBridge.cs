/*
 * Adapts a two-level list of items (groups, each a list of objects) to a FLUX list bridge. It
 * builds single-line text tiles and binds each item's title, artist, availability and thumbnail
 * onto them. It also keeps one shared equalizer animation, which is moved into the tile of the
 * item that is playing and available. Data comes from either constructor or from UpdateList, which
 * wraps a flat list as group 0. While binding, the bridge raises "MusicPlayerGetItem" and
 * "MusicPlayerRequestThumbnail" events for missing data, and an "UpdateEqualizer" subscription
 * plays or stops the shared animation. RemoveEqualize disposes the animation, and OnBindItemView
 * recreates it when a playing item is bound.
 */
using System.Collections.Generic;
using MyContents;
using Tizen.NUI;
using Tizen.NUI.Binding;
using TextResources;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Logger;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.System;
using static Tizen.TV.Service.MyContents.Interop.Streamline;
using static Tizen.TV.FLUX.Component.FrameImageBox;

namespace Tizen.TV.Service.MyContents
{
    public class MPMusicListBridge : Tizen.TV.FLUX.Component.Bridge
    {
        /// <summary>
        /// Icon URL for the image that SetUnsupportIconColor attaches to tiles of unavailable
        /// items.
        /// </summary>
        private string unsupportIconURL = MCResourceController.GetCommonResourcePath("i_icon_info_invalid");
        /// <summary>
        /// Only one animation instance exists for the whole list, so at most one tile holds it at a
        /// time; null until CreateEqualize runs or after RemoveEqualize.
        /// </summary>
        public FrameImageBox equalizerAnimation = null;
        public string equalizerUrl = MCResourceController.GetMyContentsResourcePath("ic_s_equalizer.json");
        /// <summary>
        /// Outer list is groups, inner list is items; OnBindItemView expects each item to be an
        /// MCContentBaseModel and skips any other.
        /// </summary>
        private List<List<object>> mDatas = null; // item data holder

        /// <summary>
        /// Takes the groups as given and neither subscribes to "UpdateEqualizer" nor creates the
        /// animation; both happen later through CreateEqualize, which OnBindItemView calls on the
        /// first bind of a playing item.
        /// </summary>
        public MPMusicListBridge(List<List<object>> datas)
        {
            mDatas = datas;
        }

        public MPMusicListBridge(List<object> objects)
        {
            MCLogger.E("MusicListBridge constructor");
            // A flat list becomes the single group 0, so with three songs the valid positions are
            // (0,0) to (0,2).
            mDatas = new List<List<object>> { objects };
            MCLogger.E($"MusicListBridge mDatas = [{mDatas}]");
            ResetInitialStatu();
        }

        /// <summary>
        /// Subscribes to "UpdateEqualizer" and then builds the animation, which repeats the
        /// subscription step inside CreateEqualize.
        /// </summary>
        public void ResetInitialStatu()
        {
            EventMediator.On("UpdateEqualizer", UpdateEqualizer);
            MCLogger.E("MusicListBridge to create vector animation");
            CreateEqualize();
            MCLogger.E("MusicListBridge create vector animation end");
        }

        /// <summary>
        /// Builds a fresh animation, overwriting any previous instance without disposing it, so
        /// RemoveEqualize is the path that releases an existing one.
        /// </summary>
        public void CreateEqualize()
        {
            MCLogger.E("begin create equalize");
            try
            {
                StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_CREATEANIMATION, AnnotateColor.Red, "MusicListBridge.CreateEqualize");
                // The Remove before On lets this method run again, for example right after
                // ResetInitialStatu's own On, without stacking handler registrations, provided
                // Remove drops the earlier matching subscription.
                EventMediator.Remove("UpdateEqualizer", UpdateEqualizer);
                EventMediator.On("UpdateEqualizer", UpdateEqualizer);
                equalizerAnimation = new FrameImageBox();
                equalizerAnimation.Name = "equalizeAnimation";
                equalizerAnimation.JsonFilePath = equalizerUrl;
                equalizerAnimation.Focusable = false;
                // The animation fills its parent, which OnBindItemView sets to the playing tile's
                // ComponentArea.
                equalizerAnimation.WidthResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                equalizerAnimation.HeightResizePolicy = Tizen.NUI.ResizePolicyType.FillToParent;
                equalizerAnimation.LoopCount = -1;
                equalizerAnimation.LiteAnimationOff = false;
                StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_CREATEANIMATION);
            }
            catch (global::System.Exception ex)
            {
                MCLogger.E("create equalizer error: " + ex.Message);
            }

            MCLogger.E("End");
        }

        /// <summary>
        /// Tears down the shared animation and its event subscription; safe to call repeatedly,
        /// since a second call finds the field null and does nothing.
        /// </summary>
        public void RemoveEqualize()
        {
            MCLogger.E("");
            if(equalizerAnimation != null)
            {
                equalizerAnimation.Stop();
                // The equalizerAnimation field is cleared after dispose, so
                // OnBindItemView sees it as null and recreates it.
                MPMusicPlayerUtility.Instance.ComponentDispose(equalizerAnimation);
                equalizerAnimation = null;
                // Unsubscribing here pairs with the On in CreateEqualize, so the next
                // CreateEqualize starts from one registration again.
                EventMediator.Remove("UpdateEqualizer", UpdateEqualizer);
            }
        }

        /// <summary>
        /// Every view type yields the same tile; viewType is only logged.
        /// </summary>
        public override Tizen.TV.FLUX.Component.Component OnCreateItemView(string viewType)
        {
            MCLogger.E("viewType = [" + viewType + "]");
            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_CREATEITEMVIEW, AnnotateColor.Red, "MusicListBridge.OnCreateItemView");
            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_TXTILE_ITEM_VIEW, AnnotateColor.Red, "MusicListBridge.newTextTile");
            var obj = new Tizen.TV.FLUX.Component.TextTileSingleLine("C_TextTileSingleLine_02", true);
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_TXTILE_ITEM_VIEW);

            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_TXTILE_PROPERY, AnnotateColor.Red, "MusicListBridge.setTextTileProterty");
            obj.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            obj.UnitSizeHeight = MCOSDDefines.ITEM_HEIGHT;
            // The component area gets the same unit size that SetUnsupportIconColor gives the
            // unsupported icon, so the icon or equalizer fits that slot.
            obj.ComponentAreaUnitSize = new UnitSize(MCOSDDefines.ITEMLOADING_WIDTH, MCOSDDefines.ITEMLOADING_HEIGHT);
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_TXTILE_PROPERY);

            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_TXTILE_EVENT, AnnotateColor.Red, "MusicListBridge.registerTextTileEvent");
            obj.Focusable = true;
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_TXTILE_EVENT);
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_CREATEITEMVIEW);
            MCLogger.E("end");
            return obj;
        }

        /// <summary>
        /// Empties the tile's ComponentArea and attaches a new unsupported icon, then gives the
        /// icon the tile's current state so its look follows focus. The color argument is not read;
        /// the overlay color comes from the "CP_Info190" preset.
        /// </summary>
        public void SetUnsupportIconColor(TextTileSingleLine obj, global::Tizen.NUI.Color color)
        {
            MCLogger.E("start");
            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_FOR_SETTING_UNSUPPORT, AnnotateColor.Red, "MusicListBridge.SetUnsupportIconColor");
            if (null == obj)
            {
                MCLogger.E("obj is null, return");
                return;
            }

            var area = obj.GetElement("ComponentArea");
            if (null == area)
            {
                MCLogger.E("null component base, return");
                return;
            }

            // The loop always takes child 0 and ends when the area is empty. Only children named
            // "unSupportedImage" are disposed; others, such as the shared equalizer, are just
            // detached so they stay usable elsewhere.
            while (area.GetChildCount() != 0)
            {
                var child = area.GetChildAt(0);
                if (child != null)
                {
                    area.Remove(child);
                    if (!string.IsNullOrEmpty(child.Name))
                    {
                        if (child.Name.Equals("unSupportedImage"))
                        {
                            child.Dispose();
                            child = null;
                        }
                        MCCommonFunction.UpdateLayout(obj);
                    }
                }

                MCLogger.E($"current child count: {area.GetChildCount()}");
            }

            var tmp = new ImageBox
            {
                Name = "unSupportedImage"
            };
            tmp.UnitSize = new UnitSize(MCOSDDefines.ITEMLOADING_WIDTH, MCOSDDefines.ITEMLOADING_HEIGHT);
            tmp.ResourceUrl = unsupportIconURL;
            tmp.UseOverlayColor = true;
            tmp.ThemeColor["OverlayColor"].ColorPreset = "CP_Info190";
            area.Attach(tmp);
            area.Show();

            obj.UpdateLayout();

            // Copying the state keeps the new icon in step with the tile, for example showing its
            // focused look when the tile is already focused.
            tmp.State.CurrentState = obj.State.CurrentState;
            if (obj.State.CurrentState.Contains("Focused"))
            {
                tmp.SetFocus();
                MCLogger.E("set imagebox focus end");
            }
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_FOR_SETTING_UNSUPPORT);
            MCLogger.E("end");
        }

        /// <summary>
        /// Index checks come first, then data and thumbnail requests, then the text, availability
        /// icon, equalizer and thumbnail. A tile bound before may still hold the icon or equalizer
        /// from another item, which is why its ComponentArea is cleared before either is added.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            MCLogger.E("start");
            MCLogger.E($"groupIndex = [{groupIndex}], itemIndex = [{itemIndex}]");
            if (!IsIndexValid(groupIndex, itemIndex))
            {
                MCLogger.E("... Invalid index, return");
                return;
            }
            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_BINDEVENT, AnnotateColor.Red, "MusicListBridge.OnBindItemView");
            if (itemView == null)
            {
                MCLogger.E("itemview is null, return");
                return;
            }

            var itemBase = (mDatas[groupIndex][itemIndex] as MCContentBaseModel);
            if (itemBase == null)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCLogger.E($"media type = [{itemBase?.MediaItemType}]");
            MCLogger.E($"itemBase.IndexOfCsf = [{itemBase.IndexOfCsf}], itemBase.IndexInList = [{itemBase.IndexInList}]");
            MCLogger.E($"itemBase.DataFlag = [{itemBase.DataFlag}]");

            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_CHECKDATA, AnnotateColor.Red, "MusicListBridge.checkData");
            // When DataFlag is false the item's IndexInList is sent with "MusicPlayerGetItem"; the
            // thumbnail request below sends ItemData.Index instead, so the two events use
            // different indices.
            if (!itemBase.DataFlag)
            {
                MCLogger.E("item.DataFlag is false, to get item data");
                EventMediator.Trigger("MusicPlayerGetItem", itemBase.IndexInList);
            }

            var item = itemBase.ItemData;
            MCLogger.E("itemData.ThumbDone is " + item.ThumbDone.ToString());
            if (!item.ThumbDone)
            {
                MCLogger.E("to Request thumbnail");
                EventMediator.Trigger("MusicPlayerRequestThumbnail", item.Index);
            }
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_CHECKDATA);

            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_UPDATETEXT, AnnotateColor.Red, "MusicListBridge.UpdateText");
            var obj = itemView as Tizen.TV.FLUX.Component.TextTileSingleLine;
            if (null == obj)
            {
                MCLogger.E("itemView is null, return");
                return;
            }

            // Names the tile from the list index, e.g. IndexInList 5 gives "ListItem5".
            obj.Name = "ListItem" + itemBase.IndexInList.ToString();
            MCLogger.E("obj name " + obj.Name + " is created");

            // An empty or null title or artist shows the shared "unknown" text instead of a blank
            // field.
            if (string.IsNullOrEmpty(item.ContentTitle))
            {
                MCLogger.E(" Title unknown !!!!!!:");
                obj.MainText = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }
            else
            {
                obj.MainText = item.ContentTitle;
                MCLogger.E("obj.MainText = [" + obj.MainText + "]");
            }

            if (string.IsNullOrEmpty(item.Artist))
            {
                MCLogger.E(" Artist unkonown !!!!!!:");
                obj.SubText1 = TextResources.TextResources.Resources.COM_SID_UNKNOWN;
            }
            else
            {
                obj.SubText1 = item.Artist;
                MCLogger.E("obj.SubText1 = " + obj.SubText1);
            }

            if (obj.GetElement("MainText") != null)
            {
                // Weights 6 and 4 give the title the larger share of the row and the artist the
                // rest.
                obj.GetElement("MainText").LayoutParam.Weight = 6;
            }

            if (obj.GetElement("SubText1") != null)
            {
                obj.GetElement("SubText1").LayoutParam.Weight = 4;
            }
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_UPDATETEXT);

            MCLogger.E($"Aavailable: [{item.Available}]");
            MCLogger.E($"isPlaying: [{item.Isplaying}]");

            var area = obj.GetElement("ComponentArea");
            if (null != area)
            {
                // Same clearing as in SetUnsupportIconColor: the unsupported icon is disposed and
                // any other child is only detached, which releases the equalizer from this tile if
                // a previous bind placed it here.
                while (area.ChildCount != 0)
                {
                    var child = area.GetChildAt(0);
                    if (child != null)
                    {
                        area.Remove(child);
                        if (!string.IsNullOrEmpty(child.Name))
                        {
                            if (child.Name.Equals("unSupportedImage"))
                            {
                                child.Dispose();
                                child = null;
                            }
                        }
                        MCCommonFunction.UpdateLayout(obj);
                    }
                }
            }

            // An unavailable item is disabled and shows the unsupported icon; an available one is
            // re-enabled, since a reused tile may have been disabled by an earlier bind.
            if (!item.Available)
            {
                obj.Disabled = true;
                MCLogger.E("item is disabled, ComponentArea child count = " + obj.GetElement("ComponentArea")?.GetChildCount());
                SetUnsupportIconColor(obj, global::Tizen.NUI.Color.White);
            }
            else
            {
                MCLogger.E("item is available");
                obj.Disabled = false;
            }

            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_ISPLAYING_AND_ISAVAILABLE, AnnotateColor.Red, "MusicListBridge.IsPlayingAndAvailable");
            // An item that is playing but unavailable gets no equalizer. If the animation is
            // already in another tile, it is stopped and detached there before it is added here;
            // if it is null, it is rebuilt. An existing animation with no parent is added as it
            // is.
            if (item.Isplaying && item.Available)
            {
                MCLogger.E("itemview is playing");
                if (equalizerAnimation != null && equalizerAnimation.GetParent() != null)
                {
                    MCLogger.E("equalizerAnimation's parent is not null");
                    equalizerAnimation.Stop();
                    equalizerAnimation.GetParent().Remove(equalizerAnimation);
                }
                else if ((null == equalizerAnimation))
                {
                    CreateEqualize();
                }
                obj.GetElement("ComponentArea")?.Add(equalizerAnimation);
                obj.GetElement("ComponentArea")?.Show();
                equalizerAnimation.Show();
                // The animation is shown in every case but starts only when the player status is
                // not paused; later play and stop changes arrive through UpdateEqualizer.
                if (MPMusicplayerStatusMachine.MusicPlayerGetCurrentStatus() != MusicPlayerStatusMachine_Status.MusicPlayer_Paused)
                {
                    equalizerAnimation.Play();
                }
            }
            else
            {
                MCLogger.E("itemview is not playing");
            }
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_ISPLAYING_AND_ISAVAILABLE);
            StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_THUMBNAIL, AnnotateColor.Red, "MusicListBridge.thumnali");
            // The stored thumbnail file is used only when the tile already has a non-empty image
            // URL and the thumbnail is done; in every other case, including a fresh tile with an
            // empty URL, the default profile image is set.
            if (!string.IsNullOrEmpty(obj.MainImageResourceURL) && item.ThumbDone)
            {
                MCLogger.E("set MainIconURL!");
                obj.MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(item.ThumbId, "requestDataForMusicplayer");
            }
            else
            {
                MCLogger.E("set default MainIconURL!");
                obj.MainImageResourceURL = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default.png";
            }

            // The MainImage element is hidden after the URL is set, whichever branch chose it.
            if (obj.GetElement("MainImage") != null)
            {
                obj.GetElement("MainImage").Hide();
            }
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_THUMBNAIL);
            MCLogger.E("end");
            StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_BINDEVENT);
        }

        /// <summary>
        /// Every item gets a divider, and GetTitleText returns an empty title for every group.
        /// </summary>
        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return true;
        }

        public override string GetTitleText(int groupIndex)
        {
            return "";
        }

        /// <summary>
        /// Disposes the tile the bridge created in OnCreateItemView; a null tile is ignored.
        /// </summary>
        public override void OnDestroyItemView(Tizen.TV.FLUX.Component.Component tile)
        {
            MCLogger.E("Destroy item ... start");
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
            MCLogger.E("Destroy item ... end");
        }

        /// <summary>
        /// Rejects negative indices, null data, a group past the end or a null group, and an item
        /// past the group's end. With one group of three items, (0,2) is valid, while (0,3), (1,0)
        /// and (-1,0) are not.
        /// </summary>
        public bool IsIndexValid(int groupIndex, int itemIndex)
        {
            bool result = false;
            MCLogger.E($"IsIndexValid groupIndex = [{groupIndex}], itemIndex = [{itemIndex}]");
            if (groupIndex < 0 || itemIndex < 0)
            {
                MCLogger.E("itemIndex or groupIndex is negative");
                return false;
            }

            if (mDatas == null)
            {
                MCLogger.E("empty mDatas");
                return false;
            }

            MCLogger.E($"mDatas.Count = [{mDatas.Count}]");
            if (groupIndex < mDatas.Count && mDatas[groupIndex] != null)
            {
                MCLogger.E($"mDatas[{groupIndex}].Count = [{mDatas[groupIndex].Count}]");
                if (itemIndex < mDatas[groupIndex].Count)
                {
                    MCLogger.E("it is valid index");
                    return true;
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike GetData and UpdateItem, these read mDatas directly without IsIndexValid, so
        /// callers must pass a group index already in range.
        /// </summary>
        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        public override Tizen.TV.FLUX.UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            MCLogger.E($"musiclist item groupIndex: [{groupIndex}], itemIndex: {itemIndex}, state: {state}");
            // Padding is removed on both sides, so with a background width of 800 and padding of
            // 20 every item is 760 wide. The size is the same for all indices and states.
            int itemWidth = MCOSDDefines.MUSICLIST_BG_WIDTH - 2 * MCOSDDefines.MUSICLIST_BG_PADDING;
            MCLogger.E($"itemWidth: [{itemWidth}]");
            return new Tizen.TV.FLUX.UnitSize(itemWidth, MCOSDDefines.ITEM_HEIGHT);
        }

        /// <summary>
        /// Returns null for any invalid position rather than throwing, so callers must check the
        /// result.
        /// </summary>
        public object GetData(int groupIndex, int itemIndex)
        {
            MCLogger.E($"... groupIndex = [{groupIndex}], itemIndex = [{itemIndex}]");
            if (!IsIndexValid(groupIndex, itemIndex))
            {
                MCLogger.E("... invalid index, return");
                return null;
            }

            return mDatas[groupIndex][itemIndex];
        }

        /// <summary>
        /// Handler for "UpdateEqualizer": true plays and false stops the shared animation, and
        /// nothing happens while it is null.
        /// </summary>
        private void UpdateEqualizer(object o)
        {
            MCLogger.E("start");
            if (null == equalizerAnimation)
            {
                MCLogger.E("empty equalizerAnimation");
                return;
            }
            // The payload must be a boxed bool; a null payload makes the unboxing throw
            // NullReferenceException, and any other type throws InvalidCastException.
            bool state = (bool)o;
            MCLogger.E("equalizer state : " + state.ToString());
            if (state)
            {
                MCLogger.E("to play equalizer");
                StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_UPDATEEQUALIZER_PLAY, AnnotateColor.Red, "MusicListBridge.UpdateEqualizer play");
                equalizerAnimation.Play();
                StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_UPDATEEQUALIZER_PLAY);
            }
            else
            {
                MCLogger.E("to stop equalizer");
                StreamLineLog.Start((uint)StreamlineName.S_MUSICLIST_UPDATEEQUALIZER_STOP, AnnotateColor.Red, "MusicListBridge.UpdateEqualizer stop");
                equalizerAnimation.Stop();
                StreamLineLog.End((uint)StreamlineName.S_MUSICLIST_UPDATEEQUALIZER_STOP);
            }
        }

        /// <summary>
        /// Invalid positions are ignored. For a valid one, a change is signalled for exactly one
        /// item at that index; the view argument is not used.
        /// </summary>
        public void UpdateItem(int groupIndex, int index, object view = null)
        {
            MCLogger.E($"to NotifyDataChanged ... groupIndex = [{groupIndex}], index = [{index}]");
            if (!IsIndexValid(groupIndex, index))
            {
                MCLogger.E("... invalid index, to return");
                return;
            }
            NotifyDataChanged(groupIndex, index, 1);
        }

        /// <summary>
        /// Reset the list bridge
        /// </summary>
        public void UpdateList(List<object> datas)
        {
            MCLogger.E("To reuse the musiclist");
            if (datas == null)
            {
                MCLogger.E("... null datas, return");
                return;
            }
            // Like the flat-list constructor, the new data becomes the single group 0. A null list
            // is ignored, keeping the old data, and the reset is signalled only after mDatas is
            // replaced.
            mDatas = new List<List<object>> { datas };
            MCLogger.E("To notify data reset");
            NotifyDataReset();
        }
    }
}
