using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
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

        /// <summary>Run a callback of any argument type with a default argument and the default timeout.</summary>
        public static bool Run<T>(FunctionCall<T> func)
        {
            return Run<T>(func, default(T), DefaultTimeoutMs, false);
        }

        /// <summary>Run a callback that takes no argument, with the default timeout.</summary>
        public static bool Run(FunctionCall<object> func)
        {
            return Run(func, null);
        }
    }
}
