// Stand-in for the TV app framework's operation check (Tizen.TV.Application.AppOperation) used by the settings menu
// (033): whether a launch name is an app-control operation rather than an application id.
namespace Tizen.TV.Application
{
    public static class AppOperation
    {
        private const string OperationPrefix = "http://tizen.org/appcontrol/operation/";

        /// <summary>True for an app-control operation URI (http://tizen.org/appcontrol/operation/...).</summary>
        public static bool IsValidOperation(string name)
        {
            return !string.IsNullOrEmpty(name) && name.StartsWith(OperationPrefix, global::System.StringComparison.Ordinal) && name.Length > OperationPrefix.Length;
        }
    }
}
