// Stand-in additions for part 029 (My Contents) to the TV's recorder service (Tizen.TV.Broadcast.Pvr): whether a
// recorded file is past its retention limit and whether it is being recorded. No recorder exists here: no file
// is expired and none is being recorded; both queries succeed (0) for a recording (".srf"), else return -1.
namespace Tizen.TV.Broadcast.Pvr
{
    public partial class UtilAPI
    {
        public int IsThisWholeFileExceededRetentionLimit(string path, ref bool expired)
        {
            expired = false;
            return IsRecording(path) ? 0 : -1;
        }

        public int IsRecordingFile(string path, ref bool isRecording)
        {
            isRecording = false;
            return IsRecording(path) ? 0 : -1;
        }
    }
}
