using PanelKeyApp.Core.Infrastructures;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>Source manager of signage models: the same source cycle as the TV's.</summary>
    public class TizenEPSourceManager : TizenTVSourceManager
    {
        public TizenEPSourceManager(ILogger logger) : base(logger)
        {
        }
    }
}
