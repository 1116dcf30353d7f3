// Stand-in for the toolkit's input events (Tizen.NUI): Key, Touch, Hover, Wheel and the gesture
// detectors. The host loop makes Key values from input lines; touch values hold what they are made with.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Key : BaseHandle
    {
        public Key() { }

        public Key(string keyName, string keyString, int keyCode, int keyModifier, uint timeStamp, StateType keyState)
        {
            KeyPressedName = keyName;
            KeyString = keyString;
            KeyCode = keyCode;
            KeyModifier = keyModifier;
            Time = timeStamp;
            State = keyState;
        }

        public string KeyPressedName { get; set; } = "";
        public string KeyString { get; set; } = "";
        public string LogicalKey { get; set; } = "";
        public int KeyCode { get; set; }
        public int KeyModifier { get; set; }
        public uint Time { get; set; }
        public StateType State { get; set; } = StateType.Down;
        public string DeviceName { get; set; } = "";
        public DeviceClassType DeviceClass { get; set; } = DeviceClassType.Keyboard;

        public bool IsCtrlModifier() => (KeyModifier & 2) != 0;

        public enum StateType { Down, Up, Last }
    }

    public enum DeviceClassType { None, Seat, Keyboard, Mouse, Touch, Pen, Pointer, Gamepad }

    public class Touch : BaseHandle
    {
        private readonly List<Point> points = new List<Point>();

        public Touch() { }

        /// <summary>A one-point touch at a window position on a view.</summary>
        public Touch(PointStateType state, Vector2 screenPosition, View hitView, uint time = 0)
        {
            Vector2 local = hitView == null ? screenPosition : screenPosition - hitView.ScreenPosition;
            points.Add(new Point { State = state, Screen = screenPosition, Local = local, Hit = hitView });
            Time = time;
        }

        private class Point
        {
            public PointStateType State;
            public Vector2 Screen;
            public Vector2 Local;
            public View Hit;
        }

        internal uint Time { get; }

        public uint GetTime() => Time;
        public uint GetPointCount() => (uint)points.Count;
        public PointStateType GetState(uint point) => point < points.Count ? points[(int)point].State : PointStateType.Finished;
        public View GetHitView(uint point) => point < points.Count ? points[(int)point].Hit : null;
        public Vector2 GetLocalPosition(uint point) => point < points.Count ? points[(int)point].Local : new Vector2();
        public Vector2 GetScreenPosition(uint point) => point < points.Count ? points[(int)point].Screen : new Vector2();
        public MouseButton GetMouseButton(uint point) => MouseButton.Primary;
    }

    public class Hover : BaseHandle
    {
        private readonly PointStateType state;
        private readonly Vector2 screen;
        private readonly Vector2 local;

        public Hover() { }

        public PointStateType GetState(uint point) => state;
        public Vector2 GetScreenPosition(uint point) => screen ?? new Vector2();
    }

    public class Wheel : BaseHandle
    {
        public Wheel() { }

        public WheelType Type { get; set; }
        public int Direction { get; set; }
        public int Z { get; set; }

        public enum WheelType { MouseWheel, CustomWheel }
    }

    public class Gesture : BaseHandle
    {
        public GestureType Type { get; set; }
        public StateType State { get; set; }
        public GestureSourceType Source { get; set; }
        public GestureSourceDataType SourceData { get; set; }

        public enum GestureType { Pinch = 1, Pan = 2, Tap = 4, LongPress = 8, Rotation = 16 }
        public enum StateType { Clear, Started, Continuing, Finished, Cancelled, Possible }
        public enum SourceType { Invalid = -1, Primary = 1, Secondary = 3, Tertiary = 2, Mouse = 10, Touch = 11 }
    }

    public enum GestureSourceType { Invalid = -1, Primary = 1, Secondary = 3, Tertiary = 2, Mouse = 10, Touch = 11 }
    public enum GestureSourceDataType { Invalid = -1, MousePrimary = 1, MouseSecondary = 3, MouseTertiary = 2 }

    public class PanGesture : Gesture
    {
        public PanGesture() { Type = GestureType.Pan; }
        public Vector2 Velocity { get; set; } = new Vector2();
        public Vector2 Displacement { get; set; } = new Vector2();
        public Vector2 Position { get; set; } = new Vector2();
        public Vector2 ScreenVelocity { get; set; } = new Vector2();
        public Vector2 ScreenDisplacement { get; set; } = new Vector2();
        public Vector2 ScreenPosition { get; set; } = new Vector2();

        /// <summary>The input source of the pan (mouse, touch ...), typed as callers compare it.</summary>
        public new Gesture.SourceType Source
        {
            get => (Gesture.SourceType)base.Source;
            set => base.Source = (GestureSourceType)value;
        }
    }

    public class TapGesture : Gesture
    {
        public TapGesture() { Type = GestureType.Tap; }
        public uint NumberOfTaps { get; set; } = 1;
        public Vector2 LocalPoint { get; set; } = new Vector2();
        public GestureSourceType SourceType { get; set; } = GestureSourceType.Primary;
    }

    public class LongPressGesture : Gesture
    {
        public LongPressGesture() { Type = GestureType.LongPress; }
        public uint NumberOfTouches { get; set; } = 1;
    }

    /// <summary>Keeps the views a detector is attached to; Detected is raised when a gesture is fed in.</summary>
    public class GestureDetector : BaseHandle
    {
        internal readonly List<View> attached = new List<View>();

        public void Attach(View view)
        {
            if (view != null && !attached.Contains(view))
            {
                attached.Add(view);
            }
        }

        public void Detach(View view) => attached.Remove(view);

        public void DetachAll() => attached.Clear();
    }

    public class PanGestureDetector : GestureDetector
    {
        private readonly List<KeyValuePair<Radian, Radian>> directions = new List<KeyValuePair<Radian, Radian>>();

        public PanGestureDetector() { }

        public static Radian DirectionHorizontal => new Radian(-(float)Math.PI);
        public static Radian DirectionVertical => new Radian(-(float)Math.PI / 2);
        public static Radian DefaultThreshold => new Radian((float)Math.PI / 4);

        public event EventHandler<DetectedEventArgs> Detected;

        public void AddDirection(Radian angle, Radian threshold) => directions.Add(new KeyValuePair<Radian, Radian>(angle, threshold));
        public void AddDirection(Radian angle) => AddDirection(angle, DefaultThreshold);

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public PanGesture PanGesture { get; set; }
        }
    }

    public class TapGestureDetector : GestureDetector
    {
        public TapGestureDetector() { }

        public event EventHandler<DetectedEventArgs> Detected;

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public TapGesture TapGesture { get; set; }
        }
    }

    public class LongPressGestureDetector : GestureDetector
    {
        public LongPressGestureDetector() { }

        public event EventHandler<DetectedEventArgs> Detected;

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public LongPressGesture LongPressGesture { get; set; }
        }
    }
}
