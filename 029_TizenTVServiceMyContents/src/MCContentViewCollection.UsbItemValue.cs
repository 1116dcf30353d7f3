/*
 * Turns one USB media record, given as a JSON object, into an MCContentModel for the content view,
 * or returns null when there is no record or its type is not handled. getUsbItemValue converts
 * MEDIA_TYPE and then takes one of three paths: a general path for most media types, a fixed
 * "upper folder" entry, or a PVR recording path. For media items it builds a thumbnail id from the
 * record's CSF id, modified time and size, and marks the model's thumbnail as ready only if the
 * matching cache file exists. For PVR items it also works out IsLocked, first from PARENTAL_RATING
 * and CONTENT_LOCK against getRatingLock, then through checklocked. checklocked splits the packed
 * rating into four fields and compares them with several config values.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.FLUX;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System.Config;
using TextResources;




namespace Tizen.TV.Service.MyContents
{
    // This file logs with the older logger form Tizen.Log.Debug.SourceInfo() (the caller's place).
    using Tizen = global::Tizen.TV.Service.MyContents.MCLogger.Revision;

internal partial class MCContentViewCollection
{
    /// <summary>
    /// Returns a model whose index in the list is indexOfList. It returns null when jd is null or
    /// when the converted type matches none of the branches below.
    /// </summary>
    private MCContentModel getUsbItemValue(JsonObject jd, int indexOfList)
    {
        if (jd == null)
        {
            MCLogger.E("jd is null. return null", Tizen.Log.Debug.SourceInfo());
            return null;
        }

        JsonObject item = jd;
        MCContentModel data = null;
        MCLogger.E($"item: {item}", Tizen.Log.Debug.SourceInfo());

        // Every later branch depends on this mapping from the record's numeric MEDIA_TYPE to a
        // ContentItemType.
        MCCommonDefine.ContentItemType type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
        MCLogger.E($"type: {type}", Tizen.Log.Debug.SourceInfo());

        // The general path takes every type from eItemPhoto up to eItemMax, except eItemPvr. The
        // up-folder and PVR branches further down are only reached for types that fail this test.
        if ((int)type >= (int)MCCommonDefine.ContentItemType.eItemPhoto &&
            (int)type <= (int)MCCommonDefine.ContentItemType.eItemMax &&
            type != MCCommonDefine.ContentItemType.eItemPvr)
        {
            // MODIFIED_TIME and SIZE are optional here: a missing key leaves its part of the
            // thumbnail id empty and its number at 0.
            StringBuilder sbThumbId = new StringBuilder();
            string modifiedTime = "";
            long lastsaved = 0;
            if (item["MODIFIED_TIME"] != null)
            {
                lastsaved = MCUtility.GetInstance().longTryParse(item["MODIFIED_TIME"]?.ToString());
                MCLogger.E($"MODIFIED_TIME: {lastsaved}", Tizen.Log.Debug.SourceInfo());
                modifiedTime = lastsaved.ToString();
            }
            string sizeStr = "";
            long size = 0;
            if (item["SIZE"] != null)
            {
                size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());
                MCLogger.E($"SIZE: {size}", Tizen.Log.Debug.SourceInfo());
                sizeStr = size.ToString();
            }
            // The thumbnail id is ID_CSF, then "_", then the time digits followed at once by the
            // size digits. For example, id "abc", time 1700 and size 2048 give "abc_17002048". If
            // SIZE is missing, the same record gives "abc_1700".
            sbThumbId.Append((string)item["ID_CSF"]).Append("_").Append(modifiedTime).Append(sizeStr);
            MCLogger.E("thumbId: [" + sbThumbId.ToString() + "]", Tizen.Log.Debug.SourceInfo());

            // The model is built before any per-type fields are set, so a failure in the try
            // blocks below still leaves a model with these base values.
            data = new MCContentModel(indexOfList, (string)item["DISPLAY_NAME"], (string)item["TITLE"], type,
                (string)item["ID_CSF"], (string)item["FILE_PATH"], lastsaved, sbThumbId.ToString(), MCCommonDefine.FolderType.Default);

            // Folders get no thumbnail lookup. For other types the cache is chosen by whether
            // music is present: the music player cache applies to every non-folder type, and
            // otherwise the browser cache applies to all types except APK and WPS.
            if (type != MCCommonDefine.ContentItemType.eItemFolder)
            {
                string mediaId = sbThumbId.ToString();
                MCLogger.E("mediaId:" + mediaId, Tizen.Log.Debug.SourceInfo());
                if (MCCommonFunction.IsMusicExist())
                {
                    string path = MCThumbStorageUtil.GetTumbnailFile(mediaId, "requestDataForMusicplayer");
                    MCLogger.E("current cache music thumb path: " + path, Tizen.Log.Debug.SourceInfo());
                    // A cache hit needs three things: the store reports the id, the returned path
                    // is non-empty, and the file exists on disk.
                    if (MCThumbStorageUtil.ThumbnailFileExist(mediaId, "requestDataForMusicplayer") &&
                        !string.IsNullOrEmpty(path) && MCFileHelper.FileExists(path))
                    {
                        // A cached path that does not contain the media id belongs to another
                        // item. That entry is removed so it is not reused, and the model stays
                        // without a thumbnail.
                        if (path.Contains(mediaId))
                        {
                            MCLogger.E("... music thumbId exist", Tizen.Log.Debug.SourceInfo());
                            data.ThumbDone = true;
                            data.ThumbnailPath = path;
                        }
                        else
                        {
                            MCLogger.E(". wrong musicthumb path, clear the wrong cache", Tizen.Log.Debug.SourceInfo());
                            MCThumbStorageUtil.Remove(mediaId, path, "requestDataForMusicplayer");
                            data.ThumbDone = false;
                        }
                    }
                }
                else
                {
                    if ((type != MCCommonDefine.ContentItemType.eItemApk) && (type != MCCommonDefine.ContentItemType.eItemWps))
                    {
                        MCLogger.E("data thumb path: "+ data.ThumbnailPath, Tizen.Log.Debug.SourceInfo());

                        // Same check as the music branch, but against the browser thumbnail cache.
                        string path = MCThumbStorageUtil.GetTumbnailFile(mediaId, "requestDataForBrowser");
                        MCLogger.E("current cache thumb path: " + path, Tizen.Log.Debug.SourceInfo());
                        if (MCThumbStorageUtil.ThumbnailFileExist(mediaId, "requestDataForBrowser") &&
                            !string.IsNullOrEmpty(path) && MCFileHelper.FileExists(path))
                        {
                            if (path.Contains(mediaId))
                            {
                                MCLogger.E("..USB. photo/video thumb cache exist", Tizen.Log.Debug.SourceInfo());
                                data.ThumbDone = true;
                                data.ThumbnailPath = path;
                            }
                            else
                            {
                                MCLogger.E(". wrong thumb path, clear the wrong cache", Tizen.Log.Debug.SourceInfo());
                                MCThumbStorageUtil.Remove(mediaId, path, "requestDataForBrowser");
                                data.ThumbDone = false;
                            }
                        }else{
                            // With no usable cache file, ThumbDone stays false so the thumbnail
                            // can be produced later.
                            data.ThumbDone = false;
                            MCLogger.E("usb thumbnail not exit", Tizen.Log.Debug.SourceInfo());
                        }
                    }
                }
            }

            // Photo, 360 photo, 360 video and video share one parsing block. Duration is read only
            // for the two video types, and StitchType only for the two 360 types.
            if (type == MCCommonDefine.ContentItemType.eItemPhoto ||
                type == MCCommonDefine.ContentItemType.eItem360Photo ||
                type == MCCommonDefine.ContentItemType.eItem360Video ||
                type == MCCommonDefine.ContentItemType.eItemVideo)
            {
                // This cast sits before the try, so the catch below does not cover it.
                int itemPlayedCount = (int)item["PLAYED_COUNT"];
                MCLogger.E($"itemPlayedCount = [{itemPlayedCount}]", Tizen.Log.Debug.SourceInfo());

                try
                {
                    if (type == MCCommonDefine.ContentItemType.eItem360Video ||
                        type == MCCommonDefine.ContentItemType.eItemVideo)
                    {
                        data.Duration = MCUtility.GetInstance().longTryParse(item["DURATION"]?.ToString());
                    }

                    data.Format = (string)item["FORMAT"];
                    MCLogger.E("item[PLAYED_COUNT].tostring = [" + item["PLAYED_COUNT"]?.ToString() + "]", Tizen.Log.Debug.SourceInfo());
                    int playCount = MCUtility.GetInstance().intTryParse(item["PLAYED_COUNT"]?.ToString());
                    // Available is true when the parsed PLAYED_COUNT is zero or more.
                    data.Available = playCount >= 0;
                    MCLogger.E($"data.Available = [{data.Available}]", Tizen.Log.Debug.SourceInfo());
                    data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());
                    data.Width = MCUtility.GetInstance().intTryParse(item["WIDTH"]?.ToString());
                    data.Height = MCUtility.GetInstance().intTryParse(item["HEIGHT"]?.ToString());
                    if (type == MCCommonDefine.ContentItemType.eItem360Photo ||
                        type == MCCommonDefine.ContentItemType.eItem360Video)
                    {
                        data.StitchType = MCUtility.GetInstance().intTryParse(item["STITCH_TYPE"]?.ToString());
                    }
                    MCLogger.E($"type : {type.ToString()}, data.Available: {data.Available}", Tizen.Log.Debug.SourceInfo());
                }
                catch (Exception e)
                {
                    MCLogger.E(" parse video data error : " + e.ToString(), Tizen.Log.Debug.SourceInfo());
                }
            }
            else if (type == MCCommonDefine.ContentItemType.eItemApk)
            {
                // APK and WPS entries are always marked available and given zero width and height.
                // Only Format and Size come from the record.
                MCLogger.E($" apk data :[{data}]-", Tizen.Log.Debug.SourceInfo());
                try
                {
                    data.Format = (string)item["FORMAT"];
                    MCLogger.E(" data.Format = [" + data.Format + "]", Tizen.Log.Debug.SourceInfo());
                    data.Available = true;
                    data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());
                    data.Width = 0;
                    data.Height = 0;
                    MCLogger.E($"type = [{type.ToString()}], data.Available = [{data.Available}]", Tizen.Log.Debug.SourceInfo());
                }
                catch (Exception e)
                {
                    MCLogger.E(" parse apk data error : " + e.ToString(), Tizen.Log.Debug.SourceInfo());
                }
            }
            else if (type == MCCommonDefine.ContentItemType.eItemWps)
            {
                MCLogger.E($" wps data :[{data}]-", Tizen.Log.Debug.SourceInfo());
                try
                {
                    data.Format = (string)item["FORMAT"];
                    MCLogger.E(" data.Format = [" + data.Format + "]", Tizen.Log.Debug.SourceInfo());
                    data.Available = true;
                    data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());
                    data.Width = 0;
                    data.Height = 0;
                    MCLogger.E($"type = [{type.ToString()}], data.Available = [{data.Available}]", Tizen.Log.Debug.SourceInfo());
                }
                catch (Exception e)
                {
                    MCLogger.E(" parse wps data error : " + e.ToString(), Tizen.Log.Debug.SourceInfo());
                }
            }
            else if (type == MCCommonDefine.ContentItemType.eItemUHDVideo)
            {
                // This branch has no try block, so an exception from these conversions leaves the
                // method.
                MCLogger.E($"eItemUHDVideo type: [{item}]", Tizen.Log.Debug.SourceInfo());
                data.Format = (string)item["FORMAT"];
                data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());
                // The UHD branch computes playability and stores it in Available for these
                // items.
                bool isPlayAvailable = MCUtility.GetInstance().intTryParse(item["PLAYED_COUNT"]?.ToString()) >= 0;
                data.Available = isPlayAvailable;
                MCLogger.E($"eItemUHDVideo data.IsPlayAvailable = [{isPlayAvailable}]", Tizen.Log.Debug.SourceInfo());
            }
            else if (type == MCCommonDefine.ContentItemType.eItemMusic)
            {
                // Lastsaved was already set from MODIFIED_TIME in the constructor. Here it is
                // parsed again from the same key.
                data.Lastsaved = MCUtility.GetInstance().longTryParse(item["MODIFIED_TIME"]?.ToString());
                MCLogger.E($"last saved: {data.Lastsaved}", Tizen.Log.Debug.SourceInfo());
                // The IS_DRM cast and the ALBUM, ARTIST and GENRE reads below have no try block
                // around them.
                data.Drm = (bool)item["IS_DRM"];
                data.Duration = MCUtility.GetInstance().longTryParse(item["DURATION"]?.ToString());
                MCLogger.E($"data.Duration: {data.Duration}", Tizen.Log.Debug.SourceInfo());
                data.Format = (string)item["FORMAT"];
                int playCount = MCUtility.GetInstance().intTryParse(item["PLAYED_COUNT"]?.ToString());
                MCLogger.E($"playCount: {playCount}", Tizen.Log.Debug.SourceInfo());
                data.Available = playCount >= 0;
                data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());

                string album = (string)item["ALBUM"];
                string artist = (string)item["ARTIST"];
                string genre = (string)item["GENRE"];

                // Removes every occurrence of this character from album, artist and genre before
                // they are stored.
                album = album.Replace("�", "");
                artist = artist.Replace("�", "");
                genre = genre.Replace("�", "");
                MCLogger.E($"After replay special char: album: [{album}] artist: [{artist}] genre: [{genre}]", Tizen.Log.Debug.SourceInfo());

                data.Album = album;
                data.Artist = artist;
                data.Genre = genre;

                MCLogger.E($"type = {type.ToString()}, data.Available = {data.Available}", Tizen.Log.Debug.SourceInfo());
            }
        }
        else if (type == MCCommonDefine.ContentItemType.eItemUpFolder)
        {
            // The upper-folder entry shows the localized upper-folder text as both display name
            // and title. It has empty id and path, time 0 and an empty thumbnail id.
            data = new MCContentModel(indexOfList, TextResources.TextResources.Resources.SID_UPPER_FOLDER, TextResources.TextResources.Resources.SID_UPPER_FOLDER, type,
                "", "", 0, "", MCCommonDefine.FolderType.Default);
        }
        else if (type == MCCommonDefine.ContentItemType.eItemPvr)
        {
            MCLogger.E("set pvr info", Tizen.Log.Debug.SourceInfo());
            // PROGRAM_TITLE is used as display name, title and ProgramTitle.
            string prgmTitle = (string)item["PROGRAM_TITLE"];
            MCLogger.E("set pvr info prgmTitle = [" + prgmTitle + "]", Tizen.Log.Debug.SourceInfo());
            // START_TIME, not the modified time, becomes the model's saved time in the constructor
            // below.
            long startTime = MCUtility.GetInstance().longTryParse(item["START_TIME"].ToString());
            long fileSize = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());
            MCLogger.E($"...fileSize : {fileSize}", Tizen.Log.Debug.SourceInfo());
            long modifiedTime = MCUtility.GetInstance().longTryParse(item["MODIFIED_TIME"]?.ToString());

            // The PVR thumbnail id uses the same pattern as media items: CSF id, "_", modified
            // time digits, then size digits.
            StringBuilder thumbId = new StringBuilder();
            thumbId.Append((string)item["ID_CSF"]).Append("_").Append(modifiedTime.ToString()).Append(fileSize.ToString());
            MCLogger.E("........pvr... thumbId: [" + thumbId.ToString() + "]", Tizen.Log.Debug.SourceInfo());

            data = new MCContentModel(indexOfList, prgmTitle, prgmTitle, type,
                (string)item["ID_CSF"], (string)item["FILE_PATH"], startTime, thumbId.ToString(), MCCommonDefine.FolderType.Default);

            data.Size = fileSize;
            data.DisplayName = prgmTitle;
            data.ProgramTitle = prgmTitle;
            data.Duration = MCUtility.GetInstance().longTryParse(item["DURATION"].ToString());
            data.IsLocalRecord = (bool)item["IS_LOCAL_RECORD"];
            data.IsAudioOnly = (bool)item["HAS_AUDIO_ONLY"];
            // Recording state and CI thumbnail state are read from the file path through MCPvrApi,
            // not from the JSON record.
            data.IsRecording = MCPvrApi.IsRecording((string)item["FILE_PATH"]);
            data.IsCIThumb = MCPvrApi.IsCIThumb((string)item["FILE_PATH"]);
            // PVR records use PLAY_COUNT, not PLAYED_COUNT. The item is available when that count
            // parses to zero or more.
            data.Available = MCUtility.GetInstance().intTryParse(item["PLAY_COUNT"].ToString()) >= 0;

            int pvrItemPlayedCount = (int)item["PLAY_COUNT"];
            MCLogger.E($"pvrItemPlayedCount = [{pvrItemPlayedCount}]", Tizen.Log.Debug.SourceInfo());
            MCLogger.E($"pvr data.Available = [{data.Available}]", Tizen.Log.Debug.SourceInfo());

            try
            {
                // Hd defaults to NONE and is replaced only when the HD value is present and not
                // empty.
                data.Hd = MCCommonDefine.VideoHDValue.NONE;
                if ((item["HD"] != null) && (item["HD"].ToString() != ""))
                {
                    data.Hd = (MCCommonDefine.VideoHDValue)MCUtility.GetInstance().intTryParse(item["HD"].ToString());
                    MCLogger.E($"pvr HD is not null, data.Hd = [{data.Hd}]", Tizen.Log.Debug.SourceInfo());
                }
                MCLogger.E($"pvr data.Hd = [{data.Hd}]", Tizen.Log.Debug.SourceInfo());
                data.Guidance = (string)item["GUIDANCE"];
                data.Synopsis = (string)item["SYNOPSIS"];
                // The channel type is parsed once and then mapped to both the signal type and the
                // TV mode.
                MCCommonDefine.ChannelType ctype = (MCCommonDefine.ChannelType)MCUtility.GetInstance().intTryParse(item["CHANNEL_TYPE"].ToString());
                data.ChannelName = (string)item["CHANNEL_NAME"];
                data.ChannelNum = (string)item["CHANNEL_NUM"];
                data.ModifiedMonth = (string)item["MODIFIED_MONTH"];
                data.SignalType = MCUtility.GetInstance().GetSignalType(ctype);
                data.TvMode = MCUtility.GetInstance().getTvMode(ctype);
                MCLogger.E("data.SignalType = [" + data.SignalType + "]", Tizen.Log.Debug.SourceInfo());
                MCLogger.E("data.TvMode = [" + data.TvMode + "]", Tizen.Log.Debug.SourceInfo());
                MCLogger.E("getUsbItem item FILE_PATH: [" + (string)item["FILE_PATH"] + "]", Tizen.Log.Debug.SourceInfo());

                // Enum.Parse accepts an enum name or a numeric string. If it throws, the catch
                // skips the expiry check that follows, so IsExpiredRecord keeps its previous
                // value.
                data.IncompleteReason = (MCCommonDefine.IncompleteReasonEnum)Enum.Parse(typeof(MCCommonDefine.IncompleteReasonEnum), item["INCOMPLETE_REASON"].ToString());
                MCLogger.E($"data.IncompleteReason: [{data.IncompleteReason}]", Tizen.Log.Debug.SourceInfo());
                data.IsExpiredRecord = MCPvrApi.IsFileExpired((string)item["FILE_PATH"]);
                MCLogger.E($"data.IsExpiredRecord: [{data.IsExpiredRecord}]", Tizen.Log.Debug.SourceInfo());
            }
            catch (Exception e)
            {
                MCLogger.E("get pvr infor error: " + e.Message, Tizen.Log.Debug.SourceInfo());
            }


            // Lock state is built in steps. A rating of 0 or 0xFF unlocks. A rating at or above
            // the configured threshold locks. Any other rating leaves IsLocked unchanged.
            // CONTENT_LOCK can then only force a lock, and checklocked may override the result.
            try
            {
                int rating = MCUtility.GetInstance().intTryParse(item["PARENTAL_RATING"].ToString());
                MCLogger.E("getUsbItem rating: " + rating.ToString(), Tizen.Log.Debug.SourceInfo());
                int lockValue = getRatingLock();
                MCLogger.E("RatingLock = " + lockValue.ToString(), Tizen.Log.Debug.SourceInfo());
                if (0 == rating)
                {
                    data.IsLocked = false;
                }
                else if (0xFF == rating)
                {
                    data.IsLocked = false;
                }
                else if (rating >= lockValue)
                {
                    data.IsLocked = true;
                }
                MCLogger.E("data.IsLocked: " + data.IsLocked.ToString(), Tizen.Log.Debug.SourceInfo());

                // The false default is always replaced by the CONTENT_LOCK cast. If that cast
                // fails, the catch skips checklocked.
                bool contentLock = false;
                contentLock = (bool)item["CONTENT_LOCK"];
                MCLogger.E("contentLock: " + contentLock.ToString(), Tizen.Log.Debug.SourceInfo());
                if (contentLock)
                {
                    data.IsLocked = true;
                }

                // checklocked receives the raw packed rating, not a value adjusted by the
                // threshold checks above.
                checklocked(rating, data);
            }
            catch (Exception e)
            {
                MCLogger.E("error2: " + e.Message, Tizen.Log.Debug.SourceInfo());
            }
            MCLogger.E("IsLocked set end", Tizen.Log.Debug.SourceInfo());
            MCLogger.E("... pvr thumbId: [" + thumbId.ToString() + "]", Tizen.Log.Debug.SourceInfo());
            // For PVR items only the store's existence check is used. Unlike the media path, the
            // returned path is not matched against the id.
            if (MCThumbStorageUtil.ThumbnailFileExist(thumbId.ToString(), "requestDataForBrowser"))
            {
                MCLogger.E("... pvr thumbId exist", Tizen.Log.Debug.SourceInfo());
                data.ThumbDone = true;
                data.ThumbnailPath = MCThumbStorageUtil.GetTumbnailFile(thumbId.ToString(), "requestDataForBrowser");
            }

        }

        // Null only when jd was null or the type matched no branch.
        return data;
    }

    /// <summary>
    /// Reads the integer stored under DB_PROGRAM_RATING_LOCK_DVB. getUsbItemValue compares PVR
    /// ratings against it.
    /// </summary>
    private int getRatingLock()
    {
        MCLogger.E("", Tizen.Log.Debug.SourceInfo());
        int lockValue=MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PROGRAM_RATING_LOCK_DVB) ;
        MCLogger.E($"lockValue: [{lockValue}]", Tizen.Log.Debug.SourceInfo());
        return lockValue;
    }

    /// <summary>
    /// Does nothing beyond logging unless the pvr_lock custom feature flag is on. When it is on, it
    /// recomputes IsLocked from rating alone, replacing whatever the caller set, including a lock
    /// from CONTENT_LOCK.
    /// </summary>
    private void checklocked(int rating, MCContentModel data)
    {
        MCLogger.E($"about contentLock data.IsLocked: [{data.IsLocked}]", Tizen.Log.Debug.SourceInfo());
        bool islocked = global::Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/mycontents.pvr_lock");
        MCLogger.E("islocked : " + islocked.ToString(), Tizen.Log.Debug.SourceInfo());
        if (islocked)
        {
            int tempValue = 0;
            int tvRating = 0;
            int mpaRating = 0;
            int englishRating = 0;
            int frenchRating = 0;

            // The rating holds four 4-bit fields, from high to low: TV, MPA, English and French.
            // For example, 0x2310 gives TV 2, MPA 3, English 1 and French 0.
            tempValue = rating & 0xF000;
            tvRating = tempValue >> 12;

            tempValue = rating & 0x0F00;
            mpaRating = tempValue >> 8;

            tempValue = rating & 0x00F0;
            englishRating = tempValue >> 4;

            tempValue = rating & 0x000F;
            frenchRating = tempValue;

            bool bTVRatingLocked = false;

            MCLogger.E("tvRating : " + tvRating.ToString() + ", mpaRating : " + mpaRating.ToString()
                            + ", englishRating : " + englishRating.ToString() + ", frenchRating : " + frenchRating.ToString(), Tizen.Log.Debug.SourceInfo());

            // Each of the six TV rating levels 1 to 6 has its own config flag. A non-zero flag
            // locks content at that exact level.
            int vconfRatingY = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_Y);
            int vconfRatingY7 = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_Y7);
            int vconfRatingG = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_G);
            int vconfRatingPG = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_PG);
            int vconfRating14 = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_14);
            int vconfRatingMA = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_RATING_MA);

            MCLogger.E("value ratingY: [" + vconfRatingY + "], ratingY7: [" + vconfRatingY7 + "], ratingG: [" + vconfRatingG + "], RATING_PG: [" + vconfRatingPG + "], RATING_14: [" + vconfRating14 + "], RATING_MA: [" + vconfRatingMA + "]", Tizen.Log.Debug.SourceInfo());

            // Only the flag for the content's own level is checked. For example, TV 2 locks only
            // if the Y7 value is non-zero, whatever the Y or G values are. Levels outside 1 to 6
            // never lock through this check.
            if (1 == tvRating)
            {
                if (vconfRatingY != 0)
                    bTVRatingLocked = true;
            }
            else if (2 == tvRating)
            {
                if (vconfRatingY7 != 0)
                    bTVRatingLocked = true;
            }
            else if (3 == tvRating)
            {
                if (vconfRatingG != 0)
                    bTVRatingLocked = true;
            }
            else if (4 == tvRating)
            {
                if (vconfRatingPG != 0)
                    bTVRatingLocked = true;
            }
            else if (5 == tvRating)
            {
                if (vconfRating14 != 0)
                    bTVRatingLocked = true;
            }
            else if (6 == tvRating)
            {
                if (vconfRatingMA != 0)
                    bTVRatingLocked = true;
            }
            else
            {
                bTVRatingLocked = false;
            }

            int vconfCanadianEnglish = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_CANADIAN_ENGLISh_RATING);
            int vconfCanadianFrench = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_CANADIAN_FRENCH_RATING);
            int vconfMovie = MCUtility.GetInstance().GetVonfInt(MCCommonDefine.DB_PVR_MOVIE_RATING);

            MCLogger.E("vconfCanadianEnglish = [" + vconfCanadianEnglish + "]", Tizen.Log.Debug.SourceInfo());
            MCLogger.E("vconfCanadianFrench = [" + vconfCanadianFrench + "]", Tizen.Log.Debug.SourceInfo());
            MCLogger.E("vconfMovie = [" + vconfMovie + "]", Tizen.Log.Debug.SourceInfo());

            // A Canadian or movie threshold locks when both the threshold and the content field
            // are non-zero and the threshold is at or below the field. For example, a movie value
            // of 3 with MPA 4 locks, and with MPA 2 it does not. The TV result from above is
            // joined by OR.
            if ((vconfCanadianEnglish != 0 && englishRating != 0 && vconfCanadianEnglish <= englishRating) ||
                (vconfCanadianFrench != 0 && frenchRating != 0 && vconfCanadianFrench <= frenchRating) ||
                (vconfMovie != 0 && mpaRating != 0 && vconfMovie <= mpaRating) ||
                (bTVRatingLocked))
            {
                data.IsLocked = true;
            }
            else
            {
                data.IsLocked = false;
            }

            // The overall PVR rating lock switch is checked last, so turning it off clears any
            // lock set by the steps above.
            bool ratingLockOn = MCUtility.GetInstance().GetVconfBool(MCCommonDefine.DB_PVR_RATING_LOCK);
            MCLogger.E("ratingLock value: " + ratingLockOn.ToString(), Tizen.Log.Debug.SourceInfo());
            if (!ratingLockOn)
            {
                data.IsLocked = false;
            }
        }
        else
        {
            // Reached only when the pvr_lock feature flag is off, in which case IsLocked keeps the
            // caller's value.
            MCLogger.E("LocalSet not SD_MEXICO", Tizen.Log.Debug.SourceInfo());
        }
    }
}// End of Class

}// End Of NameSpace
