// Stand-in for the TV platform's Tizen.TV.Application.Window.Wind: a plain extra window of the window manager
// (used as a backdrop below an application window). Its title, alpha, rotation handling, parent and visibility
// are kept as set; nothing is drawn here.
namespace Tizen.TV.Application.Window
{
    public enum WindType
    {
        WindTypeNormal,
    }

    public class Wind
    {
        private Wind(WindType type)
        {
            Type = type;
        }

        public static Wind Instance(WindType type) => new Wind(type);

        internal WindType Type { get; }
        internal string Title { get; private set; } = string.Empty;
        internal bool Alpha { get; private set; } = true;
        internal bool IgnoreRotTransform { get; private set; }
        internal int ParentBelow { get; private set; }
        internal bool Visible { get; private set; } = true;

        public void SetIgnoreRotTransform(bool ignore) => IgnoreRotTransform = ignore;

        public void SetWindTitle(string title) => Title = title ?? string.Empty;

        public void SetWindAlpha(bool alpha) => Alpha = alpha;

        public void SetWindParentBelow(int windowId) => ParentBelow = windowId;

        public void HideWind() => Visible = false;
    }
}
