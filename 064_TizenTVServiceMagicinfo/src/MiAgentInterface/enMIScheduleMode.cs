namespace Tizen.TV.Service.Magicinfo.MiAgentInterface
{
    /// <summary>
    /// Values are positional from 0, so inserting or reordering shifts every later number;
    /// MI_SCH_MODE_MAX lands at 17.
    /// </summary>
    public enum enMIScheduleMode
    {
        MI_SCH_MODE_MIN,
        MI_SCH_MODE_NETWORK,
        MI_SCH_MODE_LOCAL,
        MI_SCH_MODE_INTERNAL_AUTOPLAY, /* Internal Storage Autoplay */
        MI_SCH_MODE_USB_AUTOPLAY,
        MI_SCH_DCM_DEPLOY_TO_INTERNAL,
        MI_SCH_DCM_DEPLOY_TO_USB,
        MI_SCH_MODE_TEMPLATE, /* Schedule is for Template */
        MI_SCH_MODE_BROCHURE, /* Schedule is for Brochure*/
        MI_SCH_SELECT_PLAY, /* Schedule is for only Select play */
        MI_SCH_DIRECT_PLAY, /* Schedule is for Direct Play Picture Frame */
        MI_SCH_ONTIMER_SELECT_PLAY,
        MI_SCH_MODE_BROCHURE_PLAY, /* Schedule is for Brochure with Play All */
        MI_SCH_MODE_BROCHURE_SLIDESHOW, /* Schedule is for Brochure with SildeShow */
        MI_SCH_MULTI_CH_MODE_INTERNAL, /* To play multiple channel in Internal */
        MI_SCH_MULTI_CH_MODE_USB, /* To play multiple channel in USB */
        MI_SCH_MODE_MAGICINFOSLIDE_AUTOPLAY, /* Schedule is for external storage Autoplay magicinfo slide */
        MI_SCH_MODE_MAX
    }
}
