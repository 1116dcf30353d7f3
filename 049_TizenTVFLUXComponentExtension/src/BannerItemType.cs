/*
 * Names the four kinds of banner item.
 */
namespace Tizen.TV.FLUX.Component.Extension
{
    public enum BannerItemType
    {
        BannerItem,
        ButtonBannerItem,
        FullBannerItem,
        GalleryBannerItem,
    }
}
