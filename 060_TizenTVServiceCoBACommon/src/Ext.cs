using System;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// WeakReference Extension
    /// </summary>
    internal static class Ext
    {
        /// <summary>
        /// A shortcut to <a href="https://docs.microsoft.com/en-us/dotnet/api/system.weakreference-1.trygettarget?view=netframework-4.0">WeakReference.TryGetTarget</a>
        /// </summary>
        /// <typeparam name="T">Type of Referenced Object</typeparam>
        /// <param name="reference">WeakReference Object</param>
        /// <returns>Target</returns>
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            reference.TryGetTarget(out var obj);
            return obj;
        }
    }
}
