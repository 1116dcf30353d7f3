/*
 * Adds Get to WeakReference<T>, returning the live target, or null when none is alive.
 */
using System;

namespace Tizen.TV.Service.CoBA.Core
{
    internal static class Ext
    {
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            T target = default(T);
            if (reference.TryGetTarget(out target))
            {
                return target;
            }

            return default(T);
        }
    }
}
