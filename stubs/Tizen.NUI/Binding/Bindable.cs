// Stand-in for the toolkit's bindable objects (Tizen.NUI.Binding): BindableProperty.Create with its
// callbacks, BindableObject.SetValue/GetValue, name scopes, DataTemplate, a view seen as a XAML element (Element, for
// StyleId) and a binding to a property path of the binding context (Binding, SetBinding).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Tizen.NUI.Binding
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        internal ValidateValueDelegate ValidateValue;
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal BindingPropertyChangingDelegate PropertyChanging;
        internal CoerceValueDelegate CoerceValue;
        public CreateDefaultValueDelegate DefaultValueCreator { get; private set; }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
            {
                defaultValue = Activator.CreateInstance(returnType);
            }
            return new BindableProperty
            {
                PropertyName = propertyName,
                ReturnType = returnType,
                DeclaringType = declaringType,
                DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode,
                ValidateValue = validateValue,
                PropertyChanged = propertyChanged,
                PropertyChanging = propertyChanging,
                CoerceValue = coerceValue,
                DefaultValueCreator = defaultValueCreator,
            };
        }

        public override string ToString() => PropertyName;
    }

    /// <summary>An object whose bindable properties hold the values set on it.</summary>
    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal Internals.INameScope NameScope { get; set; }

        private readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        private object bindingContext;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        /// <summary>True while the object is being built from XAML.</summary>
        public bool IsCreateByXaml { get; set; }

        public object BindingContext
        {
            get => bindingContext;
            set
            {
                if (!Equals(bindingContext, value))
                {
                    bindingContext = value;
                    OnBindingContextChanged();
                }
            }
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (values.TryGetValue(property, out object value))
            {
                return value;
            }
            if (property.DefaultValueCreator != null)
            {
                return property.DefaultValueCreator(this);
            }
            return property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }
            if (property.ValidateValue != null && !property.ValidateValue(this, value))
            {
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            }
            if (property.CoerceValue != null)
            {
                value = property.CoerceValue(this, value);
            }
            object old = GetValue(property);
            bool same = Equals(old, value) && values.ContainsKey(property);
            property.PropertyChanging?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
            values[property] = value;
            if (!same)
            {
                property.PropertyChanged?.Invoke(this, old, value);
                OnPropertyChanged(property.PropertyName);
            }
        }

        public void SetBinding(BindableProperty targetProperty, string path)
        {
            var source = BindingContext;
            var info = source?.GetType().GetProperty(path);
            if (info != null)
            {
                SetValue(targetProperty, info.GetValue(source));
            }
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }

    public class DataTemplate : IDataTemplate
    {
        private Func<object> loadTemplate;

        Func<object> IDataTemplate.LoadTemplate { get => loadTemplate; set => loadTemplate = value; }

        public DataTemplate() { }
        public DataTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate; }

        public Type Type { get; }
        public Dictionary<BindableProperty, object> Values { get; } = new Dictionary<BindableProperty, object>();

        public object CreateContent()
        {
            object content = loadTemplate?.Invoke();
            if (content is BindableObject bindable)
            {
                foreach (var pair in Values)
                {
                    bindable.SetValue(pair.Key, pair.Value);
                }
            }
            return content;
        }

        public object CreateContent(object item, BindableObject container)
        {
            object content = CreateContent();
            if (content is BindableObject bindable)
            {
                bindable.BindingContext = item;
            }
            return content;
        }
    }

    public class DataTemplateSelector : DataTemplate
    {
        protected virtual DataTemplate OnSelectTemplate(object item, BindableObject container) => null;
        public DataTemplate SelectTemplate(object item, BindableObject container) => OnSelectTemplate(item, container);
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this BindableObject element, string name)
        {
            for (BindableObject e = element; e != null; e = (e as Tizen.NUI.BaseComponents.View)?.GetParent())
            {
                var scope = Internals.NameScope.GetNameScope(e);
                if (scope != null)
                {
                    object found = scope.FindByName(name);
                    return found is T t ? t : default(T);
                }
            }
            if (element is Tizen.NUI.BaseComponents.View view)
            {
                var child = view.FindChildByName(name);
                if (child is T t)
                {
                    return t;
                }
            }
            return default(T);
        }
    }

    /// <summary>A view seen as a XAML element: its style id is the view's.</summary>
    public class Element
    {
        private readonly BaseHandle handle;

        private Element(BaseHandle handle)
        {
            this.handle = handle;
        }

        public string StyleId
        {
            get => handle.StyleId;
            set => handle.StyleId = value;
        }

        public static explicit operator Element(BaseHandle handle) => new Element(handle);
    }

    /// <summary>A binding to a property (by path) of the binding context.</summary>
    public class Binding
    {
        public Binding(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public static class BindingExtensions
    {
        /// <summary>Sets the property from the binding context's property named by the binding's path.</summary>
        public static void SetBinding(this BindableObject bindable, BindableProperty targetProperty, Binding binding) =>
            bindable.SetBinding(targetProperty, binding.Path);
    }
}

namespace Tizen.NUI.Binding.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public static INameScope GetNameScope(BindableObject bindable) => bindable?.NameScope;

        public static void SetNameScope(BindableObject bindable, INameScope value)
        {
            bindable.NameScope = value;
        }

        object INameScope.FindByName(string name) => names.TryGetValue(name, out object o) ? o : null;

        void INameScope.RegisterName(string name, object scopedElement)
        {
            if (names.ContainsKey(name))
            {
                throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            }
            names[name] = scopedElement;
        }

        void INameScope.UnregisterName(string name) => names.Remove(name);
    }
}
