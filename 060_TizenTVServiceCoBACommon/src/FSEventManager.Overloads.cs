using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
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

        /// <summary>Posts a callback that takes no object (it gets null).</summary>
        public static void Send<T>(FunctionCallback<T> callback, Priority priority = Priority.Low, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0) where T : class
        {
            Send<T>(callback, null, true, priority, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
