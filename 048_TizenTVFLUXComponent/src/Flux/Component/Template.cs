using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A page template: a root layout on the given layer holding named areas (HEAD, BODY, FOOT) laid
    /// out from top to bottom; items are added into an area by name.</summary>
    public class Template : IDisposable
    {
        private readonly RootLayout rootLayout;
        private readonly global::System.Collections.Generic.Dictionary<string, Layout> areas = new global::System.Collections.Generic.Dictionary<string, Layout>();

        public Template(Layer layer, string templateName)
        {
            Name = templateName;
            rootLayout = new RootLayout { Name = templateName };
            rootLayout.LayoutType = LayoutTypes.LinearVertical;
            foreach (string area in new[] { "HEAD", "BODY", "FOOT" })
            {
                var layout = new Layout(LayoutTypes.LinearVertical) { Name = area };
                areas[area] = layout;
                rootLayout.Add(layout);
            }
            layer?.Add(rootLayout);
        }

        public string Name { get; }

        /// <summary>The root layout ("RootLayout") or an area layout by name; null for an unknown name.</summary>
        public Layout GetAreaLayout(string name)
        {
            if (name == "RootLayout")
            {
                return rootLayout;
            }
            return name != null && areas.TryGetValue(name, out Layout layout) ? layout : null;
        }

        public void AddItem(string area, View item)
        {
            GetAreaLayout(area)?.Add(item);
        }

        public void Update()
        {
            UpdateLayout();
        }

        public void UpdateLayout()
        {
            foreach (Layout layout in areas.Values)
            {
                layout.UpdateLayout();
            }
            rootLayout.UpdateLayout();
        }

        public void Dispose()
        {
            rootLayout.GetParent()?.Remove(rootLayout);
            rootLayout.Dispose();
        }
    }
}
