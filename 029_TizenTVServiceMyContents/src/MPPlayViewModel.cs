/*
 * Tracks the playing position in a music list and picks the next track. PlayingPrev and
 * PlayingNext apply the shuffle ("true") and repeat ("all", "one", "off") settings from
 * MPConfigModel, and return false when playback should stop. SetPlayingIndex commits a position:
 * it notifies the UI through mediator events, requests missing item data, marks the track Played
 * and updates the content panel. SetCollection and InitPlayIndex must be called before navigating,
 * and the shuffle logic relies on the Played flags that SetPlayingIndex sets.
 */
using System;
using Tizen.TV.Service.Flux.SAF;
using System.Collections.Generic;

namespace Tizen.TV.Service.MyContents
{
    class MPPlayViewModel
    {
        private MPConfigModel appConfig;
        private List<object> musicCollection;
        /// <summary>
        /// A value of -1 means no track has been set, and both PlayingPrev and PlayingNext return
        /// false in that state.
        /// </summary>
        private int index = -1;

        public MPPlayViewModel()
        {
            MCLogger.E("MPPlayViewModel");
            appConfig = MPConfigModel.GetInstance();
        }

        public void SetCollection(List<Object> dataList)
        {
            musicCollection = dataList;
        }

        public void InitPlayIndex(int index)
        {
            this.index = index;
        }

        /// <summary>
        /// bManual marks a user press rather than an automatic advance. The checks run in order:
        /// shuffle, then the first-track toast, then repeat-one, and only then the actual step
        /// back.
        /// </summary>
        public bool PlayingPrev(bool bManual)
        {
            MCLogger.E($"PlayingPrev, current index = [{index}]");

            if (index == -1)
            {
                return false;
            }
            if (appConfig.ShuffleMode == "true")
            {
                return PlayingShuffle(bManual);
            }
            // At the first track, a manual press without repeat-all shows the "FIRST" toast and
            // keeps the index, still returning true.
            if (index == 0 & bManual && (appConfig.RepeatMode != "all"))
            {
                MCLogger.E("PlayingPrev show toast !!!!!!!!!!!!");
                EventMediator.Trigger("ShowToast", "FIRST");

                return true;
            }

            // At the end of a track with repeat-one, the same index is replayed.
            if (appConfig.RepeatMode == "one" && !bManual)
            {
                SetPlayingIndex(index);
                return true;
            }

            // For example, with 5 items, index 3 becomes 2, while index 0 wraps to 4 unless repeat
            // is off and the call is automatic.
            if ((index > 0) && (index <= (musicCollection.Count - 1)))
            {
                index--;
            }
            else if (index == 0)
            {
                if (appConfig.RepeatMode == "off" && !bManual)
                {
                    MCLogger.E("Repeat with off, play automaticly, and will exit musicplayer");
                    return false;
                }
                index = musicCollection.Count - 1;
            }
            else
            {
                MCLogger.E("play unknown index, need re-check");
            }
            MCLogger.E($"playingPrev new play index = [{index}]");
            SetPlayingIndex(index);
            return true;
        }

        /// <summary>
        /// Mirrors PlayingPrev toward the end of the list. Any exception is caught and logged, and
        /// the method then returns true.
        /// </summary>
        public bool PlayingNext(bool bManual)
        {
            MCLogger.E($" current index = [{index}], bManual = [{bManual}]");
            try
            {
                if (index == -1)
                {
                    MCLogger.E("invalid index, to exit musicplayer");
                    return false;
                }

                if (musicCollection.Count <= 0)
                {
                    MCLogger.E("invalid musicCollection length, to exit musicplayer!");
                    return false;
                }

                if (appConfig.ShuffleMode == "true")
                {
                    MCLogger.E("shuffle on mode, find the next play index");
                    return PlayingShuffle(bManual);
                }

                // At the last track, a manual press without repeat-all leaves the index unchanged.
                // If the item is unavailable, playback is finished and the player exits; otherwise
                // the "LAST" toast is shown.
                if (index == musicCollection.Count - 1 & bManual && (appConfig.RepeatMode != "all"))
                {
                    MCContentBaseModel model = (MCContentBaseModel)musicCollection[index];

                    if (!model.DataFlag)
                    {
                        MCLogger.E("shuffle off status, to get data infor");
                        // Requests the item's data by its position in the full list when DataFlag
                        // shows it is not loaded yet.
                        EventMediator.Trigger("MusicPlayerGetItem", model.IndexInList);
                    }

                    MCContentModel item = model.ItemData;
                    if(item == null)
                    {
                        MCLogger.E("null item, return");
                        return false;
                    }

                    if (!item.Available)
                    {
                        MCLogger.E("Shuffle off, repeat not all, the last song in list is played completely(not supported status),  to exit musicplayer");
                        MCStatusMachine.ChangeStatus(StatusMachine_Action.MUSIC_PLAY_FINISH);
                        EventMediator.Trigger("ExitMusicplayer", null);
                    }
                    else
                    {
                        MCLogger.E("playingNext show toast : the last one !!!!!!!!!!!!");
                        EventMediator.Trigger("ShowToast", "LAST");
                    }
                    return true;
                }

                MCLogger.E("playingNext repeat in playingModel = [" + appConfig.RepeatMode + "]");
                if (appConfig.RepeatMode == "one" && !bManual)
                {
                    MCLogger.E("Current song is played completely automatically, repeat repeat repeat repeat repeat this song");
                    SetPlayingIndex(index);
                    return true;
                }

                // For example, with 5 items and index 4, an automatic advance under repeat-all
                // wraps to 0, while under repeat-off it returns false.
                if (index < musicCollection.Count - 1)
                {
                    index++;
                    MCLogger.E($"Find the next play index = [{index}]");
                }
                else if (index == musicCollection.Count - 1)
                {
                    if (appConfig.RepeatMode == "off" && !bManual)
                    {
                        MCLogger.E("RepeatMode = off， stop playing, return to browser");
                        return false;
                    }
                    index = 0;
                }
                else
                {
                    MCLogger.E("playingNext play unknown index, need re-check");
                }

                MCLogger.E($" The next index to be played is *** index = [{index}]");
                SetPlayingIndex(index);

            }
            catch (Exception e)
            {
                MCLogger.E(" exception : [" + e.Message + "]");
            }

            return true;
        }

        /// <summary>
        /// Counts unplayed tracks. When all are played, it clears every Played flag and starts
        /// again at a random index, but only for repeat-all or a manual call; otherwise it returns
        /// false. An empty list also returns false.
        /// </summary>
        public bool PlayingShuffle(bool bManual)
        {
            MCLogger.E($"play shuffle start *** index = [{index}]");

            if (musicCollection.Count > 0)
            {
                // A new Random instance is created on each call.
                Random random = new Random();

                if (appConfig.RepeatMode == "one" && !bManual)
                {
                    MCLogger.E("we need repeat this song");
                    SetPlayingIndex(index);
                    return true;
                }

                int notPlayed = 0;
                for (int i = 0; i < musicCollection.Count; i++)
                {
                    MCContentBaseModel model = (MCContentBaseModel)musicCollection[i];
                    if (!model.Played)
                    {
                        notPlayed++;
                    }
                }

                if (notPlayed == 0)//All played
                {
                    MCLogger.E("playingShuffle is over");
                    if (appConfig.RepeatMode == "all" | bManual)
                    {
                        for (int i = 0; i < musicCollection.Count; i++)
                        {
                            MCContentBaseModel model = (MCContentBaseModel)musicCollection[i];
                            model.Played = false;
                        }

                        // Next(0, Count) yields a value from 0 to Count - 1.
                        index = random.Next(0, musicCollection.Count);
                        MCLogger.E($"playingShuffle get redaom index = [{index}]");
                        SetPlayingIndex(index);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // Draws random indexes until it hits an unplayed track, trying at most 100
                // redraws. With 1 unplayed track out of 100, each draw has a 1% chance, so the cap
                // can be reached and the last drawn, already played track is used.
                if (notPlayed > 0)//play one not played
                {
                    index = random.Next(0, musicCollection.Count);
                    bool bfind = true;
                    int cnt = 0;
                    while (bfind)
                    {
                        MCContentBaseModel model = (MCContentBaseModel)musicCollection[index];
                        if (model.Played)
                        {
                            index = random.Next(0, musicCollection.Count);
                            cnt++;
                            if (cnt == 100)
                                break;
                        }
                        else
                        {
                            bfind = false;
                        }
                    }
                    MCLogger.E($"shuffle  index = [{index}]");
                    SetPlayingIndex(index);
                    return true;
                }
            }
            MCLogger.E("play shuffle end");
            return false;
        }

        /// <summary>
        /// The parameter shadows the field, so the log shows the previous index. Negative values
        /// are rejected with no change, and the caller must pass a value below the collection Count
        /// or the list access throws.
        /// </summary>
        public bool SetPlayingIndex(int index)
        {
            MCLogger.E($" index = [{this.index}]");
            if (index < 0)
            {
                MCLogger.E("error invalid play index, index is less than 0");
                return false;
            }

            this.index = index;

            MCLogger.E("setPlayingIndex play music");
            EventMediator.Trigger("UpdatePlayingItem", this.index);
            EventMediator.Trigger("UpdateThumbnail", this.index);

            MCContentBaseModel baseModel = (MCContentBaseModel)musicCollection[this.index];
            if (!baseModel.DataFlag)
            {
                MCLogger.E("need to get item data");
                EventMediator.Trigger("MusicPlayerGetItem", baseModel.IndexInList);
            }
            MCContentModel musicItem = baseModel.ItemData;

            // Setting Played here is what PlayingShuffle counts to avoid repeats.
            baseModel.Played = true;

            MCLogger.E($"To update content panel infor musicItem [{musicItem}]");
            MPContentPanelController.GetInstance().setContentPanelMetaData(musicItem);

            return true;
        }

        /// <summary>
        /// Returns 0 when the calling app matches any of the three listed app ids, whatever the
        /// stored index is; otherwise it returns -1 for a negative index.
        /// </summary>
        public int GetPlayingIndex()
        {
            MCLogger.E($"get current playing index is : [{index}]");
            if ((MPMusicPlayerUtility.Instance.GetCalledAppName() == "org.tizen.browser")
                || (MPMusicPlayerUtility.Instance.GetCalledAppName() == "org.tizen.usb-launcher-tv")
                || MPMusicPlayerUtility.Instance.GetCalledAppName() == "org.tizen.avcontrol-app")
            {
                MCLogger.E(" launch music by borwser or usb luancher return 0");
                return 0;
            }

            if (index < 0)
                return -1;

            return index;
        }

    }
}
