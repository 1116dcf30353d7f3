/*
 * Holds one playable file's kind, file name and full path, plus an optional subtitle path. Only
 * the subtitle path can change after construction.
 */
using System;

namespace Tizen.TV.App.DemoPlayer
{
    class DemoContentInfo
    {
        public bool ContentAvailable { get; private set; } = true;
        public DemoCommon.ENDEMO_CONTENT_TYPE ContentType { get; private set; }
        public string ContentName { get; private set; }
        public string ContentPath { get; private set; }
        public string SubtitlePath { get; set; }

        public DemoContentInfo(DemoCommon.ENDEMO_CONTENT_TYPE contentType, string contentName, string contentPath)
        {
            ContentAvailable = true;
            ContentType = contentType;
            ContentName = contentName;
            ContentPath = contentPath;
            // Starts empty; the content list fills it in when a matching subtitle file is found
            // beside a video.
            SubtitlePath = String.Empty;
        }
    }
}
