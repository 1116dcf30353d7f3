/*
 * Builds the ad layer element's UI JSON on each Update call. The result is a one-key map whose
 * "title" is "Ad".
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompAdLayerElement : Element
    {
        public CompAdLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            JsonMapPair dic = new JsonMapPair();
            dic.Add("title", "Ad");
            UIJson = dic.ToJsonString();

			// The map is released only after serialization, because UIJson already holds the
			// resulting string.
			dic.Dispose();
        }
    }
}
