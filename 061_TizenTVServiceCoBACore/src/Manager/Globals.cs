using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class Globals
    {
        #region Public Class Fields

        public static readonly string HOTPLUG_POSTFIX = "++hotplug";

        #endregion Public Class Fields

        #region Internal Class Fields

        internal static readonly string ULTRA_HD_BD_WITH_FUNCTIONS = "Ultra HD Blu-ray";
        internal static readonly string EMPTY = "";

        #endregion Internal Class Fields

        /// <summary>
        /// Check whether the Mbr activity of two SourceInfo has changed
        /// </summary>
        /// <param name="org">Original SourceInfo</param>
        /// <param name="other">compare to original SourceInfo</param>
        /// <returns>true if the Mbr activity of the source has changed</returns>
        internal static bool IsMbrChanged(SourceInfo org, SourceInfo other)
        {
            if ( org.SourceType == other.SourceType &&
                 (org.MbrActivityIndex != other.MbrActivityIndex &&
                 ((org.EditName == other.EditName && org.DetectedName == other.DetectedName) ||
                  (org.EditName != other.EditName && org.DetectedName != other.DetectedName))
                || org.MbrActivityIndex == other.MbrActivityIndex &&
                 org.MbrActivityIndex != SourceMbrActivityIndex.Invalid && (org.EditName != other.EditName && org.DetectedName != other.DetectedName)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check whether two SourceInfo is Same MbrSourceInfo. Not considering EditNames.
        /// </summary>
        /// <param name="org">Original SourceInfo</param>
        /// <param name="other">compare to original SourceInfo</param>
        /// <returns>true if SourceType, MbrActivityIndex and DetectedName are equal</returns>
        internal static bool IsSameMbr(SourceInfo org, SourceInfo other)
        {
            if ( org.SourceType == other.SourceType && 
                 org.MbrActivityIndex == other.MbrActivityIndex &&
                 org.DetectedName == other.DetectedName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Order-independent equality: same count, and every key in left is in right with an equal
        /// value under the default comparer. Two nulls are equal; one null is not.
        /// </summary>
        internal static bool DictionaryEquals<TKey, TValue>(
            this Dictionary<TKey, TValue> left, Dictionary<TKey, TValue> right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            // With equal counts, finding each left key in right is enough to prove the key sets
            // match.
            if (left.Count != right.Count)
            {
                return false;
            }

            var valueComparer = EqualityComparer<TValue>.Default;

            foreach (var pair in left)
            {
                if (!right.TryGetValue(pair.Key, out var value))
                {
                    return false;
                }

                if (!valueComparer.Equals(pair.Value, value))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
