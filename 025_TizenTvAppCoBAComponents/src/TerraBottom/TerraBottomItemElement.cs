/*
 * Renders one bottom bar button as JSON of type ButtonPreview. It reads the owning
 * CompTerraBottomItem's instance ID to pick an icon and label text.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using BPI = Tizen.TV.Service.CoBA.BPI;
using ResourceDHCategory = Tizen.Tv.App.CoBA.Components.Home.ResourceDHCategory;

namespace Tizen.Tv.App.CoBA.Components.TerraBottom
{
    public class TerraBottomItemElement : BPI.Element
    {
        public TerraBottomItemElement(BPI.Entity parent)
            : base(parent, null)
        {
        }

        ~TerraBottomItemElement()
        {
        }

        public override void Update()
        {
            var item = Parent as CompTerraBottomItem;
            // If the owner is not a CompTerraBottomItem, UIJson keeps its previous value.
            if (item == null)
            {
                FSLogger.ErrorC("Parent is null");
                return;
            }

            var uiMap = new Dictionary<string, object>
            {
                {"type", "ButtonPreview"}
            };

            // Stays empty for any ID other than "UP", so such buttons get an empty btn_text and no
            // focused_icon.
            var text = "";
            switch (item.InstanceID)
            {
                case "UP":
                    {
                        // Lite systems get the .webp icon and others the .svg one; a lite device,
                        // for example, asks for home_i_icon_arrow_up.webp.
                        uiMap.Add("focused_icon", ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_arrow_up." + (FSSystemProperty.IsTizenLite ? "webp" : "svg")));

                        // Text comes from Home.ResourceDHCategory, which Factory prepares after
                        // loading the shared assemblies.
                        text = ResourceDHCategory.Text(ResourceDHCategory.TextType.Users_Content_kws);
                        break;
                    }
                default:
                    break;
            }

            var extensionMap = new Dictionary<string, object>
            {
                {"btn_text", text},
            };
            uiMap.Add("extension", extensionMap);

            UIJson = JsonMap.Serialize(uiMap);
        }
    }
}
