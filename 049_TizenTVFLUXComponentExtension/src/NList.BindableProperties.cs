/*
 * Declares the XAML-bindable properties of the list component and ties each one to a private
 * backing field on the instance. The static constructor creates the BindableProperty objects only
 * when the application runs with XAML; otherwise every property field stays null. Each property's
 * propertyChanged handler casts the incoming value and stores it in its matching private field.
 * Most properties also get a defaultValueCreator that reads that same field back, so the binding
 * store and the instance state start out equal. The handlers do no layout work themselves; they
 * only move values between the binding layer and the fields.
 */
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using System.Collections.Generic;

using System;
using System.Collections.Concurrent;
using System.Collections;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX.Component;
using VectorIndex = System.Int32;

#pragma warning disable 1591


namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        #region Variables

        /// definitions of the attribute that we can give in xaml.
        public static readonly BindableProperty ItemsSourceProperty = null;
        /// <summary>
        /// Like the line above, every property field starts as null and can only be assigned inside
        /// the static constructor, because it is static readonly. Code that reads these fields
        /// while XAML is off sees null, not a usable property.
        /// </summary>
        public static readonly BindableProperty TitleTemplateProperty = null;
        public static readonly BindableProperty ItemTemplateProperty = null;
        public static readonly BindableProperty TitlesSourceProperty = null;
        public static readonly BindableProperty ItemDividerPropertyMapProperty = null;
        public static readonly BindableProperty LeftEditArrowPropertyMapProperty = null;
        public static readonly BindableProperty RightEditArrowPropertyMapProperty = null;
        public static readonly BindableProperty ItemUnitSizeProperty = null;
        public static readonly BindableProperty GroupDividerPropertyMapProperty = null;
        public static readonly BindableProperty MouseArrowVerticalOffsetProperty = null;
        public static readonly BindableProperty MouseArrowHorizontalOffsetProperty = null;
        public static readonly BindableProperty ExpandingClippingAreaProperty = null;
        public static readonly BindableProperty ColumnUnitGapProperty = null;
        public static readonly BindableProperty GroupUnitGapProperty = null;
        public static readonly BindableProperty TitleUnitGapProperty = null;
        public static readonly BindableProperty ItemFocusScaleValueProperty = null;
        public static readonly BindableProperty ItemEditModeSelectedScaleProperty = null;
        public static readonly BindableProperty EditModeArrowPrevProperty = null;
        public static readonly BindableProperty EditModeArrowNextProperty = null;
        public static readonly BindableProperty EditModeFocusedItemUnitGapProperty = null;
        public static readonly BindableProperty EditModeIndicatorUnitGapProperty = null;
        public static readonly BindableProperty UnitPaddingProperty = null;
        public static readonly BindableProperty ListTitleUnitGapProperty = null;
        public static readonly BindableProperty EnableListTitleProperty = null;
        public static readonly BindableProperty EditModeArrowVisibilityProperty = null;
        public static readonly BindableProperty ScrollShadowEnabledProperty = null;
        public static readonly BindableProperty ListContractScaleProperty = null;
        public static readonly BindableProperty ExpandListItemsMotionEnabledProperty = null;
        public static readonly BindableProperty GroupTitleNormalScaleValueProperty = null;

        /// <summary>
        /// Runs once per process before NList is first used, so the XAML check below decides for
        /// the whole run whether any of these properties exist.
        /// </summary>
        static NList()
        {
            // When this is false, nothing below runs and no property of this class can be set from
            // XAML or a binding.
            if (FluxApplication.IsUsingXaml)
            {
                // The name string is what XAML and bindings use to find the property. The default
                // is null, and the getter passed as defaultValueCreator supplies the instance's
                // current backing list on first read. OneWay means changes flow from a source into
                // the list, never back.
                ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetItemsSource, defaultValueCreator: GetItemsSource);
                TitleTemplateProperty = BindableProperty.Create("TitleTemplate", typeof(DataTemplate), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetTitleTemplate, defaultValueCreator: GetTitleTemplate);
                // Shares its handler pattern with TitleTemplate: the template object is stored as
                // given. Null is a valid value and clears the stored template.
                ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetItemTemplate, defaultValueCreator: GetItemTemplate);
                TitlesSourceProperty = BindableProperty.Create("TitlesSource", typeof(IList), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetTitlesSource, defaultValueCreator: GetTitlesSource);
                // Dictionary-typed maps are kept by reference, so a caller who later changes the
                // same dictionary changes what the list holds.
                ItemDividerPropertyMapProperty = BindableProperty.Create("ItemDividerPropertyMap", typeof(Dictionary<string, object>), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetItemDividerPropertyMap, defaultValueCreator: GetItemDividerPropertyMap);
                // This property and the next two have no defaultValueCreator, so until they are
                // set their value in the binding store is the declared default of null. That value
                // need not match whatever the backing field already holds.
                LeftEditArrowPropertyMapProperty = BindableProperty.Create("LeftEditArrowPropertyMap", typeof(Dictionary<string, object>), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetLeftEditArrowPropertyMap);
                RightEditArrowPropertyMapProperty = BindableProperty.Create("RightEditArrowPropertyMap", typeof(Dictionary<string, object>), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetRightEditArrowPropertyMap);
                ItemUnitSizeProperty = BindableProperty.Create("ItemUnitSize", typeof(UnitSize), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetItemUnitSize);
                GroupDividerPropertyMapProperty = BindableProperty.Create("GroupDividerPropertyMap", typeof(Dictionary<string, object>), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetGroupDividerPropertyMap, defaultValueCreator: GetGroupDividerPropertyMap);
                // Integer properties declare a boxed 0 default, but the defaultValueCreator
                // returns the backing field instead. A field already changed in code before the
                // first read is therefore what the binding layer reports.
                MouseArrowVerticalOffsetProperty = BindableProperty.Create("MouseArrowVerticalOffset", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetMouseArrowVerticalOffset, defaultValueCreator: GetMouseArrowVerticalOffset);
                MouseArrowHorizontalOffsetProperty = BindableProperty.Create("MouseArrowHorizontalOffset", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetMouseArrowHorizontalOffset, defaultValueCreator: GetMouseArrowHorizontalOffset);
                // default(ClippingArea) is the declared fallback. As with the others, the getter
                // overrides it on first read with the value currently held by the instance.
                ExpandingClippingAreaProperty = BindableProperty.Create("ExpandingClippingArea", typeof(ClippingArea), typeof(NList), default(ClippingArea), BindingMode.OneWay, propertyChanged: SetExpandingClippingArea, defaultValueCreator: GetExpandingClippingArea);
                ColumnUnitGapProperty = BindableProperty.Create("ColumnUnitGap", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetColumnUnitGap, defaultValueCreator: GetColumnUnitGap);
                GroupUnitGapProperty = BindableProperty.Create("GroupUnitGap", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetGroupUnitGap, defaultValueCreator: GetGroupUnitGap);
                TitleUnitGapProperty = BindableProperty.Create("TitleUnitGap", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetTitleUnitGap, defaultValueCreator: GetTitleUnitGap);
                // The default is written as 0.0f so the boxed value is a float. The handlers unbox
                // with (float), and unboxing a boxed double that way would throw
                // InvalidCastException.
                ItemFocusScaleValueProperty = BindableProperty.Create("ItemFocusScaleValue", typeof(float), typeof(NList), 0.0f, BindingMode.OneWay, propertyChanged: SetItemFocusScaleValue, defaultValueCreator: GetItemFocusScaleValue);
                ItemEditModeSelectedScaleProperty = BindableProperty.Create("ItemEditModeSelectedScale", typeof(float), typeof(NList), 0.0f, BindingMode.OneWay, propertyChanged: SetItemEditModeSelectedScale, defaultValueCreator: GetItemEditModeSelectedScale);
                // Component-typed, so an arrow component can be supplied directly from markup; the
                // handler stores that component reference.
                EditModeArrowPrevProperty = BindableProperty.Create("EditModeArrowPrev", typeof(Component), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetEditModeArrowPrev, defaultValueCreator: GetEditModeArrowPrev);
                EditModeArrowNextProperty = BindableProperty.Create("EditModeArrowNext", typeof(Component), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetEditModeArrowNext, defaultValueCreator: GetEditModeArrowNext);
                EditModeFocusedItemUnitGapProperty = BindableProperty.Create("EditModeFocusedItemUnitGap", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetEditModeFocusedItemUnitGap, defaultValueCreator: GetEditModeFocusedItemUnitGap);
                EditModeIndicatorUnitGapProperty = BindableProperty.Create("EditModeIndicatorUnitGap", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetEditModeIndicatorUnitGap, defaultValueCreator: GetEditModeIndicatorUnitGap);
                // Extents is a reference type here with a null default, so an unset padding reads
                // back as whatever the backing field holds, possibly null.
                UnitPaddingProperty = BindableProperty.Create("UnitPadding", typeof(Extents), typeof(NList), null, BindingMode.OneWay, propertyChanged: SetUnitPadding, defaultValueCreator: GetUnitPadding);
                ListTitleUnitGapProperty = BindableProperty.Create("ListTitleUnitGap", typeof(int), typeof(NList), 0, BindingMode.OneWay, propertyChanged: SetListTitleUnitGap, defaultValueCreator: GetListTitleUnitGap);
                // Boolean switches default to false, and the getter again replaces that default
                // with the field's current value.
                EnableListTitleProperty = BindableProperty.Create("EnableListTitle", typeof(bool), typeof(NList), false, BindingMode.OneWay, propertyChanged: SetEnableListTitle, defaultValueCreator: GetEnableListTitle);
                EditModeArrowVisibilityProperty = BindableProperty.Create("EditModeArrowVisibility", typeof(bool), typeof(NList), false, BindingMode.OneWay, propertyChanged: SetEditModeArrowVisibility, defaultValueCreator: GetEditModeArrowVisibility);
                ScrollShadowEnabledProperty = BindableProperty.Create("ScrollShadowEnabled", typeof(bool), typeof(NList), false, BindingMode.OneWay, propertyChanged: SetScrollShadowEnabled, defaultValueCreator: GetScrollShadowEnabled);
                ListContractScaleProperty = BindableProperty.Create("ListContractScale", typeof(float), typeof(NList), 0.0f, BindingMode.OneWay, propertyChanged: SetListContractScale, defaultValueCreator: GetListContractScale);
                ExpandListItemsMotionEnabledProperty = BindableProperty.Create("ExpandListItemsMotionEnabled", typeof(bool), typeof(NList), false, BindingMode.OneWay, propertyChanged: SetExpandListItemsMotionEnabledProperty, defaultValueCreator: GetExpandListItemsMotionEnabledProperty);
                GroupTitleNormalScaleValueProperty = BindableProperty.Create("GroupTitleNormalScaleValue", typeof(float), typeof(NList), 0.0f, BindingMode.OneWay, propertyChanged: SetGroupTitleNormalScaleValue, defaultValueCreator: GetGroupTitleNormalScaleValue);
            }
        }

        /// <summary>
        /// Casts the new value to IList and stores that reference; a cast never copies, so later
        /// edits to the bound list are visible to NList. A null source passes the cast and is
        /// stored as null. The old value is ignored.
        /// </summary>
        private static void SetItemsSource(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;
            thisObject.privateItemsSource = (IList)newValue;
        }

        /// <summary>
        /// Serves as the defaultValueCreator: it returns the backing field so the first read of
        /// ItemsSource matches the instance state.
        /// </summary>
        private static object GetItemsSource(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateItemsSource;
        }

        /// <summary>
        /// Stores the template for titles. A value that is not a DataTemplate fails the cast with
        /// InvalidCastException before the field changes.
        /// </summary>
        private static void SetTitleTemplate(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateTitleTemplate = (DataTemplate)newValue;
        }

        private static object GetTitleTemplate(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateTitleTemplate;
        }

        /// <summary>
        /// Same pattern as the title template, but for list items. The stored template replaces the
        /// old one outright.
        /// </summary>
        private static void SetItemTemplate(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateItemTemplate = (DataTemplate)newValue;
        }

        private static object GetItemTemplate(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateItemTemplate;
        }

        /// <summary>
        /// Titles come from their own list, held separately from the items list.
        /// </summary>
        private static void SetTitlesSource(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;
            thisObject.privateTitlesSource = (IList)newValue;
        }

        private static object GetTitlesSource(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateTitlesSource;
        }

        /// <summary>
        /// Stores the divider map as given, with no merge into an earlier map.
        /// </summary>
        private static void SetItemDividerPropertyMap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateItemDividerPropertyMap = (Dictionary<string, object>)newValue;
        }

        private static object GetItemDividerPropertyMap(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateItemDividerPropertyMap;
        }

        /// <summary>
        /// Sets only the left arrow map; the right arrow is handled separately by the next handler,
        /// so setting one leaves the other unchanged.
        /// </summary>
        private static void SetLeftEditArrowPropertyMap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateLeftEditArrowPropertyMap = (Dictionary<string, object>)newValue;
        }

        private static void SetRightEditArrowPropertyMap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateRightEditArrowPropertyMap = (Dictionary<string, object>)newValue;
        }

        /// <summary>
        /// Stores the item size unit value. No getter is registered for this property, so it has no
        /// defaultValueCreator.
        /// </summary>
        private static void SetItemUnitSize(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateItemUnitSize = (UnitSize)newValue;
        }

        /// <summary>
        /// Group divider map, kept apart from the per-item divider map above.
        /// </summary>
        private static void SetGroupDividerPropertyMap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateGroupDividerPropertyMap = (Dictionary<string, object>)newValue;
        }

        private static object GetGroupDividerPropertyMap(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateGroupDividerPropertyMap;
        }

        /// <summary>
        /// Unboxes with (int), so a null or non-int value throws InvalidCastException and the
        /// stored offset stays unchanged.
        /// </summary>
        private static void SetMouseArrowVerticalOffset(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateMouseArrowVerticalOffset = (int)newValue;
        }

        private static object GetMouseArrowVerticalOffset(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateMouseArrowVerticalOffset;
        }

        /// <summary>
        /// Horizontal counterpart of the vertical offset; the two are stored independently.
        /// </summary>
        private static void SetMouseArrowHorizontalOffset(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateMouseArrowHorizontalOffset = (int)newValue;
        }

        private static object GetMouseArrowHorizontalOffset(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateMouseArrowHorizontalOffset;
        }

        /// <summary>
        /// Replaces the stored clipping area with the cast value.
        /// </summary>
        private static void SetExpandingClippingArea(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateExpandingClippingArea = (ClippingArea)newValue;
        }

        private static object GetExpandingClippingArea(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateExpandingClippingArea;
        }

        /// <summary>
        /// Integer gaps are unboxed directly. For example, a value of 12 from XAML arrives boxed as
        /// int and is stored as 12.
        /// </summary>
        private static void SetColumnUnitGap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateColumnUnitGap = (int)newValue;
        }

        private static object GetColumnUnitGap(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateColumnUnitGap;
        }

        /// <summary>
        /// Gap between groups, stored apart from the column gap so each can change alone.
        /// </summary>
        private static void SetGroupUnitGap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateGroupUnitGap = (int)newValue;
        }

        private static object GetGroupUnitGap(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateGroupUnitGap;
        }

        /// <summary>
        /// Gap used for titles, again with its own backing field.
        /// </summary>
        private static void SetTitleUnitGap(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateTitleUnitGap = (int)newValue;
        }

        private static object GetTitleUnitGap(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateTitleUnitGap;
        }

        /// <summary>
        /// Unboxes with (float). A boxed double such as 1.1 would throw InvalidCastException
        /// instead of converting, so callers must supply a float such as 1.1f.
        /// </summary>
        private static void SetItemFocusScaleValue(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateItemFocusScaleValue = (float)newValue;
        }

        private static object GetItemFocusScaleValue(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateItemFocusScaleValue;
        }

        /// <summary>
        /// Scale for group titles in their normal state, unboxed and stored the same way as the
        /// item focus scale.
        /// </summary>
        private static void SetGroupTitleNormalScaleValue(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateGroupTitleNormalScaleValue = (float)newValue;
        }

        private static object GetGroupTitleNormalScaleValue(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateGroupTitleNormalScaleValue;
        }

        /// <summary>
        /// Scale for the selected item in edit mode, stored the same way as the other float
        /// properties.
        /// </summary>
        private static void SetItemEditModeSelectedScale(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateItemEditModeSelectedScale = (float)newValue;
        }

        private static object GetItemEditModeSelectedScale(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateItemEditModeSelectedScale;
        }

        /// <summary>
        /// Stores the given component reference as the previous arrow. A null value passes the cast
        /// and clears the field.
        /// </summary>
        private static void SetEditModeArrowPrev(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateEditModeArrowPrev = (Component)newValue;
        }

        private static object GetEditModeArrowPrev(BindableObject bindable)
        {
            NList thisObject = (NList)bindable;

            return thisObject.privateEditModeArrowPrev;
        }

        /// <summary>
        /// Next-arrow counterpart of the previous handler; it writes only the next-arrow field.
        /// </summary>
        private static void SetEditModeArrowNext(BindableObject bindable, object oldValue, object newValue)
        {
            NList thisObject = (NList)bindable;

            thisObject.privateEditModeArrowNext = (Component)newValue;
        }
        #region variables for debugging
        static int debugIndex = 0;
        #endregion
        #endregion

    }
}
