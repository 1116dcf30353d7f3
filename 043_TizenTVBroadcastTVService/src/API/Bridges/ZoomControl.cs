/*
 * Wraps a remote zoom-window service reached through a TVServiceAPIConnection. Each public method
 * loads its arguments into a MarshalHelperProxy, runs the call named by one FunctionCode member,
 * copies outputs back on success and logs the outcome. The constructor stores the profile and sub
 * id and waits for the interface to be created before it returns, so calls on an instance come
 * after that wait. Every call registers the integer return slot first, then the profile and sub id
 * through _AddInterfaceProfiling, then its own values. A failed Run is reported as -1 and leaves
 * the caller's ref outputs unchanged, and each helper is destroyed before the method returns.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal class ZoomControl : TVSDisposable, IZoomControl
    {
        /// <summary>
        /// Holds the profile and sub id that _AddInterfaceProfiling sends with every call made by
        /// this instance.
        /// </summary>
        private TVSHandle tvsHandle = new TVSHandle();
        /// <summary>
        /// Static, so all instances share it: each constructor overwrites it, and every instance
        /// then calls through the connection given to the most recent constructor.
        /// </summary>
        private static TVServiceAPIConnection tvsConnection = null;

        /// <summary>
        /// The same string goes to WaitForCreateInterface and to every Run call, so the wait and
        /// the calls address one interface.
        /// </summary>
        private string interfaceName = "com.quavilor.IZoomControl";

        /// <summary>
        /// Each call sends both the member's name (ToString) and its integer value, so renaming or
        /// reordering members changes what is sent; for example CreateZoomWindow is 0 and
        /// GetConnectedZoomWindows is 10.
        /// </summary>
        internal enum FunctionCode
        {
            CreateZoomWindow,
            DestroyZoomWindows,
            SetZoomWindows,
            MuteZoomWindows,
            IsZoomWindowStarted,
            IsZoomWindowMuted,
            SetZoomWindowSrcDst,
            GetZoomWindowSrcDst,
            IsZoomAvailable,
            GetZoomSharingAvailableType,
            GetConnectedZoomWindows
        }

        internal ZoomControl(TVServiceAPIConnection pTVSConnection, Profile profileId, ushort subId)
        {
            tvsHandle.profileId = profileId;
            tvsHandle.subId = subId;

            tvsConnection = pTVSConnection;
            // This runs before the constructor returns, so methods on the instance are only
            // reachable after this wait has completed.
            tvsConnection.WaitForCreateInterface(interfaceName);
            Logger.Debug("ZoomControl -> interface ready");
        }

        /// <summary>
        /// Appends the profile id and then the sub id, widened from ushort to int. Every method
        /// calls this right after pushing the return slot, so these two values always follow it.
        /// </summary>
        private void _AddInterfaceProfiling(MarshalHelperProxy helper)
        {
            helper.PushIn(tvsHandle.profileId);
            helper.PushIn((int)tvsHandle.subId);
        }

        /// <summary>
        /// Creates one zoom window from source, destination and main-window rectangles. On success
        /// the new index is written to zoomWindowIndex; on failure the caller's value is kept and
        /// -1 is returned.
        /// </summary>
        unsafe public int CreateZoomWindow(ref int zoomWindowIndex, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect, RectangleInformation mainWindowRect)
        {
            int rtn = -1;
            // Local out slot registered by address; the ref parameter is assigned from it only
            // after Run succeeds.
            int tzZoomWindowIndex = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            // Taking &rtn needs no fixed block because rtn is a local. The wrapper gives the call
            // a place to write the return code, and that code is what this method returns.
            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushOut(new ValueWrapper(&tzZoomWindowIndex, tzZoomWindowIndex.GetType()));
            helper.PushIn(srcZoomRect);
            helper.PushIn(dstZoomRect);
            helper.PushIn(mainWindowRect);

            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.CreateZoomWindow.ToString(), (int)FunctionCode.CreateZoomWindow, false))
            {
                Logger.Error("Fail: Run(Main / SRC / DST = ["  + mainWindowRect.X + ", " + mainWindowRect.Y + ", " + mainWindowRect.Width + ", " + mainWindowRect.Height + "]/[" +
                                                                srcZoomRect.X  + ", " + srcZoomRect.Y  + ", " + srcZoomRect.Width  + ", " + srcZoomRect.Height + "]/[" +
                                                                dstZoomRect.X  + ", " + dstZoomRect.Y  + ", " + dstZoomRect.Width  + ", " + dstZoomRect.Height     + "]) rtn=" + rtn);
                // Overrides whatever rtn held, so callers see -1 whenever Run returns false.
                rtn = -1;
            }
            else
            {
                zoomWindowIndex = tzZoomWindowIndex;
                Logger.Info("Run(zoomWindowId=" + zoomWindowIndex + ", Main / SRC / DST = [" + mainWindowRect.X + ", " + mainWindowRect.Y + ", " + mainWindowRect.Width + ", " + mainWindowRect.Height + "]/[" +
                                                                                              srcZoomRect.X  + ", " + srcZoomRect.Y  + ", " + srcZoomRect.Width  + ", " + srcZoomRect.Height  + "]/[" +
                                                                                              dstZoomRect.X  + ", " + dstZoomRect.Y  + ", " + dstZoomRect.Width  + ", " + dstZoomRect.Height    + "]) rtn=" + rtn);
            }
            // Released on the success path and the failure path alike.
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Sends the list of ids together with the main-window rectangle; only the return code
        /// comes back.
        /// </summary>
        unsafe public int DestroyZoomWindows(List<int> zoomWindowIds, RectangleInformation mainWindowRect)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(zoomWindowIds);
            helper.PushIn(mainWindowRect);
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.DestroyZoomWindows.ToString(), (int)FunctionCode.DestroyZoomWindows, false))
            {
                Logger.Error("Fail: Run(Main = [" + mainWindowRect.X + ", " + mainWindowRect.Y + ", " + mainWindowRect.Width + ", " + mainWindowRect.Height + "], Ids.Count= " + zoomWindowIds.Count + ") rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(Main = [" + mainWindowRect.X + ", " + mainWindowRect.Y + ", " + mainWindowRect.Width + ", " + mainWindowRect.Height + "], Ids.Count= " + zoomWindowIds.Count + ") rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Switches the listed windows on or off in one call, with the bool pushed after the id
        /// list.
        /// </summary>
        unsafe public int SetZoomWindows(List<int> zoomWindowIds, bool onOff)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(zoomWindowIds);
            helper.PushIn(onOff);
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.SetZoomWindows.ToString(), (int)FunctionCode.SetZoomWindows, false))
            {
                Logger.Error("Fail: Run(onOff = " + onOff + ", Ids.Count= " + zoomWindowIds.Count + ") rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(Run(onOff = " + onOff + ", Ids.Count= " + zoomWindowIds.Count + ") rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Uses the same argument layout as SetZoomWindows, but under the MuteZoomWindows function
        /// code.
        /// </summary>
        unsafe public int MuteZoomWindows(List<int> zoomWindowIds, bool onOff)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(zoomWindowIds);
            helper.PushIn(onOff);
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.MuteZoomWindows.ToString(), (int)FunctionCode.MuteZoomWindows, false))
            {
                Logger.Error("Fail: Run(onOff = " + onOff + ", Ids.Count= " + zoomWindowIds.Count + ") rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(Run(onOff = " + onOff + ", Ids.Count= " + zoomWindowIds.Count + ") rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Pushes the window id and then the out flag. isStarted changes only when Run succeeds, so
        /// a caller's true stays true after a failed call.
        /// </summary>
        unsafe public int IsZoomWindowStarted(int zoomWindowId, ref bool isStarted)
        {
            int rtn = -1;
            bool tzIsStarted= false;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(zoomWindowId);
            helper.PushOut(new ValueWrapper(&tzIsStarted, tzIsStarted.GetType()));
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.IsZoomWindowStarted.ToString(), (int)FunctionCode.IsZoomWindowStarted, false))
            {
                Logger.Error("Fail: Run(isStarted = " + tzIsStarted + ", Id = " + zoomWindowId + ") rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                isStarted = tzIsStarted;
                Logger.Info("Run(Run(isStarted = " + tzIsStarted + ", Id = " + zoomWindowId + ") rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Pushes the out flag before the window id; isMuted is written only on success.
        /// </summary>
        unsafe public int IsZoomWindowMuted(int zoomWindowId, ref bool isMuted)
        {
            int rtn = -1;
            bool tzIsMuted = false;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushOut(new ValueWrapper(&tzIsMuted, tzIsMuted.GetType()));
            helper.PushIn(zoomWindowId);
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.IsZoomWindowMuted.ToString(), (int)FunctionCode.IsZoomWindowMuted, false))
            {
                Logger.Error("Fail: Run(isMuted = " + tzIsMuted + ", Id = " + zoomWindowId + ") rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                isMuted = tzIsMuted;
                Logger.Info("Run(Run(isMuted = " + tzIsMuted + ", Id = " + zoomWindowId + ") rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Updates the source and destination rectangles of an existing window given by its index.
        /// The logs list each rectangle as X, Y, Height, Width, while CreateZoomWindow logs X, Y,
        /// Width, Height.
        /// </summary>
        unsafe public int SetZoomWindowSrcDst(int zoomWindowIndex, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect, RectangleInformation mainWindowRect)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushIn(zoomWindowIndex);
            helper.PushIn(srcZoomRect);
            helper.PushIn(dstZoomRect);
            helper.PushIn(mainWindowRect);

            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.SetZoomWindowSrcDst.ToString(), (int)FunctionCode.SetZoomWindowSrcDst, false))
            {
                Logger.Error("Fail: Run(Main / SRC / DST = [" +  mainWindowRect.X + ", " +  mainWindowRect.Y + ", " +  mainWindowRect.Height + ", " +  mainWindowRect.Width + "]/[" +
                                                                 srcZoomRect.X  + ", " +  srcZoomRect.Y  + ", " +  srcZoomRect.Height  + ", " +  srcZoomRect.Width  + "]/[" +
                                                                 dstZoomRect.X  + ", " +  dstZoomRect.Y  + ", " +  dstZoomRect.Height  + ", " +  dstZoomRect.Width     + "]) rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(zoomWindowId=" + zoomWindowIndex + ", Main / SRC / DST = [" + mainWindowRect.X + ", " + mainWindowRect.Y + ", " + mainWindowRect.Height + ", " + mainWindowRect.Width + "]/[" +
                                                                                              srcZoomRect.X  + ", " + srcZoomRect.Y  + ", " + srcZoomRect.Height  + ", " + srcZoomRect.Width  + "]/[" +
                                                                                              dstZoomRect.X  + ", " + dstZoomRect.Y  + ", " + dstZoomRect.Height  + ", " + dstZoomRect.Width    + "]) rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Pushes srcRect and dstRect as out values and then the index. Both logs print the
        /// rectangles after Run, in X, Y, Height, Width order.
        /// </summary>
        unsafe public int GetZoomWindowSrcDst(int zoomWindowIndex, ref RectangleInformation srcRect, ref RectangleInformation dstRect)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushOut(srcRect);
            helper.PushOut(dstRect);
            helper.PushIn(zoomWindowIndex);

            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.GetZoomWindowSrcDst.ToString(), (int)FunctionCode.GetZoomWindowSrcDst, false))
            {
                Logger.Error("Fail: Run( SRC / DST = [" +  srcRect.X + ", " +  srcRect.Y + ", " +  srcRect.Height + ", " +  srcRect.Width + "]/[" +
                                                           dstRect.X  + ", " +  dstRect.Y  + ", " +  dstRect.Height  + ", " +  dstRect.Width     + "]) rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                Logger.Info("Run(zoomWindowId=" + zoomWindowIndex + ", SRC / DST = [" + srcRect.X + ", " + srcRect.Y + ", " + srcRect.Height + ", " + srcRect.Width + "]/[" +
                                                                                        dstRect.X + ", " + dstRect.Y + ", " + dstRect.Height + ", " + dstRect.Width   + "]) rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// Asks only for an availability flag; no window id is sent, just the profile and sub id.
        /// </summary>
        unsafe public int IsZoomAvailable(ref bool isAvailable)
        {
            int rtn = -1;
            bool tzIsAvailable = false;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            helper.PushOut(new ValueWrapper(&tzIsAvailable, tzIsAvailable.GetType()));
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.IsZoomAvailable.ToString(), (int)FunctionCode.IsZoomAvailable, false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                isAvailable = tzIsAvailable;
                Logger.Info("Run(isAvailable = " + tzIsAvailable + ") rtn=" + rtn);
            }
            helper.Destroy();
            return rtn;
        }

        unsafe public int GetZoomSharingAvailableType(ref ZoomSharingAvailableType zoomType)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            // Starts at ZoomSharingNotAvailable. zoomType receives the value only on success, so a
            // failure leaves the caller's value in place.
            ZoomSharingAvailableType tzIsAvailable = ZoomSharingAvailableType.ZoomSharingNotAvailable;
            helper.PushOut(new ValueWrapper(&tzIsAvailable, tzIsAvailable.GetType()));
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.GetZoomSharingAvailableType.ToString(), (int)FunctionCode.GetZoomSharingAvailableType, false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                zoomType = tzIsAvailable;
                Logger.Info("Run() returned: zoomType=" + zoomType + ", rtn=" +rtn);
            }
            helper.Destroy();
            return rtn;
        }

        /// <summary>
        /// On success windowIds is pointed at a new list object rather than filled in place, so
        /// other references to the caller's old list do not see the ids.
        /// </summary>
        unsafe public int GetConnectedZoomWindows(ref List<Int32> windowIds)
        {
            int rtn = -1;

            MarshalHelperProxy helper = new MarshalHelperProxy();

            helper.PushOut(new ValueWrapper(&rtn, rtn.GetType()));
            _AddInterfaceProfiling(helper);
            // A fresh list is pushed as the out slot; on failure it is dropped and windowIds keeps
            // its old reference.
            List<int> tzWindowIds = new List<Int32>();
            helper.PushOut(tzWindowIds);
            if (false == helper.Run(tvsConnection, interfaceName, FunctionCode.GetConnectedZoomWindows.ToString(), (int)FunctionCode.GetConnectedZoomWindows, false))
            {
                Logger.Error("Fail: Run() rtn=" + rtn);
                rtn = -1;
            }
            else
            {
                windowIds = tzWindowIds;
                Logger.Info("Run() returned: windowIds.Count=" + windowIds.Count + ", rtn=" +rtn);
            }
            helper.Destroy();
            return rtn;
        }
    }
}
