// Stand-in for the TV multimedia type definitions (Tizen.TV.Multimedia.Types): the device-error result of the AV
// output calls.
namespace Tizen.TV.Multimedia.Types
{
    public enum AvocErrorType
    {
        AvocDeviceErrorTypeNone = 0,
    }
}
