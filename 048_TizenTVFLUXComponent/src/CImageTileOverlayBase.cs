/*
 * Lays out the overlay tile with MainImage at 1-2 and AdditionalArea at 1-3, its bottom padding
 * lowered from 1 to 0. It also registers named slots at 1-3-1 to 1-3-3 for the check box, info
 * tray and AdditionalInfo2.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component
{
    public class CImageTileOverlayBase : ImageTilePreset
    {
        public CImageTileOverlayBase()
        {
            AddToElementTree("1-2", MainImage, "MainImage");

            AdditionalArea.LayoutParam.Padding.Bottom = 0;

            AddToElementTree("1-3", AdditionalArea, ADDITIONALAREA);
            AddToElementTree("1-3-1", null, CHECKBOX);
            AddToElementTree("1-3-2", null, INFOTRAY);
            AddToElementTree("1-3-2", null, "AdditionalInfo1");
            AddToElementTree("1-3-3", null, "AdditionalInfo2");
        }
    }
}
