using System;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class CheckTime
    {
        /// <summary>The form callers use with a named message.</summary>
        public CheckTime(FormattableString message, [CallerMemberName] string memberName = "", [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
            : this(message?.ToString() ?? "", memberName, sourceFilePath, sourceLineNumber)
        {
        }
    }
}
