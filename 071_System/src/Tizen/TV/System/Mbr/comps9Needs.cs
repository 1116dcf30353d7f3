namespace Tizen.TV.System.Mbr
{
    // The form the source components (013) call: the activity index as the source list keeps it (CoBA Core's
    // SourceMbrActivityIndex), which numbers the remote's activity slots the same way.
    public static partial class Mbr
    {
        public static int SetActivityIndex(global::System.Enum index) => SetActivityIndex((MbrActivityIndex)global::System.Convert.ToInt32(index));
    }
}
