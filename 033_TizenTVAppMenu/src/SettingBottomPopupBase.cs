/*
 * Base for settings widgets that show a bottom popup. Show adds a dynamic layout to widgetLayout,
 * as wide as attributes.Width, wrapping its content's height and aligned to the middle. Hide
 * disposes whatever popup a subclass assigned, then that layout, before the base class hides.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class SettingBottomPopupBase : WidgetBase
    {
        protected Layout popupLayout;
        protected SettingPopupBottom popup;
        protected int focusedButtonIndex = 0;

        public override void Show()
        {
            base.Show();

            popupLayout = new Layout(LayoutTypes.Dynamic);
            popupLayout.UnitSizeWidth = attributes.Width;
            popupLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            popupLayout.LayoutParam.Align = Aligns.Middle;
            widgetLayout.Add(popupLayout);
            widgetLayout.UpdateLayout();
        }

        public override void Hide()
        {
            EraseUtil.DisposeAndEraseComponent<SettingPopupBottom>(ref popup);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref popupLayout);

            base.Hide();
        }
    }
}
