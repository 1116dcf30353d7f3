/*
 * Builds one MCContentModel for list position indexOfList from a JSON record that describes a
 * media entry. The MEDIA_TYPE value, converted through MCUtility, decides the outcome: a full
 * model for types in the eItemPhoto..eItemFolder range except eItemPvr, a placeholder for
 * eItemUpFolder, or null for anything else. A full model gets a thumbnail id made from ID_CSF,
 * MODIFIED_TIME and SIZE, and that id is checked against the thumbnail cache under a music-player
 * or browser key. Type-specific fields such as duration, resolution, size and tags are then filled
 * in. Some sections catch parse errors, so a partly filled model can still be returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TextResource = TextResources.TextResources;
using System.Text.Json.Nodes;
using Tizen.TV.Service.MyContents;
namespace Tizen.TV.Service.MyContents
{
    internal partial class MCContentViewCollection
    {
        MCContentModel getHrsItemValue(JsonObject jd, int indexOfList)
        {
            MCLogger.E($"");
            // A null record yields null, the same result as an unsupported media type, so callers
            // must handle null in both cases.
            if(jd == null)
            {
                MCLogger.E("... null data. return null");
                return null;
            }
            MCLogger.E($"... jd: {jd}");

            // The record is used directly as the item; nothing is copied or unwrapped.
            JsonObject item = jd;
            MCContentModel data = null;

            // The explicit int cast sits outside any try block, so an exception from a missing or
            // non-numeric MEDIA_TYPE reaches the caller.
            MCCommonDefine.ContentItemType type = MCUtility.GetInstance().convertMediaType((int)item["MEDIA_TYPE"]);
            MCLogger.E($"type: {type}");

            // The test relies on the numeric order of ContentItemType, taking every value from
            // eItemPhoto through eItemFolder except eItemPvr. Values in this range that the switch
            // below does not list, such as eItemFolder, keep only the fields set by the
            // constructor.
            if ((type >= MCCommonDefine.ContentItemType.eItemPhoto &&
                type <= MCCommonDefine.ContentItemType.eItemFolder) &&
                type != MCCommonDefine.ContentItemType.eItemPvr)
            {
                // The string forms start empty, so a missing MODIFIED_TIME or SIZE adds nothing to
                // the thumbnail id, while the numeric forms stay 0.
                string sMtime = "";
                long mtime = 0;
                string sSize = "";
                long size = 0;

                StringBuilder thumbId = new StringBuilder();

                try
                {
                    if (item["MODIFIED_TIME"] != null)
                    {
                        mtime = MCUtility.GetInstance().longTryParse((string)item["MODIFIED_TIME"]?.ToString());
                        MCLogger.E($"MODIFIED_TIME: {mtime}");
                        sMtime = mtime.ToString();
                    }

                    if (item["SIZE"] != null)
                    {
                        size = MCUtility.GetInstance().longTryParse((string)item["SIZE"]?.ToString());
                        MCLogger.E($"SIZE: {size}");
                        sSize = size.ToString();
                    }

                    // The id is ID_CSF, an underscore, then the time and size digits with no
                    // separator. For ID_CSF "abc", time 1700 and size 2048 it is "abc_17002048";
                    // without a MODIFIED_TIME it is "abc_2048". A null ID_CSF casts to a null
                    // string, and StringBuilder.Append adds nothing for it.
                    thumbId.Append((string)item["ID_CSF"]).Append("_").Append(sMtime).Append(sSize);

                    MCLogger.E("thumbId: ["+thumbId.ToString()+"]");
                }
                catch (global::System.Exception e)
                {
                    MCLogger.E("MODIFIED_TIME error: ["+e.Message+"]");
                }


                // The model gets mtime as its time value and the composed thumbId. FolderType is
                // always Default for this path.
                data = new MCContentModel(indexOfList, (string)item["DISPLAY_NAME"], (string)item["TITLE"], type, (string)item["ID_CSF"], (string)item["FILE_PATH"], mtime, thumbId.ToString(), MCCommonDefine.FolderType.Default);
                // Folders skip the cache lookup, so their ThumbDone and ThumbnailPath keep the
                // constructor's values.
                if (type != MCCommonDefine.ContentItemType.eItemFolder)
                {
                    // The thumbnail id doubles as the cache key for the lookups below.
                    string mediaId = thumbId.ToString();
                    MCLogger.E("mediaId:" +mediaId);
                    // When music is present, every non-folder type, APK and WPS included, is
                    // looked up under the music-player key. Otherwise the browser key is used and
                    // APK and WPS are skipped.
                    if(MCCommonFunction.IsMusicExist())
                    {
                        string curPath = MCThumbStorageUtil.GetTumbnailFile(mediaId, "requestDataForMusicplayer");
                        MCLogger.E("current cache music thumb path: "+curPath);

                        // A cached entry counts only if the storage reports it, the returned path
                        // is non-empty and the file really exists on disk.
                        if (MCThumbStorageUtil.ThumbnailFileExist(mediaId, "requestDataForMusicplayer") &&
                            !string.IsNullOrEmpty(curPath) && MCFileHelper.FileExists(curPath))
                        {
                            // The cached path must contain the current id. A path without it
                            // belongs to a different id, so the entry is removed and ThumbDone is
                            // reset.
                            if (curPath.Contains(mediaId))
                            {
                                MCLogger.E("... music thumbId exist");
                                data.ThumbDone = true;
                                data.ThumbnailPath = curPath;
                            }
                            else
                            {
                                MCLogger.E(". wrong musicthumb path, clear the wrong cache");
                                MCThumbStorageUtil.Remove(mediaId, curPath, "requestDataForMusicplayer");
                                data.ThumbDone = false;
                            }
                        }

                    }
                    else{
                        // APK and WPS items get no browser-cache lookup, so their thumbnail fields
                        // stay as constructed.
                        if (type != MCCommonDefine.ContentItemType.eItemApk && type != MCCommonDefine.ContentItemType.eItemWps)
                        {
                            MCLogger.E("data thumb path: " + data.ThumbnailPath);
                            string curPath = MCThumbStorageUtil.GetTumbnailFile(mediaId, "requestDataForBrowser");
                            MCLogger.E("current cache thumb path: "+curPath);

                                // These are the same three conditions as the music branch, applied
                                // to the browser cache key.
                                if(MCThumbStorageUtil.ThumbnailFileExist(mediaId, "requestDataForBrowser") &&
                                !string.IsNullOrEmpty(curPath) && MCFileHelper.FileExists(curPath))
                            {
                                // This is the same id-in-path check as above. It keeps a stale
                                // cache entry from being shown for this item.
                                if (curPath.Contains(mediaId))
                                {

                                    MCLogger.E("..USB. photo/video thumb cache exist");
                                    data.ThumbDone = true;
                                    data.ThumbnailPath = curPath;
                                }
                                else
                                {
                                    MCLogger.E(". wrong thumb path, clear the wrong cache");
                                    MCThumbStorageUtil.Remove(mediaId, curPath, "requestDataForBrowser");
                                    data.ThumbDone = false;
                                }

                            }
                            else
                            {
                                data.ThumbDone = false;
                                MCLogger.E("usb thumbnail not exit");
                            }

                        }
                    }

                }

                // Only the listed types get extra fields; other in-range types leave the switch
                // unchanged.
                switch (type)
                {
                    case MCCommonDefine.ContentItemType.eItemPhoto:
                    case MCCommonDefine.ContentItemType.eItem360Photo:
                    case MCCommonDefine.ContentItemType.eItem360Video:
                    case MCCommonDefine.ContentItemType.eItemVideo:
                        // Photo, 360 photo, 360 video and video share one parsing block. A failure
                        // part-way leaves the fields after it at their previous values, and the
                        // exception is logged rather than rethrown.
                        try
                        {
                            // Duration is read only for the two video types; photos leave it
                            // untouched.
                            if (type == MCCommonDefine.ContentItemType.eItem360Video ||
                                type == MCCommonDefine.ContentItemType.eItemVideo)
                            {
                                if (item["DURATION"] != null)
                                {
                                    data.Duration = MCUtility.GetInstance().longTryParse(item["DURATION"].ToString());
                                }
                                else
                                {
                                    data.Duration = 0;
                                }
                            }

                            MCLogger.E($"data.Duration : {data.Duration}");

                            data.Format = (string)item["FORMAT"];

                            int playedCount = MCUtility.GetInstance().intTryParse(item["PLAYED_COUNT"]?.ToString());

                            MCLogger.E($"playCout: {playedCount}");

                            // Availability depends only on the sign of the parsed play count: 0
                            // and above is available, negative is not.
                            data.Available = (playedCount >= 0);

                            MCLogger.E($"data.Available: {data.Available}");

                            // Size is parsed again here from the raw SIZE value, separately from
                            // the size used in the thumbnail id.
                            if (item["SIZE"] != null)
                            {
                                data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"].ToString());
                            }
                            else
                            {
                                MCLogger.E($"{indexOfList} size not exist");
                            }


                            MCLogger.E($"data.Size: {data.Size}");
                            /* update photo and video width, height resolution at data response */
                            if (item["WIDTH"] != null)
                            {
                                // A missing WIDTH or HEIGHT is stored as 0 rather than left unset.
                                data.Width = MCUtility.GetInstance().intTryParse(item["WIDTH"].ToString());
                                MCLogger.E($"{indexOfList} item WIDTH : {data.Width}");
                            }
                            else
                            {
                                MCLogger.E($"{indexOfList} WIDTH not ready");
                                data.Width = 0;
                            }
                            if (item["HEIGHT"] != null)
                            {
                                data.Height = MCUtility.GetInstance().intTryParse(item["HEIGHT"].ToString());
                                MCLogger.E($"{indexOfList} HEIGHT : {data.Height}");
                            }
                            else
                            {
                                MCLogger.E($"{indexOfList} HEIGHT not ready");
                                data.Height = 0;
                            }

                            // Stitch type only matters for 360 content; a missing value is stored
                            // as 0.
                            if (type == MCCommonDefine.ContentItemType.eItem360Photo ||
                                type == MCCommonDefine.ContentItemType.eItem360Video)
                            {
                                if (item["STITCH_TYPE"] != null)
                                {
                                    data.StitchType = MCUtility.GetInstance().intTryParse(item["STITCH_TYPE"].ToString());
                                }
                                else
                                {
                                    MCLogger.E($"{indexOfList} STITCH_TYPE not ready");
                                    data.StitchType = 0;
                                }
                            }

                            MCLogger.E($"type: [{type.ToString()}], data.Available: [{data.Available}]");
                        }
                        catch (global::System.Exception e)
                        {
                            MCLogger.E(" parse hrs video data error : " + e.ToString());
                        }

                        break;

                    // APK entries are always marked available, with zero width and height, and
                    // only FORMAT and SIZE are read from the record.
                    case MCCommonDefine.ContentItemType.eItemApk:
                        MCLogger.E($" apk data :[{data}]");
                        try
                        {
                            data.Format = (string)item["FORMAT"];
                            MCLogger.E(" data.Format = ["+data.Format+"]");
                            
                            data.Available = true;

                            // The null-conditional passes a null string to longTryParse when SIZE
                            // is absent.
                            data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());

                            data.Width = 0;
                            data.Height = 0;

                            // Despite the label, this line logs the parsed size.
                            MCLogger.E($"type: [{type.ToString()}], data.Available: [{data.Size}]");

                        }
                        catch (global::System.Exception e)
                        {
                            MCLogger.E(" parse apk data error : " + e.ToString());
                        }

                        break;

                    // WPS entries follow the same rules as APK entries: always available, zero
                    // resolution, and only FORMAT and SIZE read.
                    case MCCommonDefine.ContentItemType.eItemWps:
                        MCLogger.E($" wps data :[{data}]-");
                        try
                        {
                            data.Format = (string)item["FORMAT"];
                            MCLogger.E(" data.Format = ["+data.Format+"]");
                            
                            data.Available = true;

                            data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());

                            data.Width = 0;
                            data.Height = 0;

                            MCLogger.E($"type = [{type.ToString()}], data.Size = [{data.Size}]");


                        }
                        catch (global::System.Exception e)
                        {
                            MCLogger.E(" parse wps data error : " + e.ToString());
                        }

                        break;

                    // This case has no try block, so a parse exception here propagates to the
                    // caller.
                    case MCCommonDefine.ContentItemType.eItemUHDVideo:        //UHD Video Play
                        MCLogger.E($"eItemUHDVideo type: [{item}]");
                        data.Format = (string)item["FORMAT"];

                        if (item["SIZE"] != null)
                        {
                            data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"].ToString());
                        }
                        else
                        {
                            data.Size = 0;
                        }
                        // Availability stays false when PLAYED_COUNT is absent. The other media
                        // cases instead pass a null string to intTryParse.
                        bool isPlayAvailable = false;

                        if(item["PLAYED_COUNT"] != null)
                        {
                            int playCount = MCUtility.GetInstance().intTryParse(item["PLAYED_COUNT"]?.ToString());
                            isPlayAvailable = (playCount >= 0);
                        }
                        MCLogger.E($"eItemUHDVideo IsPlayAvailable = [{isPlayAvailable}]");
                        data.Available = isPlayAvailable;
                        break;

                    // Music parsing is not wrapped in a try block either. For example, a
                    // non-boolean IS_DRM value makes the bool cast throw out of this method.
                    case MCCommonDefine.ContentItemType.eItemMusic:
                        MCLogger.E("get each music item infor");

                        // MODIFIED_TIME is parsed a second time here to fill Lastsaved.
                        data.Lastsaved = MCUtility.GetInstance().longTryParse(item["MODIFIED_TIME"]?.ToString());
                        MCLogger.E($"last saved: {data.Lastsaved}");

                        if (item["IS_DRM"] != null)
                        {
                            data.Drm = (bool)item["IS_DRM"];
                        }

                        if (item["DURATION"] != null)
                        {
                            data.Duration = MCUtility.GetInstance().longTryParse(item["DURATION"].ToString());
                        }
                        else
                        {
                            MCLogger.E("null DURATION ");
                            data.Duration = 0;
                        }

                        MCLogger.E($"data.Duration: {data.Duration}");

                        // Format is assigned only when present, so a missing FORMAT keeps the
                        // model's existing value.
                        if (item["FORMAT"] != null)
                        {
                            data.Format = (string)item["FORMAT"]; ;
                        }
                        int playCout = MCUtility.GetInstance().intTryParse(item["PLAYED_COUNT"]?.ToString());

                        MCLogger.E($"playCount: {playCout}");

                        // Music uses the same non-negative play-count rule as photos and videos.
                        data.Available = (playCout >= 0);

                        data.Size = MCUtility.GetInstance().longTryParse(item["SIZE"]?.ToString());

                        // Album, artist and genre are each stored only when present, after every
                        // occurrence of the given character is removed from the text.
                        if (item["ALBUM"] != null)
                        {
                            var album = (string)item["ALBUM"];
                            album = album.Replace("�", "");
                            data.Album = album;
                        }
                        if (item["ARTIST"] != null)
                        {
                            var artist = (string)item["ARTIST"];
                            artist = artist.Replace("�", "");
                            data.Artist = artist;
                        }
                        if (item["GENRE"] != null)
                        {
                            var genre = (string)item["GENRE"];
                            genre = genre.Replace("�", "");
                            data.Genre = genre;
                        }

                        MCLogger.E($"album: {data.Album} artist: {data.Artist} genre: {data.Genre}");
                        MCLogger.E($"type = {type.ToString()}, data.Available: {data.Available}");
                        break;
                }
            }
            else if (type == MCCommonDefine.ContentItemType.eItemUpFolder)
            {
                // The upper-folder entry uses the localized label for both name fields, with an
                // empty id, empty path, zero time and an empty thumbnail id. None of the cache or
                // type-specific steps run for it.
                data = new MCContentModel(
                    indexOfList,
                    TextResource.Resources.SID_UPPER_FOLDER,
                    TextResource.Resources.SID_UPPER_FOLDER,
                    type,
                    "",
                    "",
                    0,
                    "", MCCommonDefine.FolderType.Default);
            }

            // The result is null for a null record or for a type outside both branches; otherwise
            // it is the model built above.
            return data;
        }

    }
}
