using System.Collections.Generic;
using PanelKeyApp.Core.Infrastructures;
using PanelKeyApp.Core.Shared;

namespace PanelKeyApp.TizenTV.Utils
{
    /// <summary>
    /// Turns the front panel's keys (by key name or key code) into PanelKeyId. Enter is the one-way
    /// panel's single button; on a five-way panel Minus/Plus are Left/Right and Exit is Back.
    /// </summary>
    public class PanelKeyIdConverter
    {
        // Key codes of the panel keys (the TV's own keys are numbered from 600 on).
        public const uint XF86PanelEnter = 620;
        public const uint XF86PanelExit = 621;
        public const uint XF86PanelUp = 622;
        public const uint XF86PanelDown = 623;
        public const uint XF86PanelMinus = 624;
        public const uint XF86PanelPlus = 625;

        private static readonly Dictionary<string, PanelKeyId> NameToId = new Dictionary<string, PanelKeyId>
        {
            { "XF86PanelEnter", PanelKeyId.Enter },
            { "XF86PanelExit", PanelKeyId.Back },
            { "XF86PanelUp", PanelKeyId.Up },
            { "XF86PanelDown", PanelKeyId.Down },
            { "XF86PanelMinus", PanelKeyId.Left },
            { "XF86PanelPlus", PanelKeyId.Right },
        };

        private static readonly Dictionary<uint, string> CodeToName = new Dictionary<uint, string>
        {
            { XF86PanelEnter, "XF86PanelEnter" },
            { XF86PanelExit, "XF86PanelExit" },
            { XF86PanelUp, "XF86PanelUp" },
            { XF86PanelDown, "XF86PanelDown" },
            { XF86PanelMinus, "XF86PanelMinus" },
            { XF86PanelPlus, "XF86PanelPlus" },
        };

        private readonly ISystemInfoManager _sysMgr;

        public PanelKeyIdConverter(ISystemInfoManager sysMgr)
        {
            _sysMgr = sysMgr;
        }

        public bool TryConvert(uint keyCode, out PanelKeyId keyId)
        {
            keyId = default;
            return CodeToName.TryGetValue(keyCode, out string name) && TryConvert(name, out keyId);
        }

        public bool TryConvert(string keyName, out PanelKeyId keyId)
        {
            // A one-way panel has a single button: every panel key acts as that button.
            if (keyName != null && NameToId.TryGetValue(keyName, out keyId))
            {
                if (!_sysMgr.IsFiveWay())
                {
                    keyId = PanelKeyId.KEY_VK_OK;
                }
                return true;
            }
            keyId = default;
            return false;
        }
    }
}
