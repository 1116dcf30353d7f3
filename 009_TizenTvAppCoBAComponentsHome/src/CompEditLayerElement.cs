/*
 * Builds the edit layer element's UI JSON on each Update call. The result is a one-key map whose
 * "title" is "Edit".
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompEditLayerElement : Element
    {
        public CompEditLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            JsonMapPair dic = new JsonMapPair();
            dic.Add("title", "Edit");
            UIJson = dic.ToJsonString();

			// The map is released only after serialization, because UIJson already holds the
			// resulting string.
			dic.Dispose();
        }
    }
}
