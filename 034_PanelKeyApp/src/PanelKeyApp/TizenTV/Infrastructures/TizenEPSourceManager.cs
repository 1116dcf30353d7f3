using System;
using System.Collections.Generic;
using System.Linq;
using PanelKeyApp.Core.Infrastructures;
using Tizen.TV.System.Source;
using Tizen.TV.System.Source.EPSystemAPIEnum;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    /// <summary>
    /// Source manager of signage models: the signage inputs that exist (SourceAPI), cycled in their
    /// order from the current one; TV Plus as on the TV.
    /// </summary>
    public class TizenEPSourceManager : TizenTVSourceManager, ISourceManager
    {
        private const int Profile = 0;
        private readonly ILogger _logger;
        private List<EPSourceType> _sourceList = new List<EPSourceType>();
        private int _currIndex = -1;

        public TizenEPSourceManager(ILogger logger) : base(logger)
        {
            _logger = logger;
        }

        public new void PrepareSourceData()
        {
            _sourceList = Enum.GetValues<EPSourceType>().Distinct().Where(s => s < EPSourceType.ALL && SourceAPI.CheckSourceExisted((int)s) == 0).ToList();
            _currIndex = _sourceList.IndexOf(CurrentSource());
            _logger.Info($"sources: {string.Join(", ", _sourceList)}, currIndex: {_currIndex}");
        }

        public new bool CanSwitchToNextSource()
        {
            return _sourceList.Count > 1 && _currIndex >= 0;
        }

        public new void SwitchToNextSource()
        {
            if (!CanSwitchToNextSource())
            {
                return;
            }
            _currIndex = (_currIndex + 1) % _sourceList.Count;
            _logger.Info($"switch to {_sourceList[_currIndex]}");
            SourceAPI.SetSource((int)_sourceList[_currIndex], Profile);
        }

        public new bool IsPCSource()
        {
            return CurrentSource() is EPSourceType.PC or EPSourceType.PC2 or EPSourceType.PC3;
        }

        public new bool IsDPSource()
        {
            return CurrentSource() == EPSourceType.DP;
        }

        /// <summary>HDMI, DVI, PC, DP and USB-C inputs are external, as on the TV.</summary>
        public new bool IsExternalSource()
        {
            return IsPCSource() || IsDPSource() || CurrentSource() is EPSourceType.HDMI1 or EPSourceType.HDMI2 or EPSourceType.HDMI3
                or EPSourceType.HDMI4 or >= EPSourceType.HDMI5 and <= EPSourceType.USB_C or EPSourceType.DVI or EPSourceType.DVI2 or EPSourceType.DVI3;
        }

        private EPSourceType CurrentSource()
        {
            int source = (int)EPSourceType.INVALID;
            SourceAPI.GetSource(ref source, Profile);
            return (EPSourceType)source;
        }
    }
}
