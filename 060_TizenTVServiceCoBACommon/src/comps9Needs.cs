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

namespace Tizen.TV.Service.CoBA.Common
{
    using global::System.Runtime.CompilerServices;

    // The forms the home components (009) call.
    public static partial class FSLogger
    {
        /// <summary>Writes the line and tells the caller it was handed to the log back ends (009 reads `_ = FSLogger.ErrorC(...)`).</summary>
        private static bool Logged(LogLevel level, string s, string func, string file, int line)
        {
            Write(level, s, func, file, line);
            return true;
        }
    }

    public partial class FSParallelThread
    {
        /// <summary>
        /// Queues an asynchronous job (009's tab cache writer). abortable says whether the job may be left unrun when
        /// the pool finishes; this pool runs every job a worker has taken and leaves the rest either way.
        /// The parameter is a nullable bool so that a plain Task(job, obj, true) keeps meaning syncflag.
        /// </summary>
        public static object Task(WorkerTask job, object obj, bool? abortable)
        {
            return Task(job, obj);
        }
    }

    public partial class FSEventManager
    {
        public partial class Object
        {
            /// <summary>An event object without user data (009's web app tile timer).</summary>
            public Object() : this(null)
            {
            }
        }

        /// <summary>
        /// Posts a handler of an event object given as a method group (009's `Send(OnUpdatePreview)`) with no object:
        /// the generic form cannot infer its type from a method group. An untyped lambda still binds to the object
        /// form (FunctionCallback&lt;object&gt; is the better conversion target).
        /// </summary>
        public static void Send(FunctionCallback<Object> callback, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            Send<Object>(callback, null, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
