using System.Collections.Generic;
using System;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.ZoomControl (its public methods).
    /// </summary>
    public interface IZoomControl : IDisposable
    {
        int CreateZoomWindow(ref int zoomWindowIndex, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect, RectangleInformation mainWindowRect);
        int DestroyZoomWindows(List<int> zoomWindowIds, RectangleInformation mainWindowRect);
        int SetZoomWindows(List<int> zoomWindowIds, bool onOff);
        int MuteZoomWindows(List<int> zoomWindowIds, bool onOff);
        int IsZoomWindowStarted(int zoomWindowId, ref bool isStarted);
        int IsZoomWindowMuted(int zoomWindowId, ref bool isMuted);
        int SetZoomWindowSrcDst(int zoomWindowIndex, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect, RectangleInformation mainWindowRect);
        int GetZoomWindowSrcDst(int zoomWindowIndex, ref RectangleInformation srcRect, ref RectangleInformation dstRect);
        int IsZoomAvailable(ref bool isAvailable);
        int GetZoomSharingAvailableType(ref ZoomSharingAvailableType zoomType);
        int GetConnectedZoomWindows(ref List<Int32> windowIds);
    }
}
