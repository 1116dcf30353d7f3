/*
 * Writable-field counterparts of the schedule tree: stProgram holds channels, stChannel holds
 * frames, stFrame holds schedules, and stSchedule refers to a playlist and a content item whose
 * file has a name. Unlike the MISch classes, the scalar fields keep whatever callers store. Every
 * constructor and SetUnManagedPtr logs an informational message, and no pointer field is assigned
 * by these classes.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class stFile
    {
        public IntPtr File_Unmanaged_Ptr;

        public string name;

        public stFile()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stContent
    {

        public IntPtr Content_Unmanaged_Ptr;
        /// <summary>
        /// file starts null, as do stSchedule's playlist and content, because no constructor sets
        /// them.
        /// </summary>
        public stFile file;

        // id of content.
        public string content_id;
        // duration of content.
        public int duration;

        public stContent()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stPlaylist
    {
        public IntPtr Playlist_Unmanaged_Ptr;
        /// <summary>
        /// Every list in this tree starts empty, so a new tree has no children until callers add
        /// them.
        /// </summary>
        public List<stContent> content = new List<stContent>();

        public stPlaylist()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stSchedule
    {
        public IntPtr Schedule_Unmanaged_Ptr;
        public stPlaylist playlist;
        public stContent content;

        // start date of schedule.
        public tm start_date;

        // end date of schedule.
        public tm stop_date;

        // start time of schedule.
        public tm start_time;

        // duration of schedule.
        public int duration;

        public stSchedule()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stFrame
    {
        public IntPtr Frame_Unmanaged_Ptr;

        public List<stSchedule> frame_schedule = new List<stSchedule>();

        public stFrame()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stChannel
    {
        public IntPtr Channel_Unmanaged_Ptr;
        public List<stFrame> frame = new List<stFrame>();

        // channel NO.
        public int channel_no;
        // name of channel.
        public string channel_name;

        /// <summary>
        /// The constructor only logs, so channel_no starts at 0 and channel_name at null until
        /// assigned.
        /// </summary>
        public stChannel()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }

    public class stProgram
    {
        /// <summary>
        /// Explicitly set to IntPtr.Zero, the same value the field would have by default.
        /// </summary>
        public IntPtr Program_Unmanaged_Ptr = System.IntPtr.Zero;

        public List<stChannel> channel = new List<stChannel>();

        /// <summary>
        /// Logs once per instance, and readLocalScheduleData builds one of these on each call.
        /// </summary>
        public stProgram()
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }

        /// <summary>
        /// Even though it is empty, this finalizer makes the runtime queue each stProgram for
        /// finalization before its memory is reclaimed.
        /// </summary>
        ~stProgram()
        {
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API Not Supported");
        }
    }
}
