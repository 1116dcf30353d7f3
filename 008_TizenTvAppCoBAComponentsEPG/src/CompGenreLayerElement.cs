/*
 * Gives the genre layer a fixed UI description: each Update serializes a UIData with type
 * ContentLayer and a fixed title, leaving the other string fields null and index 0 in the JSON.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class CompGenreLayerElement : Element
    {
        public CompGenreLayerElement(Entity parent) : base(parent)
        {
            FSLogger.Info(Const.LOG_TAG + "CompGenreLayerElement Constructor");
        }

        public override void Update()
        {
            base.UIJson = UIData();
        }

        private string UIData()
        {
            return JsonSerializer.Serialize(GenreLayerUIData());
        }

        private UIData GenreLayerUIData()
        {
            UIData uiData = new UIData();

            uiData.type = "ContentLayer";
            uiData.title = "EPG Genre Layer";
            return uiData;
        }
    }
}
