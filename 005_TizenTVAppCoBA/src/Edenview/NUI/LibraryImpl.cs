namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using Tizen.TV.Service.CoBA.BPI.Library;
    using Tizen.Tv.App.CoBA.Edenview.Library;

    /// <summary>
    /// The home app's library service for CoBA (BPIBase.GetLibrary): timers on the app's main loop.
    /// </summary>
    public class LibraryImpl : LibraryBase
    {
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimerImpl(ms);
        }
    }
}
