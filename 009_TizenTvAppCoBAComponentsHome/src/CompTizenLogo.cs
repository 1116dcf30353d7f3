/*
 * Defines a logo component with one element. Its UI JSON names a TizenLogoView and uses the logo
 * image from ResourceTab as the unfocused icon. No control or cache is created, so the component
 * has no child list.
 */
using Tizen.Applications.Notifications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using ComponentCache = Tizen.TV.Service.CoBA.Core.ComponentCache;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompTizenLogoElement : Element
    {
        public CompTizenLogoElement(Entity parent, string json = null) : base(parent, json)
        {
        }
        public override void Update()
        {
            // The JsonMapPair is disposed once it has been serialized, and only the resulting
            // string is kept in UIJson.
            JsonMapPair jsonMapPair = new JsonMapPair();

            jsonMapPair.Add("unfocused_icon", ResourceTab.Image(ResourceTab.ImageType.TizenLogo));
            jsonMapPair.Add("type", "TizenLogoView");

            UIJson = jsonMapPair.ToJsonString();
            jsonMapPair.Dispose();
        }
    }

    public class CompTizenLogo : Component
    {
        public static readonly string CLASS_ID = "d/tizenlogo";

        public CompTizenLogo(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The single element also serves as the current element.
            Elements = new Element[] { new CompTizenLogoElement(this) };
            CurrentElement = Elements[0];
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompTizenLogo(parent, instanceId);
        }
    }
}
