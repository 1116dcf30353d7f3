// Stand-in for the toolkit's property containers and small helpers (Tizen.NUI): PropertyMap,
// PropertyValue, PropertyArray, visual property keys, Uint16Pair, RelativeVector2, Shadow,
// InputMethodContext, StyleManager, the frame update callback and the Tizen.NUI.Text FontStyle.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum PropertyType { None, Boolean, Float, Integer, Vector2, Vector3, Vector4, Matrix3, Matrix, Rectangle, Rotation, String, Array, Map, Extents }

    public class PropertyValue : IDisposable
    {
        public PropertyValue() { }
        public PropertyValue(bool value) { Value = value; }
        public PropertyValue(int value) { Value = value; }
        public PropertyValue(float value) { Value = value; }
        public PropertyValue(string value) { Value = value; }
        public PropertyValue(Vector2 value) { Value = value; }
        public PropertyValue(Vector3 value) { Value = value; }
        public PropertyValue(Vector4 value) { Value = value; }
        public PropertyValue(Color value) { Value = value; }
        public PropertyValue(Size value) { Value = value; }
        public PropertyValue(Size2D value) { Value = value; }
        public PropertyValue(Position value) { Value = value; }
        public PropertyValue(Position2D value) { Value = value; }
        public PropertyValue(Rectangle value) { Value = value; }
        public PropertyValue(Rotation value) { Value = value; }
        public PropertyValue(Extents value) { Value = value; }
        public PropertyValue(PropertyMap value) { Value = value; }
        public PropertyValue(PropertyArray value) { Value = value; }

        internal object Value { get; set; }

        public static PropertyValue From(object value) => value as PropertyValue ?? new PropertyValue { Value = value };

        public static PropertyValue CreateFromObject(object value) => From(value);

        public new PropertyType GetType()
        {
            switch (Value)
            {
                case bool _: return PropertyType.Boolean;
                case int _: return PropertyType.Integer;
                case float _: return PropertyType.Float;
                case string _: return PropertyType.String;
                case Vector2 _: return PropertyType.Vector2;
                case Vector3 _: return PropertyType.Vector3;
                case Vector4 _: return PropertyType.Vector4;
                case Color _: return PropertyType.Vector4;
                case Rectangle _: return PropertyType.Rectangle;
                case Rotation _: return PropertyType.Rotation;
                case PropertyMap _: return PropertyType.Map;
                case PropertyArray _: return PropertyType.Array;
                case Extents _: return PropertyType.Extents;
                default: return PropertyType.None;
            }
        }

        private bool Take<T>(out T value)
        {
            if (Value is T t)
            {
                value = t;
                return true;
            }
            value = default(T);
            return false;
        }

        public bool Get(out bool value) => Take(out value);
        public bool Get(out int value)
        {
            if (Value is float f)
            {
                value = (int)f;
                return true;
            }
            return Take(out value);
        }
        public bool Get(out float value)
        {
            if (Value is int i)
            {
                value = i;
                return true;
            }
            return Take(out value);
        }
        public bool Get(out string value) => Take(out value);
        public bool Get(Vector2 value) => Copy(value);
        public bool Get(Vector3 value) => Copy(value);
        public bool Get(Vector4 value) => Copy(value);
        public bool Get(Color value) => Copy(value);
        public bool Get(Size value) => Copy(value);
        public bool Get(Size2D value) => Copy(value);
        public bool Get(Position value) => Copy(value);
        public bool Get(Position2D value) => Copy(value);
        public bool Get(Rectangle value) => Copy(value);
        public bool Get(Extents value) => Copy(value);
        public bool Get(PropertyMap value)
        {
            if (Value is PropertyMap map && value != null)
            {
                value.Merge(map);
                return true;
            }
            return false;
        }

        private bool Copy(object target)
        {
            if (Value == null || target == null)
            {
                return false;
            }
            var props = target.GetType().GetProperties();
            bool any = false;
            foreach (var p in props)
            {
                var source = Value.GetType().GetProperty(p.Name);
                if (source != null && p.CanWrite && p.PropertyType == source.PropertyType)
                {
                    p.SetValue(target, source.GetValue(Value));
                    any = true;
                }
            }
            return any;
        }

        public void Dispose() { }
    }

    public class PropertyArray : IDisposable
    {
        private readonly List<PropertyValue> items = new List<PropertyValue>();
        public uint Count() => (uint)items.Count;
        public uint Size() => (uint)items.Count;
        public bool Empty() => items.Count == 0;
        public void Clear() => items.Clear();
        public PropertyArray Add(PropertyValue value) { items.Add(value); return this; }
        public PropertyArray PushBack(PropertyValue value) => Add(value);
        public PropertyValue GetElementAt(uint index) => items[(int)index];
        public PropertyValue this[uint index] { get => items[(int)index]; set => items[(int)index] = value; }
        public void Dispose() { }
    }

    public class PropertyMap : IDisposable
    {
        private readonly List<KeyValuePair<object, PropertyValue>> items = new List<KeyValuePair<object, PropertyValue>>();

        public PropertyMap() { }
        public PropertyMap(PropertyMap other) { Merge(other); }

        public uint Count() => (uint)items.Count;
        public bool Empty() => items.Count == 0;
        public void Clear() => items.Clear();

        private PropertyMap Put(object key, PropertyValue value)
        {
            int i = items.FindIndex(p => Equals(p.Key, key));
            if (i >= 0)
            {
                items[i] = new KeyValuePair<object, PropertyValue>(key, value);
            }
            else
            {
                items.Add(new KeyValuePair<object, PropertyValue>(key, value));
            }
            return this;
        }

        public PropertyMap Add(int key, PropertyValue value) => Put(key, value);
        public PropertyMap Add(string key, PropertyValue value) => Put(key, value);
        public PropertyMap Add(KeyValue keyValue) => keyValue.KeyInt.HasValue ? Put(keyValue.KeyInt.Value, keyValue.TrueValue) : Put(keyValue.Key, keyValue.TrueValue);
        public void Insert(int key, PropertyValue value) => Put(key, value);
        public void Insert(string key, PropertyValue value) => Put(key, value);
        public PropertyMap Set(int key, PropertyValue value) => Put(key, value);
        public PropertyMap Set(string key, PropertyValue value) => Put(key, value);
        public bool Remove(int key) => items.RemoveAll(p => Equals(p.Key, key)) > 0;
        public bool Remove(string key) => items.RemoveAll(p => Equals(p.Key, key)) > 0;
        public bool Contains(int key) => items.Exists(p => Equals(p.Key, key));
        public bool Contains(string key) => items.Exists(p => Equals(p.Key, key));

        public PropertyValue Find(int key) => items.Find(p => Equals(p.Key, key)).Value;
        public PropertyValue Find(string key) => items.Find(p => Equals(p.Key, key)).Value;
        public PropertyValue Find(int indexKey, string stringKey) => Find(indexKey) ?? Find(stringKey);

        public PropertyValue this[int key] { get => Find(key); set => Put(key, value); }
        public PropertyValue this[string key] { get => Find(key); set => Put(key, value); }

        public PropertyValue GetValue(uint position) => items[(int)position].Value;
        public string GetKey(uint position) => items[(int)position].Key?.ToString();

        public void Merge(PropertyMap from)
        {
            if (from == null)
            {
                return;
            }
            foreach (var p in from.items)
            {
                Put(p.Key, p.Value);
            }
        }

        public void Dispose() { }
    }

    public class KeyValue : IDisposable
    {
        public int? KeyInt { get; set; }
        public string Key { get; set; }
        public object OriginalValue { get; set; }
        public PropertyValue TrueValue => PropertyValue.From(OriginalValue);
        public void Dispose() { }
    }

    public struct Visual
    {
        public struct Property
        {
            public static readonly int Type = 0;
            public static readonly int Shader = 1;
            public static readonly int Transform = 2;
            public static readonly int PremultipliedAlpha = 3;
            public static readonly int MixColor = 4;
            public static readonly int Opacity = 5;
            public static readonly int CornerRadius = 6;
            public static readonly int BorderlineWidth = 8;
            public static readonly int BorderlineColor = 9;
        }

        public enum Type { Border, Color, Gradient, Image, Mesh, Primitive, Wireframe, Text, NPatch, SVG, AnimatedImage }
    }

    public struct BorderVisualProperty
    {
        public static readonly int Color = 1000;
        public static readonly int Size = 1001;
        public static readonly int AntiAliasing = 1002;
    }

    public struct ColorVisualProperty
    {
        public static readonly int MixColor = 1000;
    }

    public struct ImageVisualProperty
    {
        public static readonly int URL = 1000;
        public static readonly int FittingMode = 1002;
        public static readonly int SamplingMode = 1003;
        public static readonly int DesiredWidth = 1004;
        public static readonly int DesiredHeight = 1005;
        public static readonly int SynchronousLoading = 1006;
        public static readonly int BorderOnly = 1007;
        public static readonly int AlphaMaskURL = 1014;
        public static readonly int CropToMask = 1017;
        public static readonly int Border = 1020;
    }

    public struct TextVisualProperty
    {
        public static readonly int Text = 1000;
        public static readonly int FontFamily = 1001;
        public static readonly int FontStyle = 1002;
        public static readonly int PointSize = 1003;
        public static readonly int TextColor = 1008;
    }

    public class Uint16Pair
    {
        public Uint16Pair() { }
        public Uint16Pair(uint width, uint height) { Width = width; Height = height; }
        public uint Width { get; set; }
        public uint Height { get; set; }
        public uint X { get => Width; set => Width = value; }
        public uint Y { get => Height; set => Height = value; }
    }

    public class RelativeVector2
    {
        public RelativeVector2() { }
        public RelativeVector2(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class RelativeVector3
    {
        public RelativeVector3() { }
        public RelativeVector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public class Shadow
    {
        public Shadow() { }
        public Shadow(float blurRadius, Color color, Vector2 offset = null, Vector2 extents = null)
        {
            BlurRadius = blurRadius;
            Color = color;
            Offset = offset;
            Extents = extents;
        }
        public float BlurRadius { get; set; }
        public Color Color { get; set; }
        public Vector2 Offset { get; set; }
        public Vector2 Extents { get; set; }
    }

    public class RelayoutContainer
    {
        public void Add(View view, Size2D size) => view.Size2D = size;
    }

    /// <summary>Keyboard state of a text field: shown or hidden, and its settings.</summary>
    public class InputMethodContext : BaseHandle
    {
        public bool IsShown { get; private set; }
        public string SurroundingText { get; set; }
        public int CursorPosition { get; set; }
        public bool TextPrediction { get; set; }

        public void Activate() => IsShown = true;
        public void Deactivate() => IsShown = false;
        public void ShowInputPanel() => IsShown = true;
        public void HideInputPanel() => IsShown = false;
        public void Reset() { }
        public void NotifyCursorPosition() { }
        public void SetInputPanelUserData(string data) { }
        public void SetReturnKeyState(bool visible) { }
        public void ApplyOptions(InputMethod options) { }
        public void SetInputPanelLanguage(InputPanelLanguage language) { }
        public State GetInputPanelState() => IsShown ? State.Show : State.Hide;

        public InputPanelAlign PanelAlign { get; private set; }
        public int PanelX { get; private set; }
        public int PanelY { get; private set; }
        public bool SetInputPanelPositionAlign(int x, int y, InputPanelAlign align)
        {
            PanelX = x; PanelY = y; PanelAlign = align;
            return true;
        }

        public enum State { Default, Show, Hide, WillShow }
        public enum InputPanelAlign { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
        public enum InputPanelLanguage { Automatic, Alphabet }
    }

    public class InputMethod
    {
        public PanelLayoutType PanelLayout { get; set; }
        public ActionButtonTitleType ActionButton { get; set; }
        public bool AutoCapital { get; set; }
        public int Variation { get; set; }

        public enum PanelLayoutType { Normal, Number, Email, URL, PhoneNumber, IP, Month, NumberOnly, HEX, Terminal, Password, DateTime, Emoticon, Voice }
        public enum ActionButtonTitleType { Default, Done, Go, Join, Login, Next, Previous, Search, Send, SignIn, Unspecified, None }
    }

    public class StyleManager : BaseHandle
    {
        private static readonly StyleManager instance = new StyleManager();
        public static StyleManager Instance => instance;
        public static StyleManager Get() => instance;
        private static readonly Dictionary<BrokenImageType, string> brokenImages = new Dictionary<BrokenImageType, string>();
        public string BrokenImageUrl { get; private set; }
        public void SetBrokenImageUrl(string url) => BrokenImageUrl = url;
        public static void SetBrokenImage(BrokenImageType type, string url) => brokenImages[type] = url;
        public static string GetBrokenImageURL(BrokenImageType type) => brokenImages.TryGetValue(type, out var url) ? url : null;
        public enum BrokenImageType { Small, Normal, Large }
        public void ApplyTheme(string themeFile) { }
        public void ApplyDefaultTheme() { }
    }

    /// <summary>A per-frame callback: OnUpdate runs on the host loop; Bake/Get act on views by ID.</summary>
    public class FrameUpdateCallbackInterface : Disposable
    {
        private static readonly Dictionary<uint, WeakReference<View>> views = new Dictionary<uint, WeakReference<View>>();

        public FrameUpdateCallbackInterface() { }
        public FrameUpdateCallbackInterface(uint version) { }

        // Views are made on the lists' worker threads too.
        internal static void Track(View view)
        {
            lock (views) views[view.ID] = new WeakReference<View>(view);
        }

        private static View Find(uint id)
        {
            WeakReference<View> w;
            lock (views)
            {
                if (!views.TryGetValue(id, out w)) return null;
            }
            return w.TryGetTarget(out View v) && !v.Disposed ? v : null;
        }

        public virtual void OnUpdate(float elapsedSeconds) { }

        internal void RunUpdate(float elapsedSeconds) => OnUpdate(elapsedSeconds);

        public bool GetPosition(uint id, Vector3 position)
        {
            var v = Find(id);
            if (v == null) return false;
            position.X = v.PositionX; position.Y = v.PositionY; position.Z = v.PositionZ;
            return true;
        }

        public bool SetPosition(uint id, Vector3 position) => BakePosition(id, position);

        public bool BakePosition(uint id, Vector3 position)
        {
            var v = Find(id);
            if (v == null) return false;
            v.Position = new Position(position.X, position.Y, position.Z);
            return true;
        }

        public bool GetSize(uint id, Vector3 size)
        {
            var v = Find(id);
            if (v == null) return false;
            size.X = v.SizeWidth; size.Y = v.SizeHeight; size.Z = v.Size.Depth;
            return true;
        }

        public bool BakeSize(uint id, Vector3 size)
        {
            var v = Find(id);
            if (v == null) return false;
            v.Size = new Size(size.X, size.Y, size.Z);
            return true;
        }

        public bool SetSize(uint id, Vector3 size) => BakeSize(id, size);

        public bool GetPositionAndSize(uint id, Vector3 position, Vector3 size) => GetPosition(id, position) && GetSize(id, size);

        public bool GetScale(uint id, Vector3 scale)
        {
            var v = Find(id);
            if (v == null) return false;
            scale.X = v.Scale.X; scale.Y = v.Scale.Y; scale.Z = v.Scale.Z;
            return true;
        }

        public bool BakeScale(uint id, Vector3 scale)
        {
            var v = Find(id);
            if (v == null) return false;
            v.Scale = new Vector3(scale.X, scale.Y, scale.Z);
            return true;
        }

        public bool SetScale(uint id, Vector3 scale) => BakeScale(id, scale);

        public bool GetColor(uint id, Vector4 color)
        {
            var v = Find(id);
            if (v == null) return false;
            color.X = v.Color.R; color.Y = v.Color.G; color.Z = v.Color.B; color.W = v.Color.A;
            return true;
        }

        public bool BakeColor(uint id, Vector4 color)
        {
            var v = Find(id);
            if (v == null) return false;
            v.Color = new Color(color.X, color.Y, color.Z, color.W);
            return true;
        }

        public bool SetColor(uint id, Vector4 color) => BakeColor(id, color);
    }
}

namespace Tizen.NUI.Text
{
    public struct FontStyle
    {
        public FontWidthType Width { get; set; }
        public FontWeightType Weight { get; set; }
        public FontSlantType Slant { get; set; }
    }
}
