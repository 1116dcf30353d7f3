/*
 * Holds two settable strings, number and option, with no logic.
 */
namespace VirtualRemoteControl.Core.Shared
{
    public class MainLayoutTypeString
    {
        public string number { get; set; }
        public string option { get; set; }
    }
}
