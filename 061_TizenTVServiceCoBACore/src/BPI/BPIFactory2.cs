namespace Tizen.TV.Service.CoBA2.BPI
{
    /// <summary>Holds the active CoBA 2 presentation (none is in the repo, so none is set).</summary>
    public static class BPIFactory2
    {
        private static BPIBase2 instance = null;

        public static BPIBase2 GetInstance()
        {
            return instance;
        }
    }
}
