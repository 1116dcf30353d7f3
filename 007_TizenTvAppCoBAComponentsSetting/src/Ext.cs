/*
 * Adds a helper that reads a weak reference's target, giving null once the object has been
 * collected.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal static class Ext
    {
        [return: MaybeNull]
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            T result = null;
            if (reference.TryGetTarget(out result))
                return result;

            return default(T);
        }
    }
}
