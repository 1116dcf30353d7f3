/*
 * Containers that hold an unmanaged pointer field, whose methods only log an informational message
 * under MICommonDef.LogTag. SetUnManagedPtr doesn't assign the field, so it stays IntPtr.Zero
 * unless a caller writes it.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
    public class MIFileContainer
    {
        public IntPtr FileContainer_Unmanaged_Ptr;

        public MIFileContainer()
        {
        }

        ~MIFileContainer()
        {
        }

        public void SetUnManagedPtr(IntPtr ptr)
        {
            Log.Info(MICommonDef.LogTag, "API is not supported");
        }

        /// <summary>
        /// filelist is passed by ref but left untouched, so callers get back exactly the list they
        /// passed in.
        /// </summary>
        public void GetFileList(string name, ref List<MISchFile> filelist)
        {
            Log.Info(MICommonDef.LogTag, "API is not supported");
        }
    }

    public class MIScheduleContainer
    {

        public IntPtr ScheduleContainer_Unmanaged_Ptr;

        public MIScheduleContainer()
        {
        }

        ~MIScheduleContainer()
        {

        }
        public void SetUnManagedPtr(IntPtr ptr)
        {

             Log.Info(MICommonDef.LogTag, "API is not supported");
        }

        /// <summary>
        /// Returns a new MISchGlobal on each call, with an empty channel list, and doesn't read
        /// rXmlSrc.
        /// </summary>
        public MISchGlobal GetScheduleData(string rXmlSrc)
        {
             Log.Info(MICommonDef.LogTag, "API is not supported");

            return new MISchGlobal();
        }
    }


}
