using static Tizen.TV.Service.MyContents.Interop.Streamline;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Names of the music list's trace sections (the numbers StreamLineLog.Start/End take).
    /// </summary>
    public enum StreamlineName : uint
    {
        S_MUSICLIST_CREATEITEMVIEW = 300,
        S_MUSICLIST_CREATEANIMATION,
        S_MUSICLIST_BINDEVENT,
        S_MUSICLIST_CHECKDATA,
        S_MUSICLIST_THUMBNAIL,
        S_MUSICLIST_TXTILE_EVENT,
        S_MUSICLIST_TXTILE_ITEM_VIEW,
        S_MUSICLIST_TXTILE_PROPERY,
        S_MUSICLIST_ISPLAYING_AND_ISAVAILABLE,
        S_MUSICLIST_FOR_SETTING_UNSUPPORT,
        S_MUSICLIST_UPDATEEQUALIZER_PLAY,
        S_MUSICLIST_UPDATEEQUALIZER_STOP,
        S_MUSICLIST_UPDATETEXT,
    }

    /// <summary>
    /// Timing sections for the platform tracer: Start opens the numbered section with its name,
    /// End closes it.
    /// </summary>
    public static class StreamLineLog
    {
        private const string TraceTag = "MYCONTENTS";

        public static void Init()
        {
            MCLogger.D("streamline trace ready");
        }

        public static void Start(uint id, AnnotateColor color, string name)
        {
            Tizen.Tracer.Begin(TraceTag + " " + id + " " + name);
        }

        public static void End(uint id)
        {
            Tizen.Tracer.End();
        }
    }
}
