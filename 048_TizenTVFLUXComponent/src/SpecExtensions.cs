/*
 * Read helpers on Spec that clamp padding, root margins and size limits to zero or more, and
 * weight to at least 1. The layout code uses them so that negative settings count as zero.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal static class SpecExtensions
    {
        /// <summary>
        /// For example, a Padding.Left of -5 is read as 0.
        /// </summary>
        public static int GetLayoutLeftPadding(this Spec spec)
        {
            return Math.Max(spec.Padding.Left, 0);
        }

        public static int GetLayoutRightPadding(this Spec spec)
        {
            return Math.Max(spec.Padding.Right, 0);
        }

        public static int GetLayoutTopPadding(this Spec spec)
        {
            return Math.Max(spec.Padding.Top, 0);
        }

        public static int GetLayoutBottomPadding(this Spec spec)
        {
            return Math.Max(spec.Padding.Bottom, 0);
        }

        public static int GetRootLayoutLeftMargin(this Spec spec)
        {
            return Math.Max(spec.Margin.LeftMargin, 0);
        }

        public static int GetRootLayoutRightMargin(this Spec spec)
        {
            return Math.Max(spec.Margin.RightMargin, 0);
        }

        /// <summary>
        /// A Weight of 0 or below counts as 1.
        /// </summary>
        public static int GetItemWeight(this Spec spec)
        {
            return Math.Max(spec.Weight, 1);
        }

        /// <summary>
        /// BoxLayoutPolicy and the Wrap measuring use these clamped getters. GetItemValidWidth
        /// reads the raw MinWidth and MaxWidth instead.
        /// </summary>
        public static int GetMinWidth(this Spec spec)
        {
            return Math.Max(spec.MinWidth, 0);
        }

        public static int GetMaxWidth(this Spec spec)
        {
            return Math.Max(spec.MaxWidth, 0);
        }

        public static int GetMinHeight(this Spec spec)
        {
            return Math.Max(spec.MinHeight, 0);
        }

        public static int GetMaxHeight(this Spec spec)
        {
            return Math.Max(spec.MaxHeight, 0);
        }
    }
}
