/*
 * Builds the demo playlist from the files in the demo content folder and steps through it.
 * GetContentList scans the folder and sorts files by extension and name prefix into four lists,
 * landscape or portrait and video or photo, keyed by content type. InitPlayList then copies the
 * pair that matches the current screen orientation into CurPlayList and sets the starting position
 * from the saved menu index. GetContentList must run first, because InitPlayList, CheckMenuIndex
 * and the count methods index the dictionary it creates. MoveToNextContent, MoveToPreviousContent
 * and GetCurContentInfo share CurContentIndex, and GetCurContentInfo looks for a sidecar subtitle
 * file before it returns the entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

namespace Tizen.TV.App.DemoPlayer
{
    class DemoContentList
    {
        /// <summary>
        /// Zero-based position in CurPlayList of the current item. Every accessor indexes with it,
        /// so it must stay below CurPlayList.Count.
        /// </summary>
        private int CurContentIndex;
        private List<DemoContentInfo> CurPlayList = new List<DemoContentInfo>();
        /// <summary>
        /// Null until GetContentList reads a non-empty folder path. After that it holds one list
        /// for each of the four content types, and any of those lists may be empty.
        /// </summary>
        private Dictionary<DemoCommon.ENDEMO_CONTENT_TYPE, List<DemoContentInfo>> DemoContentDictionary;

        /// <summary>
        /// Saved selection state. A current menu index of -1 leaves the position unchanged, 0
        /// cycles through all items, and a positive n pins playlist item n-1.
        /// </summary>
        private DemoIndexManager DemoMenuIndex = new DemoIndexManager();

        /// <summary>
        /// Rebuilds CurPlayList for the current orientation. Returns false when that orientation
        /// has nothing to play, after requesting a rotation or an exit.
        /// </summary>
        public bool InitPlayList()
        {
            DemoLog.Info("");
            CurPlayList.Clear();
            if (DemoWindowManager.GetInstance().IsPortraitMode())
            {
                if ((DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO].Count == 0) &&
                     (DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_PHOTO].Count == 0))
                {
                    // With a rotatable panel this asks for a rotation so the other orientation's
                    // content can be used. Without one it records the no-files status and asks the
                    // player to exit.
                    if (DemoAutoRotation.GetInstance().IsSupportRotator())
                    {
                        DemoAutoRotation.GetInstance().SendRotationVirtualKey();
                        return false;
                    }
                    else
                    {
                        DemoUtil.SetDemoPlayBackStatus(DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_NO_FILES);
                        DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
                        return false;
                    }
                }

                // Videos come before photos. With 2 portrait videos and 1 portrait photo, the
                // photo sits at index 2.
                CurPlayList.AddRange(DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO]);
                CurPlayList.AddRange(DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_PHOTO]);
            }
            else
            {
                if ((DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO].Count == 0) &&
                     (DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_PHOTO].Count == 0))
                {
                    if (DemoAutoRotation.GetInstance().IsSupportRotator())
                    {
                        DemoAutoRotation.GetInstance().SendRotationVirtualKey();
                        return false;
                    }
                    else
                    {
                        DemoUtil.SetDemoPlayBackStatus(DemoCommon.ENDEMO_PLAYBACK_STATUS.DEMO_PLAYBACK_NO_FILES);
                        DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
                        return false;
                    }
                }

                CurPlayList.AddRange(DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO]);
                CurPlayList.AddRange(DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_PHOTO]);
            }
            // Must follow the AddRange calls, because the bound check for default mode compares
            // against CurPlayList.Count.
            InitMenuIndex();

            return true;
        }

        public void GetCurFileList(out List<string> curFileList)
        {
            DemoLog.Info("");
            // Returns only the names, in playlist order, in a new list that is separate from
            // CurPlayList.
            curFileList = new List<string>(CurPlayList.Select(Item => Item.ContentName).ToList());
        }

        public DemoContentInfo GetCurContentInfo()
        {
            DemoLog.Debug("");
            // Refreshes SubtitlePath for video items before returning the entry. Photo items are
            // left unchanged.
            UpdateSubtitlePath();

            return CurPlayList[CurContentIndex];
        }

        public bool IsVideoContent()
        {
            // Video in either orientation counts as video. Every other type is reported as a
            // photo.
            if (((DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO == CurPlayList[CurContentIndex].ContentType) ||
                 (DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO == CurPlayList[CurContentIndex].ContentType)))
            {
                DemoLog.Info("Video Content");
                return true;
            }
            DemoLog.Info("Photo Content");
            return false;
        }

        public void MoveToPreviousContent()
        {
            int nIndex = DemoMenuIndex.GetCurMenuIndex();

            if (nIndex != -1)
            {
                if (nIndex == 0)
                {
                    // Adding Count before the modulo keeps the index non-negative. With 5 items,
                    // index 0 steps to (-1+5)%5 = 4. ContentAvailable is only ever set to true, so
                    // the loop body runs once per call.
                    do
                    {
                        CurContentIndex = ((CurContentIndex - 1) + CurPlayList.Count) % CurPlayList.Count;
                    }
                    while (!CurPlayList[CurContentIndex].ContentAvailable);
                }
                else
                {
                    // A pinned menu index keeps the same item, so this replays item n-1 instead of
                    // moving back.
                    CurContentIndex = DemoMenuIndex.GetCurMenuIndex() - 1;
                }
            }
            DemoLog.Info($"Previous Content Index = {CurContentIndex}");
        }

        public void MoveToNextContent()
        {
            int nIndex = DemoMenuIndex.GetCurMenuIndex();

            if (nIndex != -1)
            {
                if (nIndex == 0)
                {
                    do
                    {
                        // With 5 items, index 4 wraps to (4+1)%5 = 0.
                        CurContentIndex = (CurContentIndex + 1) % CurPlayList.Count;
                    }
                    while (!CurPlayList[CurContentIndex].ContentAvailable);
                }
                else
                {
                    // A pinned index replays the same item, as in MoveToPreviousContent.
                    CurContentIndex = DemoMenuIndex.GetCurMenuIndex() - 1;
                }
            }
            DemoLog.Info($"Next Content Index = {CurContentIndex}");
        }



        public int GetCurrentContentCount()
        {
            DemoLog.Info("Total Count = " + CurPlayList.Count.ToString());
            return CurPlayList.Count;
        }

        /// <summary>
        /// Counts from the scanned dictionary, not from the playlist, so the result does not depend
        /// on the current orientation. GetContentList must have built the dictionary first.
        /// </summary>
        public int GetLandscapeContentCount()
        {
            return (DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO].Count +
                    DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_PHOTO].Count);
        }

        public int GetPortraitContentCount()
        {
            return (DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO].Count +
                    DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_PHOTO].Count);
        }

        /// <summary>
        /// Decides whether playback may start in the current orientation. Returns false after it
        /// requests a rotation or an exit, and true otherwise.
        /// </summary>
        public bool CheckMenuIndex()
        {
            if (DemoDeviceManager.GetInstance().InternalDemoContent())
            {
                DemoMenuIndex.InitIndexManager();
                if (DemoAutoRotation.GetInstance().IsSupportRotator())
                {
                    // A pending request of 1 rotates from portrait when landscape content exists,
                    // and 2 rotates from landscape when portrait content exists. Any other value,
                    // or a target orientation with no content, falls through to true.
                    switch (DemoMenuIndex.GetDemoMenuIndex(DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_ROTATION_REQUEST))
                    {
                        case 1:
                            if (DemoWindowManager.GetInstance().IsPortraitMode() && GetLandscapeContentCount() > 0)
                            {
                                DemoAutoRotation.GetInstance().SendRotationVirtualKey();
                                return false;
                            }
                            break;
                        case 2:
                            if (!DemoWindowManager.GetInstance().IsPortraitMode() && GetPortraitContentCount() > 0)
                            {
                                DemoAutoRotation.GetInstance().SendRotationVirtualKey();
                                return false;
                            }
                            break;
                    }
                }
            }
            else
            {
                // Without internal content only landscape items remain, as set in GetContentList.
                // With none the player exits. In portrait mode it rotates if the panel can rotate,
                // and exits otherwise.
                if (GetLandscapeContentCount() > 0)
                {
                    if (DemoWindowManager.GetInstance().IsPortraitMode())
                    {
                        if (DemoAutoRotation.GetInstance().IsSupportRotator())
                        {
                            DemoAutoRotation.GetInstance().SendRotationVirtualKey();
                            return false;
                        }
                        else
                        {
                            DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
                            return false;
                        }
                    }
                }
                else
                {
                    DemoEventManager.SendEvent(DEMO_EVENT_ID.DEMO_EVENT_EXIT_DEMO_PLAYER, null);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Resets an out-of-range saved index to 0, which is cycle mode, then derives
        /// CurContentIndex from the current menu index.
        /// </summary>
        private void InitMenuIndex()
        {
            DemoMenuIndex.InitDemoMenuIndex();
            if (DemoDeviceManager.GetInstance().InternalDemoContent())
            {
                if (DemoWindowManager.GetInstance().IsPortraitMode())
                {
                    // The index is 1-based, so it is only out of range when it is greater than the
                    // count. With 5 portrait items, 5 is kept and 6 is reset to 0.
                    if (DemoMenuIndex.GetDemoMenuIndex(DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_PORTRAIT) > GetPortraitContentCount())
                    {
                        DemoMenuIndex.SetDemoMenuIndex(0, DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_PORTRAIT);
                    }
                }
                else
                {
                    if (DemoMenuIndex.GetDemoMenuIndex(DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_LANDSCAPE) > GetLandscapeContentCount())
                    {
                        DemoMenuIndex.SetDemoMenuIndex(0, DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_LANDSCAPE);
                    }
                }
                // Setting the rotation request to 0 makes the switch in CheckMenuIndex match no
                // case until something sets the request again.
                DemoMenuIndex.SetDemoMenuIndex(0, DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_ROTATION_REQUEST);
            }
            else
            {
                if (DemoMenuIndex.GetCurMenuIndex() > CurPlayList.Count)
                {
                    DemoMenuIndex.SetDemoMenuIndex(0, DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_DEFAULT);
                }
            }

            // Menu index n maps to playlist position n-1, and 0 starts at the first item. A saved
            // index of 3 starts playback at position 2.
            if (DemoMenuIndex.GetCurMenuIndex() == 0)
                CurContentIndex = 0;
            else
                CurContentIndex = DemoMenuIndex.GetCurMenuIndex() - 1;
        }

        /// <summary>
        /// Stores the index under the mode for the current orientation. A value of -1 is always
        /// stored under the default mode, whatever the orientation.
        /// </summary>
        public void SetMenuIndex(int menuIndex)
        {
            DemoCommon.ENDEMO_MENU_MODE menuMode = DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_DEFAULT;

            if (-1 == menuIndex)
            {
                menuMode = DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_DEFAULT; ;
            }
            else if (DemoWindowManager.GetInstance().IsPortraitMode())
            {
                menuMode = DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_PORTRAIT;
            }
            else
            {
                menuMode = DemoCommon.ENDEMO_MENU_MODE.DEMO_MENU_LANDSCAPE;
            }

            DemoMenuIndex.SetDemoMenuIndex(menuIndex, menuMode);
        }

        public int GetMenuIndex()
        {
            return DemoMenuIndex.GetCurMenuIndex();
        }

        /// <summary>
        /// Scans only the top level of the demo folder and classifies each file. Returns true when
        /// any landscape or portrait content remains. Any exception, such as a missing folder, is
        /// logged and gives false.
        /// </summary>
        public bool GetContentList()
        {
            DemoLog.Info("");
            try
            {
                string demoContentPath = DemoDeviceManager.GetInstance().GetDemoContentPath();
                // When the path is null or empty, the dictionary is left as it was and the method
                // returns false.
                if (!String.IsNullOrEmpty(demoContentPath))
                {
                    List<DemoContentInfo> landscapeVideoPlayList = new List<DemoContentInfo>();
                    List<DemoContentInfo> landscapePhotoPlayList = new List<DemoContentInfo>();
                    List<DemoContentInfo> portraitVideoPlayList = new List<DemoContentInfo>();
                    List<DemoContentInfo> portraitPhotoPlayList = new List<DemoContentInfo>();
                    DemoContentDictionary = new Dictionary<DemoCommon.ENDEMO_CONTENT_TYPE, List<DemoContentInfo>>();
                    DirectoryInfo dirInfo = new DirectoryInfo(demoContentPath);

                    foreach (FileInfo file in dirInfo.GetFiles())
                    {
                        DemoLog.Info("File Name:" + file.Name + " Full Path:" + file.FullName);
                        // Files without an extension are ignored. Extensions are matched after
                        // lowercasing, so ".MP4" and ".mp4" are treated alike when the list holds
                        // the lowercase form.
                        if (!String.IsNullOrEmpty(file.Extension))
                        {
                            if (DemoCommon.DEMO_VIDEO_EXTENSION.Contains(file.Extension.ToLowerInvariant()))
                            {
                                // The lowercased file name is compared with the portrait prefix. A
                                // match goes to a portrait list, and any other name goes to a
                                // landscape list.
                                if (file.Name.ToLowerInvariant().StartsWith(DemoCommon.DEMO_PORTRAIT_CONTENT))
                                {
                                    portraitVideoPlayList.Add(new DemoContentInfo(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO, file.Name, file.FullName));
                                }
                                else
                                {
                                    landscapeVideoPlayList.Add(new DemoContentInfo(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO, file.Name, file.FullName));
                                }
                            }
                            else if (DemoCommon.DEMO_PHOTO_EXTENSION.Contains(file.Extension.ToLowerInvariant()))
                            {
                                if (file.Name.ToLowerInvariant().StartsWith(DemoCommon.DEMO_PORTRAIT_CONTENT))
                                {
                                    portraitPhotoPlayList.Add(new DemoContentInfo(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_PHOTO, file.Name, file.FullName));
                                }
                                else
                                {
                                    landscapePhotoPlayList.Add(new DemoContentInfo(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_PHOTO, file.Name, file.FullName));
                                }
                            }
                        }
                    }
                    // All four keys are always added, so later lookups by any content type find a
                    // list, even an empty one.
                    DemoContentDictionary.Add(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO, landscapeVideoPlayList);
                    DemoContentDictionary.Add(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO, portraitVideoPlayList);
                    DemoContentDictionary.Add(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_PHOTO, landscapePhotoPlayList);
                    DemoContentDictionary.Add(DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_PHOTO, portraitPhotoPlayList);

                    // When InternalDemoContent is false only landscape videos are kept. Portrait
                    // content and all photos are dropped.
                    if (!DemoDeviceManager.GetInstance().InternalDemoContent())
                    {
                        DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO].Clear();
                        DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_PHOTO].Clear();
                        DemoContentDictionary[DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_PHOTO].Clear();
                    }

                    return (GetLandscapeContentCount() > 0 || GetPortraitContentCount() > 0);
                }
            }
            catch (Exception e)
            {
                DemoLog.Error(e.Message);
            }
            return false;
        }


        /// <summary>
        /// For a video item, searches the content folder for files that share the name up to and
        /// including the last dot, then stores the path of one whose extension is a subtitle
        /// extension.
        /// </summary>
        private void UpdateSubtitlePath()
        {
            DemoLog.Info("");
            if ((CurPlayList[CurContentIndex].ContentType == DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_LANDSCAPE_VIDEO) ||
                (CurPlayList[CurContentIndex].ContentType == DemoCommon.ENDEMO_CONTENT_TYPE.DEMO_CONTENT_PORTRAIT_VIDEO))
            {
                try
                {
                    string curContentName = CurPlayList[CurContentIndex].ContentName;
                    // "clip.mp4" gives the pattern "clip.*". A name with no dot gives LastIndexOf
                    // -1, so Substring(0, 0) is empty and the pattern becomes "*", which matches
                    // every file in the folder.
                    curContentName = (curContentName.Substring(0, curContentName.LastIndexOf(".") + 1)) + "*";

                    DirectoryInfo dirInfo = new DirectoryInfo(DemoDeviceManager.GetInstance().GetDemoContentPath());
                    foreach (FileInfo file in dirInfo.GetFiles(curContentName))
                    {
                        // If several subtitle files match, the last one enumerated wins. If none
                        // match, the earlier SubtitlePath stays.
                        if (!String.IsNullOrEmpty(file.Extension) && DemoCommon.DEMO_SUBTITLE_EXTENSION.Contains(file.Extension.ToLowerInvariant()))
                        {
                            DemoLog.Info("Subtitle File Path: " + file.FullName);
                            CurPlayList[CurContentIndex].SubtitlePath = file.FullName;
                        }
                    }
                }
                catch (Exception e)
                {
                    DemoLog.Error(e.Message);
                }
            }
        }
    }
}
