/*
 * Defines the per-item focus scroll policies and the public scroll types, whose aliases share
 * numeric values, and declares the lookup of a visible item index inside a clipping root.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    enum FocusPolicy
    {
        None,
        FitToTop,
        Offset,
        FitToBottom,
        FitToLeft,
        FitToRight,
        // The name the scroll view uses for "no per-item policy".
        Auto = None,
    }

    /// <summary>
    /// ScrollTypes lists the same six values in the same order as FocusPolicy, so casting between
    /// the two keeps the meaning.
    /// </summary>
    public enum ScrollTypes
    {
        None,
        FitToTop,
        Offset,
        FitToBottom,
        FitToLeft,
        FitToRight,
        // Names the settings menu (033) uses.
        NONE = None,
        SCROLL_TO_START = FitToTop,
        GridScroll = FitToTop,
        FocusScroll = Offset,
    }

    internal interface IVisibilityChecker
    {
        int FindVisibleItemIndex(List<NListItem> items, View clipRoot, float widthScaleValue,
            bool completeVisible = false, bool backwardIteration = false);
    }
}
