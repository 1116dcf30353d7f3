// Stand-in for the toolkit's Animation, AlphaFunction, KeyFrames and Timer (Tizen.NUI).
// An animation ends at once: Play sets every animated property to its final value and raises Finished
// at the host loop's next turn. A Timer ticks on the host loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class AlphaFunction : BaseHandle
    {
        public AlphaFunction() { Builtin = BuiltinFunctions.Default; }
        public AlphaFunction(BuiltinFunctions function) { Builtin = function; }
        public AlphaFunction(Vector2 controlPoint0, Vector2 controlPoint1) { ControlPoint0 = controlPoint0; ControlPoint1 = controlPoint1; Mode = Modes.Bezier; }

        public BuiltinFunctions Builtin { get; }
        public Vector2 ControlPoint0 { get; }
        public Vector2 ControlPoint1 { get; }
        public Func<float, float> Function { get; }
        public Modes Mode { get; } = Modes.BuiltinFunction;

        public enum BuiltinFunctions { Default, Linear, Reverse, EaseInSquare, EaseOutSquare, EaseIn, EaseOut, EaseInOut, EaseInSine, EaseOutSine, EaseInOutSine, Bounce, Sin, EaseOutBack, Count }
        public enum Modes { BuiltinFunction, CustomFunction, Bezier }
    }

    public class KeyFrames : BaseHandle
    {
        internal readonly List<KeyValuePair<float, object>> frames = new List<KeyValuePair<float, object>>();

        public void Add(float progress, object value) => Add(progress, value, null);

        public void Add(float progress, object value, AlphaFunction alpha)
        {
            frames.Add(new KeyValuePair<float, object>(progress, value));
            frames.Sort((a, b) => a.Key.CompareTo(b.Key));
        }

        public void Add(float progress, PropertyValue value, AlphaFunction alpha = null) => Add(progress, (object)value, alpha);

        public uint GetKeyFrameCount() => (uint)frames.Count;

        public void GetKeyFrame(uint index, out float progress, PropertyValue value)
        {
            progress = index < frames.Count ? frames[(int)index].Key : 0f;
        }
    }

    public class Animation : BaseHandle
    {
        private static uint nextId = 1;
        private readonly List<Action> finals = new List<Action>();
        private States state = States.Stopped;

        public Animation() : this(0) { }

        public Animation(int durationMilliSeconds)
        {
            Duration = durationMilliSeconds;
            Id = nextId++;
        }

        public event EventHandler Finished;

        public int Duration { get; set; }
        public bool Looping { get; set; }
        public int LoopCount { get; set; } = 1;
        public EndActions EndAction { get; set; } = EndActions.Cancel;
        public float SpeedFactor { get; set; } = 1f;
        public float CurrentProgress { get; set; }
        public float ProgressNotification { get; set; }
        public AlphaFunction DefaultAlphaFunction { get; set; } = new AlphaFunction();
        public float BlendPoint { get; set; }
        public uint Id { get; }
        public States State => state;

        public void AnimateTo(View target, string property, object destinationValue) => AnimateTo(target, property, destinationValue, 0, Duration, null);
        public void AnimateTo(View target, string property, object destinationValue, AlphaFunction alphaFunction) => AnimateTo(target, property, destinationValue, 0, Duration, alphaFunction);
        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime) => AnimateTo(target, property, destinationValue, startTime, endTime, null);

        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction)
        {
            Duration = Math.Max(Duration, endTime);
            finals.Add(() => SetProperty(target, property, destinationValue, false));
        }

        /// <summary>Sets every final value now; Finished follows at the loop's next turn unless looping.</summary>
        public void Play()
        {
            state = States.Playing;
            foreach (var set in finals.ToArray())
            {
                set();
            }
            CurrentProgress = 1f;
            // The toolkit renders frames while an animation plays: the frame callbacks run on the loop's turns for its duration.
            Window.Instance.RequestFrames(Duration);
            if (!Looping && LoopCount <= 1)
            {
                HostLoop.Post(() =>
                {
                    if (state == States.Playing)
                    {
                        state = States.Stopped;
                        Finished?.Invoke(this, EventArgs.Empty);
                    }
                });
            }
        }

        public void Pause() => state = state == States.Playing ? States.Paused : state;

        public void Stop() => state = States.Stopped;

        public void Stop(EndActions action) => state = States.Stopped;

        public void Clear()
        {
            finals.Clear();
            state = States.Stopped;
        }

        /// <summary>Sets a property by name (a view property or a bindable one) to a value converted to its type.</summary>
        internal static void SetProperty(object target, string property, object value, bool relative)
        {
            if (target == null || property == null)
            {
                return;
            }
            var info = target.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (info == null || !info.CanWrite)
            {
                return;
            }
            object converted = Convert(value is PropertyValue pv ? pv.Value : value, info.PropertyType);
            if (relative)
            {
                converted = Add(info.GetValue(target), converted);
            }
            info.SetValue(target, converted);
        }

        private static object Add(object a, object b)
        {
            switch (a)
            {
                case float f: return f + (float)b;
                case int i: return i + (int)b;
                case Position p: return p + (Position)b;
                case Vector3 v: return v + (Vector3)b;
                case Size s: return s + (Size)b;
                default: return b;
            }
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(Position) && value is Vector3 v3) return new Position(v3.X, v3.Y, v3.Z);
            if (type == typeof(Vector3) && value is Position p) return new Vector3(p.X, p.Y, p.Z);
            if (type == typeof(Size) && value is Vector3 s3) return new Size(s3.X, s3.Y, s3.Z);
            if (type == typeof(Vector3) && value is Size s) return new Vector3(s.Width, s.Height, s.Depth);
            if (type == typeof(Color) && value is Vector4 v4) return new Color(v4.X, v4.Y, v4.Z, v4.W);
            if (type == typeof(Vector4) && value is Color c) return new Vector4(c.R, c.G, c.B, c.A);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return global::System.Convert.ChangeType(value, type, global::System.Globalization.CultureInfo.InvariantCulture);
            }
            return value;
        }

        public enum EndActions { Cancel, Discard, StopFinal }
        public enum States { Stopped, Playing, Paused }
    }

    public class Timer : BaseHandle
    {
        private object entry;
        private uint interval;

        public Timer(uint milliSecond)
        {
            interval = milliSecond;
        }

        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public uint Interval
        {
            get => interval;
            set
            {
                interval = value;
                if (entry != null)
                {
                    Start();
                }
            }
        }

        public void Start()
        {
            if (disposed)
            {
                return;
            }
            Stop();
            object mine = null;
            mine = entry = HostLoop.AddTimer((int)interval, () =>
            {
                bool again = Tick != null && Tick(this, new TickEventArgs());
                if (!again && entry == mine)
                {
                    entry = null;
                }
                return again && entry == mine;
            });
        }

        public void Stop()
        {
            if (entry != null)
            {
                HostLoop.RemoveTimer(entry);
                entry = null;
            }
        }

        public bool IsRunning() => entry != null;

        protected override void Dispose(DisposeTypes type)
        {
            Stop();
            base.Dispose(type);
        }

        public class TickEventArgs : EventArgs
        {
        }
    }
}
