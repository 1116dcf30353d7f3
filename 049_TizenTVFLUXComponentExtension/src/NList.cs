/*
 * Declares instance and static state for NList, a Component that also implements
 * IGraphicZoomGeometryUpdater: child containers, data sources and templates, gesture detectors,
 * drag state, scroll shadows and timing constants.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using System.ComponentModel;
using System.Threading;
using Tizen.NUI.Binding.Internals;
using System.Collections.Concurrent;

namespace Tizen.TV.FLUX.Component.Extension
{
    public partial class NList : Component, IGraphicZoomGeometryUpdater
    {
        // The bindable property fields (ItemsSourceProperty ... GroupTitleNormalScaleValueProperty) and debugIndex
        // are built from NList.BindableProperties.cs (registered in its static constructor with Set/Get handlers over the private fields).

        private EventHandler<ItemClickEventArgs> clickEventHandlers;

        internal ComponentBase focusFollowingView;
        internal ComponentBase clipRoot;
        internal ComponentBase viewArea;
        internal ComponentBase itemArea;
        internal Component listTitleComponent;
        private static int g_uid;
        // The data struct was derived from tuple [ Interval, Duration ]
        private static readonly ( int Interval, uint Duration ) FlickSpecForMouse = ( Interval: 4, Duration: 60 );
        /// <summary>
        /// Touch flicks use twice the mouse interval (8 versus 4) and a third of its duration (20
        /// versus 60).
        /// </summary>
        private static readonly ( int Interval, uint Duration ) FlickSpecForTouch = ( Interval: 8, Duration: 20 );
        private ClippingArea expandingClippingArea;
        private PanGestureDetector panGestureDetector;
        /// <summary>
        /// The initializer calls CreateStaticGroup once, when NList's static fields are initialized
        /// and before any instance exists; its returned int is simply kept here.
        /// </summary>
        static readonly int tmp = CreateStaticGroup();
        /// <summary>
        /// Static, so one reference is shared by every NList instance.
        /// </summary>
        static NList currentEditModeInstance;
        private IList itemsSource;
        private DataTemplate titleTemplate;
        private DataTemplate itemTemplate;
        private IList titlesSource;
        private Action<NList> LastItemBindRequestedCallback;
        private bool inDraggingMode;
        private PanGestureDetector itemDragDetector;
        /// <summary>
        /// Holds null until a timer is assigned.
        /// </summary>
        private Tizen.NUI.Timer dragIdleCheckTimer = null;
        private const int DragIdlePeriod = 400;
        private ScrollShadow ScrollShadow1;
        private ScrollShadow ScrollShadow2;

        private const uint geometryUpdateTimterIntervalMS = 200;
    }
}
