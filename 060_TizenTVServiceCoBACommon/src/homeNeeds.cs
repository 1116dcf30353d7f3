namespace Tizen.TV.Service.CoBA.Common
{
    // Forms the home parts (028) call.
    public partial class FSTimeoutCall
    {
        /// <summary>Run a callback that takes no argument, with the default timeout.</summary>
        public static bool Run(FunctionCall<object> func)
        {
            return Run(func, null);
        }
    }
}
