// Stand-in additions for part 029 (My Contents) to the TV's recorder service (Tizen.TV.Broadcast.Pvr): whether a
// recorded file is past its retention limit and whether it is being recorded. A recording keeps its expiry time in
// its first line, "expiry=<unix seconds>": from then on it is expired (one without it never expires); none is being
// recorded; both queries succeed (0) for a recording (".srf"), else return -1.
using System;
using System.IO;
using System.Linq;

namespace Tizen.TV.Broadcast.Pvr
{
    public partial class UtilAPI
    {
        public int IsThisWholeFileExceededRetentionLimit(string path, ref bool expired)
        {
            string first = IsRecording(path) && File.Exists(path) ? File.ReadLines(path).FirstOrDefault() ?? "" : "";
            expired = first.StartsWith("expiry=") && long.TryParse(first.Substring(7), out long at) && at <= DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return IsRecording(path) ? 0 : -1;
        }

        public int IsRecordingFile(string path, ref bool isRecording)
        {
            isRecording = false;
            return IsRecording(path) ? 0 : -1;
        }
    }
}
