using System.Runtime.CompilerServices;

// Friend assemblies of the home parts (branch home): they use 060's internal JsonMap, FSJson ...
[assembly: InternalsVisibleTo("Com.Quavilor.TV.CSFS")]
[assembly: InternalsVisibleTo("ResourceHome")]
[assembly: InternalsVisibleTo("HomeCommon")]
[assembly: InternalsVisibleTo("CompHome")]
[assembly: InternalsVisibleTo("CompLiveTV")]
[assembly: InternalsVisibleTo("CompSource")]
[assembly: InternalsVisibleTo("CompDHCategory")]
[assembly: InternalsVisibleTo("CobaSourceWidget")]
[assembly: InternalsVisibleTo("Tizen.Tv.App.HomeUpdateView")]
[assembly: InternalsVisibleTo("Home.Tests")]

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
