namespace Tizen.TV.FLUX
{
    /// <summary>Drag state of a slider's pan gesture (0 dragging, 1 dropped, 2 tapped).</summary>
    public static class PanGestureState
    {
        public enum DragAndDropMode
        {
            DRAGGING = 0,
            DROPPED = 1,
            TAPPED = 2,
            Dragging = DRAGGING,
            Dropped = DROPPED,
            Tapped = TAPPED,
        }
    }
}
