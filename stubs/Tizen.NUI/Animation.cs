// Stand-in for the toolkit's Animation, AlphaFunction, KeyFrames, Path and Timer (Tizen.NUI).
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
        public AlphaFunction(Func<float, float> function) { Function = function; Mode = Modes.CustomFunction; }

        public BuiltinFunctions Builtin { get; }
        public Vector2 ControlPoint0 { get; }
        public Vector2 ControlPoint1 { get; }
        public Func<float, float> Function { get; }
        public Modes Mode { get; } = Modes.BuiltinFunction;

        public BuiltinFunctions GetBuiltinFunction() => Builtin;
        public Modes GetMode() => Mode;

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

        public PropertyValue GetKeyFrame(uint index, out float progress)
        {
            progress = index < frames.Count ? frames[(int)index].Key : 0f;
            return index < frames.Count ? PropertyValue.From(frames[(int)index].Value) : new PropertyValue();
        }

        public PropertyType GetType(int unused) => PropertyType.None;

        internal object Last => frames.Count == 0 ? null : frames[frames.Count - 1].Value;
    }

    public class Path : BaseHandle
    {
        private readonly List<Position> points = new List<Position>();
        private readonly List<Position> controls = new List<Position>();

        public PropertyArray Points { get; set; }
        public PropertyArray ControlPoints { get; set; }

        public void AddPoint(Position point) => points.Add(point);
        public void AddControlPoint(Vector3 point) => controls.Add(point);
        public void GenerateControlPoints(float curvature) { }
        public Position GetPoint(uint index) => index < points.Count ? points[(int)index] : null;
        public uint GetPointCount() => (uint)points.Count;
        internal Position LastPoint => points.Count == 0 ? null : points[points.Count - 1];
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
        public event EventHandler ProgressReached;

        public int Duration { get; set; }
        public bool Looping { get; set; }
        public int LoopCount { get; set; } = 1;
        public EndActions EndAction { get; set; } = EndActions.Cancel;
        public EndActions DisconnectAction { get; set; } = EndActions.StopFinal;
        public float SpeedFactor { get; set; } = 1f;
        public float CurrentProgress { get; set; }
        public float ProgressNotification { get; set; }
        public RelativeVector2 PlayRange { get; set; }
        public AlphaFunction DefaultAlphaFunction { get; set; } = new AlphaFunction();
        public float BlendPoint { get; set; }
        public uint Id { get; }
        public States State => state;
        public LoopingModes LoopingMode { get; set; }
        public int CurrentLoop => 0;
        public string[] Properties { get; set; }
        public string[] DestValue { get; set; }
        public int[] StartTime { get; set; }
        public int[] EndTime { get; set; }

        public void AnimateTo(View target, string property, object destinationValue) => AnimateTo(target, property, destinationValue, 0, Duration, null);
        public void AnimateTo(View target, string property, object destinationValue, AlphaFunction alphaFunction) => AnimateTo(target, property, destinationValue, 0, Duration, alphaFunction);
        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime) => AnimateTo(target, property, destinationValue, startTime, endTime, null);

        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction)
        {
            Duration = Math.Max(Duration, endTime);
            finals.Add(() => SetProperty(target, property, destinationValue, false));
        }

        public void AnimateTo(Animatable target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            Duration = Math.Max(Duration, endTime);
            finals.Add(() => SetProperty(target, property, destinationValue, false));
        }

        public void AnimateBy(View target, string property, object relativeValue) => AnimateBy(target, property, relativeValue, 0, Duration, null);
        public void AnimateBy(View target, string property, object relativeValue, AlphaFunction alphaFunction) => AnimateBy(target, property, relativeValue, 0, Duration, alphaFunction);
        public void AnimateBy(View target, string property, object relativeValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            Duration = Math.Max(Duration, endTime);
            finals.Add(() => SetProperty(target, property, relativeValue, true));
        }

        public void AnimateBetween(View target, string property, KeyFrames keyFrames, Interpolation interpolation = Interpolation.Linear, AlphaFunction alphaFunction = null)
            => finals.Add(() => SetProperty(target, property, keyFrames.Last, false));

        public void AnimateBetween(View target, string property, KeyFrames keyFrames, int startTime, int endTime, Interpolation interpolation = Interpolation.Linear, AlphaFunction alphaFunction = null)
        {
            Duration = Math.Max(Duration, endTime);
            finals.Add(() => SetProperty(target, property, keyFrames.Last, false));
        }

        public void AnimatePath(View view, Path path, Vector3 forward, AlphaFunction alphaFunction = null)
            => finals.Add(() => { if (path.LastPoint != null) view.Position = path.LastPoint; });

        public void AnimatePath(View view, Path path, Vector3 forward, int startTime, int endTime, AlphaFunction alphaFunction = null)
            => AnimatePath(view, path, forward, alphaFunction);

        public void Show(View target, int delayMilliseconds) => finals.Add(() => target.Show());
        public void Hide(View target, int delayMilliseconds) => finals.Add(() => target.Hide());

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

        public void PlayFrom(float progress) => Play();
        public void PlayAfter(int delayMilliseconds) => HostLoop.AddTimer(Math.Max(1, delayMilliseconds), () => { Play(); return false; });
        public void Pause() => state = state == States.Playing ? States.Paused : state;

        public void Stop() => state = States.Stopped;

        public void Stop(EndActions action) => state = States.Stopped;

        public void Clear()
        {
            finals.Clear();
            state = States.Stopped;
        }

        public void PlayAnimateTo(View target) => Play();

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
        public enum Interpolation { Linear, Cubic }
        public enum LoopingModes { Restart, AutoReverse }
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

        public uint GetInterval() => interval;
        public void SetInterval(uint milliSecond) => Interval = milliSecond;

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
