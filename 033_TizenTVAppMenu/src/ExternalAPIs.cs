/*
 * Thin wrappers over the Avoc audio service that read and write the sound balance and 7-band
 * equalizer values, all with the user save type. Each one logs the value with the raw result and
 * returns true only when the service reports AVOC_ERROR_NONE.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Avoc;

namespace Tizen.TV.App.Menu
{
    public static class ExternalAPIs
    {
        /// <summary>
        /// nValue is assigned by the service call even when it fails, so callers should check the
        /// return value before using it.
        /// </summary>
        public static bool GetSoundBalance(ref uint nValue)
        {
            int bRetValue = Avocd.AvocGetBalance(out nValue, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_USER);
            FSLogger.InfoC($"nData: {nValue},bRetValue: {bRetValue}");
            if (bRetValue != (int)LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool SetSoundBalance(int nValue)
        {
            // The int value is cast to uint for the service; its range is not checked here.
            int bRetValue = Avocd.AvocSetBalance((uint)nValue, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_USER);
            FSLogger.InfoC($"nValue: {nValue},bRetValue: {bRetValue}");
            if (bRetValue != (int)LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool GetSoundEqualizer_7band(int nIndex, ref uint nValue)
        {
            // nIndex is cast straight to the band enum without a range check, so it must already
            // be a valid band index.
            int bRetValue = Avocd.AvocGet7BandEqualizer((LibavocEnum.AvocAudioEqualizer7Bande)nIndex, out nValue, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_USER);
            FSLogger.InfoC($"nValue: {nValue},bRetValue: {bRetValue}");
            if (bRetValue != (int)LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static bool SetSoundEqualizer_7band(int nIndex, int nValue)
        {
            int bRetValue = Avocd.AvocSet7BandEqualizer((LibavocEnum.AvocAudioEqualizer7Bande)nIndex, (uint)nValue, LibavocEnum.AvocSaveTypee.AVOC_SAVE_TYPE_USER);
            FSLogger.InfoC($"nValue: {nValue},bRetValue: {bRetValue}");
            if (bRetValue != (int)LibavocEnum.AvocErrore.AVOC_ERROR_NONE)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
