// Stand-in for the TV platform's sound output types (Tizen.TV.Connectivity.ExternalSpeaker.OutputSoundType): the
// values of the integer speaker type the native speaker list reports.
namespace Tizen.TV.Connectivity.ExternalSpeaker
{
    public static class OutputSoundType
    {
        public const int OUTPUT_TV = 10;
        public const int OUTPUT_EARC = 11;
        public const int OUTPUT_FEED_THROUGH = 12;
        public const int OUTPUT_HT = 13;
        public const int OUTPUT_INTERNAL_SPEAKER_3_0 = 14;
        public const int OUTPUT_INTERNAL_SPEAKER_DOLBY_ATMOS = 15;
    }
}
