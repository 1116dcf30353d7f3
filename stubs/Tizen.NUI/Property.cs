// Stand-in for the toolkit's property containers and small helpers (Tizen.NUI): PropertyMap,
// PropertyValue, PropertyArray, visual property keys, InputMethodContext, StyleManager, the frame update
// callback and the (empty) Tizen.NUI.Text FontStyle.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public enum PropertyType { None, Boolean, Float, Integer, Vector2, Vector3, Vector4, Matrix3, Matrix, Rectangle, Rotation, String, Array, Map, Extents }

    public class PropertyValue : IDisposable
    {
        public PropertyValue() { }
        public PropertyValue(int value) { Value = value; }
        public PropertyValue(float value) { Value = value; }
        public PropertyValue(string value) { Value = value; }
        public PropertyValue(Vector3 value) { Value = value; }
        public PropertyValue(Color value) { Value = value; }

        internal object Value { get; set; }

        public static PropertyValue From(object value) => value as PropertyValue ?? new PropertyValue { Value = value };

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

        public bool Get(out string value) => Take(out value);
        public bool Get(Vector3 value) => Copy(value);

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
        public void Dispose() { }
    }

    public class PropertyMap : IDisposable
    {
        private readonly List<KeyValuePair<object, PropertyValue>> items = new List<KeyValuePair<object, PropertyValue>>();

        public PropertyMap() { }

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

        public PropertyValue Find(int key) => items.Find(p => Equals(p.Key, key)).Value;
        public PropertyValue Find(string key) => items.Find(p => Equals(p.Key, key)).Value;
        public PropertyValue Find(int indexKey, string stringKey) => Find(indexKey) ?? Find(stringKey);

        public void Dispose() { }
    }

    public struct Visual
    {
        public struct Property
        {
            public static readonly int Type = 0;
        }

        public enum Type { Border, Color, Gradient, Image, Mesh, Primitive, Wireframe, Text, NPatch, SVG, AnimatedImage }
    }

    public struct BorderVisualProperty
    {
        public static readonly int Color = 1000;
        public static readonly int Size = 1001;
    }

    public struct ImageVisualProperty
    {
        public static readonly int URL = 1000;
    }

    /// <summary>Keyboard state of a text field: shown or hidden, and its settings.</summary>
    public class InputMethodContext : BaseHandle
    {
        public bool IsShown { get; private set; }

        public void ShowInputPanel() => IsShown = true;
        public void HideInputPanel() => IsShown = false;
        public void SetInputPanelUserData(string data) { }

        public InputPanelAlign PanelAlign { get; private set; }
        public int PanelX { get; private set; }
        public int PanelY { get; private set; }
        public bool SetInputPanelPositionAlign(int x, int y, InputPanelAlign align)
        {
            PanelX = x; PanelY = y; PanelAlign = align;
            return true;
        }

        public enum InputPanelAlign { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }
    }

    public class StyleManager : BaseHandle
    {
        private static readonly StyleManager instance = new StyleManager();
        private static readonly Dictionary<BrokenImageType, string> brokenImages = new Dictionary<BrokenImageType, string>();
        public static void SetBrokenImage(BrokenImageType type, string url) => brokenImages[type] = url;
        public enum BrokenImageType { Small, Normal, Large }
    }

    /// <summary>A per-frame callback: OnUpdate runs on the host loop; Bake/Get act on views by ID.</summary>
    public class FrameUpdateCallbackInterface : Disposable
    {
        private static readonly Dictionary<uint, WeakReference<View>> views = new Dictionary<uint, WeakReference<View>>();

        public FrameUpdateCallbackInterface() { }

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

        public bool BakeColor(uint id, Vector4 color)
        {
            var v = Find(id);
            if (v == null) return false;
            v.Color = new Color(color.X, color.Y, color.Z, color.W);
            return true;
        }
    }
}

// The text namespace that 049's NList imports; nothing names its font style, so the type stays empty.
namespace Tizen.NUI.Text
{
    public struct FontStyle
    {
    }
}
