/*
 * Callback interface with one member, OnDeadlock, taking no arguments.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public interface IWatchdogHandler
    {
        void OnDeadlock();
    }
}
