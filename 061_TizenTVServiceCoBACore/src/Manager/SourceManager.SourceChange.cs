/*
 * Refreshes the SourceManager's source list. _TryToUpdateSourceList, the DelegateSourceListChanged
 * callback and UsbListChanged each queue a background task that calls OnSourceChangeEvent with an
 * object array headed by a SourceChangeEventType. OnSourceChangeEvent builds
 * SourceListChangedEventArgs from a cached list, the latest list or prebuilt USB args. It saves
 * the cache and notifies further steps only when something changed. A shared lock admits one event
 * at a time; an event that can't get it within 500 ms sets a retry flag, so one fresh refresh runs
 * after the current event.
 */
using System;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    /// <summary>
    /// Source Manager
    /// </summary>
    public sealed partial class SourceManager : FSPowerManager.IListener
    {
        /// <summary>
        /// Queues a SourceList refresh unless the manager is finished. The three-element array puts
        /// force at index 2, the only layout from which OnSourceChangeEvent reads a force flag, and
        /// force=true is passed on to GetLatestSourceInfoList there.
        /// </summary>
        private void _TryToUpdateSourceList(bool force = false)
        {
            FSLogger.DebugC("_TryToUpdateSourceList");

            if (CheckSourceManagerIsFinished())
            {
                FSLogger.ErrorC("Finished => Do Not Start Update Source List");
            }
            else
            {
                // Exceptions inside the task are caught and logged so they stay inside the worker;
                // the task returns null because it has no result.
                FSParallelThread.Task((o) =>
                {
                    try
                    {
                        OnSourceChangeEvent(new FSEventManager.Object(this, new object[] { SourceManager.SourceChangeEventType.SourceList, null, force }));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }

                    return null;
                });
            }
        }

        /// <summary>
        /// Only CABLE_BOX, GAME_CONSOLE, PC, DISC_PLAYER and HOME_THEATER map to a real device
        /// type; every other category becomes DeviceType.Undefined, and each conversion is logged
        /// at debug level.
        /// </summary>
        private DeviceType ConvertSourceCategoryToDeviceType(SourceCategory sourceCategory)
        {
            DeviceType retValue;

            switch (sourceCategory)
            {
                case Manager.SourceCategory.CABLE_BOX: retValue = DeviceType.CableSTB; break;
                case Manager.SourceCategory.GAME_CONSOLE: retValue = DeviceType.Game; break;
                case Manager.SourceCategory.PC: retValue = DeviceType.PC; break;
                case Manager.SourceCategory.DISC_PLAYER: retValue = DeviceType.DVD; break;
                case Manager.SourceCategory.HOME_THEATER: retValue = DeviceType.HTS; break;
                default: retValue = DeviceType.Undefined; break;
            }

            FSLogger.DebugC("SourceCategory:[%s1] ----> DeviceType:[%s2]", s1: FSLogger.GetEnumName(sourceCategory), s2: FSLogger.GetEnumName(retValue));

            return retValue;
        }

        /// <summary>
        /// Turns each mount path into its own USBTest event: one SourceListChangedEventArgs per
        /// path, with the key in the added list when connected and in the removed list otherwise.
        /// An empty list queues nothing.
        /// </summary>
        private void UsbListChanged(bool connected, global::System.Collections.Generic.List<string> usbList)
        {
            FSLogger.DebugC("UsbListChanged called!!!");
            foreach (string mountPath in usbList)
            {
                // IndexOf returns the first matching position, so a path listed twice logs the
                // same index both times.
                FSLogger.DebugC("%s1[%d1] mount path: %s2", d1: usbList.IndexOf(mountPath), s1: (connected ? "Connected" : "Disconnected"), s2: mountPath);

                SourceListChangedEventArgs args = new SourceListChangedEventArgs();
                // Apart from UsbDevicePath, every field here is fixed, and the dictionary key
                // below is the same for every path, so the args for different paths differ only in
                // the device path.
                SourceInfo sourceInfo = new SourceInfo()
                {
                    SourceType = Manager.SourceType.USB,
                    EditName = "Mass Storage Device",
                    DetectedName = "",
                    IconPath = "",
                    LauncherFocusedIconPath = "",
                    LauncherUnfocusedIconPath = "",
                    UniqueKey = "/opt/media/USBDriveAMass Storage Device",
                    ConnectionState = false,
                    PowerState = SourcePowerState.Unknown,
                    MbrActivityIndex = SourceMbrActivityIndex.Invalid,
                    UsbCalledApp = "Source",
                    UsbDeviceType = "USB",
                    UsbDeviceName = "Mass Storage Device",
                    UsbVendorName = "USB",
                    UsbVolumeName = "Test",
                    UsbDevicePath = mountPath
                };

                // When these lists exist, the same key goes into sourceInfoList and into exactly
                // one of addedList or removedList, so OnSourceChangeEvent sees a non-empty change
                // list and sends.
                args.sourceInfoList?.Add("USB//opt/media/USBDriveAMass Storage Device", sourceInfo);

                if (connected)
                {
                    args.addedList?.Add("USB//opt/media/USBDriveAMass Storage Device");
                }
                else
                {
                    args.removedList?.Add("USB//opt/media/USBDriveAMass Storage Device");
                }

                // Each path gets its own task with a two-element array, so force is read as false
                // and the USBTest branch takes args from index 1. Tasks for several paths can
                // contend for the event lock; one that waits over 500 ms is skipped and only sets
                // the retry flag.
                FSParallelThread.Task((o) =>
                {
                    try
                    {
                        OnSourceChangeEvent(new FSEventManager.Object(this, new object[] { SourceManager.SourceChangeEventType.USBTest, args }));
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }

                    return null;
                });
            }

        }

        /// <summary>
        /// Writes one SourceInfo as seven debug lines prefixed PSI, with internalCall echoed only
        /// on the first. A null argument throws rather than logging.
        /// </summary>
        private static void _PrintSourceInfo(SourceInfo sourceInfo, bool internalCall = false)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            // The edit icon is looked up by the current EditName; an empty name, or one missing
            // from EditIconPath, prints "-".
            string editIconPath = (!string.IsNullOrEmpty(sourceInfo.EditName) && sourceInfo.EditIconPath.ContainsKey(sourceInfo.EditName)) ? sourceInfo.EditIconPath[sourceInfo.EditName] : "-";
            // USB-specific fields are printed only for USB sources; for other types the last line
            // holds just the prefix.
            string usbDataStr = sourceInfo.SourceType == Manager.SourceType.USB ? $"usb => [{sourceInfo.UsbCalledApp} | D:{sourceInfo.UsbDeviceType} | D:{sourceInfo.UsbDeviceName} | Ven:{sourceInfo.UsbVendorName} | Vol:{sourceInfo.UsbVolumeName} | M:{sourceInfo.UsbDevicePath}]" : "";

            global::System.Collections.Generic.List<string> printList = new global::System.Collections.Generic.List<string>()
            {
                $"PSI - Internal:[{internalCall.ToString()}]",
                $"PSI  [S:{sourceInfo.SourceType.ToString()} | I:{sourceInfo.MbrActivityIndex.ToString()}], [E:{sourceInfo.EditName} | D:{sourceInfo.DetectedName}]",
                $"PSI      [CI:{sourceInfo.IconPath} | OI:{sourceInfo.OrgIconPath}]",
                $"PSI        [EI:{editIconPath}]",
                $"PSI      [LFI:{sourceInfo.LauncherFocusedIconPath} | LUFI:{sourceInfo.LauncherUnfocusedIconPath}]",
                $"PSI      [U:{sourceInfo.UniqueKey}], [C:{sourceInfo.ConnectionState.ToString()} | P:{sourceInfo.PowerState.ToString()}], [{sourceInfo.Conditions.ToString()}], [SC:{sourceInfo.SourceCategory.ToString()}], [EDT:{sourceInfo.EditDeviceType}], [AM:{sourceInfo.MbrActivityMode.ToString()}], [SM:{sourceInfo.SettingMethod.ToString()}]",
                $"PSI      {usbDataStr}"
            };
            printList.ForEach(r => FSLogger.DebugC(r));
        }

        /// <summary>
        /// Logs the count, then each key followed by its SourceInfo. A null dictionary throws
        /// before the try block. Any exception during iteration, such as a null value making
        /// _PrintSourceInfo throw, is logged by message and ends the loop, so later entries are not
        /// printed.
        /// </summary>
        private static void _PrintSourceInfoList(global::System.Collections.Generic.Dictionary<string, SourceInfo> sourceInfoList, bool internalCall = false)
        {
            if (sourceInfoList == null)
            {
                throw new NullReferenceException("sourceInfoList is null");
            }

            FSLogger.DebugC("SourceInfoList Count : %d1", d1: sourceInfoList.Count);
            try
            {
                foreach (global::System.Collections.Generic.KeyValuePair<string, SourceInfo> kvp in sourceInfoList)
                {
                    FSLogger.DebugC("SourceID : %s1", s1: kvp.Key);
                    _PrintSourceInfo(kvp.Value, internalCall);
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception: %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Passes internalCall=true because it is called from OnSourceChangeEvent. A null
        /// sourceInfoList makes _PrintSourceInfoList throw outside this try block, so that
        /// exception reaches OnSourceChangeEvent's handler. Failures while listing added, removed
        /// and modified keys are only logged here. mbrChangedList, which also decides sending, is
        /// not printed.
        /// </summary>
        private void PrintSourceListChangedEventArgs(SourceListChangedEventArgs args)
        {
            FSLogger.DebugC("PrintSourceListChangedEventArgs");

            _PrintSourceInfoList(args.sourceInfoList, true);

            try
            {
                FSLogger.DebugC("  AddedList : %d1", d1: args.addedList.Count);
                foreach (string key in args.addedList)
                {
                    FSLogger.DebugC("    SourceID : %s1", s1: key);
                }

                FSLogger.DebugC("  RemovedList : %d1", d1: args.removedList.Count);
                foreach (string key in args.removedList)
                {
                    FSLogger.DebugC("    SourceID : %s1", s1: key);
                }

                FSLogger.DebugC("  ModifiedList : %d1", d1: args.modifiedList.Count);
                foreach (string key in args.modifiedList)
                {
                    FSLogger.DebugC("    SourceID : %s1", s1: key);
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Exception: %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Change callback that drops Undefined events, a finished manager and power-off before
        /// queuing anything; userData is not read.
        /// </summary>
        private static void DelegateSourceListChanged(SourceChangedEventType eventType, IntPtr userData)
        {
            try
            {
                FSLogger.DebugC("SourceChangedEventType : %s1", s1: FSLogger.GetEnumName(eventType));

                if (eventType == SourceChangedEventType.Undefined) // Do not send undefined source change event
                {
                    return;
                }

                if (CheckSourceManagerIsFinished())
                {
                    FSLogger.ErrorC("Finshed ==> Do not update SourceList!!!");
                    return;
                }

                if (GetInstance().IsPowerOn() == false)
                {
                    FSLogger.ErrorC("POWER OFF ==> Cannot update SourceList!!!");
                    return;
                }

                // Only the event type is passed, a one-element array, so OnSourceChangeEvent
                // treats force as false. This lambda has no catch of its own; the surrounding try
                // covers only the checks and the scheduling.
                FSParallelThread.Task((o) =>
                {
                    OnSourceChangeEvent(new FSEventManager.Object(GetInstance(), new object[] { SourceManager.SourceChangeEventType.SourceList }));
                    return null;
                });
            }
            catch (global::System.Threading.ThreadInterruptedException e)
            {
                FSLogger.DebugC(e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Handles every queued change. It re-checks finished and power state at run time, since
        /// those can change after the task was queued, builds args by event type, and acts only
        /// when something changed. priority reaches only SendSourceListChangedEvent.
        /// </summary>
        private static void OnSourceChangeEvent(FSEventManager.Object context, FSEventManager.Priority priority = FSEventManager.Priority.Normal)
        {
            if (CheckSourceManagerIsFinished())
            {
                FSLogger.ErrorC("Finished ==> Do not update SourceList!!!");
                return;
            }

            if (GetInstance().IsPowerOn() == false)
            {
                FSLogger.ErrorC("POWER OFF ==> Cannot update SourceList!!!");
                return;
            }

            // One event is processed at a time. A caller that waits 500 ms without getting the
            // lock drops its own work and sets retryOnSourceChangeEvent. The call holding the lock
            // then queues one non-forced SourceList refresh when done, so several skipped events
            // collapse into a single retry.
            if (global::System.Threading.Monitor.TryEnter(lockForOnSourceChangeEvent, TimeSpan.FromMilliseconds(500)))
            {
                try
                {
                    using (var ct = new CheckTime("OnSourceChangeEvent"))
                    {
                        // param is cast to an object array: index 0 is the event type, index 1 the
                        // payload for Cache and USBTest, and index 2, read only when there are
                        // exactly three elements, the force flag. [SourceList, null, true] gives
                        // force=true, while [SourceList] and [USBTest, args] give false.
                        SourceChangeEventType eventType = (SourceChangeEventType)(((object[])context.param)[0]);
                        bool forceTryToUpdateCurrentSource = (((object[])context.param).Count() == 3) ? (bool)(((object[])context.param)[2]) : false;
                        FSLogger.InfoC("ESourceChangeEvent from : %s1 [%s2]", s1: FSLogger.GetEnumName(eventType), s2: (forceTryToUpdateCurrentSource ? "T" : "F"));

                        SourceManager sourceManager = (SourceManager)context.userdata;
                        SourceListChangedEventArgs args = null;
                        bool needUpdateCurrentSource = false;
                        bool needPreloadMyContents = false;

                        switch (eventType)
                        {
                            case SourceChangeEventType.Cache:
                                // The cached dictionary is changed in place: DLNA entries have
                                // their icon path set to null before the args are built.
                                global::System.Collections.Generic.Dictionary<string, SourceInfo> cachedSourceInfoList = (global::System.Collections.Generic.Dictionary<string, SourceInfo>)(((object[])context.param)[1]);
                                foreach (global::System.Collections.Generic.KeyValuePair<string, SourceInfo> kvp in cachedSourceInfoList)
                                {
                                    if (kvp.Value.SourceType == Manager.SourceType.DLNA)
                                    {
                                        kvp.Value.IconPath = null;
                                    }
                                }

                                sourceManager.MakeSourceListChangedEventArgs(cachedSourceInfoList, out args);

                                // Only the Cache branch rebuilds the cached mounted list; the
                                // null-conditional covers args left null by
                                // MakeSourceListChangedEventArgs.
                                SourceListHelper.BuildCachedMountedList(args?.sourceInfoList);
                                break;
                            case SourceChangeEventType.SourceList:
                                global::System.Collections.Generic.Dictionary<string, SourceInfo> latestSourceInfoList;
                                sourceManager.GetLatestSourceInfoList(out latestSourceInfoList, forceTryToUpdateCurrentSource);

                                // A null latest list leaves args null, so nothing is printed,
                                // saved or sent for this event, though the retry check below still
                                // runs.
                                if (latestSourceInfoList == null)
                                {
                                    break;
                                }

                                // SourceList is the only event type that sets both follow-up
                                // flags.
                                sourceManager.MakeSourceListChangedEventArgs(latestSourceInfoList, out args);
                                needUpdateCurrentSource = true;
                                needPreloadMyContents = true;
                                break;
                            case SourceChangeEventType.USBTest:
                                // USBTest uses the args built by UsbListChanged as they are and
                                // sets only needUpdateCurrentSource, so it sends the change event
                                // but skips TryToUpdateCurrentSource.
                                args = (SourceListChangedEventArgs)(((object[])context.param)[1]);
                                needUpdateCurrentSource = true;
                                break;
                            default:
                                break;
                        }

                        bool sendFlag = false;

                        if (args != null)
                        {
                            sourceManager.PrintSourceListChangedEventArgs(args);
                            // One non-empty list among added, removed, modified or MBR-changed is
                            // enough: added=1 with the rest 0 gives true, and all four empty gives
                            // false.
                            sendFlag = (args.addedList.Count > 0 || args.removedList.Count > 0 || args.modifiedList.Count > 0 || args.mbrChangedList.Count > 0) ? true : false;
                        }

                        if (sendFlag)
                        {
                            FSLogger.ErrorC("Need to Send [A:%d1|R:%d2|M:%d3|MC:%d4]", d1: args.addedList.Count, d2: args.removedList.Count, d3: args.modifiedList.Count, d4: args.mbrChangedList.Count);

                            // The cache is saved before anything goes out. needUpdateCurrentSource
                            // gates SendSourceListChangedEvent and needPreloadMyContents gates
                            // TryToUpdateCurrentSource, so a Cache event only saves and preloads.
                            sourceManager.SaveSourceCache(eventType);

                            if (needUpdateCurrentSource)
                            {
                                sourceManager.SendSourceListChangedEvent(args, priority);
                            }

                            if (needPreloadMyContents)
                            {
                                sourceManager.TryToUpdateCurrentSource();
                            }

                            // Runs whenever something changed, regardless of either flag.
                            sourceManager.TryToPreloadMyContents(eventType, args?.sourceInfoList);
                        }
                        else
                        {
                            FSLogger.ErrorC("No Change - Do NOT Send");
                        }

                        // The retry is queued while this call still holds the lock, so the new
                        // task must get the lock within its own 500 ms wait.
                        if (retryOnSourceChangeEvent)
                        {
                            sourceManager._TryToUpdateSourceList();
                            retryOnSourceChangeEvent = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Exceptions from any step, including casts on an unexpected param layout, are
                    // logged here, and the finally block releases the lock so later events can
                    // enter.
                    FSLogger.Error(e);
                }
                finally
                {
                    global::System.Threading.Monitor.Exit(lockForOnSourceChangeEvent);
                }
            }
            else
            {
                FSLogger.ErrorC("Already processing... SKIP");
                // Only the flag is kept, not this event's parameters, so a skipped Cache or
                // USBTest event is followed by a plain SourceList refresh, not a replay.
                retryOnSourceChangeEvent = true;
            }
        }
    }
}
