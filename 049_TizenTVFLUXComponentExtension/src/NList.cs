using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using System.ComponentModel;
using Tizen.TV.FLUX.Component.ObjectExtension;
using static Tizen.TV.FLUX.Component.NListConsts;
using Tizen.TV.FLUX.Component.EventHandlerExtension;
using System.Threading;
using Tizen.NUI.Binding.Internals;
using System.Collections.Concurrent;
using Tizen.TV.FLUX.Component.NListExtension;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        /// <summary>
        /// The new modifier hides a base member of the same name, so bindings made through
        /// NList.ItemsSourceProperty reach OnItemsSourceChanged. The cast with as turns any value
        /// that is not an IList into null before the handler sees it.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly new BindableProperty ItemsSourceProperty     = BindableProperty.Create( "ItemsSource",      typeof( IList ), typeof( NList ), defaultValue: null, propertyChanged: (b, o,n ) => ( b as NList ).OnItemsSourceChanged( o as IList, n as IList ) );
        /// <summary>
        /// There is no change handler, so a new template only takes effect where the value is next
        /// read.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty TitleTemplateProperty   = BindableProperty.Create("TitleTemplate",     typeof( DataTemplate ), typeof(NList) );
        /// <summary>
        /// Unlike TitleTemplate, a new item template triggers OnItemTemplateChanged with both the
        /// old and the new template.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ItemTemplateProperty    = BindableProperty.Create("ItemTemplate",      typeof( DataTemplate ), typeof(NList), default, propertyChanged: (b,o,n) => (b as NList).OnItemTemplateChanged (o as DataTemplate, n as DataTemplate));
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty TitlesSourceProperty    = BindableProperty.Create("TitlesSource",      typeof( IList ), typeof(NList), propertyChanged: (b,o,n) => (b as NList).OnTitlesSourceChanged (o as IList, n as IList));
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ItemDividerPropertyMapProperty = BindableProperty.Create(               "ItemDividerPropertyMap",      typeof( PropertyMap ), typeof(NList) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty LeftEditArrowPropertyMapProperty  = BindableProperty.Create(               "LeftEditArrowPropertyMap",      typeof( PropertyMap ), typeof(NList) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty RightEditArrowPropertyMapProperty = BindableProperty.Create(               "RightEditArrowPropertyMap",     typeof( PropertyMap ), typeof(NList) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ItemUnitSizeProperty        = BindableProperty.Create(              "ItemUnitSize",      typeof( Size2D ), typeof(NList), default( NSize ), propertyChanged: (b, o, n) => ( b as NList ).OnItemUnitSizeChanged( ( NSize ) n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty GroupDividerPropertyMapProperty = BindableProperty.Create(              "GroupDividerPropertyMap",      typeof( PropertyMap ), typeof(NList), default, propertyChanged: (b, o, n) => ( b as NList ).OnGroupDividerPropertyMapSetter (n as PropertyMap) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty MouseArrowVerticalOffsetProperty = BindableProperty.Create(              "MouseArrowVerticalOffset",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnMouseArrowVerticalOffsetChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty MouseArrowHorizontalOffsetProperty = BindableProperty.Create(               "MouseArrowHorizontalOffset",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnMouseArrowHorizontalOffsetChanged( n ) );
        /// <summary>
        /// OneWayToSource makes the control the writer: values set here flow out to the bound
        /// source, and changes on the source side are not pushed back in.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ExpandingClippingAreaProperty = BindableProperty.Create(               "ExpandingClippingArea",      typeof( ClippingArea ), typeof(NList), defaultBindingMode: BindingMode.OneWayToSource );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ColumnUnitGapProperty       = BindableProperty.Create(                "ColumnUnitGap",      typeof( int ), typeof(NList), default(int), propertyChanged: (b, o, n) => ( (NList) b ).OnColumnUnitGapChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty GroupUnitGapProperty        = BindableProperty.Create(               "GroupUnitGap",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( b as NList).OnGroupUnitGapChanged(n));
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty TitleUnitGapProperty        = BindableProperty.Create(               "TitleUnitGap",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( b as NList).OnTitleUnitGapChanged(n));
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ItemFocusScaleValueProperty = BindableProperty.Create(                "ItemFocusScaleValue",      typeof( float ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnItemFocusScaleValueChanged( n ) );
        /// <summary>
        /// The default is 1.0 so the selected item keeps its size until a scale is set. The other
        /// float properties default to 0.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ItemEditModeSelectedScaleProperty = BindableProperty.Create(            "ItemEditModeSelectedScale",      typeof( float ), typeof(NList), defaultValue: 1.0f, propertyChanged: (b, o, n) => ( (NList) b ).OnItemEditModeSelectedScaleChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty EditModeArrowPrevProperty       = BindableProperty.Create(           "EditModeArrowPrev",      typeof( NSize ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnEditModeArrowPrevChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty EditModeArrowNextProperty       = BindableProperty.Create(           "EditModeArrowNext",      typeof( NSize ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnEditModeArrowNextChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty EditModeFocusedItemUnitGapProperty = BindableProperty.Create(        "EditModeFocusedItemUnitGap",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( b as NList).OnEditModeFocusedItemUnitGapChanged(n));
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty EditModeIndicatorUnitGapProperty = BindableProperty.Create(             "EditModeIndicatorUnitGap",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( b as NList).OnEditModeIndicatorUnitGapChanged(n));
        /// <summary>
        /// Padding is a float array, and the handler receives it as the untyped new value.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty UnitPaddingProperty             = BindableProperty.Create(           "UnitPadding",      typeof( float[] ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnUnitPaddingChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ListTitleUnitGapProperty        = BindableProperty.Create(           "ListTitleUnitGap",      typeof( int ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnListTitleUnitGapChanged( n ) );
        /// <summary>
        /// There is no change handler. Toggling this does not by itself rebuild or hide the title.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty EnableListTitleProperty         = BindableProperty.Create(           "EnableListTitle",      typeof( bool ), typeof(NList), false );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty EditModeArrowVisibilityProperty = BindableProperty.Create(           "EditModeArrowVisibility",      typeof( bool ), typeof(NList), defaultValue: false, propertyChanged: (b, o, n) => ( (NList) b ).OnEditModeArrowVisibilityChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ScrollShadowEnabledProperty     = BindableProperty.Create(           "ScrollShadowEnabled",      typeof( bool ), typeof(NList), default(bool), propertyChanged: (b, o, n) => ( (NList) b ).OnScrollShadowEnabledChanged( n ) );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ListContractScaleProperty       = BindableProperty.Create(           "ListContractScale",      typeof( float ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnListContractScaleChanged(n));
        /// <summary>
        /// There is no change handler, so the flag is only consulted where it is read.
        /// </summary>
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty ExpandListItemsMotionEnabledProperty = BindableProperty.Create(           "ExpandListItemsMotionEnabled",      typeof( bool ), typeof(NList), default );
        [ EditorBrowsable( EditorBrowsableState.Never )]
        public static readonly     BindableProperty GroupTitleNormalScaleValueProperty = BindableProperty.Create(           "GroupTitleNormalScaleValue",      typeof( float ), typeof(NList), default, propertyChanged: (b, o, n) => ( (NList) b ).OnGroupTitleNormalScaleValueChanged( n ) );

        /// <summary>
        /// Static, so the value is shared by all instances instead of kept per list.
        /// </summary>
        static int debugIndex = 0;

        /// <summary>
        /// A multicast delegate, which stays null until the first handler is added.
        /// </summary>
        private EventHandler<ItemClickEventArgs> clickEventHandlers;

        internal ComponentBase focusFollowingView;
        internal ComponentBase clipRoot;
        internal ComponentBase viewArea;
        internal ComponentBase itemArea;
        internal Component listTitleComponent;
        /// <summary>
        /// Static counter shared by every NList instance in the process.
        /// </summary>
        private static int g_uid;
        // The data struct was derived from tuple [ Interval, Duration ]
        private static readonly ( int Interval, uint Duration ) FlickSpecForMouse = ( Interval: 4, Duration: 60 );
        /// <summary>
        /// Touch flicks use twice the mouse interval and a third of its duration.
        /// </summary>
        private static readonly ( int Interval, uint Duration ) FlickSpecForTouch = ( Interval: 8, Duration: 20 );
        private ClippingArea expandingClippingArea;
        private PanGestureDetector panGestureDetector;
        /// <summary>
        /// A static field initializer runs once, when the type is initialized. That places the
        /// CreateStaticGroup call before the first instance of NList is built.
        /// </summary>
        static readonly int tmp = CreateStaticGroup();
        /// <summary>
        /// Static, so all NList instances share this one reference, and it can name at most one
        /// list at a time.
        /// </summary>
        static NList currentEditModeInstance;
        private IList itemsSource;
        private DataTemplate titleTemplate;
        private DataTemplate itemTemplate;
        private IList titlesSource;
        /// <summary>
        /// Stays null until a callback is assigned.
        /// </summary>
        private Action<NList> LastItemBindRequestedCallback;
        private bool inDraggingMode;
        private PanGestureDetector itemDragDetector;
        /// <summary>
        /// Stays null until a drag first needs the idle check.
        /// </summary>
        private Tizen.NUI.Timer dragIdleCheckTimer = null;
        private const int DragIdlePeriod = 400;
        private ScrollShadow ScrollShadow1;
        private ScrollShadow ScrollShadow2;

        /// <summary>
        /// Interval of 200 ms, as the MS suffix states.
        /// </summary>
        private const uint geometryUpdateTimterIntervalMS = 200;
    }
}
