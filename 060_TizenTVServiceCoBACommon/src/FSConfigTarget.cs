/*
 * Contracts for reading and watching configuration. There are bool, int and string change
 * listeners for FSConfigAdapter enum keys, and matching ones for plain string keys. IConfigTarget
 * pairs get, set, register and unregister for each value type under both key kinds. A handler
 * interface takes download results and removals.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public interface IConfigBoolListener
    {
        void OnChange(FSConfigAdapter.BoolKey key, bool changedValue);
    }

    public interface IConfigIntListener
    {
        void OnChange(FSConfigAdapter.IntKey key, int changedValue);
    }

    public interface IConfigStrListener
    {
        void OnChange(FSConfigAdapter.StrKey key, string changedValue);
    }

    /// <summary>
    /// Counterparts of the listeners above for keys given as plain strings instead of
    /// FSConfigAdapter enum keys.
    /// </summary>
    public interface IAdditionalConfigBoolListener
    {
        void OnChange(string key, bool changedValue);
    }

    public interface IAdditionalConfigIntListener
    {
        void OnChange(string key, int changedValue);
    }

    public interface IAdditionalConfigStrListener
    {
        void OnChange(string key, string changedValue);
    }

    /// <summary>
    /// Takes an FSUrl together with its FSDLResult, and a bare URL string for removals.
    /// </summary>
    public interface IFSGlobalHandler
    {
        void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult success);
        void OnRemove(string url);
    }

    /// <summary>
    /// Every member returns bool; the getters also give the value through `out`, so callers check
    /// the return before using that value.
    /// </summary>
    internal interface IConfigTarget
    {
        bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value);
        bool SetConfigBool(FSConfigAdapter.BoolKey key, bool value);
        bool RegisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler);

        bool GetConfigInt(FSConfigAdapter.IntKey key, out int value);
        bool SetConfigInt(FSConfigAdapter.IntKey key, int value);
        bool RegisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler);
        bool UnregisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler);

        bool GetConfigStr(FSConfigAdapter.StrKey key, out string value);
        bool SetConfigStr(FSConfigAdapter.StrKey key, string value);
        bool RegisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler);
        bool UnregisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler);

        /// <summary>
        /// String-keyed overloads mirror the enum-keyed ones above and pair with the IAdditional
        /// listener interfaces.
        /// </summary>
        bool GetConfigBool(string key, out bool value);
        bool SetConfigBool(string key, bool value);
        bool RegisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler);
        bool UnregisterConfigBoolChanged(string key, IAdditionalConfigBoolListener handler);

        bool GetConfigInt(string key, out int value);
        bool SetConfigInt(string key, int value);
        bool RegisterConfigIntChanged(string key, IAdditionalConfigIntListener handler);
        bool UnregisterConfigIntChanged(string key, IAdditionalConfigIntListener handler);

        bool GetConfigStr(string key, out string value);
        bool SetConfigStr(string key, string value);
        bool RegisterConfigStrChanged(string key, IAdditionalConfigStrListener handler);
        bool UnregisterConfigStrChanged(string key, IAdditionalConfigStrListener handler);
    }
}
