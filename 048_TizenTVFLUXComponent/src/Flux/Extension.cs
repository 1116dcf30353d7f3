// FLUX core (own code, namespaces Tizen.TV.FLUX and its sub-namespaces): the pieces that the FLUX extension
// (049) and the apps name: graphic-zoom geometry, the video canvas, parser and view helpers, and the
// sub-namespaces they import. Plain values over the NUI stand-in; nothing is drawn.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    /// <summary>A list that can write where its focused item is, for the graphic zoom (magnifier).</summary>
    public interface IGraphicZoomGeometryUpdater
    {
        bool WriteGeometryInfo();
    }

    /// <summary>The graphic zoom (screen magnifier): on only when turned on; keeps the last focus geometry written.</summary>
    public static class GraphicZoomManager
    {
        public static bool IsGraphicZoomEnabled { get; set; }

        /// <summary>The last geometry written: x, y, width, height in pixels.</summary>
        public static (float X, float Y, float Width, float Height) LastGeometry { get; private set; }

        public static bool WriteGeometryInfo(float x, float y, float width, float height)
        {
            LastGeometry = (x, y, width, height);
            return IsGraphicZoomEnabled;
        }

        /// <summary>Writes the focused rectangle scaled about its centre by the zoom factors.</summary>
        public static bool WriteGeometryInfo(float x, float y, float width, float height, float scaleX, float scaleY, bool isFocused)
        {
            float w = width * scaleX, h = height * scaleY;
            return WriteGeometryInfo(x - (w - width) / 2, y - (h - height) / 2, w, h);
        }
    }

    /// <summary>A view that shows a video (the video plane punches through it).</summary>
    public partial class VideoCanvasView : FluxView
    {
        public VideoCanvasView() : base() { }

        /// <summary>The player whose video this view shows.</summary>
        public object Player { get; private set; }

        public void SetPlayer(object player) => Player = player;

        private bool geometryUpdating;

        /// <summary>The video plane starts following this view's geometry.</summary>
        public void StartGeometryUpdate() => geometryUpdating = true;

        /// <summary>The video plane stops following this view's geometry.</summary>
        public void StopGeometryUpdate() => geometryUpdating = false;
    }
}
