/*
 * An image visual for a tile focus glow whose resource is picked from the owning UIPlate's pixel
 * corner radius. It is sized relative to its owner. UpdateResource does nothing without a UIPlate
 * owner with a radius, and reloads only when the radius changes. It starts as NaN, which never
 * compares equal, so the first call with a radius always loads.
 */
using System.Text;
using Tizen.NUI;
using Tizen.NUI.Visuals;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    internal class TextTileFocusImage : ImageVisual
    {
        float pixelRadius = float.NaN;

        public TextTileFocusImage()
        {
            WidthPolicy = VisualTransformPolicyType.Relative;
            HeightPolicy = VisualTransformPolicyType.Relative;

            UpdateResource();
        }

        public void UpdateResource()
        {
            UIPlate uiPlate = GetOwner() as UIPlate;
            if (uiPlate != null && uiPlate.PixelCornerRadius != null)
            {
                if (pixelRadius == uiPlate.PixelCornerRadius.X)
                    return;

                StringBuilder sb = new StringBuilder();
                pixelRadius = uiPlate.PixelCornerRadius.X;
                // The radius is truncated to int in the file name.
                sb.AppendFormat("i_focus_strokeglow/i_focus_strokeglow_tile_bg_{0}px.9.webp", (int)pixelRadius);
                ResourceUrl = ResourceUtility.GetCommonResourcePath(sb.ToString());
            }
        }
    }
}
