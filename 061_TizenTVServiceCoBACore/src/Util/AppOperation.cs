using System;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>Tells an app-control operation from an application id (AppLauncher).</summary>
    public static class AppOperation
    {
        private const string OperationPrefix = "http://tizen.org/appcontrol/operation/";

        public static bool IsValidOperation(string name)
        {
            return name != null && name.StartsWith(OperationPrefix, StringComparison.Ordinal) && name.Length > OperationPrefix.Length;
        }
    }
}
