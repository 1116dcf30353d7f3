/*
 * Marks the title tile as an accessibility view plugin before building its base view.
 */
using Tizen.TV.UIFW.UIConfig;
namespace Tizen.TV.App.Menu
{
    class VPAccessibilityTitleTile : VPTitleTile
    {
        protected override void CreateView()
        {
            AccessibilityViewPlugin = true;
            base.CreateView();
        }
    }
}
