// Stand-in for the TV's service-element data (Tizen.TV.Service.ServiceElementData): the audio and subtitle tracks of
// the programme on air. No programme is on air here, so both track lists are empty.
namespace Tizen.TV.Service.ServiceElementData
{
    public enum AudioEncodingType { NONE = 0, AC3 = 1, DTS = 2, DOLBY_DIGITAL_PLUS = 3, AAC = 4 }

    public enum SubtitleModeType { NORMAL = 0, HEARING_IMPAIRED = 1 }

    public static class ServiceElementData
    {
        public static int GetSizeOfAudioLanguageList() => 0;
        public static int GetAudioLanguageCode(int index) => 0;
        public static AudioEncodingType GetAudioEncodingType(int index) => AudioEncodingType.NONE;
        public static int GetSizeOfSubtitleLanguageList() => 0;
        public static int GetSubtitleLanguageCode(int index) => 0;
        public static SubtitleModeType GetSubtitleModeType(int index) => SubtitleModeType.NORMAL;
    }
}
