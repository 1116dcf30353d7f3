/*
 * Builds the UI JSON for the accessibility menu entry. Each Update creates an object typed as a
 * second-depth option, titled with the localized accessibility caption, and stores its text in
 * UIJson.
 */
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.GameBar;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class AccessibilityMenuElement : Element
    {
        public AccessibilityMenuElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            var body = new JsonObject
            {
                {"type", "SecondDepthOption" },
                {"title", ResourceCaption.Text(ResourceCaption.TextType.ACCESSIBILITY) },
            };

            UIJson = body.ToString();
        }
    }
}
