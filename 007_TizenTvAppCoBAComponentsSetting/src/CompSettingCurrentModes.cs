using Tizen.TV.System.Avoc;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    // The current value of each picture/sound accelerator, read from the AV output control; the library's number is
    // the component's own mode value (the components set them the same way).
    public sealed partial class CompSettingColorTone
    {
        private ColorToneMode CurrentColorTone()
        {
            Avocd.AvocGetColorToneMode(out int mode, LibavocEnum.AvocSaveTypee.User);
            return (ColorToneMode)mode;
        }
    }

    public sealed partial class CompSettingAudioFormat
    {
        private AudioFormatMode CurrentAudioFormat()
        {
            LibavocAuto.AvocGetAudioFormat(out int format);
            return (AudioFormatMode)format;
        }
    }

    public sealed partial class CompSettingAutoMotion
    {
        private AutoMotionMode CurrentAutoMotion()
        {
            if (Avocd.AvocGetAutoMotionPlus(out int motion, LibavocEnum.AvocSaveTypee.User) != LibavocEnum.AvocErrore.OK)
            {
                return AutoMotionMode.INVALID;
            }
            return (AutoMotionMode)motion;
        }
    }

    public sealed partial class CompSettingColorSpace
    {
        private ColorSpaceMode CurrentColorSpace()
        {
            if (Avocd.AvocGetColorSpace(out int space, LibavocEnum.AvocSaveTypee.PICTURE_AV) != LibavocEnum.AvocErrore.OK)
            {
                return ColorSpaceMode.INVALID;
            }
            return (ColorSpaceMode)space;
        }
    }

    public sealed partial class CompSettingContrastEnhancer
    {
        private ContrastEnhancerMode CurrentContrastEnhancer()
        {
            if (Avocd.AvocGetDynamicContrast(out int contrast, LibavocEnum.AvocSaveTypee.User) != LibavocEnum.AvocErrore.OK)
            {
                return ContrastEnhancerMode.INVALID;
            }
            return (ContrastEnhancerMode)contrast;
        }
    }
}
