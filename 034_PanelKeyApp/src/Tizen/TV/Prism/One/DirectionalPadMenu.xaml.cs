/*
 * Builds the layout on the given layer by loading the compiled XAML first, then running the
 * property and app-logic hooks, then updating the layout.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.Binding;
using Tizen.NUI.Xaml;

namespace Tizen.TV.Prism.One
{
    public partial class DirectionalPadMenu : RootLayout
    {
        public DirectionalPadMenu(Tizen.NUI.Layer parent, LayoutTypes type, bool enableDefaultBackground) :base(parent, type, enableDefaultBackground)
        {
            InitializeComponent();
            SetProperties();
            InitializeAppLogic();
            UpdateLayout();
        }
    }
}
