namespace Com.Quavilor.TV.NotificationApp.Models
{
    /// <summary>
    /// Layout of a banner, worked out by NotificationInfo.BannerType: Undefined until worked out, then
    /// Basic (title, text, buttons), Progress (with a progress bar), ImageOnly (one image) or Rich (with
    /// pair or addition content).
    /// </summary>
    public enum BannerViewType
    {
        Undefined = -1,
        Basic = 0,
        Progress,
        ImageOnly,
        Rich,
    }
}
