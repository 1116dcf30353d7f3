/*
 * Builds an image tile whose image sits inside a vertical flex ContentArea. The base constructor
 * creates MainImage and AdditionalArea first. This constructor then registers ContentArea at 1-2,
 * a frame layout at 1-2-1, and those two beneath it. Derived tiles call the protected Create
 * methods to reserve named slots under AdditionalArea, which the base class fills later.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;


using Tizen.TV.UIFW;
using View = Tizen.NUI.BaseComponents.View;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CImageTileBottomBase : ImageTilePreset
    {
        #region variable
        internal bool EnableBottomLine { get; set; } = true;

        #endregion

        #region internal variable

        internal Layout MainImageLayout;
        internal Layout ContentArea = null;
        #endregion

        #region Constructor

        public CImageTileBottomBase () : base()
        {
            FluxLogger.Info(" Start ");

            ContentArea = new Layout(LayoutTypes.FlexV);

            if (ContentArea != null)
            {
                // No spacing is left between stacked children.
                ContentArea.LayoutParam.ItemGap = 0;
            }

            AddToElementTree("1-2", ContentArea);
            AddToElementTree("1-2", ContentArea, "ContentArea");

            MainImageLayout = new Layout(LayoutTypes.Frame);
            MainImageLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            MainImageLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;

            AddToElementTree("1-2-1", MainImageLayout);

            // Replaces the uniform radius set by the base Initialize: only the first two
            // components are rounded, the last two are 0.
            Utility.SetUnitCornerRadius(MainImage, new NUI.Vector4(
                            (float)Utility.GetUnitCornerRadiusSize(Constant.CORNER_RADIUS_DEFAULT_TYPE),
                            (float)Utility.GetUnitCornerRadiusSize(Constant.CORNER_RADIUS_DEFAULT_TYPE),
                            0, 0));

            AddToElementTree("1-2-1-1", MainImage, "MainImage");

            AddToElementTree("1-2-1-2", AdditionalArea, ADDITIONALAREA);

            FluxLogger.Info(" End");
        }
        #endregion



        /// <summary>
        /// Registers only the name, with no element; the base CheckBox getter later reads the index
        /// recorded for it.
        /// </summary>
        protected void CreateCheckBox()
        {
            AddToElementTree("1-2-1-2-1", null, CHECKBOX);
        }

        protected void CreateAdditionalInfo1()
        {
            AddToElementTree("1-2-1-2-2", null, INFOTRAY);
            AddToElementTree("1-2-1-2-2", null, "AdditionalInfo1");
        }

        protected void CreateAdditionalInfo2()
        {
            AddToElementTree("1-2-1-2-3", null, "AdditionalInfo2");
        }

        /// <summary>
        /// Set before registration because the base reads AdditionalInfo3ItemAlign only when it
        /// builds the element.
        /// </summary>
        protected void CreateAdditionalInfo3(bool isAlignedBottomCenter = false)
        {
            AdditionalInfo3ItemAlign = Aligns.BottomLeft;
            AddToElementTree("1-2-1-2-4", null, "AdditionalInfo3");
        }

        protected void CreateAdditionalInfo4()
        {
            AdditionalInfo4ItemAlign = Aligns.BottomRight;
            AddToElementTree("1-2-1-2-5", null, "AdditionalInfo4");
        }

        /// <summary>
        /// Only ContentArea is sized here, unlike the base override, which sizes MainImage and
        /// AdditionalArea directly.
        /// </summary>
        internal override void UpdateLayout(float width, float height)
        {
            ContentArea.SetSizeAndUpdateLayout(width, height);
        }
        /// <summary>
        /// Base teardown runs first, then the layouts owned here are dropped.
        /// </summary>
        internal override void Destroy()
        {
            base.Destroy();
            ContentArea = null;
            MainImageLayout = null;
        }
    }
}
