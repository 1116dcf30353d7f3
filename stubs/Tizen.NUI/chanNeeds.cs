// Stand-in additions for the toolkit's XAML and binding layer as the channel apps' generated layouts (003) use it:
// Tizen.NUI.Binding.Element (the element a generated layout casts its views to, for StyleId), Binding (a binding
// to a property path of the binding context) and a namespace resolver filled by a collection initializer; the
// visual factory; the window's focus: the window gains the focus once the app has resumed (the toolkit
// gives it then), so Window.FocusChanged reports FocusGained on the loop's next turn after OnResume, and loses it
// when it is hidden or lowered (before the app's pause).
using System.Collections;
using System.Collections.Generic;

namespace Tizen.NUI.Binding
{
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

namespace Tizen.NUI.Xaml
{
    public partial class XmlNamespaceResolver : IEnumerable
    {
        IEnumerator IEnumerable.GetEnumerator() => GetNamespacesInScope(System.Xml.XmlNamespaceScope.All).GetEnumerator();
    }
}

namespace Tizen.NUI
{
    /// <summary>The toolkit's visual factory: an app may ask for the shaders to be compiled ahead (nothing to compile here).</summary>
    public class VisualFactory
    {
        public static VisualFactory Instance { get; } = new VisualFactory();

        public bool PreCompiledShaderUsed { get; private set; }

        public void UsePreCompiledShader() => PreCompiledShaderUsed = true;
    }
}

namespace Tizen.NUI
{
    public partial class Window
    {
        private bool hasFocus;

        /// <summary>The window gains (or loses) the input focus: FocusChanged is raised when that changes it.</summary>
        internal void SetFocus(bool gained)
        {
            if (hasFocus != gained)
            {
                hasFocus = gained;
                FocusChanged?.Invoke(this, new FocusChangedEventArgs { FocusGained = gained });
            }
        }
    }

    public partial class NUIApplication
    {
        protected override void OnHostResumed() => Tizen.Applications.HostLoop.Post(() => Window.Instance.SetFocus(true));
    }
}
