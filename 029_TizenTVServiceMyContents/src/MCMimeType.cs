/*
 * Holds the file-extension lists that decide which files count as video, photo, music, recording,
 * UHD, SCSA, APK and document content, and hands them out through one shared instance. Most
 * getters return a fixed array. The APK, document and UHD getters choose at call time, based on
 * MCGlobal state, launch parameters or a configuration flag. Before returning it, the document
 * getter can rewrite its own extension list from a JSON string stored in vconf. That list lives on
 * the single instance, so its additions and removals carry into every later call.
 */
using System;
using System.Collections.Generic;
using TextResources;
using static TextResources.TextResources.Resources;
using Tizen.TV.System;
using System.Text.Json.Nodes;
using System.Text.Json;
using _Configuration = Tizen.TV.System.Config;

namespace Tizen.TV.Service.MyContents
{
    public class MCMimeType
    {
        /// <summary>
        /// Each array getter returns the field array itself rather than a copy, so a caller that
        /// changes an element changes that filter for every later caller.
        /// </summary>
        private string[] videoFilter = { "avi", "mpg", "mpeg", "mp4", "vob", "vro", "ts", "trp", "tp", "svi", "mkv", "wmv", "asf", "3gp", "flv", "m2ts", "mov", "mts", "webm", "s4ud", "rmvb", "rm" };
        private string[] photoFilter = { "jpg", "jpeg", "mpo", "bmp", "png", "heic" };
        private string[] apkFilter = { "apk" };
        private string[] apkNullFilter = { };
        /// <summary>
        /// GetWpsFormatString extends and trims this list from vconf. List.Contains is
        /// case-sensitive, so an added "doc" would sit beside the existing "Doc".
        /// </summary>
        private List<string> wpsFilter = new List<string>(new string[] { "Doc", "docx", "dot", "dotx", "wps", "wpt",
                    "ppt", "pptx", "pot", "potx", "pps", "dps", "dpt",
                    "xls", "xlt", "xlsx", "xltx", "et",  "ett", "pdf"});
        // cross filter for doc folder filter in smart view only
        private List<string> officeFilesFilter = new List<string>(new string[] { "pdf",  "ppt", "pptx", "doc", "docx", "xls", "xlsx" });
        private string[] nullFilter = { };
        /// <summary>
        /// Equals musicFilter plus mp4, 3gp and asf, which also appear in videoFilter, so on USB
        /// those files match both the music and the video filters.
        /// </summary>
        private string[] musicFilterUsb = { "aac", "aif", "aiff", "midi", "ape", "flac", "m4a", "mid", "mp3", "mpa", "ogg", "wav", "wma", "mp4", "3gp", "asf" };
        private string[] musicFilter = { "aac", "aif", "aiff", "midi", "ape", "flac", "m4a", "mid", "mp3", "mpa", "ogg", "wav", "wma" };
        private string[] pvrFilter = { "srf" };
        private string[] uhdFilter = { "um4", "sum4" };
        private string[] korUhdFilter = { "um4", "km4", "sum4" };
        private string[] scsaFilter = { "scsa", "uvu", "uva", "uvp", "smp", "svp", "dmp" };
        /// <summary>
        /// Created by the static initializer; with the private constructor it is the only instance,
        /// so all callers share the same lists, including the mutable wpsFilter.
        /// </summary>
        private static MCMimeType instance = new MCMimeType();

        private MCMimeType()
        {

        }

        public static MCMimeType GetInstance()
        {
            return instance;
        }

        public string[] GetMusicFilter(bool isUSB)
        {
            return isUSB ? musicFilterUsb : musicFilter;
        }

        public string[] GetVideoFilter()
        {
            return videoFilter;
        }
        public string[] GetPhotoFilter()
        {
            return photoFilter;
        }
        public string[] GetApkFilter()
        {
            MCLogger.E(" CurrentFilter : [" + MCGlobal.GetInstance().CurrentFilter + "]");
            MCLogger.E($" IsAotChina = [{MCGlobal.GetInstance().IsAotChina}]");
            // All four conditions must hold, and the && chain stops at the first false one, so
            // IsOOBECompleted is queried only after the flags and the filter allow APKs. Example:
            // IsAotChina true, CurrentFilter equal to SID_ALL_ABBR_FULLTRANSALTION, APK support
            // on, OOBE not completed returns the empty apkNullFilter.
            if (MCGlobal.GetInstance().IsAotChina
                && ("" == MCGlobal.GetInstance().CurrentFilter || MCGlobal.GetInstance().CurrentFilter == SID_ALL_ABBR_FULLTRANSALTION)
                && MCGlobal.GetInstance().IsApkSupport && MCUtility.GetInstance().IsOOBECompleted())
            {
                MCLogger.E("apk is supported");
                return apkFilter;
            }
            MCLogger.E(" not support apk");
            return apkNullFilter;
        }

        public string[] GetWpsFilter()
        {
            MCLogger.E("");

            // With IsAotChina the result comes from wpsFilter after the vconf update. Otherwise
            // only a sharing-capable smart monitor launched with mount type "HRS" gets
            // officeFilesFilter. Every other case falls through to the empty nullFilter.
            if (MCGlobal.GetInstance().IsAotChina)
            {
                MCLogger.E(" CurrentFilter = [" + MCGlobal.GetInstance().CurrentFilter + "]");
                if ("" == MCGlobal.GetInstance().CurrentFilter || MCGlobal.GetInstance().CurrentFilter == SID_ALL_ABBR_FULLTRANSALTION || MCGlobal.GetInstance().CurrentFilter == TV_SID_CHI_HOME_CCJUL_DOCUMENT)
                {
                    MCLogger.E("to get wps add/remove string");
                    // GetWpsFormatString catches its own exceptions; in either case the current
                    // wpsFilter is still returned.
                    try
                    {
                        GetWpsFormatString();
                    }
                    catch (Exception e)
                    {
                        MCLogger.E("... vconf string = [" + e.Message + "]");
                    }
                    MCLogger.E("...wps string = " + string.Join(",", wpsFilter));
                    // ToArray copies the list, so the caller's array does not change when a later
                    // call edits wpsFilter.
                    return wpsFilter.ToArray();
                }
                MCLogger.E("ret null filter");
            }
            else
            {
                if (MCGlobal.GetInstance().IsSharingSupported && MCGlobal.GetInstance().IsSmartMonitor &&
                    "HRS" == MCLaunchParamters.GetInstance().MountType)
                {
                    if ("" == MCGlobal.GetInstance().CurrentFilter || MCGlobal.GetInstance().CurrentFilter == SID_ALL_ABBR_FULLTRANSALTION || MCGlobal.GetInstance().CurrentFilter == TV_SID_CHI_HOME_CCJUL_DOCUMENT)
                    {
                        MCLogger.E("...wps string = " + string.Join(",", officeFilesFilter));
                        return officeFilesFilter.ToArray();
                    }
                    MCLogger.E("ret null office type");
                }
                else
                {
                    MCLogger.E("return null filter type");
                }
            }
            return nullFilter;
        }

        /// <summary>
        /// Applies the comma-separated "Add" list, then the "Remove" list, to wpsFilter. Example:
        /// {"Add": "txt,pdf", "Remove": "et,"} adds "txt", skips "pdf" as already present, removes
        /// "et" and ignores the empty entry after the trailing comma. Entries are not trimmed, so "
        /// txt" would be added with its leading space. Any failure is logged, and the changes made
        /// before it stay in place.
        /// </summary>
        private void GetWpsFormatString()
        {
            MCLogger.E("...");

            string cnMediaDbContent = "";

            try
            {
                // 获取vconf下返回的文件格式信息字符串，使用Key-value形式存储
                cnMediaDbContent = MCUtility.GetInstance().GetVconfString(MCCommonDefine.DB_SUPPORT_DOC_TYPE);


                MCLogger.E("... parms = " + cnMediaDbContent);


                //add/remove string format :  {"Add": "ext1,exe2,...extn", "Remove": "ext3,ext4,...extn"}

                if (string.IsNullOrEmpty(cnMediaDbContent))
                {
                    MCLogger.E("... null db/cnmedia/wps_format infor, return");
                    return;
                }

                // 解析添加/删除的json字符串    
                JsonObject wpsObj = null;
                // Malformed text makes Deserialize throw, and the catch below handles it. The JSON
                // literal null yields null, handled next.
                wpsObj = (JsonObject)JsonSerializer.Deserialize<JsonObject>(cnMediaDbContent);

                if (wpsObj == null)
                {
                    MCLogger.E("...  vconf infor is null, return");
                    return;
                }


                // 判断添加/删除字符串是否存在
                bool addFlag = wpsObj.ContainsKey("Add");
                bool removeFlag = wpsObj.ContainsKey("Remove");

                MCLogger.E($" ... addFlag : {addFlag}, removeFlag : {removeFlag}");

                if (addFlag)
                {
                    // If "Add" holds JSON null, the indexer returns null and this call throws, so
                    // the catch skips the rest of the update, including Remove.
                    string? addExts = wpsObj["Add"].ToString();
                    MCLogger.E("... add keys : " + addExts);

                    string[]? addStrArray = addExts?.Split(",");

                    MCLogger.E($" ... add strArray.Length : [{addStrArray?.Length}]");

                    if (!string.IsNullOrEmpty(addExts) && addStrArray != null)
                    {
                        int arrayLength = addStrArray.Length;

                        string tmpExt = "";


                        for (int si = 0; si < arrayLength; si++)
                        {
                            tmpExt = addStrArray[si];

                            MCLogger.E($" {si} ext : {tmpExt}");

                            if (!string.IsNullOrEmpty(tmpExt))
                            {
                                // 保证被添加的不在当前filters里
                                if (!wpsFilter.Contains(tmpExt))
                                {
                                    MCLogger.E(" ... add ext = [" + tmpExt + "]");
                                    wpsFilter.Add(tmpExt);
                                }
                            }
                        }
                    }
                }

                // 同理，删除多余的文件格式
                if (removeFlag)
                {
                    // Removal runs after addition, so an extension named in both lists ends up
                    // removed.
                    string? removeExts = wpsObj["Remove"].ToString();

                    MCLogger.E("remove keys : " + removeExts);

                    string[]? removeStrArray = removeExts?.Split(",");

                    MCLogger.E($"remove strArray.Length : {removeStrArray?.Length}");
                    if (!string.IsNullOrEmpty(removeExts) && removeStrArray != null)
                    {
                        int arrayLength = removeStrArray.Length;
                        string tmpExt = "";

                        for (int si = 0; si < arrayLength; si++)
                        {
                            tmpExt = removeStrArray[si];

                            MCLogger.E($"{si} ext: {tmpExt}");


                            if (!string.IsNullOrEmpty(tmpExt))
                            {
                                // 保证被删除的在filters里
                                if (wpsFilter.Contains(tmpExt))
                                {
                                    MCLogger.E(" remove : " + tmpExt);
                                    wpsFilter.Remove(tmpExt);
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception e)
            {
                MCLogger.E("... message = [" + e.Message + "]");
            }

        }

        //pvr
        public string[] GetPvrFilter()
        {
            return pvrFilter;
        }

        public string[] GetUhdFilter()
        {
            string[] filter;

            // Read on every call rather than cached. When true it selects korUhdFilter, which adds
            // "km4" to the two extensions in uhdFilter.
            bool iskorFilter = _Configuration.system_info.GetCustomBoolean("com.quavilor/featureconf/mycontents.uhd_filter");
            MCLogger.E("iskorFilter : " + iskorFilter.ToString());

            if (iskorFilter)
            {
                filter = korUhdFilter;
            }
            else
            {
                filter = uhdFilter;
            }

            return filter;
        }

        public string[] GetSCSAFilter()
        {
            return scsaFilter;
        }

    }
}
