// Stand-in for the toolkit's XAML runtime (Tizen.NUI.Xaml, Tizen.NUI.EXaml and the XAML parts of
// Tizen.NUI.Binding): the attributes and service-provider types that compiled XAML code uses, and the
// plainest loader (LoadFromXaml) that builds the views a .xaml names, sets their attributes and
// property elements, passes x:Arguments to constructors, runs markup extensions and fills x:Name fields. A namespace
// resolver can be filled by a collection initializer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Binding.Internals;

namespace Tizen.NUI.Binding
{
    /// <summary>Turns XAML attribute text into a value.</summary>
    public abstract class TypeConverter
    {
        public virtual object ConvertFromInvariantString(string value) => throw new NotSupportedException();
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class TypeConverterAttribute : Attribute
    {
        internal Type ConverterType { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name { get; }
    }

    public interface IDataTemplate
    {
        Func<object> LoadTemplate { get; set; }
    }

    public class ResourceDictionary : Dictionary<string, object>
    {
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
    }
}

namespace Tizen.NUI.Xaml
{
    public enum XamlCompilationOptions { Skip = 1 << 0, Compile = 1 << 1 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
        public string FilePath { get; }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IMarkupExtension<out T> : IMarkupExtension
    {
        new T ProvideValue(IServiceProvider serviceProvider);
    }

    public interface IProvideValueTarget
    {
        object TargetObject { get; }
        object TargetProperty { get; }
    }

    public interface IReferenceProvider
    {
        object FindByName(string name);
    }

    public interface IRootObjectProvider
    {
        object RootObject { get; }
    }

    public interface IXamlTypeResolver
    {
        Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null);
        bool TryResolve(string qualifiedTypeName, out Type type);
    }

    public interface IXmlLineInfoProvider
    {
        IXmlLineInfo XmlLineInfo { get; }
    }

    public class XamlServiceProvider : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public XamlServiceProvider() { }

        public void Add(Type type, object service) => services[type] = service;

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out object s) ? s : null;
    }

    public class SimpleValueTargetProvider : IProvideValueTarget, IReferenceProvider
    {
        private readonly object[] objectAndParents;

        public SimpleValueTargetProvider(object[] objectAndParents, object targetProperty)
        {
            this.objectAndParents = objectAndParents ?? new object[0];
            TargetProperty = targetProperty;
        }

        public object TargetObject => objectAndParents.Length > 0 ? objectAndParents[0] : null;
        public object TargetProperty { get; }

        public object FindByName(string name)
        {
            foreach (var o in objectAndParents)
            {
                if (o is BindableObject b && NameScope.GetNameScope(b) is INameScope scope && scope.FindByName(name) is object found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class XmlNamespaceResolver : IXmlNamespaceResolver, IEnumerable
    {
        private readonly Dictionary<string, string> namespaces = new Dictionary<string, string>();

        public void Add(string prefix, string ns) => namespaces[prefix ?? ""] = ns;

        public IDictionary<string, string> GetNamespacesInScope(XmlNamespaceScope scope) => new Dictionary<string, string>(namespaces);

        public string LookupNamespace(string prefix) => namespaces.TryGetValue(prefix ?? "", out string ns) ? ns : null;

        public string LookupPrefix(string namespaceName) => namespaces.FirstOrDefault(p => p.Value == namespaceName).Key;

        IEnumerator IEnumerable.GetEnumerator() => GetNamespacesInScope(System.Xml.XmlNamespaceScope.All).GetEnumerator();
    }

    public class XamlTypeResolver : IXamlTypeResolver
    {
        private readonly IXmlNamespaceResolver namespaceResolver;
        private readonly Assembly currentAssembly;

        public XamlTypeResolver(IXmlNamespaceResolver namespaceResolver, Assembly currentAssembly)
        {
            this.namespaceResolver = namespaceResolver;
            this.currentAssembly = currentAssembly;
        }

        public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null)
            => TryResolve(qualifiedTypeName, out Type t) ? t : throw new XamlParseException($"Type {qualifiedTypeName} not found");

        public bool TryResolve(string qualifiedTypeName, out Type type)
        {
            int colon = qualifiedTypeName.IndexOf(':');
            string prefix = colon < 0 ? "" : qualifiedTypeName.Substring(0, colon);
            string name = colon < 0 ? qualifiedTypeName : qualifiedTypeName.Substring(colon + 1);
            type = XamlLoader.ResolveType(namespaceResolver.LookupNamespace(prefix) ?? "", name, currentAssembly);
            return type != null;
        }
    }

    public class XmlLineInfo : IXmlLineInfo
    {
        public XmlLineInfo() { }
        public XmlLineInfo(int linenumber, int lineposition) { LineNumber = linenumber; LinePosition = lineposition; HasLineInfo = true; }
        public bool HasLineInfo { get; }
        public int LineNumber { get; }
        public int LinePosition { get; }
        bool IXmlLineInfo.HasLineInfo() => HasLineInfo;
    }

    public class XmlLineInfoProvider : IXmlLineInfoProvider
    {
        public XmlLineInfoProvider(IXmlLineInfo xmlLineInfo) { XmlLineInfo = xmlLineInfo; }
        public IXmlLineInfo XmlLineInfo { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
        public XamlParseException(string message, IXmlLineInfo lineInfo) : base(lineInfo != null && lineInfo.HasLineInfo() ? $"Position {lineInfo.LineNumber}:{lineInfo.LinePosition}. {message}" : message) { }
    }

    public static class Extensions
    {
        /// <summary>Builds the .xaml whose x:Class is callingType (an embedded resource, or a file beside the program) into view.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            string xaml = XamlLoader.FindXaml(callingType) ?? throw new XamlParseException($"No XAML found for {callingType.FullName}");
            XamlLoader.Load(view, xaml, callingType.Assembly);
            return view;
        }
    }

    internal static class XamlLoader
    {
        internal const string XamlNs = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal const string XamlNs2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string NuiNs = "http://tizen.org/Tizen.NUI/2018/XAML";

        internal static string FindXaml(Type type)
        {
            var sources = new List<Func<IEnumerable<string>>>
            {
                () => type.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)).Select(n =>
                {
                    using (var reader = new StreamReader(type.Assembly.GetManifestResourceStream(n)))
                    {
                        return reader.ReadToEnd();
                    }
                }),
                () => Directory.EnumerateFiles(AppContext.BaseDirectory, "*.xaml", SearchOption.AllDirectories).Select(File.ReadAllText),
            };
            foreach (var source in sources)
            {
                foreach (string text in source())
                {
                    try
                    {
                        var root = XDocument.Parse(text).Root;
                        if ((string)root.Attribute(XName.Get("Class", XamlNs)) == type.FullName || (string)root.Attribute(XName.Get("Class", XamlNs2006)) == type.FullName)
                        {
                            return text;
                        }
                    }
                    catch (XmlException)
                    {
                    }
                }
            }
            return null;
        }

        internal static void Load(object root, string xaml, Assembly assembly)
        {
            var doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            var context = new Context { Root = root, Assembly = assembly, Scope = new NameScope() };
            if (root is BindableObject bindable)
            {
                NameScope.SetNameScope(bindable, context.Scope);
            }
            Fill(root, doc.Root, context);
        }

        private class Context
        {
            public object Root;
            public Assembly Assembly;
            public INameScope Scope;
        }

        internal static Type ResolveType(string ns, string name, Assembly current)
        {
            if (ns == XamlNs || ns == XamlNs2006)
            {
                switch (name)
                {
                    case "String": return typeof(string);
                    case "Int32": return typeof(int);
                    case "Int64": return typeof(long);
                    case "UInt32": return typeof(uint);
                    case "Single": return typeof(float);
                    case "Double": return typeof(double);
                    case "Boolean": return typeof(bool);
                    case "Object": return typeof(object);
                    case "Char": return typeof(char);
                }
                return null;
            }
            var names = new List<string>();
            if (ns == NuiNs || ns.Length == 0)
            {
                names.AddRange(new[] { "Tizen.NUI", "Tizen.NUI.BaseComponents", "Tizen.NUI.Components", "Tizen.NUI.Binding" }.Select(n => n + "." + name));
            }
            else if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string clr = ns.Substring("clr-namespace:".Length).Split(';')[0];
                names.Add(clr + "." + name);
            }
            var assemblies = new List<Assembly>();
            if (current != null) assemblies.Add(current);
            assemblies.Add(typeof(View).Assembly);
            assemblies.AddRange(NUIApplication.RegisteredAssemblies);
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (string full in names)
            {
                foreach (var a in assemblies.Distinct())
                {
                    Type t = a.GetType(full) ?? a.GetType(full + "Extension");
                    if (t != null)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        private static Type ElementType(XElement e, Context c)
        {
            Type t = ResolveType(e.Name.NamespaceName, e.Name.LocalName, c.Assembly);
            var typeArgCount = ((string)e.Attribute(XName.Get("TypeArguments", XamlNs)))?.Split(',').Length;
            t ??= typeArgCount == null ? null : ResolveType(e.Name.NamespaceName, e.Name.LocalName + "`" + typeArgCount, c.Assembly);
            if (t == null)
            {
                throw new XamlParseException($"Type {e.Name.LocalName} not found in {e.Name.NamespaceName}", e);
            }
            var typeArgs = (string)e.Attribute(XName.Get("TypeArguments", XamlNs));
            if (typeArgs != null && !t.IsConstructedGenericType)
            {
                var args = typeArgs.Split(',').Select(s => ResolveQualified(s.Trim(), e, c)).ToArray();
                var generic = ResolveType(e.Name.NamespaceName, e.Name.LocalName + "`" + args.Length, c.Assembly) ?? t;
                t = generic.MakeGenericType(args);
            }
            return t;
        }

        private static Type ResolveQualified(string qualified, XElement scope, Context c)
        {
            int colon = qualified.IndexOf(':');
            string prefix = colon < 0 ? "" : qualified.Substring(0, colon);
            string name = colon < 0 ? qualified : qualified.Substring(colon + 1);
            XNamespace ns = prefix.Length == 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix);
            return ResolveType(ns?.NamespaceName ?? "", name, c.Assembly) ?? throw new XamlParseException($"Type {qualified} not found", scope);
        }

        /// <summary>Creates the object an element names (with its x:Arguments) and fills it.</summary>
        private static object Create(XElement e, Context c)
        {
            Type type = ElementType(e, c);
            var argsElement = e.Elements().FirstOrDefault(x => x.Name == XName.Get("Arguments", XamlNs));
            object obj;
            bool hasChildren = e.Elements().Any(x => x != argsElement);
            string text = hasChildren ? null : string.Concat(e.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
            if (argsElement != null)
            {
                var args = argsElement.Elements().Select(a => Create(a, c)).ToArray();
                obj = Construct(type, args, e);
            }
            else if (!string.IsNullOrEmpty(text) && !hasChildren)
            {
                obj = ConvertFromString(text, type, null, e);
            }
            else if (type == typeof(string))
            {
                obj = text ?? "";
            }
            else
            {
                obj = Activator.CreateInstance(type);
            }
            Fill(obj, e, c);
            return obj;
        }

        private static object Construct(Type type, object[] args, IXmlLineInfo where)
        {
            foreach (var ctor in type.GetConstructors().Where(k => k.GetParameters().Length == args.Length))
            {
                var ps = ctor.GetParameters();
                var converted = new object[args.Length];
                bool ok = true;
                for (int i = 0; i < args.Length && ok; i++)
                {
                    try
                    {
                        converted[i] = args[i] is string s && ps[i].ParameterType != typeof(string) ? ConvertFromString(s, ps[i].ParameterType, null, where) : args[i];
                        ok = converted[i] == null || ps[i].ParameterType.IsInstanceOfType(converted[i]);
                    }
                    catch (Exception)
                    {
                        ok = false;
                    }
                }
                if (ok)
                {
                    return ctor.Invoke(converted);
                }
            }
            throw new XamlParseException($"No constructor of {type.Name} takes {args.Length} arguments", where);
        }

        /// <summary>Sets an element's attributes on obj, then its property elements and content children.</summary>
        private static void Fill(object obj, XElement e, Context c)
        {
            foreach (var attr in e.Attributes())
            {
                if (attr.IsNamespaceDeclaration)
                {
                    continue;
                }
                if (attr.Name.NamespaceName == XamlNs || attr.Name.NamespaceName == XamlNs2006)
                {
                    if (attr.Name.LocalName == "Name")
                    {
                        RegisterName(attr.Value, obj, c);
                    }
                    continue;
                }
                if (attr.Name.NamespaceName.Length != 0)
                {
                    continue;
                }
                object value = attr.Value;
                if (attr.Value.StartsWith("{", StringComparison.Ordinal) && !attr.Value.StartsWith("{}", StringComparison.Ordinal))
                {
                    value = ProvideMarkup(attr.Value, obj, attr.Name.LocalName, e, c);
                }
                else if (attr.Value.StartsWith("{}", StringComparison.Ordinal))
                {
                    value = attr.Value.Substring(2);
                }
                SetMember(obj, attr.Name.LocalName, value, e);
            }
            foreach (var child in e.Elements())
            {
                if (child.Name == XName.Get("Arguments", XamlNs) || child.Name.NamespaceName == XamlNs && child.Name.LocalName == "Key")
                {
                    continue;
                }
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot > 0)
                {
                    string member = child.Name.LocalName.Substring(dot + 1);
                    var values = child.Elements().Select(x => Create(x, c)).ToList();
                    if (values.Count == 0)
                    {
                        SetMember(obj, member, child.Value.Trim(), child);
                    }
                    else if (values.Count == 1 && !(GetMember(obj, member) is IList list1 && !(values[0] is IList)))
                    {
                        SetMember(obj, member, values[0], child);
                    }
                    else
                    {
                        object target = GetMember(obj, member);
                        if (target == null)
                        {
                            var info = obj.GetType().GetProperty(member);
                            target = Activator.CreateInstance(info.PropertyType);
                            info.SetValue(obj, target);
                        }
                        for (int i = 0; i < values.Count; i++)
                        {
                            AddContent(target, values[i], child.Elements().ElementAt(i));
                        }
                    }
                }
                else
                {
                    AddContent(obj, Create(child, c), child);
                }
            }
        }

        private static void AddContent(object parent, object child, XElement e)
        {
            string key = (string)e.Attribute(XName.Get("Key", XamlNs));
            if (parent is Container container && child is View view)
            {
                container.Add(view);
            }
            else if (key != null && parent is IDictionary dictionary)
            {
                dictionary[key] = child;
            }
            else if (parent is IList list)
            {
                list.Add(child);
            }
            else if (parent.GetType().GetCustomAttribute<ContentPropertyAttribute>() is ContentPropertyAttribute content)
            {
                SetMember(parent, content.Name, child, e);
            }
            else
            {
                var add = parent.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(child));
                if (add == null)
                {
                    throw new XamlParseException($"{parent.GetType().Name} cannot hold a {child?.GetType().Name}", e);
                }
                add.Invoke(parent, new[] { child });
            }
        }

        private static void RegisterName(string name, object obj, Context c)
        {
            if (c.Scope.FindByName(name) == null)
            {
                c.Scope.RegisterName(name, obj);
            }
            if (obj is BaseHandle handle && handle.StyleId == null)
            {
                handle.StyleId = name;
            }
            var field = c.Root.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null && field.FieldType.IsInstanceOfType(obj))
            {
                field.SetValue(c.Root, obj);
            }
        }

        private static object GetMember(object obj, string name)
        {
            var info = obj.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            return info != null && info.CanRead && info.GetIndexParameters().Length == 0 ? info.GetValue(obj) : null;
        }

        private static void SetMember(object obj, string name, object value, IXmlLineInfo where)
        {
            var props = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.Name == name && p.GetIndexParameters().Length == 0).ToList();
            var info = props.FirstOrDefault(p => p.CanWrite && p.DeclaringType == obj.GetType()) ?? props.FirstOrDefault(p => p.CanWrite);
            if (info != null)
            {
                info.SetValue(obj, value is string s && info.PropertyType != typeof(string) && info.PropertyType != typeof(object) ? ConvertFromString(s, info.PropertyType, info, where) : Convert(value, info.PropertyType));
                return;
            }
            var field = obj.GetType().GetField(name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
            if (field?.GetValue(null) is BindableProperty bp && obj is BindableObject bindable)
            {
                bindable.SetValue(bp, value is string s2 && bp.ReturnType != typeof(string) ? ConvertFromString(s2, bp.ReturnType, null, where) : value);
                return;
            }
            var evt = obj.GetType().GetEvent(name);
            if (evt != null)
            {
                return;
            }
            throw new XamlParseException($"{obj.GetType().Name} has no property {name}", where);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            return Animation.Convert(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        internal static object ConvertFromString(string text, Type type, MemberInfo member, IXmlLineInfo where)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            var converterType = member?.GetCustomAttribute<Tizen.NUI.Binding.TypeConverterAttribute>()?.ConverterType
                ?? type.GetCustomAttribute<Tizen.NUI.Binding.TypeConverterAttribute>()?.ConverterType
                ?? Type.GetType(member?.GetCustomAttribute<global::System.ComponentModel.TypeConverterAttribute>()?.ConverterTypeName ?? "")
                ?? Type.GetType(type.GetCustomAttribute<global::System.ComponentModel.TypeConverterAttribute>()?.ConverterTypeName ?? "")
                ?? type.Assembly.GetType(type.FullName + "TypeConverter");
            if (converterType != null)
            {
                object converter = Activator.CreateInstance(converterType);
                if (converter is Tizen.NUI.Binding.TypeConverter nuiConverter)
                {
                    return nuiConverter.ConvertFromInvariantString(text);
                }
                if (converter is global::System.ComponentModel.TypeConverter sysConverter)
                {
                    return sysConverter.ConvertFromInvariantString(text);
                }
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text.Replace('|', ','), true);
            }
            if (type == typeof(bool))
            {
                return bool.Parse(text);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return global::System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Color) && text.StartsWith("#", StringComparison.Ordinal))
            {
                return new Color(text);
            }
            var named = type.GetProperty(text, BindingFlags.Static | BindingFlags.Public);
            if (named != null && type.IsAssignableFrom(named.PropertyType))
            {
                return named.GetValue(null);
            }
            var parse = type.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new[] { typeof(string) }, null);
            if (parse != null)
            {
                return parse.Invoke(null, new object[] { text });
            }
            var parts = text.Split(',').Select(p => p.Trim()).ToArray();
            foreach (var ctor in type.GetConstructors())
            {
                var ps = ctor.GetParameters();
                if (ps.Length >= parts.Length && ps.Skip(parts.Length).All(p => p.IsOptional) && ps.All(p => p.ParameterType.IsPrimitive))
                {
                    return ctor.Invoke(ps.Select((p, i) => i < parts.Length ? global::System.Convert.ChangeType(parts[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray());
                }
            }
            throw new XamlParseException($"Cannot convert \"{text}\" to {type.Name}", where);
        }

        /// <summary>"{prefix:Name A=1, B='x'}": the extension object with its members set, then its value.</summary>
        private static object ProvideMarkup(string text, object target, string property, XElement scope, Context c)
        {
            string body = text.Trim().TrimStart('{').TrimEnd('}').Trim();
            int space = body.IndexOf(' ');
            string typeName = space < 0 ? body : body.Substring(0, space);
            string rest = space < 0 ? "" : body.Substring(space + 1);
            int colon = typeName.IndexOf(':');
            string prefix = colon < 0 ? "" : typeName.Substring(0, colon);
            string name = colon < 0 ? typeName : typeName.Substring(colon + 1);
            string ns = (prefix.Length == 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefix))?.NamespaceName ?? "";
            if (ns == XamlNs || ns == XamlNs2006)
            {
                switch (name)
                {
                    case "Null": return null;
                    case "Type": return ResolveQualified(rest.Trim(), scope, c);
                    case "Static":
                        string member = rest.Trim();
                        int dot = member.LastIndexOf('.');
                        Type owner = ResolveQualified(member.Substring(0, dot), scope, c);
                        string m = member.Substring(dot + 1);
                        return (object)owner.GetField(m)?.GetValue(null) ?? owner.GetProperty(m)?.GetValue(null);
                }
            }
            Type type = ResolveType(ns, name, c.Assembly) ?? throw new XamlParseException($"Markup extension {typeName} not found", scope);
            object ext = Activator.CreateInstance(type);
            foreach (var pair in SplitArguments(rest))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    SetMember(ext, pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim().Trim('\''), scope);
                }
            }
            if (ext is IMarkupExtension markup)
            {
                var services = new XamlServiceProvider();
                var targetProvider = new SimpleValueTargetProvider(new[] { target, c.Root }, property);
                services.Add(typeof(IProvideValueTarget), targetProvider);
                services.Add(typeof(IReferenceProvider), targetProvider);
                services.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(scope));
                return markup.ProvideValue(services);
            }
            return ext;
        }

        private static IEnumerable<string> SplitArguments(string text)
        {
            int depth = 0;
            bool quoted = false;
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '\'') quoted = !quoted;
                else if (!quoted && ch == '{') depth++;
                else if (!quoted && ch == '}') depth--;
                else if (!quoted && depth == 0 && ch == ',')
                {
                    yield return text.Substring(start, i - start);
                    start = i + 1;
                }
            }
            if (start < text.Length)
            {
                yield return text.Substring(start);
            }
        }
    }
}

namespace Tizen.NUI.EXaml
{
    public static class EXamlExtensions
    {
        /// <summary>Loads the XAML of view's class; the path names no separate compiled file here.</summary>
        public static T LoadFromEXamlByRelativePath<T>(this T view, string eXamlPath)
        {
            if (eXamlPath == null)
            {
                return view;
            }
            return Tizen.NUI.Xaml.Extensions.LoadFromXaml(view, view.GetType());
        }

        /// <summary>Forgets the names the XAML registered on view.</summary>
        public static void DisposeXamlElements(this object view)
        {
            if (view is BindableObject bindable)
            {
                NameScope.SetNameScope(bindable, null);
            }
        }
    }
}
