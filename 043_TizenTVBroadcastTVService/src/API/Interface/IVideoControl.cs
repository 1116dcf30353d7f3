using System;
using System.Runtime.CompilerServices;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    /// <summary>
    /// Interface of Tizen.TV.Broadcast.TVService.API.Bridges.VideoControl (its public methods).
    /// </summary>
    public interface IVideoControl : IDisposable
    {
        int SetPictureSize(PictureSizeType pictureSize, bool save = true);
        int GetPictureSize(ref PictureSizeType pictureSize);
        int CheckPictureSize(PictureSizeType pictureSize, ref bool result);
        int SetSize(int x, int y, int h, int w);
        int GetSize(ref int x, ref int y, ref int h, ref int w);
        int SetXWindow(uint windowId);
        int SetDefaultSize();
        int SetRotation(Rotation rotate);
        int CreateGameBarZoomWindow(ref int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC, int xDST, int yDST, int hDST, int wDST);
        int DeleteGameBarZoomWindow(int zoomWindowId);
        int DeleteAllGameBarZoomWindows();
        int CreateGameBarZoomWindow(ref int zoomWindowIndex, RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect);
        int DeleteGameBarZoomWindow(int zoomWindowIndex, RectangleInformation mainWindowRect);
        int DeleteAllGameBarZoomWindows(RectangleInformation mainWindowRect);
        int SetGameBarZoomWindow(int zoomWindowId, bool onOff);
        int SetAllGameBarZoomWindows(bool onOff);
        int GetNumberOfGameBarZoomWindows(ref int numberOfWindows);
        int IsGameBarZoomWindowStarted(int zoomWindowId, ref bool isStarted);
        int SetGameBarZoomWindowSrcDst(int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC, int xDST, int yDST, int hDST, int wDST);
        int SetGameBarZoomWindowSrcDst(int zoomWindowId, RectangleInformation mainWindowRect, RectangleInformation srcZoomRect, RectangleInformation dstZoomRect);
        int SetGameBarZoomWindowSrc(int zoomWindowId, int xSRC, int ySRC, int hSRC, int wSRC);
        int SetGameBarZoomWindowDst(int zoomWindowId, int xDST, int yDST, int hDST, int wDST);
        int SetGameBarZoomWindowDst(int zoomWindowId, RectangleInformation mainWindowRect, RectangleInformation dstZoomRect);
        int GetGameBarZoomWindowSrcDst(int zoomWindowId, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC, ref int xDST, ref int yDST, ref int hDST, ref int wDST);
        int GetGameBarZoomWindowSrc(int zoomWindowId, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC);
        int GetGameBarZoomWindowDst(int zoomWindowId, ref int xDST, ref int yDST, ref int hDST, ref int wDST);
        int IsGameBarZoomAvailable(ref bool isAvailable);
        int IsGameBarZoomAvailable(ref ZoomSharingAvailableType zoomType);
        int GetSRCSize(ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC);
        int SaveGameBarSettings();
        int GetLastWindowId(ref int zoomWindowId);
        int GetGameBarZoomData(Source source, Resolution resolution, ref bool isStarted, ref int xSRC, ref int ySRC, ref int hSRC, ref int wSRC, ref int xDST, ref int yDST, ref int hDST, ref int wDST);
        int SetXWindowSize(uint windowId, int x, int y, int h, int w);
        int SetStill(bool onOff);
        int GetStill(ref bool onOff);
        int GetGameBarZoomSharingAvailableType(ref ZoomSharingAvailableType zoomType);
        int GetZoomSize(ref int width, ref int height);
        int GetZoomPosition(ref int x, ref int y);
        int ResetPictureSize();
        int SetCropVideo(RectangleInformation srcZoomRect, RectangleInformation dstZoomRect);
        int SetForeignShell(ulong windowId, string handle);
    }
}
