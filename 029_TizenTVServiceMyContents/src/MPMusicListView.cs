/*
 * Builds and drives the music playlist shown inside a parent layout. createList creates a ListV
 * bound to an MPMusicListBridge over the data collection, hooks key, click and list events, and
 * stores the list and bridge on MPMusicPlayerUtility.Instance so that ResetInitialStatu can attach
 * to them again later. The view tracks the current track in playingIndex and the previous one in
 * lastPlayingIndex. It reacts to EventMediator messages that the constructor registers and
 * DestroyView removes. Focus changes show the left icon on the focused item, hide it on the
 * previous one and speak the title via TTS, while IsIndexValid bounds every index check against
 * Collection.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using View = Tizen.NUI.BaseComponents.View;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Multimedia;

namespace Tizen.TV.Service.MyContents
{
    public class MPMusicListView : FluxView
    {
        /// <summary>
        /// Parent layout passed to the constructor; the list is added to it in createList, removed
        /// in DestroyView, and its background is set by HighContrast.
        /// </summary>
        Layout musiclistView = null;
        public ListV listView = null;

        /// <summary>
        /// Data shared with the bridge; IsIndexValid bounds indices against it, and its entries are
        /// cast to MCContentBaseModel by the click handler, the Info key and GetCurrenPlayingIndex.
        /// </summary>
        public List<object> Collection = null;
        public MPMusicListBridge adapter = null;

        /// <summary>
        /// Written only by SetPlayingIndex; GetCurrenPlayingIndex compares the item at this index
        /// with the player's current URL.
        /// </summary>
        public int lastPlayingIndex = 0;
        /// <summary>
        /// Index of the current track in group 0; moved by item clicks, UpdatePlayingItem,
        /// SetPlayingIndex, ResetInitialStatu and GetCurrenPlayingIndex.
        /// </summary>
        public int playingIndex = 0;

        /// <summary>
        /// Only the first FocusChange that reaches TTS adds the playlist name and item count; it is
        /// then false for the rest of this instance's life, and ResetInitialStatu does not reset
        /// it.
        /// </summary>
        private bool firstEnter = true;

        /// <summary>
        /// Focus position saved when the Info key is pressed, so setListViewFocus can restore it
        /// later; -1 means nothing has been saved.
        /// </summary>
        public int lastFocusGroup = -1;
        public int lastFocusIndex = -1;

        /// <summary>
        /// With a null parent, the constructor returns before AddListener, so none of the
        /// EventMediator handlers are registered for this instance.
        /// </summary>
        public MPMusicListView(Layout parent)
        {
            MCLogger.E("Constructor");
            musiclistView = parent;
            if (null == musiclistView)
            {
                MCLogger.E("contructor invalid param, return");
                return;
            }
            AddListener();
        }

        /// <summary>
        /// The same method-group delegates are passed here and to RemoveListener, so each Remove
        /// call matches its On registration.
        /// </summary>
        private void AddListener()
        {
            MCLogger.E("add listener!");
            EventMediator.On("UpdatePlayingItem", UpdatePlayingItem);
            EventMediator.On("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.On("UpdateListIcon", UpdateListIcon);
            EventMediator.On("RotationChanged", RotateChanged);
        }
        private void RemoveListener()
        {
            MCLogger.E("remove listener!");
            EventMediator.Remove("UpdatePlayingItem", UpdatePlayingItem);
            EventMediator.Remove("EventTypeHighcontrastChange", onHighContrast);
            EventMediator.Remove("UpdateListIcon", UpdateListIcon);
            EventMediator.Remove("RotationChanged", RotateChanged);
        }

        /// <summary>
        /// index becomes the initial playingIndex. A null dataList is only logged and execution
        /// continues, so Collection becomes null and IsIndexValid then rejects every index,
        /// including the final scroll check.
        /// </summary>
        public void createList(List<object> dataList, int index)
        {
            StreamLineLog.Start(60u, Interop.Streamline.AnnotateColor.Red, "MusicListView.createList");
            MCLogger.E("createList!");

            if (dataList == null)
            {
                MCLogger.E("input datalist is null");
            }

            Collection = dataList;
            playingIndex = index;

            MCLogger.E("create ListView start");
            listView = new ListV("P_ListV_01")
            {
                Name = "musicPlayerListView",
            };
            // Extents are start 5, end 2, top 0, bottom 2.
            listView.Padding = new Tizen.NUI.Extents((ushort)5, (ushort)2, 0, 2);
            listView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            listView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            MCLogger.E("create ListView end, listview name = [" + listView.Name + "]");

            adapter = new MPMusicListBridge(dataList);
            listView.SetBridge(adapter);
            // The gap depends on the root width and is recomputed by RotateChanged when the screen
            // rotates.
            listView.ScrollbarGap = getScrollbarGap();
            listView.PressFeedbackEnabled = true;
            listView.AutoFocusEnabled = false;
            // These handlers are detached in DestroyView and attached again in ResetInitialStatu.
            listView.KeyEvent += OnKeyPressed;
            MCLogger.E("BounceBackEnabled = false ");
            listView.BounceBackEnabled = false;
            listView.ItemClickEvent += ListViewItemClickEvent;
            listView.ListEvent += ListViewListEvent;
            musiclistView.Add(listView);

            // Keeping the list and bridge on the singleton is what lets ResetInitialStatu reuse
            // them instead of building a new list.
            MPMusicPlayerUtility.Instance.listView = listView;
            MPMusicPlayerUtility.Instance.adapter = adapter;
            HighContrast();

            MCLogger.E("update parent musiclistView layout!");
            // checkIfScroll reads the range of completely visible items, so it runs only after the
            // parent layout has been updated with the new list.
            MCCommonFunction.UpdateLayout(musiclistView);
            MCLogger.E("update parent musiclistView layout end!");

            checkIfScroll(playingIndex);
            StreamLineLog.End(60u);
        }
        /// <summary>
        /// Ignores the event argument and only refreshes the scrollbar gap once a list exists.
        /// </summary>
        private void RotateChanged(object o)
    {
        if (listView != null)
        {
            listView.ScrollbarGap = getScrollbarGap();
            MCLogger.E($" ...... list rotate changed, gap = [{listView.ScrollbarGap}]");
        }
    }
    /// <summary>
    /// Returns 5 when the root parent's UnitSizeWidth is below 240 and 4 otherwise; for example,
    /// width 200 gives 5 and width 240 gives 4. If GetRootParent returns null, the lifted
    /// comparison is false and the result is 4.
    /// </summary>
    private Int32 getScrollbarGap()
    {
        if (MCLayoutControl.GetRootParent()?.UnitSizeWidth < 240)
        {
            MCLogger.E("Set scroll bar gap with 5 in Sero mode, because the width of the list is increased");
            return 5;
        }
        MCLogger.E("Set scroll bar gap with 4");
        return 4;
    }
    /// <summary>
    /// Scrolls only when idx lies outside the completely visible range. For example, with items 3
    /// to 9 fully visible, idx 5 does nothing and idx 12 calls ScrollTo(0, 12). The group values
    /// returned by the queries are ignored, and the scroll always targets group 0.
    /// </summary>
    public void checkIfScroll(int idx)
    {
        int groupIndex = 0;
        int itemFirst = 0;
        int itemLast = 0;
        Component itemFirstView = null;
        Component itemLastView = null;
        MCLogger.E($" checkIfScroll idx = [{idx}]");
        // Out-of-range or negative indices, or a null Collection, end the method before the list
        // is queried.
        if (!IsIndexValid(idx))
        {
            MCLogger.E("invalid index, return");
            return;
        }
        if (listView != null)
        {
            listView.GetFirstCompleteVisibleItem(out groupIndex, out itemFirst, out itemFirstView);
            MCLogger.E($"checkIfScroll groupIndex = [{groupIndex}],  itemFirst = [{itemFirst}]");
            listView.GetLastCompleteVisibleItem(out groupIndex, out itemLast, out itemLastView);
            MCLogger.E($"checkIfScroll groupIndex = [{groupIndex}],  itemLast = [{itemLast}]");
            if (idx >= itemFirst && idx <= itemLast)  // current page
            {
                MCLogger.E(" in current page, no need to scroll");
            }
            else
            {
                MCLogger.E($"need to scroll to idx = [{idx}]");
                listView.ScrollTo(0, idx);//call this api will sent list PageChanged event
            }
        }
    }
        /// <summary>
        /// param holds the source group and index in slots 0 and 1 and the destination group and
        /// index in slots 2 and 3. On FocusChanged, e.data is cast to object[], and its elements 0
        /// and 1 go to updateLeftIcon as the previous and the current item view.
        /// </summary>
        public void ListViewListEvent(object sender, Tizen.TV.FLUX.Component.ListBase.ListEventArgs e)
        {
            MCLogger.E($"from: group = [{e.param[0]}], index = [{e.param[1]}]");
            MCLogger.E($"to: group = [{e.param[2]}], index = [{e.param[3]}]");
            MCLogger.E($"event type = [{e.EventType}]");
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                MCLogger.E(" to update item infor");
                FocusChange(e.param[2], e.param[3]);
                updateLeftIcon(((object[])e.data)[0], ((object[])e.data)[1]);
            }
        }

        /// <summary>
        /// Clicking a different item marks the old playing item as available and not playing
        /// through ItemUpdate before playingIndex moves. UpdateThumbnail and the content panel
        /// update run even when the clicked item is already the playing one.
        /// </summary>
        public void ListViewItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            MCLogger.E($"index is [{e.ItemIndex}]");
            MCLogger.E($"groupIndex is [{e.GroupIndex}]");
            MCLogger.E($"list view childCount is [{listView.ChildCount}]");
            MCLogger.E($"playingIndex is [{playingIndex}]");
            if (playingIndex != e.ItemIndex)
            {
                // Negative indices are rejected here, so playingIndex keeps its old value and the
                // rest of the method acts on the old item.
                if(e.GroupIndex>=0 && e.ItemIndex>=0)
                {
                    ItemUpdate(playingIndex, true, false);
                    playingIndex = e.ItemIndex;
                }
                else
                {
                   MCLogger.E("item click event error : Invalid item index");
                }
            }
            MCKpiLogger.AddEventLog("MP_SELECT_MUSIC", null);
            MCLogger.E($"focused item index: [{playingIndex}]");
            EventMediator.Trigger("UpdateThumbnail",playingIndex);

            // Guards the Collection lookup against a playingIndex past the end of the list.
            if (Collection.Count > playingIndex)
            {
                MCContentBaseModel itembase = (MCContentBaseModel)Collection[playingIndex];
                // DataFlag false asks the music player for the item's data by its IndexInList;
                // ItemData is read straight after, in the same call.
                if (itembase.DataFlag == false)
                {
                    MCLogger.E("item.DataFlag == false");
                    EventMediator.Trigger("MusicPlayerGetItem", itembase.IndexInList);
                }
                MCContentModel item = itembase.ItemData;
                // Marks the item as played and sends its ItemData to the content panel singleton.
                itembase.Played = true;
                // update content panel infor
                MCLogger.E("to update content panel infor");
                MPContentPanelController.GetInstance().setContentPanelMetaData(item);
            }
            MCLogger.E("end");
        }

        /// <summary>
        /// Called with the destination of a focus change. It returns early on a negative group or
        /// index, a non-MCContentBaseModel entry, null ItemData, no list, or an item view that is
        /// not loaded or not a TextTileSingleLine. Otherwise it sets the item image and speaks its
        /// title.
        /// </summary>
        public void FocusChange(Int32 group, Int32 index)
        {
            MCLogger.E($"group = [{group}], index = [{index}]");
            string voiceText = "";
            string t_voiceText = "";
            if(group<0 || index<0)
            {
                MCLogger.E("invalid group index and focus index");
                return;
            }
            object itemdata = adapter.GetData(group, index);
            MCContentBaseModel itemBase = itemdata as MCContentBaseModel;
            if (null == itemBase )
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel item = itemBase.ItemData;
            if(null == item)
            {
                MCLogger.E("null itemData, return");
                return;
            }
            if (null == listView)
            {
                MCLogger.E("null listView, return");
                return;
            }
            Component t_itemView = listView.GetLoadedItemView(group, index);
            TextTileSingleLine itemView = t_itemView as TextTileSingleLine;
            if (null == itemView)
            {
                MCLogger.E("itemView is null, return");
                return;
            }
            if (index >= 0)
            {
                //update mainImage
                if (item.ThumbDone)
                {
                    MCLogger.E("thumbnail exist");
                    itemView.MainImageResourceURL = MCThumbStorageUtil.GetTumbnailFile(item.ThumbId, "requestDataForMusicplayer");
                }
                else
                {
                    MCLogger.E("to request thumbnail");
                    itemView.MainImageResourceURL = MCResourceController.GetMusicPlayerImagePath() + "default_thumb/p_music_profile_default_38.png";
                    //music panel request thumbnail
                    EventMediator.Trigger("MusicPlayerRequestThumbnail", item.Index);
                }

                MCCommonFunction.UpdateLayout(itemView);
            }
            else // no focused item in the list
            {
                itemView.MainImageResourceURL = null;
            }
            //voice text
            voiceText = item.ContentTitle;
            // For example, with 12 items the first spoken text is the playlist label, then 12,
            // then the plural items label, then the title. With exactly one item, the singular
            // label is used.
            if (firstEnter)
            {
                t_voiceText = Collection.Count.ToString() + "," +
                            (Collection.Count > 1 ? TextResources.TextResources.Resources.COM_TV_SID_ITEMS : TextResources.TextResources.Resources.COM_ITEM);
                voiceText = TextResources.TextResources.Resources.SID_PLAYLIST + "," + t_voiceText + "," + voiceText;
                firstEnter = false;
            }
            MCLogger.E("voiceText = [" + voiceText + "]");
            MCTts.Play(voiceText, false);//add tts
        }

        /// <summary>
        /// Returning true consumes the key and false lets it reach other handlers.
        /// </summary>
        bool OnKeyPressed(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            MCLogger.E($"keyName = [{e.Key.KeyPressedName}], keyState = [{e.Key.State}], e.Key.DeviceName = [{e.Key.DeviceName}]");
            try// support wheel behavior
            {
                // On a wheel-capable device, every detent key-down returns from inside this block.
                // Only Left with the focus on item 0 is consumed, and every other detent key-down
                // is passed on. Any exception here is logged, and the key then goes through the
                // normal handling below.
                if (MCUtility.GetInstance().IsWheelSuppot())
                {
                    if (e.Key.State == Key.StateType.Down && "detent_key_device" == e.Key.DeviceName)
                    {
                        MCLogger.E(" wheel left or right event");
                        if (e.Key.KeyPressedName.Equals("Left"))
                        {
                            int groupIndex = -1;
                            int focusItemIndex = -1;
                            listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);
                            MCLogger.E($" infor key, groupIndex = [{groupIndex}], focusItemIndex = [{focusItemIndex}]");
                            if (focusItemIndex == 0)//handle focus renderer locate
                            {
                                return true;
                            }
                            return false;
                        }
                        return false;
                    }
                }
            }
            catch (Exception err)
            {
                MCLogger.E(" wheel behavior error : [" + err.Message + "]");
            }
            // Key-down handling: Info saves the focus position and, for a valid index, opens the
            // info popup for that item, then consumes the key. Left, or Right when the layout is
            // reversed, triggers keyLeftFromMusiclist and consumes the key. Back hides the focused
            // item's left icon and passes the key on. Any other name is passed on.
            if (e.Key.State == Key.StateType.Down)
            {
                MCLogger.E("key down,keyEventHandler: [" + e.Key.KeyPressedName + "]");
                if (e.Key.KeyPressedName == "XF86Info")
                {
                    int groupIndex = -1;
                    int focusItemIndex = -1;

                    listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);

                    MCLogger.E($" infor key, groupIndex = [{groupIndex}], focusItemIndex = [{focusItemIndex}]");
                    lastFocusGroup = groupIndex;
                    lastFocusIndex = focusItemIndex;//store the infor for later locate

                    if (IsIndexValid(focusItemIndex))
                    {
                        MCLogger.E("valid index and listView.Name = [" + listView.Name+"]");
                        MCContentBaseModel itemData = (MCContentBaseModel)Collection[focusItemIndex];
                        MCLogger.E($"focusItemIndex = [{focusItemIndex}] , type = [{itemData.MediaItemType}] ");
                        MPMusicPlayerUtility.Instance.ShowInfoPopup(MCCommonDefine.PopupType.InfoPopup,null, itemData);
                    }
                    return true;
                }
                // Left while reversed, or Right while not reversed, matches neither inner
                // condition, falls past the Up check and reaches the final return true, so the key
                // is consumed with no action.
                if (e.Key.KeyPressedName == "Left")
                {
                    if (!MCGlobal.GetInstance().IsReversed)
                    {
                        MCLogger.E("response key left event in musiclist item");
                        EventMediator.Trigger("keyLeftFromMusiclist", source);
                        return true;//why return true. cancel the default behavior. do not move the key event to default handle
                    }
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    if (MCGlobal.GetInstance().IsReversed)
                    {
                        MCLogger.E("response key right event in musiclist item in reverse");
                        EventMediator.Trigger("keyLeftFromMusiclist", source);
                        return true;//why return true. cancel the default behavior. do not move the key event to default handle
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    int groupIndex = -1;
                    int focusItemIndex = -1;
                    listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);
                    MCLogger.E($"return back, groupIndex = [{groupIndex}], focusItemIndex = [{focusItemIndex}]");
                    // remove the left icon before leave this page
                    TextTileSingleLine itemView = listView.GetLoadedItemView(groupIndex, focusItemIndex) as TextTileSingleLine;
                    updateCurrentItemLeftIcon(itemView);
                    // send back event to musicplayer page
                    return false;
                }
                else
                {
                    MCLogger.E("not handle key!");
                    return false;
                }
            }
            // On key-up, only AudioNext and AudioRewind are passed on; every other key-up, and any
            // state that is neither Down nor Up, ends in return true.
            if (e.Key.State == Key.StateType.Up)
            {
                MCLogger.E("key up, keyEventHandler: [" + e.Key.KeyPressedName + "]");
                if (e.Key.KeyPressedName == "XF86AudioNext" || e.Key.KeyPressedName == "XF86AudioRewind")
                {
                    MCLogger.E("not handle XF86AudioNext/XF86AudioRewind Up!");
                    return false;
                }
            }
            MCLogger.E("to return true");
            return true; // handle all key event
        }

        /// <summary>
        /// o must be a boxed int holding the new playing index; the unboxing cast throws for any
        /// other type. The old playing item's Isplaying flag is cleared and its view refreshed,
        /// then playingIndex moves to the new value. If focus is on a list item, the focus follows
        /// the new playing item, and the list scrolls to show it.
        /// </summary>
        private void UpdatePlayingItem(object o)
        {
            int tempIndex = (int)o;
            MCLogger.E($"index = [{tempIndex}]");
            int groupIndex = 0;// self defined
            MCLogger.E($"self define groupIndex: [{groupIndex}]");

            // A value that differs from playingIndex is only logged; processing continues with it.
            if (tempIndex != playingIndex)
            {
                MCLogger.E($"exception case :  index = [{tempIndex}], playingIndex = [{playingIndex}]");
            }

            if (null == listView)
            {
                MCLogger.E("null list view");
                return;
            }
            // The view is taken from the old playingIndex before playingIndex is reassigned, so
            // UpdateItem refreshes the previous track's row.
            Component t_playingView = listView.GetLoadedItemView(groupIndex, playingIndex);
            MCLogger.E($"playingIndex: [{playingIndex}]");
            
            object itemdata = adapter.GetData(groupIndex, playingIndex);
            MCContentBaseModel itemBase = itemdata as MCContentBaseModel;
            if (null == itemBase)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel item = itemBase.ItemData;
            if (item != null)
            {
                item.Isplaying = false;
            }
            //update item
            adapter.UpdateItem(groupIndex, playingIndex, t_playingView);

            MCLogger.E($"index: [{tempIndex}]");
            playingIndex = tempIndex;
            MCLogger.E($"scroll to playingIndex = [{playingIndex}]");

            string currentIndexName = "";
            string t_last = "";
            if(SAFFocusMgr.GetInstance().GetFocus()!=null)
            {
                currentIndexName = SAFFocusMgr.GetInstance().GetFocus().Name;
                MCLogger.E("current focused view name is : [" + currentIndexName + "]");
                if (!string.IsNullOrEmpty(currentIndexName))
                {
                    // Takes the first 8 characters, the length of "ListItem"; a shorter name is
                    // compared whole and so can never match.
                    t_last = currentIndexName.Length >= 8 ? currentIndexName.Substring(0, 8) : currentIndexName;
                    MCLogger.E("check if it is focused on listItem, strItemName = [" + t_last + "]");
                    if (t_last.Equals("ListItem"))//check if it is focused
                    {
                        MCLogger.E($"to set next focused item index = [{playingIndex}]");
                        SetNextFocusItem(playingIndex);
                    }
                }
            }
            
            StreamLineLog.Start(59u, Interop.Streamline.AnnotateColor.Red, "MusicListView.UpdateScrollPage");//focus on listitem and play next item, scroll list
            checkIfScroll(playingIndex);
            StreamLineLog.End(59u);
        }

        /// <summary>
        /// Removes the mediator listeners and list handlers and detaches the list from its parent.
        /// The listView and adapter fields, and the copies on MPMusicPlayerUtility.Instance, are
        /// left set, which is what ResetInitialStatu reads later.
        /// </summary>
        public void DestroyView()
        {
            MCLogger.E("DestroyView");

            RemoveListener();
            if (listView != null)
            {
                MCLogger.E("remove listv from listBg");
                listView.KeyEvent -= OnKeyPressed;
                listView.ItemClickEvent -= ListViewItemClickEvent;
                listView.ListEvent -= ListViewListEvent;
                musiclistView.Remove(listView);
            }

            MCLogger.E("End");
        }
        public int GetPlayingIndex()
        {
            return playingIndex;
        }

        /// <summary>
        /// store the previous index and set new index for playing/paused item
        /// </summary>
        public void SetPlayingIndex(int index)
        {
            lastPlayingIndex = playingIndex;
            playingIndex = index;
            MCLogger.E("lastPlayingIndex = " + lastPlayingIndex.ToString() +", playingIndex = "+playingIndex.ToString());
        }

        /// <summary>
        /// return the playing url before app is back
        /// </summary>
        public string GetCurrenPlayingIndex()
        {
            string playPath = "";
            MCLogger.E("lastPlayingIndex = " + lastPlayingIndex.ToString() + ", playingIndex = " + playingIndex.ToString());
            MCAppControl.LastMusicPlayPos = MPMmplayerApi.GetInstance().CurValue;
            MCAppControl.LastUrl = MPMmplayerApi.GetInstance().CurUrl;
            MCLogger.E($"current playing url = [{MCAppControl.LastUrl}], pos = [{MCAppControl.LastMusicPlayPos}]");
            if (Collection != null && IsIndexValid(lastPlayingIndex))
            {
                MCLogger.E("Collection != null");
                //check if the last url not change
                List<List<object>> Datas = new List<List<object>>() { Collection };
                // Datas only wraps Collection, so this reads Collection[lastPlayingIndex]
                // directly; the cast assumes every entry is an MCContentBaseModel.
                MCContentBaseModel lastMusicItemBase = (MCContentBaseModel)Datas[0][lastPlayingIndex];
                if (lastMusicItemBase.DataFlag == false)
                {
                    MCLogger.E("last item.DataFlag == false");
                    EventMediator.Trigger("MusicPlayerGetItem", lastMusicItemBase.IndexInList);
                }
                MCContentModel lastMusicItem = lastMusicItemBase.ItemData;
                if (lastMusicItem != null)
                {
                    MCLogger.E("check lastMusicItem.FilePath = [" + lastMusicItem.FilePath + "]");
                    // For example, with lastPlayingIndex 2 whose path is A and the player on A,
                    // the result is A and playingIndex becomes 2. With the last item on A, the
                    // current item on B and the player on C, the result is C, LastUrl is B and the
                    // position is 0.
                    if (!string.IsNullOrEmpty(lastMusicItem.FilePath) && lastMusicItem.FilePath.Equals(MPMmplayerApi.GetInstance().CurUrl))
                    {
                        playPath = MPMmplayerApi.GetInstance().CurUrl;
                        MCLogger.E("...... last playing url = " + playPath);
                        playingIndex = lastPlayingIndex;
                        MCAppControl.LastMusicPlayPos = MPMmplayerApi.GetInstance().CurValue;
                        MCAppControl.LastUrl = playPath;
                        return playPath;
                    }

                    // playingIndex is not passed through IsIndexValid before this lookup; only
                    // lastPlayingIndex was checked above.
                    MCContentBaseModel currentMusicItemBase = (MCContentBaseModel)Datas[0][playingIndex];
                    if (currentMusicItemBase.DataFlag == false)
                    {
                        MCLogger.E("current item.DataFlag == false");
                        EventMediator.Trigger("MusicPlayerGetItem", currentMusicItemBase.IndexInList);
                    }
                    MCContentModel mItem = currentMusicItemBase.ItemData;
                    if (mItem != null)
                    {
                        // If the current item's path equals the player URL, neither branch
                        // returns, so the method returns an empty string with the values saved at
                        // its start kept.
                        if (!string.IsNullOrEmpty(mItem.FilePath) && !mItem.FilePath.Equals(MPMmplayerApi.GetInstance().CurUrl))
                        {
                            playPath = MPMmplayerApi.GetInstance().CurUrl;// like :to start a new url from a local forder
                            MCLogger.E($"current playingIndex = [{playingIndex}]. current playing url = [{playPath}]");
                            MCAppControl.LastMusicPlayPos = 0;
                            MCAppControl.LastUrl = mItem.FilePath;
                            return playPath;
                        }
                    }
                }
            }
            MCLogger.E(" return...... playPath = " + playPath);
            return playPath;
        }
        /// <summary>
        /// Restores the position saved by the Info key; it does nothing until a non-negative group
        /// and a valid index have been stored.
        /// </summary>
        public void setListViewFocus()
        {
            MCLogger.E("lastFocusGroup = " + lastFocusGroup.ToString() + ", lastFocusIndex = " + lastFocusIndex.ToString());
            if (lastFocusGroup < 0)
            {
                MCLogger.E("Invalid group index, failed to set focus");
                return;

            }
            if (IsIndexValid(lastFocusIndex))
            {
                MCLogger.E(" to set focus on list item");
                listView.SetFocusTo(lastFocusGroup, lastFocusIndex);
            }
        }
        /// <summary>
        /// Always targets group 0. UpdatePlayingItem calls it so the focus follows the newly
        /// playing track.
        /// </summary>
        public void SetNextFocusItem(int idx)
        {
            //pre focus next list item where current playing item is
            MCLogger.E($"Set Next Focus Item idx = [{idx}]");
            if (IsIndexValid(idx))
            {
                MCLogger.E($"valid index, to set list focus on [{idx}]");
                listView.SetFocusTo(0, idx);
            }
        }
        /// <summary>
        /// unsupport icon color changed
        /// </summary>
        public void SetUnsupportIcon(int index, Color color)
        {
            MCLogger.E($"SetUnsupportIcon index = [{index}] Color = [{color}]");
            TextTileSingleLine itemView = listView.GetLoadedItemView(0, index) as TextTileSingleLine;
            if (null == adapter)
            {
                MCLogger.E("error: adapter is null");
                return;
            }
            adapter.SetUnsupportIconColor(itemView, color);
        }

        /// <summary>
        /// update playing item available state
        /// </summary>
        public void ItemUpdate(int index, bool available, bool isplaying)
        {
            MCLogger.E($"index [{index}], available [{available}], isplaying [{isplaying}]");
            if(!IsIndexValid(index))
            {
                MCLogger.E("Invalid index, return");
                return;
            }
            int groupIndex = -1;
            int itemIndex = -1;
            groupIndex = 0;
            itemIndex = index;
            // The model is looked up by playingIndex, while the view and UpdateItem use index; the
            // click handler passes playingIndex, so there both refer to the same item.
            object itemdata = adapter.GetData(groupIndex, playingIndex);
            MCLogger.E($"playingIndex = [{playingIndex}]");
            MCContentBaseModel itemBase = itemdata as MCContentBaseModel;
            if (null == itemBase)
            {
                MCLogger.E("itemBase is null, return");
                return;
            }
            MCContentModel item = itemBase.ItemData;
            if (null == item)
            {
                MCLogger.E("itemData is null, return");
                return;
            }
            item.Available = available;
            item.Isplaying = isplaying;
            TextTileSingleLine itemView = listView.GetLoadedItemView(groupIndex, index) as TextTileSingleLine; //get playing index item
            int groupIndexFocused = -1;
            int itemIndexFocused = -1;
            listView.GetFocusedItemIndex(out groupIndexFocused, out itemIndexFocused);
            if (itemView != null)
            {
                MCLogger.E("to update item");
                adapter.UpdateItem(groupIndex, index, itemView);
                // The MainImage element is the left icon. It is shown again only when the updated
                // row holds focus, the same as updateLeftIcon, which shows it only on the focused
                // item.
                if (itemIndexFocused == index)
                {
                    MCLogger.E("to show left icon if current item is focused after item is clicked");
                    if (itemView.GetElement("MainImage") != null)//it is the left icon
                    {
                        itemView.GetElement("MainImage").Show();
                    }
                    MCCommonFunction.UpdateLayout(itemView);
                }
            }
        }
        /// <summary>
        /// o must be a boxed int. Every branch refreshes the loaded view at index through
        /// UpdateItem; they differ only in logging and in which group is used.
        /// </summary>
        private void UpdateListIcon(object o)
        {
            StreamLineLog.Start(82u, Interop.Streamline.AnnotateColor.Red, "MusicListView.UpdateListIcon");
            int index = (int)o;
            MCLogger.E($"index = [{index}]");
            // This early return skips StreamLineLog.End for the annotation opened above.
            if (!IsIndexValid(index))
            {
                MCLogger.E("invalid index, return");
                return;
            }
            int groupIndex = 0;
            int focusItemIndex = -1;

            if (listView != null)
            {
                listView.GetFocusedItemIndex(out groupIndex, out focusItemIndex);
                MCLogger.E($"groupIndex = [{groupIndex}], focusItemIndex = [{focusItemIndex}]");

                if (groupIndex >= 0 && focusItemIndex >= 0) // there is focused item
                {
                    if (focusItemIndex.Equals(index))
                    {//update item
                        TextTileSingleLine focusedItemView = listView.GetLoadedItemView(groupIndex, index) as TextTileSingleLine;
                        if (focusedItemView != null)
                        {
                            MCLogger.E("notify bridge update listview");
                            adapter.UpdateItem(groupIndex, index, focusedItemView);
                        }
                        else
                        {
                            MCLogger.E("item is null");
                        }
                    }
                    else
                    {
                        MCLogger.E("index is not the same with focusItemIndex!!!!!");
                        TextTileSingleLine focusedItemView = listView.GetLoadedItemView(groupIndex, index) as TextTileSingleLine;
                        if (focusedItemView != null)
                        {
                            MCLogger.E("notify bridge update listview");
                            adapter.UpdateItem(groupIndex, index, focusedItemView);
                        }
                        else
                        {
                            MCLogger.E("item is null");
                        }
                    }
                }
                else
                {
                    MCLogger.E("invalid index ");
                    TextTileSingleLine focusedItemView = listView.GetLoadedItemView(0, index) as TextTileSingleLine;
                    if (focusedItemView != null)
                    {
                        MCLogger.E("notify bridge update listview");
                        adapter.UpdateItem(groupIndex, index, focusedItemView);
                    }
                    else
                    {
                        MCLogger.E("item is null");
                    }
                }
            }
            StreamLineLog.End(82u);
        }

        /// <summary>
        /// show the left icon and hide the previous left icon
        /// </summary>
        public void updateLeftIcon(object obj1, object obj2)
        {
            MCLogger.E("update item icon");
            //previous item
            TextTileSingleLine itemView = obj1 as TextTileSingleLine;
            //current item
            TextTileSingleLine currentInfoView = obj2 as TextTileSingleLine;
            if (itemView != null)
            {
                MCLogger.E("... hide mainImage for previous item");
                if (itemView.Disabled)
                {//unsupport music item color changed form black to white
                    adapter.SetUnsupportIconColor(itemView, Color.White);
                }
                if (itemView.GetElement("MainImage") != null)
                {
                    itemView.GetElement("MainImage").Hide();
                }
                MCCommonFunction.UpdateLayout(itemView);
            }
            if (currentInfoView != null)
            {   //update current focused item on ListV
                    MCLogger.E("... show mainImage for current focused item");
                    //show the info image of current focused item
                    if (currentInfoView.GetElement("MainImage") != null)
                    {
                        currentInfoView.GetElement("MainImage").Show();
                    }
                if (currentInfoView.Disabled)
                {//unsupport music item color change form white to black
                    adapter.SetUnsupportIconColor(currentInfoView, Color.Black);
                }
                MCCommonFunction.UpdateLayout(currentInfoView);
            }
        }

        /// <summary>
        /// hide the left icon of current focused item
        /// </summary>
        public void updateCurrentItemLeftIcon(object obj)
        {
            MCLogger.E("");
            TextTileSingleLine itemView = obj as TextTileSingleLine;
            if (itemView != null)
            {
                MCLogger.E("... hide item mainImage with name = ["+itemView.Name+"]");
                if (itemView.Disabled)
                {//unsupport music item color change form black to white
                    adapter.SetUnsupportIconColor(itemView, Color.White);
                }
                if (itemView.GetElement("MainImage") != null)
                {
                    itemView.GetElement("MainImage").Hide();
                }
                MCCommonFunction.UpdateLayout(itemView);
            }
        }
        /// <summary>
        /// handle event of high contrast
        /// </summary>
        public void onHighContrast(object o)
        {
            HighContrast();
        }

        /// <summary>
        /// show high contrast effective according to system settings
        /// </summary>
        public void HighContrast()
        {
            float[] rgba = new float[4];
            MCLogger.E($"MusicList View highContrast = [{MCCommonFunction.IsHighContrast()}]");
            if (MCCommonFunction.IsHighContrast())
            {
                rgba = MPMusicPlayerUtility.Instance.GetHighContrast("#161616", 255);

                musiclistView.BackgroundColor = new Color(rgba[0], rgba[1], rgba[2], rgba[3]);
            }
            else
            {
                rgba = MPMusicPlayerUtility.Instance.GetHighContrast("#000000", 0);

                musiclistView.BackgroundColor = new Color(rgba[0], rgba[1], rgba[2], rgba[3]);

                musiclistView.BackgroundImage = MCResourceController.GetMyContentsResourcePath("player_img_full_bg_r.webp");

            }
        }
        /// <summary>
        /// Valid means 0 &lt;= itemIndex &lt; Collection.Count. For example, with 10 items, 9 is
        /// valid and 10 and -1 are not; a null Collection makes every index invalid.
        /// </summary>
        public bool IsIndexValid(int itemIndex)
        {
            bool result = false;
            MCLogger.E($"IsIndexValid itemIndex = [{itemIndex}]");
            if (itemIndex < 0)
            {
                MCLogger.E("itemIndex is negative, invalid");
                return false;
            }

            if (Collection != null)
            {
                MCLogger.E($"IsIndexValid Collection.Count = [{Collection.Count}]");
                if (itemIndex < Collection.Count)
                {
                    MCLogger.E(" valid index");
                    return true;
                }
            }
            else
            {
                MCLogger.E("Null collection, invalid data");
            }
            MCLogger.E("invalid index return false");
            return result;
        }
        /// <summary>
        /// Used to reuse a list built by an earlier createList. The list and bridge are taken from
        /// the singleton and the three list handlers removed by DestroyView are attached again. The
        /// singleton's listView and adapter must be non-null, because both are dereferenced at
        /// once.
        /// </summary>
        public void ResetInitialStatu(List<object> newDatas,int curPlayIndex)
        {
            MCLogger.E($"curPlayIndex = [{curPlayIndex}]");
            Collection = newDatas;
            playingIndex = curPlayIndex;
            if (Collection != null)
            {
                MCLogger.E($" item count = [{Collection.Count}]");
            }
            //init the audio list view
            listView = MPMusicPlayerUtility.Instance.listView;
            // The list is not added to the parent here; this only reattaches to the instance
            // already stored on the singleton.
            listView.KeyEvent += OnKeyPressed;
            listView.ItemClickEvent += ListViewItemClickEvent;
            listView.ListEvent += ListViewListEvent;
            //update list bridge
            adapter = MPMusicPlayerUtility.Instance.adapter;
            adapter.ResetInitialStatu();
        }

        /// <summary>
        /// update list data and update relative adapter
        /// </summary>
        public void updateListBridgeInReuse()
        {
            MCLogger.E("");
            if (Collection != null)
            {
                MCLogger.E($" item count = [{Collection.Count}]");
                adapter.UpdateList(Collection);
            }
        }


    }
}
