// Stand-in for the TV's recorder service (Tizen.TV.Broadcast.Pvr, Tizen.TV.Broadcast.Pvr.Types): callbacks for
// recording events, the recorded-file queries and the recorder's control API. No recorder exists here: callbacks are
// kept and raised only by Notify(); a file is a recording only when it ends in ".srf", the type My Contents lists
// (then it is unlocked, unrated, recorded here). A recording keeps its expiry time in its first line,
// "expiry=<unix seconds>": from then on it is past its retention limit (one without it never expires); the queries
// whether a file is expired or being recorded succeed (0) for a recording, else return -1. Nothing is recording, so a
// channel change is always available.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Broadcast.Pvr.Types;

namespace Tizen.TV.Broadcast.Pvr
{
    public static class PvrService
    {
        public static RegisterAPI GetRegisterAPIInstance() => RegisterAPI.Instance;
    }

    public class RegisterAPI
    {
        internal static readonly RegisterAPI Instance = new RegisterAPI();
        private static readonly List<Tuple<PvrResultThirdPartCb, IntPtr>> otherAppCallbacks = new List<Tuple<PvrResultThirdPartCb, IntPtr>>();
        private static readonly List<Tuple<PvrServiceResultCb, IntPtr>> resultCallbacks = new List<Tuple<PvrServiceResultCb, IntPtr>>();

        public static int RegisterToOtherAppCb(PvrResultThirdPartCb callback, IntPtr userData)
        {
            lock (otherAppCallbacks) { otherAppCallbacks.Add(Tuple.Create(callback, userData)); }
            return 0;
        }

        public static int UnRegisterToOtherAppCb(PvrResultThirdPartCb callback)
        {
            lock (otherAppCallbacks) { otherAppCallbacks.RemoveAll(t => t.Item1 == callback); }
            return 0;
        }

        public static int RegisterPvrResultCb(PvrServiceResultCb callback, IntPtr userData)
        {
            lock (resultCallbacks) { resultCallbacks.Add(Tuple.Create(callback, userData)); }
            return 0;
        }

        /// <summary>Delivers a recorder event to every registered callback.</summary>
        public static void Notify(PvrServiceResult result, PvrResultThirdPart thirdPart)
        {
            List<Tuple<PvrServiceResultCb, IntPtr>> results;
            List<Tuple<PvrResultThirdPartCb, IntPtr>> others;
            lock (resultCallbacks) { results = new List<Tuple<PvrServiceResultCb, IntPtr>>(resultCallbacks); }
            lock (otherAppCallbacks) { others = new List<Tuple<PvrResultThirdPartCb, IntPtr>>(otherAppCallbacks); }
            results.ForEach(t => t.Item1(result, t.Item2));
            others.ForEach(t => t.Item1(thirdPart, t.Item2));
        }
    }

    public class UtilAPI
    {
        private static readonly UtilAPI instance = new UtilAPI();

        public static UtilAPI GetInstance() => instance;

        private static bool IsRecording(string path) => path != null && path.EndsWith(".srf", StringComparison.OrdinalIgnoreCase);

        public int GetPvrFileInfo(string path, ref PvrFileInfo info)
        {
            if (!IsRecording(path))
            {
                return -1;
            }
            info = new PvrFileInfo { flagLocked = 0, rating = 0 };
            return 0;
        }

        public int GetCIThumbType(string path, ref PsPvrThumbType type, ref bool isCIThumb)
        {
            type = PsPvrThumbType.Normal;
            isCIThumb = false;
            return IsRecording(path) ? 0 : -1;
        }

        public int IsFileRecordedLocal(string path, ref bool recordedLocal)
        {
            recordedLocal = IsRecording(path);
            return 0;
        }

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

    public class ControlAPI
    {
        private static readonly ControlAPI instance = new ControlAPI();

        public static ControlAPI GetInstance() => instance;

        public int IsChChangeAvailableOnRecording(ulong serviceId, ref bool available)
        {
            available = true;
            return 0;
        }

        /// <summary>The services being recorded: none.</summary>
        public int GetRecordingServiceidList(ulong[] serviceIds, ref int count)
        {
            count = 0;
            return 0;
        }
    }
}

namespace Tizen.TV.Broadcast.Pvr.Types
{
    public enum PsMethod
    {
        RECORDER_NOTIFY_AVAIL_RECORDING_START = 0,
        RECORDER_NOTIFY_AVAIL_RECORDING_STOP = 1,
        RECORDER_NOTIFY_AVAIL_RECORDING_ADD = 2,
    }

    public enum PsMethodThird { instant = 0, scheduled = 1 }

    public enum PsCMD { recording = 0, watching = 1 }

    public enum PsResult { success = 0, fail = 1 }

    public enum PsPvrThumbType { Normal = 0, Blocked = 1, Unknown = -1 }

    public struct PvrServiceResult
    {
        public PsMethod method;
    }

    public struct PvrResultThirdPart
    {
        public PsMethodThird method;
        public PsCMD cmd;
        public ulong serviceId;
        public PsResult result;
    }

    public struct PvrFileInfo
    {
        public int flagLocked;
        public int rating;
    }

    public delegate void PvrServiceResultCb(PvrServiceResult result, IntPtr userData);

    public delegate void PvrResultThirdPartCb(PvrResultThirdPart result, IntPtr userData);
}
