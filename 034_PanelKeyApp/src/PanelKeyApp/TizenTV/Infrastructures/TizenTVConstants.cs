/*
 * Holds the app name and the string values used to match commands and keys. The command block and
 * the key block share the six panel strings but are separate constants, so a command value can
 * change without changing which key name is matched.
 */
namespace PanelKeyApp.TizenTV.Infrastructures
{
    public static class TizenTVConstants
    {
        public const string AppName = "PanelKeyApp";

        // Command detertmines how to handle an action.
        // Not key name, reserved words.
        public const string CmdStart = "start";
        /// <summary>
        /// Like CmdStart, this is a reserved command word with no matching key.
        /// </summary>
        public const string CmdDefault = "default";
        public const string CmdXF86PanelEnter = "XF86PanelEnter";
        public const string CmdXF86PanelExit = "XF86PanelExit";
        public const string CmdXF86PanelUp = "XF86PanelUp";
        public const string CmdXF86PanelDown = "XF86PanelDown";
        public const string CmdXF86PanelMinus = "XF86PanelMinus";
        public const string CmdXF86PanelPlus = "XF86PanelPlus";


        // Keys
        public const string XF86PanelEnter = "XF86PanelEnter";
        public const string XF86PanelExit = "XF86PanelExit";
        public const string XF86PanelUp = "XF86PanelUp";
        public const string XF86PanelDown = "XF86PanelDown";
        public const string XF86PanelMinus = "XF86PanelMinus";
        public const string XF86PanelPlus = "XF86PanelPlus";

        /// <summary>
        /// These values follow X keysym naming, with XF86 names for TV keys such as channel and
        /// volume. "Return" is the OK key and "XF86Back" is the return key.
        /// </summary>
        public const string KeyOK = "Return";
        public const string KeyCHUP = "XF86RaiseChannel";
        public const string KeyCHDOWN = "XF86LowerChannel";
        public const string KeyVOLUP = "XF86AudioRaiseVolume";
        public const string KeyVOLDOWN = "XF86AudioLowerVolume";
        public const string KeyUP = "Up";
        public const string KeyDOWN = "Down";
        public const string KeyLEFT = "Left";
        public const string KeyRIGHT = "Right";
        public const string KeyRETURN = "XF86Back";
        public const string KeyEXIT = "XF86Exit";
    }

}
