using System.Runtime.InteropServices;

/// <summary>The signage (LFD) micom's panel-key lock.</summary>
internal static partial class Interop
{
    internal static class LfdMicomPanelLock
    {
        private const string Lib = "liblfd-micom.so";

        [DllImport(Lib, EntryPoint = "lfd_micom_get_panel_lock")]
        private static extern int GetPanelLock(out int locked);

        [DllImport(Lib, EntryPoint = "lfd_micom_set_panel_lock")]
        private static extern int SetPanelLock(int locked);

        internal static bool IsLfdMicomPanelLocked() => GetPanelLock(out int locked) == 0 && locked != 0;

        internal static bool SetLfdMicomPanellock(int locked) => SetPanelLock(locked) == 0;
    }
}
