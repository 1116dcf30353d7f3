/*
 * Describes the row's layout: each Update serializes a UIData whose only set field is an extension
 * object of fixed layout settings, then logs the resulting JSON.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    internal class CompGenreRowElement : Element
    {
        public CompGenreRowElement(Entity parent) : base(parent)
        {
            FSLogger.Info(Const.LOG_TAG + "CompGenreRowElement Constructor");
        }

        public override void Update()
        {
            base.UIJson = UIData();
            FSLogger.Info(Const.LOG_TAG + base.UIJson);
        }

        private string UIData()
        {
            return JsonSerializer.Serialize(GenreRowUIData());
        }

        private UIData GenreRowUIData()
        {
            UIData uiData = new UIData();

            // The settings hide the row title (type none, height 0), scale a focused item by 1.1,
            // and pass padding, gaps and heights as plain integers; layer_focus_type
            // "lastposition" is passed to the UI unchanged.
            uiData.extension = new global::System.Text.Json.Nodes.JsonObject()
                                {
                                    { "title_type", "none" },
                                    { "title_height", 0 },
                                    { "focused_scale", 1.1f },
                                    { "list_left_padding", 9},
                                    { "item_gap", 3 },
                                    { "layer_gap", 3 },
                                    { "content_height", 14 },
                                    { "layer_height", 21 },
                                    { "layer_focus_type", "lastposition" }
                                };

            return uiData;
        }
    }
}
