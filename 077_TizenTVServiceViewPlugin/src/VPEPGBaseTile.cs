using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// EPG tile 的 View Plugin 的 Base 클래스이다.
    /// </summary>
    internal abstract class VPEPGBaseTile : ViewPluginBase
    {
        protected EPGTileCard card = null;

        /// <summary>
        /// The classId passed by Alloc determines ClassID, which is used in logging and
        /// registration.
        /// </summary>
        public VPEPGBaseTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + "VPEPGBaseTile constructor");
        }

        /// <summary>
        /// 개별 뷰플러그인들은 Create 함수를 구현한다.
        /// </summary>
        /// <param name="myFluxView"> Base Component 을 상속하고 있는 FluxView 의 포인터이며, 내용물을 그리는 데 사용되는 객체이다. </param>
        /// <param name="entity"> Component Layer 에서 사용되는 객체이며, Card 에 현재 unit 의 UIJSON 정보를 전달한다. </param>
        public override void Create(FluxView myFluxView, Entity entity)
        {
            FSLogger.InfoC(Const.LOG_TAG + "Create: %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);

            base.Create(myFluxView, entity);

            // The card must exist before UpdateView, because UpdateCard skips all field updates
            // when card is null.
            CreateCard();

            UpdateView(entity);

            // Touch and tap are disabled on the card itself, so input goes through the plugin's
            // own selection handling rather than through the card.
            if (card)
            {
                card.InputEnabler["Touch"] = false;
                card.InputEnabler["Tap"] = false;
                MyFluxView.Add(card);
            }
        }

        /// <summary>
        /// Missing JSON keys produce null values; "genre_id" is read for every tile type, but only
        /// genre tiles use it.
        /// </summary>
        protected virtual void UpdateCard(JsonObject uiJson)
        {
            if (card)
            {
                FSLogger.Info(Const.LOG_TAG + $"JObject={uiJson}");

                card.MainText = uiJson["title"]?.ToString();
                card.ImageUrl = uiJson["focused_bg_icon"]?.ToString();
                card.GenreId = uiJson["genre_id"]?.ToString();

                // update the view
                card.UnitSize = UnfocusedUnitSize();
                card.UpdateLayout();
            }
        }

        /// <summary>
        /// 개별 뷰플러그인들은 Destroy 함수를 구현해야한다.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Info(Const.LOG_TAG + "Destroy " + ClassID + " - " + InstanceID);
            DestroyCard();

            base.Destroy();
        }

        protected virtual void DestroyCard()
        {
            if (card)
            {
                FSLogger.Info(Const.LOG_TAG + $"DestroyCard {card}");
                // The card is unparented before disposal so that the FluxView does not keep a
                // reference to a disposed view.
                card.Unparent();
                card.Dispose();
                card = null;
            }
        }

        /// <summary>
        /// 개별 뷰플러그인들은 Update 함수를 구현해야한다.
        /// </summary>
        /// <param name="entity"> Component Layer 에서 사용되는 객체이며, Card 에 현재 unit 의 UIJSON 정보를 전달한다. </param>
        public override void Update(Entity entity)
        {
            FSLogger.InfoC(Const.LOG_TAG + "Update %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06);

            base.Update(entity);

            UpdateView(entity);
        }

        /// <summary>
        /// The view size is set even when there is no UIJson, so an empty entity still occupies the
        /// tile's slot.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            this.MyFluxView.UnitSize = UnfocusedUnitSize();

            var uiJsonStr = entity?.CurrentElement?.UIJson;
            if (!string.IsNullOrEmpty(uiJsonStr))
            {
                // JsonNode.Parse throws on malformed JSON, and AsObject throws if the root is not
                // an object; neither is caught here.
                JsonNode jsonNode = JsonNode.Parse(uiJsonStr);
                if (jsonNode != null)
                {
                    JsonObject jsonObj = jsonNode.AsObject();
                    UpdateCard(jsonObj);
                }
            }
        }

        protected abstract void CreateCard();
    }
}
