/*
 * Marks the title-value tile as an accessibility view plugin before building its base view.
 */
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.App.Menu
{
    class VPAccessibilityTitleValueTile : VPTitleValueTile
    {
        protected override void CreateView()
        {
            AccessibilityViewPlugin = true;
            base.CreateView();
        }
    }
}
