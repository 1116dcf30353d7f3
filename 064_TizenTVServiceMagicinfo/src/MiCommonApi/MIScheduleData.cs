/*
 * Read-only schedule tree: MISchGlobal holds channels, each channel holds frames, each frame holds
 * frame schedules, and a frame schedule refers to a playlist and a content item, which refers to a
 * file. Only the list and object-reference fields carry data, and callers must fill them. Every
 * scalar getter logs and returns a fixed value: "Not Available" for strings, 0 for numbers and a
 * new tm for dates. SetUnManagedPtr only logs, and every constructor except MISchGlobal's logs
 * once per instance.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MISchFile
    {
        public  IntPtr MISchFile_Unmanaged_Ptr;

        /// <summary>
        /// Each construction writes a log line, so building a large tree writes one line per node.
        /// </summary>
        public MISchFile()
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }

        ~MISchFile()
        {
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }

        public string id
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                // The capacity of 256 only preallocates. The result is always the 13-character
                // literal "Not Available", as a new string on each read.
                StringBuilder strID = new System.Text.StringBuilder("Not Available", 256);
                return strID.ToString();
            }
        }

        /// <summary>
        /// Like id, this returns "Not Available" on every read, so for every file name equals id
        /// and files can't be told apart by either.
        /// </summary>
        public string name
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strName = new System.Text.StringBuilder("Not Available", 256);
                return strName.ToString();
            }
        }

    }


    public class MISchContent
    {
        public IntPtr MISchContent_Unmanaged_Ptr;
        /// <summary>
        /// file starts null and nothing here sets it, so readers must check it before use.
        /// </summary>
        public MISchFile file;

        /// <summary>
        /// Always 0, so a sum of durations over a playlist's content is 0 as well.
        /// </summary>
        public int duration
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");

                return 0;
            }
        }

        public MISchContent()
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
    }

    public class MISchPlayList
    {
       public IntPtr MISchPlayList_Unmanaged_Ptr;
        /// <summary>
        /// Starts as an empty list, so a new playlist iterates zero entries, and entries come only
        /// from callers.
        /// </summary>
        public List<MISchContent> content = new List<MISchContent>();

        public string name
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strName = new System.Text.StringBuilder("Not Available", 256);

                return strName.ToString();
            }
        }

        public MISchPlayList()
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
    }

    public class MISchFrameSchedule
    {
        public  IntPtr MISchFrameSchedule_Unmanaged_Ptr;
        /// <summary>
        /// playlist and content both start null and are not set here, so readers must handle null
        /// for each.
        /// </summary>
        public MISchPlayList playlist;
        public MISchContent content;

        /// <summary>
        /// Each read builds a new tm, so changing the returned value never affects this object or
        /// later reads.
        /// </summary>
        public tm start_date
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                tm startDate = new tm();

                return startDate;
            }
        }

        public tm stop_date
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                tm stopDate = new tm();

                return stopDate;
            }
        }

        public string repeat
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strRepeat = new System.Text.StringBuilder("Not Available", 256);

                return strRepeat.ToString();
            }
        }

        public int duration
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");

                return 0;
            }
        }

        /// <summary>
        /// priority and nID both return 0 on every read, so sorting by priority or keying by nID
        /// ties all schedules.
        /// </summary>
        public int priority
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                int nPriority = 0;

                return nPriority;
            }
        }

        public int nID
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                // Inside this getter the local nID hides the property of the same name, so the
                // return yields the local 0 rather than calling the getter again.
                int nID = 0;

                return nID;
            }
        }

        public MISchFrameSchedule()
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
    }

    public class MISchFrame
    {
        public IntPtr MISchFrame_Unmanaged_Ptr;

       public List<MISchFrameSchedule> frame_schedule = new List<MISchFrameSchedule>();

        /// <summary>
        /// Every frame reports index 0, so the index can't locate a frame within frame_schedule's
        /// owner list.
        /// </summary>
        public int frame_index
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");

                return 0;
            }
        }

        //Name of frame
        public string frame_name
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strName = new System.Text.StringBuilder("Not Available", 256);

                return strName.ToString();
            }
        }

        public MISchFrame()
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
    }

    public class MISchChannel
    {
        public IntPtr MISchChannel_Unmanaged_Ptr;
        public List<MISchFrame> frame = new List<MISchFrame>();

        /// <summary>
        /// Always 0, so a search for channel 0 matches every channel and a search for any other
        /// number matches none.
        /// </summary>
        public int channel_no
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");

                return 0;
            }
        }

        public string channel_name
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strName = new System.Text.StringBuilder("Not Available", 256);

                return strName.ToString();
            }
        }

        public string channel_description
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strDesc = new System.Text.StringBuilder("Not Available", 256);

                return strDesc.ToString();
            }
        }

        public MISchChannel()
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
    }

    public class MISchGlobal
    {
        /// <summary>
        /// Starts empty, and GetScheduleData returns an instance whose list is still empty.
        /// </summary>
        public List<MISchChannel> channel = new List<MISchChannel>();

        //Name of program
        public string program_name
        {
            get
            {
                Log.Info(MICommonDef.LogTag, "API not Supported");
                StringBuilder strName = new System.Text.StringBuilder("Not Available", 256);

                return strName.ToString();
            }
        }

        //Private kernal level object address.
        private IntPtr MISchGlobal_Unmanaged_Ptr;

        /// <summary>
        /// Unlike the other schedule classes' constructors, this one writes no log line.
        /// </summary>
        public MISchGlobal()
        {
        }
        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API not Supported");
        }
    }
}
