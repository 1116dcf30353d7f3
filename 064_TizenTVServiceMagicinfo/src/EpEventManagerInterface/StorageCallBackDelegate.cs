/*
 * Signature of the native storage-event callback, taking raw event and userdata pointers.
 */
using System;

namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    public delegate void StorageCallBackDelegate(IntPtr event_data, IntPtr userdata);
}
