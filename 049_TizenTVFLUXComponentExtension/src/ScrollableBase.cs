using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.FLUX.Component.Extension
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public partial class ScrollableBase : Component, IGraphicZoomGeometryUpdater
    {
        internal ScrollableLayout scrollableView;
        internal ComponentBase focusFollowingView;
        internal NListPresetBase listPresetBase;
        private Tizen.NUI.Window window;
        internal float startScreenPositionX;
        internal float startScreenPositionY;
        private PanGestureDetector itemPanGestureDetector;
        internal Timer dragHoldTimer;
        private Timer dragHoldCheckTimer;
        private ClippingArea expandingClippingArea;
        private PanGestureDetector panGestureDetector;
        private string wheelCovertPressedKeyName;
        private Delegate WheelEventDelegate;
        private Action<Component> lastItemBindRequestedCallback;
        private UnitSize itemUnitSize;
        private IList itemsSource;
        private DataTemplate titleTemplate;
        private DataTemplate itemTemplate;
        private IList titlesSource;
        private ComponentBase bgLayer;
        private ComponentBase itemLayer;
        internal ComponentBase tabLayer;
        private IList<(int, int)> incomingTargets;
        private IList<(int, int)> outgoingTargets;
        private Timer graphicZoomUpdateTimer;
        /// <summary>
        /// The interval, in milliseconds, used by the graphic zoom geometry update timer.
        /// </summary>
        private const uint geometryUpdateTimterIntervalMS = 200;

        #region Editor methods

        private EditModeArrowController editModeArrowController = null;
        /// <summary>
        /// The value -1 marks that no edit source item or edit range is set.
        /// </summary>
        internal int editFromItemIndex = -1;
        internal int editModeRangeStart = -1;
        internal int editModeRangeEnd = -1;
        internal bool enableGroupBG = false;
        internal bool AutoTouchEditModeExit { get; set; } = true;

        #endregion Editor methods
        #region NList
        internal bool IsChangeItemSizeSupported { get; set; } = true;

        internal NListBridge ownBridge = null;
        internal uint dragHoldInterval = 200;
        internal uint dragHoldCheckInterval = 200;
        internal Action<int, int> itemPositionChanged = null;
        internal EventHandler<FocusedItemPositionChangedEventArgs> focusedItemPositionChanged = null;
        private Component renderRequestView = new Component();

        internal List<int> savedItems = new List<int>();
        internal EventHandler<NList.ListEventArgs> listEventHandlers;
        private EventHandler<NList.ItemClickEventArgs> clickEventHandlers;
        /// <summary>
        /// This queue is concurrent, so it can be filled from another thread while it is drained
        /// elsewhere.
        /// </summary>
        private ConcurrentQueue<MainEvent> queueR2M = new ConcurrentQueue<MainEvent>();

        internal readonly Recycler localRecycler = new Recycler(Recycler.RecyclerType.ItemView);
        internal readonly List<ListItem> itemList = new List<ListItem>();
        private readonly Recycler titleTextRecycler = new Recycler(Recycler.RecyclerType.GroupTitle);
        /// <summary>
        /// This value is stamped on render events so that events from an older binding can be told
        /// apart from current ones.
        /// </summary>
        private int renderUID = 0;
        private readonly HashSet<ListItem> loadedItems = new HashSet<ListItem>();
        private readonly Dictionary<int, GroupItem> groupTable = new Dictionary<int, GroupItem>();
        private Dictionary<int, int> groupItemCount = null;
        private readonly bool GlobalRecyclerEnabled = false;
        private bool isMouseHoverStartedOrMotionHandled = false;
        internal int mouseArrowVerticalOffset = 0;
        internal int mouseArrowHorizontalOffset = 0;
        private bool wheelScrollEnabled = false;
        private bool wheelEventAddIdler = false;
        private int wheelEventCount = 0;
        private bool touchScrollEnabled = false;
        private readonly Extents unitPadding = new Extents();
        private int titleUnitHeight = 0;
        internal List<ComponentBase> tabItemLayers = new List<ComponentBase>();
        private bool isFirstFocusIn = false;
        private List<ListItem> deletedItems = new List<ListItem>();
        private float previousUIScaleFactor = 1f;
        private ulong lastGraphicZoomGeometryUpdateTime = 0;

        public event ItemVisiblityChangedEventHandler ItemVisibilityChanged;
        #endregion

        /// <summary>
        /// Constructor that sets Preset.
        /// </summary>
        /// <param name="preset">A predefined string specifying a resource containing style, metrics, and state type of a view.</param>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public ScrollableBase(string preset) : base(preset)
        {
            // initialize
            Initialize();
        }

        /// <summary>
        /// Occurs on list events.
        /// </summary>
        public event EventHandler<NList.ListEventArgs> ListEvent
        {
            // The public events wrap private delegates, so internal code raises them through the
            // fields.
            add
            {
                listEventHandlers += value;
            }
            remove
            {
                listEventHandlers -= value;
            }
        }

        /// <summary>
        /// Occurs when an item is clicked.
        /// </summary>
        public event EventHandler<NList.ItemClickEventArgs> ItemClickEvent
        {
            add
            {
                clickEventHandlers += value;
            }
            remove
            {
                clickEventHandlers -= value;
            }
        }

        /// <summary>
        /// The padding of the total unit. (Left, Top, Right, Bottom)
        /// </summary>
        /// <remarks>
        /// If UnitPadding is set</br>
        ///   The UnitPadding, PaddingStart, PaddingEnd, PaddingTop, PaddingBottom of any view cannot be changed.</br>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on UnitPadding.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public Extents UnitPadding
        {
            // Reads the padding from the root layout into one cached Extents instance. Every
            // caller gets that same object, and when RootLayout is null the last cached values are
            // returned.
            get
            {
                var scrollableView = this.listPresetBase.RootLayout;

                if (scrollableView != null)
                {
                    // The layout padding is cast to ushort, so values outside 0 to 65535 wrap
                    // around.
                    unitPadding.Start = (ushort)scrollableView.LayoutParam.Padding.Left;
                    unitPadding.End = (ushort)scrollableView.LayoutParam.Padding.Right;
                    unitPadding.Top = (ushort)scrollableView.LayoutParam.Padding.Top;
                    unitPadding.Bottom = (ushort)scrollableView.LayoutParam.Padding.Bottom;
                }
                return unitPadding;
            }
            set
            {
                // When RootLayout is null the value is dropped entirely, and the layout unit
                // margin is not updated either.
                var scrollableView = this.listPresetBase.RootLayout;
                if (scrollableView != null)
                {
                    scrollableView.LayoutParam.Padding.Left = value.Start;
                    scrollableView.LayoutParam.Padding.Right = value.End;
                    scrollableView.LayoutParam.Padding.Top = value.Top;
                    scrollableView.LayoutParam.Padding.Bottom = value.Bottom;
                    // The inner layout's unit margin is kept in step with the padding only when
                    // the inner scrollable layout exists.
                    if (this.scrollableView != null)
                        this.scrollableView.LayoutUnitMargin = value;
                }
            }
        }

        /// <summary>
        /// The scale factor of a item view to be scaled when the focus is moved.
        /// </summary>
        /// <remarks>
        /// If ItemFocusScaleValue is set</br>
        ///   The IsScalable, ScaleX, ScaleY, PivotPoint of any view cannot be changed.</br>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative or 0 value on ItemFocusScaleValue.</exception>
        public float ItemFocusScaleValue
        {
            get => this.scrollableView.FocusScaleFactor;
            set => this.scrollableView.FocusScaleFactor = value;
        }

        /// <summary>
        /// The gap value between columns in unit.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on ColumnUnitGap.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int ColumnUnitGap
        {
            get => this.scrollableView.ColUnitGap;
            set => this.scrollableView.ColUnitGap = value;
        }

        /// <summary>
        /// The gap value between rows in unit.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on RowUnitGap.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int RowUnitGap
        {
            get => this.scrollableView.RowUnitGap;
            set => this.scrollableView.RowUnitGap = value;
        }

        /// <summary>
        /// The gap value between groups in unit.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on GroupUnitGap.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int GroupUnitGap
        {
            get => this.scrollableView.GroupUnitGap;
            set => this.scrollableView.GroupUnitGap = value;
        }

        /// <summary>
        /// The gap value between a title of the group and a backside of a item in line.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on TitleUnitGap.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int TitleUnitGap
        {
            get => this.scrollableView.TitleUnitGap;
            set => this.scrollableView.TitleUnitGap = value;
        }

        /// <summary>
        /// The size of the group divider in unit.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on GroupDividerUnitSize.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 4 </since_tizen>
        public int GroupDividerUnitSize
        {
            get => this.scrollableView.GroupDividerUnitSize;
            set => this.scrollableView.GroupDividerUnitSize = value;

        }

        /// <summary>
        /// Gets or sets whether to use visibility change feature.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        public bool UseVisibilityChange
        {
            get => this.scrollableView.UseVisibilityChange;
            set => this.scrollableView.UseVisibilityChange = value;
        }

        /// <summary>
        /// The area where the item is temporarily expanded when the focus lands on the item for the animation to focus the item.
        /// </summary>
        /// <remarks>
        /// When the clipping area is not set, the item can be expanded to the scrollable view area.</br>
        /// If the size of the expanded item is well designed, it may be expanded to the outside of the screen.</br>
        /// In this case, set up the area to set the area not to be expanded outside the screen.
        /// </remarks>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public ClippingArea ExpandingClippingArea
        {
            get {
                // The clipping area is created lazily on first read, as a fixed zero area.
                // IsScalable is taken from the value at that moment and is not updated later.
                if (expandingClippingArea == null)
                {
                    expandingClippingArea = new ClippingArea()
                    {
                        IsScalable = this.IsScalable,
                        ExpandingType = "Fixed",
                        ClippingUnitArea = new Extents(0, 0, 0, 0)
                    };
                }
                return expandingClippingArea;
            }

            set => expandingClippingArea = value;
        }

        /// <summary>
        /// The expanded view size in the unit to show the components ahead of the scrollable focus moving axis.
        /// </summary>
        /// <remarks>
        /// The buffer area should be bigger as the UnitSize of the item view becomes bigger, and the size of the buffer area should be set correctly depending on the UnitSize of the item view.</br>
        /// If the UnitSize of the item view that compose the scrollable focus moving axis is different, the UnitSize of the item with the biggest size among the item views of the focus moving axis</br>
        /// must be able to be shown completely.</br>
        /// It is recommended to set the buffer area size that is 40% bigger than the viewport suitable for the purpose.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on BufferAreaUnitSize.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int BufferAreaUnitSize
        {
            // The layout stores pixels and this property exposes units, so the value is converted
            // in both directions.
            get => PixelToUnit(this.scrollableView.BufferSize);
            set => this.scrollableView.BufferSize = UnitToPixel(value);
        }

        /// <summary>
        /// Determines whether a divider to identify the group is displayed or not.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public bool GroupDividerEnabled
        {
            // Reads as false, and ignores writes, until the inner scrollable layout exists.
            get => this.scrollableView != null ? this.scrollableView.GroupDividerEnabled : false;
            set
            {
                if (this.scrollableView != null)
                {
                    if (this.scrollableView.GroupDividerEnabled != value)
                    {
                        this.scrollableView.GroupDividerEnabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the item unit size of a scrollable component.
        /// </summary>
        /// <remarks>
        /// If created via XAML and not explicitly set, the value returned will be null.
        /// </remarks>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public UnitSize ItemUnitSize
        {
            // The size is stored locally even when no bindable bridge is bound. It is forwarded
            // only to an NBindableBridge.
            get => itemUnitSize;
            set
            {
                itemUnitSize = value;

                if (GetBridge() is NBindableBridge bindableBridget)
                {
                    bindableBridget.ItemUnitSize = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the group title height of a scrollable component.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a Unit value Less than or equal to 0 on TitleUnitHeight.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int TitleUnitHeight
        {
            get => titleUnitHeight;
            set
            {
                // This behaves like ItemUnitSize: the value is kept locally and pushed only to a
                // bindable bridge.
                titleUnitHeight = value;

                if (GetBridge() is NBindableBridge bindableBridge)
                {
                    bindableBridge.TitleUnitHeight = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the template to use for Item templates. This is a bindable property.<br />
        /// ItemTemplate is DataTemplate type object for Xaml based view.
        /// </summary>
        /// <exception cref="InvalidOperationException"> Thrown when applying a ScrollableBase to a DataTemplate is not allowed. </exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        /// <remarks>
        /// If created via XAML and not explicitly set, the value returned will be null.
        /// </remarks>
        public DataTemplate ItemTemplate
        {
            get
            {
                // XAML mode goes through the bindable property, whose callbacks land in the same
                // private field that the non-XAML path uses.
                if (FluxApplication.IsUsingXaml)
                {
                    return (DataTemplate)GetValue(ItemTemplateProperty);
                }
                else
                {
                    return privateItemTemplate;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemTemplateProperty, value);
                }
                else
                {
                    privateItemTemplate = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the source of the items for the scrollable component.<br />
        /// ItemsSource is IList type object for Xaml based view.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        public IList ItemsSource
        {
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (IList)GetValue(ItemsSourceProperty);
                }
                else
                {
                    return privateItemsSource;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(ItemsSourceProperty, value);
                }
                else
                {
                    privateItemsSource = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the template to use for Title templates. This is a bindable property.<br />
        /// TitleTemplate is DataTemplate type object for Xaml based view.
        /// </summary>
        /// <exception cref="InvalidOperationException"> Thrown when applying a ScrollableBase to a DataTemplate is not allowed. </exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        /// <remarks>
        /// If created via XAML and not explicitly set, the value returned will be null.
        /// </remarks>
        public DataTemplate TitleTemplate
        {
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (DataTemplate)GetValue(TitleTemplateProperty);
                }
                else
                {
                    return privateTitleTemplate;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(TitleTemplateProperty, value);
                }
                else
                {
                    privateTitleTemplate = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the source of the titles(Group) for the scrollable component. <br />
        /// TitlesSource is IList type object for Xaml based view.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        public IList TitlesSource
        {
            get
            {
                if (FluxApplication.IsUsingXaml)
                {
                    return (IList)GetValue(TitlesSourceProperty);
                }
                else
                {
                    return privateTitlesSource;
                }
            }
            set
            {
                if (FluxApplication.IsUsingXaml)
                {
                    SetValue(TitlesSourceProperty, value);
                }
                else
                {
                    privateTitlesSource = value;
                }
            }
        }

        /// <summary>
        /// Determines whether a scroll bar to identify the scrollable system is displayed or not.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public bool ScrollBarEnabled
        {
            get => this.scrollableView != null ? this.scrollableView.UseScrollBar : false;
            set
            {
                if (this.scrollableView != null)
                {
                    if (this.scrollableView.UseScrollBar != value)
                    {
                        this.scrollableView.UseScrollBar = value;
                    }
                }
                // The scroll bar area is hidden whenever the value is false, even when the inner
                // layout is missing or already had the same value.
                if (!value)
                {
                    this.listPresetBase.ScrollBarArea.Hide();
                }
            }
        }

        /// <summary>
        /// Determines whether an event for detecting changes in the vertical/horizontal direction position of the focused item is received through ItemPositionChanged callback.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool FocusedItemPositionChangedEventEnabled
        {
            get => this.scrollableView?.FocusedItemPositionChangedEventEnabled ?? false;
            set
            {
                if (this.scrollableView != null)
                {
                    this.scrollableView.FocusedItemPositionChangedEventEnabled = value;
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool WheelScrollEnabled
        {
            get => wheelScrollEnabled;
            set
            {
                // Setting the same value again returns early, so OnWheelEvent is never subscribed
                // twice.
                if (wheelScrollEnabled == value)
                {
                    return;
                }

                this.wheelScrollEnabled = value;
                if (wheelScrollEnabled)
                {
                    this.WheelEvent += OnWheelEvent;
                }
                else
                {
                    this.WheelEvent -= OnWheelEvent;
                    // Disabling the wheel also drops any stored wheel delegate.
                    if (this.WheelEventDelegate != null)
                    {
                        this.WheelEventDelegate = null;
                    }
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool TouchScrollEnabled
        {
            get => touchScrollEnabled;
            set
            {
                // Setting the same value again returns early, so enabling twice never leaks a
                // second detector.
                if (touchScrollEnabled == value)
                {
                    return;
                }

                this.touchScrollEnabled = value;
                if (touchScrollEnabled)
                {
                    // A new detector is created and attached on every enable. The direction is
                    // added only when one is configured.
                    panGestureDetector = new PanGestureDetector();
                    panGestureDetector.Attach(this);
                    if (PangestureDirection != null)
                    {
                        panGestureDetector.AddDirection(PangestureDirection);
                    }
                    panGestureDetector.Detected += PanGestureDetected;
                }
                else
                {
                    // Teardown first unsubscribes, then detaches and disposes the detector, and
                    // finally clears the reference so the next enable starts fresh.
                    if (panGestureDetector != null)
                    {
                        panGestureDetector.Detected -= PanGestureDetected;
                        panGestureDetector.DetachAll();
                        panGestureDetector.Dispose();
                        panGestureDetector = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the gap between the component to be displayed before or after the scrollable focus moving axis and the tab.<br />
        /// If the value is less than ItemUnitSize, the tab area disappears. The default value is ItemUnitSize + 35.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when setting a negative value on TabUnitGap.</exception>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 3 </since_tizen>
        public int TabUnitGap
        {
            get => this.scrollableView.TabUnitGap;
            set => this.scrollableView.TabUnitGap = value;
        }

        public UnitSize EditModeArrowSize
        {
            // Returns null when the left edit arrow does not exist.
            get => this.EditModeArrowController.EditModeArrowLeft?.UnitSize;
            set => this.EditModeArrowController.UpdateArrowSize(value);
        }

        #region Bindable region

        // Using a DependencyProperty as the backing store for ItemsSourcee.
        /// <summary>
        /// Backing store for the ItemSource.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty ItemsSourceProperty;

        // Using a DependencyProperty as the backing store for TitleTemplate.
        /// <summary>
        /// Backing store for the TitleTemplate.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty TitleTemplateProperty;

        // Using a DependencyProperty as the backing store for ItemTemplate.
        /// <summary>
        /// Backing store for the ItemTemplate.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty ItemTemplateProperty;

        // Using a DependencyProperty as the backing store for TitlesSource.
        /// <summary>
        /// Backing store for the TitlesSource.
        /// </summary>
        /// <privilege>
        /// http://tizen.org/privilege/tv.display
        /// </privilege>
        /// <since_tizen> 6 </since_tizen>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly BindableProperty TitlesSourceProperty;

        /// <summary>
        /// The bindable properties are created only in XAML mode. Otherwise they stay null. The
        /// instance property accessors never touch them in that mode, because they use the private
        /// fields directly.
        /// </summary>
        static ScrollableBase()
        {
            if (!FluxApplication.IsUsingXaml)
            {
                return;
            }

            // Each property reads and writes the same private backing field as the non-XAML path,
            // so both modes share one store.
            ItemsSourceProperty =
                BindableProperty.Create(
                    "ItemsSource",
                    typeof(IList),
                    typeof(ScrollableBase),
                    default(IList),
                    BindingMode.OneWay,
                    null,
                    SetItemsSource,
                    null,
                    null,
                    GetItemsSource);

            TitleTemplateProperty =
                BindableProperty.Create(
                    "TitleTemplate",
                    typeof(DataTemplate),
                    typeof(ScrollableBase),
                    default(DataTemplate),
                    BindingMode.OneWay,
                    null,
                    SetTitleTemplate,
                    null,
                    null,
                    GetTitleTemplate);

            ItemTemplateProperty =
                BindableProperty.Create(
                    "ItemTemplate",
                    typeof(DataTemplate),
                    typeof(ScrollableBase),
                    default(DataTemplate),
                    BindingMode.OneWay,
                    null,
                    SetItemTemplate,
                    null,
                    null,
                    GetItemTemplate);

            TitlesSourceProperty =
                BindableProperty.Create(
                    "TitlesSource",
                    typeof(IList),
                    typeof(ScrollableBase),
                    default(IList),
                    BindingMode.OneWay,
                    null,
                    SetTitlesSource,
                    null,
                    null,
                    GetTitlesSource);
        }

        private static void SetItemsSource(object bindable, object oldValue, object newValue)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            scrollableBase.privateItemsSource = (IList)newValue;
        }

        private static object GetItemsSource(object bindable)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            return scrollableBase.privateItemsSource;
        }

        private static void SetTitleTemplate(object bindable, object oldValue, object newValue)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            scrollableBase.privateTitleTemplate = (DataTemplate)newValue;
        }

        private static object GetTitleTemplate(object bindable)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            return scrollableBase.privateTitleTemplate;
        }

        private static void SetItemTemplate(object bindable, object oldValue, object newValue)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            scrollableBase.privateItemTemplate = (DataTemplate)newValue;
        }

        private static object GetItemTemplate(object bindable)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            return scrollableBase.privateItemTemplate;
        }

        private static void SetTitlesSource(object bindable, object oldValue, object newValue)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            scrollableBase.privateTitlesSource = (IList)newValue;
        }

        private static object GetTitlesSource(object bindable)
        {
            ScrollableBase scrollableBase = (ScrollableBase)bindable;
            return scrollableBase.privateTitlesSource;
        }
        #endregion Bindable region

        //setters
        /// <summary>
        /// Sets an item view with remote data.
        /// </summary>
        /// <param name="bridge">Remote source bridge</param>
        public virtual void SetBridge(NListBridge bridge)
        {
            // Passing null, or the bridge that is already bound, leaves the current binding
            // untouched. Without this check, rebinding the same bridge would tear it down and
            // subscribe its handlers again.
            if (bridge == null || ownBridge == bridge)
            {
                FluxExLogger.DebugP("Name [%s1] Same Bridge was binded return !! %d1", bridge == null ? -1 : bridge.GetHashCode(), 9999999L, 9999999L, 9999999L, 9999999L, Name, null, null, null, null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "TV.FLUX.Component", "/home/abuild/rpmbuild/BUILD/csapi-tv-flux-component-extension-1.0.110/Tizen.TV.FLUX.Component.Extension/src/Pattern/ScrollableBase.cs", "SetBridge", 600);
                return;
            }

            // The previous bridge is unbound before any new handlers are attached, so events from
            // the old bridge stop reaching this view.
            UnbindBridge();

            // Bindable-bridge setup runs before ownBridge is assigned.
            if (bridge is NBindableBridge nBridge)
            {
                SetBindableBridge(nBridge);
            }

            // The bridge's item and gesture events are subscribed here. The unbind step earlier
            // must remove these subscriptions, or the handlers would pile up each time a new
            // bridge is set.
            ownBridge = bridge;
            ownBridge.ItemEvent += OnItemEvent;
            ownBridge.nListTouchGestureDetector.TapDetected += OnTapGestureDetector;
            ownBridge.nListTouchGestureDetector.LongPressDetected += OnLongPressGestureDetector;
            ownBridge.nListTouchGestureDetector.TouchDetected += OnTouchDetected;

            // Size change callbacks are installed only when item resizing is supported. Otherwise
            // the bridge keeps whatever callbacks it already had.
            if (IsChangeItemSizeSupported)
            {
                ownBridge.SizeChanged = new Action<Component>(OnItemSizeChanged);
                ownBridge.NotifyItemSizeChangedByIndex = new Action<int, int, int>(NotLoadedItemSizeChanged);

                if (ownBridge is ScrollViewBridge scrollViewBridge)
                {
                    scrollViewBridge.SizeChanged = new Action<ComponentBase>(OnItemComponentSizeChanged);
                }
            }

            // The flag callback is installed for every bridge, regardless of
            // IsChangeItemSizeSupported.
            ownBridge.ItemFlagsChanged = new Action<int, int, int>(NotifiedItemFlagsChanged);

            // The list options are copied from the bridge before BIND_BRIDGE is posted, so the
            // render side sees the new settings when it handles the bind.
            localRecycler.LocalRecyclerCacheSize = bridge.ListInfo.LocalRecyclerCacheSize;
            scrollableView.PushBackEnabled = bridge.ListInfo.PushBackEnabled;
            scrollableView.UseLocalRecycler = bridge.ListInfo.UseLocalRecycler;

            // The last-visible-item check is requested only when a callback is registered to
            // receive it.
            var bindBridgeEvent = new RenderEvent() { requestType = RenderEvent.EType.BIND_BRIDGE, needCheckLastVisibleItemBindRequest = (lastItemBindRequestedCallback != null) };
            bindBridgeEvent.bridge.renderUID = renderUID;
            scrollableView.PostRenderEvent(bindBridgeEvent);

            // Local item state is reset after the bind event is queued, and focus indexing is
            // initialised last because it depends on those items.
            InitializeItems();
            InitializeFocusableItemIndex();
        }

        /// <summary>
        /// Re-reads the flags of items [itemIndex, itemIndex + count) in one group and turns each
        /// change into render events. Items that are not loaded (GetItem returns null) or whose
        /// flags did not change are skipped, so a count of 0 or an already-synced range posts
        /// nothing.
        /// </summary>
        private void NotifiedItemFlagsChanged(int groupIndex, int itemIndex, int count)
        {
            FluxLogger.InfoP("NotifiedItemFlagsChanged groupIndex:%d1 startItemIndex:%d2 count:%d3" ,(long) groupIndex, (long) itemIndex ,(long) count ,9999999L, 9999999L, (string) null, (string) null, (string) null, (string) null, (string) null, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, 9.999999E+06, "TV.FLUX.Component", "/home/abuild/rpmbuild/BUILD/csapi-tv-flux-component-extension-1.0.110/Tizen.TV.FLUX.Component.Extension/src/Pattern/ScrollableBase.cs", "NotifiedItemFlagsChanged", 644);
            NListBridge.ItemFlags changedItemFlagsType;
            // Keyed by a single flag value. Each list keeps the order of the item indices in the
            // range, and each entry holds the item index and whether the flag was set (true) or
            // cleared (false).
            Dictionary<NListBridge.ItemFlags, IList<(int index, bool flagAdded)>> changedItemFlags = new Dictionary<NListBridge.ItemFlags, IList<(int index, bool flagAdded)>>();
            for (int i = itemIndex; i < itemIndex + count; ++i)
            {
                var item = GetItem(groupIndex, i);
                if (item == null)
                {
                    continue;
                }

                // The cached flags must be replaced before the diff is dispatched, so a repeated
                // notification for the same range finds them equal and does nothing.
                var preFlagValue = item.itemFlags;
                var newFlagValue = ownBridge.GetItemFlagsAt(groupIndex, i);
                if (preFlagValue == newFlagValue)
                {
                    continue;
                }

                item.itemFlags = newFlagValue;

                // The bit diff splits the change into set and cleared parts. For example, with pre
                // = Unbindable | Collapsed and new = Unbindable | SuppressRaiseViewOnFocus,
                // removed is Collapsed and added is SuppressRaiseViewOnFocus. One item can then
                // appear under several keys, with a different direction for each.
                var removedFlags = preFlagValue & ~newFlagValue;
                var addedFlags = newFlagValue & ~preFlagValue;
                if (addedFlags != 0)
                {
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, addedFlags, NListBridge.ItemFlags.Unbindable, i, true);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, addedFlags, NListBridge.ItemFlags.Collapsed, i, true);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, addedFlags, NListBridge.ItemFlags.SuppressRaiseViewOnFocus, i, true);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, addedFlags, NListBridge.ItemFlags.ConsiderVisibleWhenFullyVisible, i, true);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, addedFlags, NListBridge.ItemFlags.ConsiderVisibilityBasedOnAnimationCompletion, i, true);
                }

                if (removedFlags != 0)
                {
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, removedFlags, NListBridge.ItemFlags.Collapsed, i, false);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, removedFlags, NListBridge.ItemFlags.Unbindable, i, false);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, removedFlags, NListBridge.ItemFlags.SuppressRaiseViewOnFocus, i, false);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, removedFlags, NListBridge.ItemFlags.ConsiderVisibleWhenFullyVisible, i, false);
                    AddFlagChangedItemIfHasFlag(ref changedItemFlags, removedFlags, NListBridge.ItemFlags.ConsiderVisibilityBasedOnAnimationCompletion, i, false);
                }
            }

            // Each flag is dispatched once for the whole range rather than once per item, so a
            // batch produces one render event per flag type.
            foreach (var (flagType, changedItemList) in changedItemFlags)
            {
                changedItemFlagsType = flagType;

                switch (changedItemFlagsType)
                {
                    case NListBridge.ItemFlags.None:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.Unbindable:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.Collapsed:
                    {
                        // The event is stamped with the current renderUID so it belongs to the
                        // current binding generation.
                        var renderEvent = new RenderEvent()
                        {
                            requestType = RenderEvent.EType.Collapse,
                            uid = renderUID,
                        };
                        renderEvent.collapse.groupIndex = groupIndex;
                        // itemIndex and isCollapsed are parallel arrays. Position i in both
                        // describes the same item, so they must stay the same length as
                        // changedItemList.
                        renderEvent.collapse.itemIndex = new int[changedItemList.Count];
                        renderEvent.collapse.isCollapsed = new bool[changedItemList.Count];

                        for (int i = 0; i < changedItemList.Count; ++i)
                        {
                            renderEvent.collapse.isCollapsed[i] = changedItemList[i].Item2;
                            renderEvent.collapse.itemIndex[i] = changedItemList[i].Item1;
                            // The collapse state callback runs for each item before the single
                            // render event is posted.
                            OnItemViewCollapsedStateChanged(groupIndex, renderEvent.collapse.itemIndex[i], renderEvent.collapse.isCollapsed[i]);
                        }

                        // The event is only queued. UpdateRendering is called afterwards to
                        // request that the queue is processed.
                        scrollableView.PostRenderEvent(renderEvent);
                        UpdateRendering(2000);
                        break;
                    }
                    case NListBridge.ItemFlags.SuppressRaiseViewOnFocus:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.PreloadItemView:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.ConsiderVisibleWhenFullyVisible:
                    case NListBridge.ItemFlags.ConsiderVisibilityBasedOnAnimationCompletion:
                    {
                        // One event carries the options for every changed item in the group. Only
                        // the option that matches this flag type is assigned, and the other field
                        // of each entry is left at its default value.
                        var renderEvent = new RenderEvent()
                        {
                            requestType = RenderEvent.EType.UPDATE_VISIBILITYCHANGE_OPTION,
                            uid = renderUID,
                            indexGroup = groupIndex
                        };

                        renderEvent.visibilityChangeOptions =
                            new RenderEvent.VisibilityChangeOption[changedItemList.Count];
                        for (int i = 0; i < changedItemList.Count; ++i)
                        {
                            renderEvent.visibilityChangeOptions[i].itemIndex = changedItemList[i].Item1;
                            if (changedItemFlagsType == NListBridge.ItemFlags.ConsiderVisibleWhenFullyVisible)
                            {
                                renderEvent.visibilityChangeOptions[i].ConsiderVisibleWhenFullyVisible = changedItemList[i].Item2;
                            }
                            else
                            {
                                renderEvent.visibilityChangeOptions[i].ConsiderVisibilityBasedOnAnimationCompletion =
                                    changedItemList[i].Item2;
                            }
                        }

                        scrollableView.PostRenderEvent(renderEvent);
                        UpdateRendering(2000);
                        break;
                    }
                    case NListBridge.ItemFlags.Unbindable | NListBridge.ItemFlags.Collapsed:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.Unbindable | NListBridge.ItemFlags.SuppressRaiseViewOnFocus:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.Collapsed | NListBridge.ItemFlags.SuppressRaiseViewOnFocus:
                    {
                        break;
                    }
                    case NListBridge.ItemFlags.Unbindable | NListBridge.ItemFlags.Collapsed | NListBridge.ItemFlags.SuppressRaiseViewOnFocus:
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds (itemIndex, isflagAdded) under flagToCheck only when that bit is present in
        /// changedFlag. The list for a flag is created the first time the flag is seen, so the
        /// dictionary never holds empty lists.
        /// </summary>
        private void AddFlagChangedItemIfHasFlag(
            ref Dictionary<NListBridge.ItemFlags, IList<(int index, bool flagAdded)>> changedItemSet,
            NListBridge.ItemFlags changedFlag, NListBridge.ItemFlags flagToCheck, int itemIndex, bool isflagAdded)
        {
            if ((changedFlag & flagToCheck) != 0)
            {
                if (!changedItemSet.ContainsKey(flagToCheck))
                {
                    changedItemSet.Add(flagToCheck, new List<(int index, bool flagAdded)>());
                }

                changedItemSet[flagToCheck].Add((itemIndex, isflagAdded));
            }
        }

        //getters
        /// <summary>
        /// Gets a remote data bridge.
        /// </summary>
        public NListBridge GetBridge()
        {
            // Returns null until SetBridge has bound a bridge.
            return ownBridge;
        }
    }
}
