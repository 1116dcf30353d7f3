/*
 * Builds a XAML-defined signage control menu on a RootLayout: the constructor runs its setup steps
 * in a fixed order, and explicit disposal tears the XAML content down.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Prism.One
{
	[global::Tizen.NUI.Xaml.XamlCompilationAttribute(global::Tizen.NUI.Xaml.XamlCompilationOptions.Compile)]
	public partial class ControlMenuForSignage : RootLayout
	{
		public ControlMenuForSignage(Layer parent, LayoutTypes type, bool enableDefaultBackground) : base(parent, type, enableDefaultBackground)
		{
			InitializeComponent();
			SetProperties();
			InitializeAppLogic();

			// Runs last, after the markup and app logic are in place.
			UpdateLayout();
		}

		protected virtual void InitializeAppLogic()
		{
		}

		private void SetProperties()
		{
		}

		protected override void Dispose(DisposeTypes type)
		{
			if (Disposed)
			{
				return;
			}

			// XAML content is released only on explicit disposal, and base disposal runs in either
			// case.
			if (type == DisposeTypes.Explicit)
			{
				ExitXaml();
			}
			base.Dispose(type);
		}
	}
}
