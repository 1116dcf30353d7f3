namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The CoBA framework versions a component registers at (025's factory registers its DH category and
    /// TerraBottom classes at V10, the placeholder layer at V1); the value is the registered version number.
    /// </summary>
    public enum FSVersion
    {
        V1 = 1,
        V10 = 10,
    }
}

namespace Tizen.TV.Service.CoBA.Common
{
    // The form the source components (013) call: Run<object>(o => ...) with no argument object.
    public partial class FSTimeoutCall
    {
        /// <summary>Run a callback of any argument type with a default argument and the default timeout.</summary>
        public static bool Run<T>(FunctionCall<T> func)
        {
            return Run<T>(func, default(T), DefaultTimeoutMs, false);
        }
    }
}
