namespace VirtualRemoteControl.Core.Shared
{
    /// <summary>
    /// Remote model, read as a number from the device's feature settings. The range
    /// SAMRT_CONTROL..SPS_ST_BAIKAL is the valid feature value range, so its order is fixed;
    /// the product model names follow it.
    /// </summary>
    public enum SmartControlType
    {
        SAMRT_CONTROL = 0,
        SAMRT_CONTROL_WITH_VOICE,
        SAMRT_CONTROL_WITH_KEYBOARD_L,
        SAMRT_CONTROL_WITH_KEYBOARD_R,
        SAMRT_CONTROL_WITH_MOTION,
        TIZEN_TV_SMART_CONTROL_1,
        TIZEN_TV_SMART_CONTROL_2,
        TIZEN_TV_SMART_CONTROL_3,
        SAMRT_CONTROL_WITH_VOICE_AND_D_PAD,
        TIZEN_BOARD,
        SPS_IMDQ,
        SPS_TOBE,
        SPS_BAIKAL,
        SPS_HAYDEN,
        SPS_ST_TOBE,
        SAMRT_CONTROL_FREE_STYLE,
        SPS_ST_BAIKAL,

        Note10,
        T20PlusXPlus,
        NeoFramePlusXPlus,
        T21Plus,
        NMuRiver418K,
        FHlmLtv151DA,
        FHlmLtv151DB,
        FHlmLtv151DE,
        FHlmLed151DA,
        FHlmLed151DB,
        FHlmLed418K,
        FHlmLed418KM,
        FHlmLed418KS,
        FHlmLed490M,
        FHlmLed540M,
        FHlmLtv490M,
        FHlmLtv550M,
        FGdYol35NMu,
        FGdYol35Nnmu,
    }
}
