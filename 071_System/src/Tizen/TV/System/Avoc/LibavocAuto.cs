using System;

namespace Tizen.TV.System.Avoc
{
    /// <summary>The digital audio output format of the AV output control (the caller's own enum; its number is the library's value).</summary>
    public static class LibavocAuto
    {
        public static LibavocEnum.AvocErrore AvocCheckAudioFormat(Enum format)
        {
            return (LibavocEnum.AvocErrore)Interop.Avocd.avoc_check_audio_format((LibavocEnum.AvocAudioFormate)Convert.ToInt32(format));
        }

        public static LibavocEnum.AvocErrore AvocSetAudioFormat(Enum format)
        {
            return (LibavocEnum.AvocErrore)Interop.Avocd.avoc_set_audio_format((LibavocEnum.AvocAudioFormate)Convert.ToInt32(format));
        }

        public static LibavocEnum.AvocErrore AvocGetAudioFormat(out int format)
        {
            LibavocEnum.AvocErrore ret = (LibavocEnum.AvocErrore)Interop.Avocd.avoc_get_audio_format(out LibavocEnum.AvocAudioFormate value);
            format = (int)value;
            return ret;
        }
    }
}
