// Forms of the Common API that CoBA Core (061) calls: a bare FSLogger.Debug(), event posts with a typed
// FSEventManager.Object callback and no object, timeout calls without a type argument or with the named
// timeoutMs/funcNameGlobal, CheckTime(message:), the one-argument image request, the package path with its
// platform-signing flag, and the menu-language refresh.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public static partial class FSLogger
    {
        /// <summary>Logs the calling member's name at debug level.</summary>
        public static void Debug(ArgEnd _ = default, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) => Write(LogLevel.DBG, "", memberName, sourceFilePath, sourceLineNumber);
    }

    public partial class FSEventManager
    {
        /// <summary>Posts a callback that takes no object (it gets null).</summary>
        public static void Send<T>(FunctionCallback<T> callback, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) where T : class
        {
            Send<T>(callback, null, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }
    }

    public partial class FSTimeoutCall
    {
        private const int DefaultTimeoutMs = 3000;

        /// <summary>Run with an untyped callback; timeout in milliseconds (3 s when not given).</summary>
        public static bool Run(FunctionCall<object> func, object obj, int timeout = DefaultTimeoutMs, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            return Run<object>(func, obj, timeout, false, memberName, sourceFilePath, sourceLineNumber);
        }

        /// <summary>Run naming the call (funcNameGlobal) in the timeout log.</summary>
        public static bool Run<T>(FunctionCall<T> func, T obj, int timeoutMs, bool force, string funcNameGlobal)
        {
            return Run<T>(func, obj, timeoutMs, force, memberName: funcNameGlobal);
        }

        /// <summary>Run with no object, naming the call (funcNameGlobal) in the timeout log.</summary>
        public static bool Run<T>(FunctionCall<T> func, int timeoutMs, string funcNameGlobal)
        {
            return Run<T>(func, default(T), timeoutMs, false, memberName: funcNameGlobal);
        }
    }

    public partial class CheckTime
    {
        /// <summary>The form callers use with a named message.</summary>
        public CheckTime(FormattableString message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            : this(message?.ToString() ?? "", memberName, sourceFilePath, sourceLineNumber)
        {
        }
    }

    public sealed partial class FSDownloadManager
    {
        /// <summary>Requests the image with no completion listener.</summary>
        public bool RequestDownloadImage(FSUrl url)
        {
            return RequestDownloadImage(url, (FSListener)null);
        }
    }

    public partial class PackageManagerAgent
    {
        private const string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>The package's root folder; isPlatform tells whether the package is signed at platform level (holds the platform privilege).</summary>
        public string Path(string packageId, ref bool isPlatform)
        {
            string root = Path(packageId);
            try
            {
                isPlatform = Tizen.Applications.PackageManager.GetPackage(packageId).Privileges.Contains(PlatformPrivilege);
            }
            catch (ArgumentException)
            {
                isPlatform = false;
            }
            return root;
        }
    }

    public partial class MenuLanguageUtil
    {
        /// <summary>Makes the menu language the UI culture of the process.</summary>
        public void UpdateMenuLanguage()
        {
            string lang = MenuLanguage();
            try
            {
                var culture = new CultureInfo(lang.Replace('_', '-'));
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            catch (CultureNotFoundException e)
            {
                FSLogger.ErrorC("Unknown menu language %s1: %s2", s1: lang, s2: e.Message);
            }
        }
    }
}
