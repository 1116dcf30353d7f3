/*
 * Shows a page whose only visible content is a centered title asking for a home update, with a
 * hidden one-unit focusable component that takes key focus. Create registers the view model as an
 * observer of the shared NewPageModel singleton and then builds the view. The addVM flag records
 * whether that registration is active, so Start, Stop and Destroy add or remove the observer only
 * when needed. Building the view ends by sending a boot event and marking page loading as
 * complete. The remaining lifecycle overrides only log and delegate to the base class.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class VPZeroPage : ViewPluginPageBase
    {
        /// <summary>
        /// Class id that Alloc passes to the base constructor for every instance.
        /// </summary>
        public static readonly string CLASS_ID = "VPZeroPage";
 
        /// <summary>
        /// True while ViewModel is registered on the NewPageModel singleton; checked before each
        /// add or remove so the observer is neither added twice nor removed when absent.
        /// </summary>
        private bool addVM = false;

        /// <summary>
        /// Hidden focusable component; SetFocus makes it the focus target.
        /// </summary>
        private Component dummyComponent = null;

        private Layout fullFlexHLayout = null;

        private TextBox titleTextBox = null;

        private int appControlCount = 0;

        public VPZeroPage(string classId, string instanceId) : base(classId, instanceId)
        {
            // base constructor for staring point of deeper depth constructor
            FSLogger.DebugC("");
        }

        /// <summary>
        /// Factory that hides the base static Alloc and always pairs the given instance id with
        /// CLASS_ID.
        /// </summary>
        public static new ViewPluginPageBase Alloc(string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPZeroPage(CLASS_ID, instanceId);
        }

        /// <summary> Make View with Screen Size Resolution. </summary>
        /// <param name="myView"> Screen view. </param>
        /// <param name="root"> root tile of the current view module. </param>
        public override void Create(FluxView myView, Tile root)
        {
            FSLogger.DebugC("Create %s1 - %s2", ClassID, InstanceID);
            base.Create(myView, root);

            // The view model is registered before the view is built, and CreateView ends by
            // signalling that loading is complete.
            CreateViewModel(root);
            CreateView(myView);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);
            base.Destroy();

            // Unregisters only if still registered, for example when Destroy runs without a
            // preceding Stop.
            if (addVM)
            {
                NewPageModel.GetInstance().RemoveObserver(ViewModel);
                addVM = false;
            }

            // The two children are released first and their containing layout last.
            EraseUtil.DisposeAndEraseComponent(ref dummyComponent);
            EraseUtil.DisposeAndEraseComponent(ref titleTextBox);
            EraseUtil.DisposeAndEraseLayout(ref fullFlexHLayout);
        }

        public override void Hide()
        {
            FSLogger.DebugC("Hide %s1 - %s2", ClassID, InstanceID);

            base.Hide();
        }

        /// <summary> Give the focus to the hidden dummy component. </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            // Before CreateObject has run, no focus is set and no event is sent, but true is still
            // returned.
            if (dummyComponent != null)
            {
                Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(dummyComponent);

                // focus is got but OnFocus is not called yet.
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ViewViewGetFocused, new FocusState(FocusType.TILE_FOCUSED));
            }

            return true;
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("OnFocusTransition %s1 - %s2", ClassID, InstanceID);
            base.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Show(bool animation)
        {
            FSLogger.DebugC("Show %s1 - %s2", ClassID, InstanceID);
            base.Show(animation);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void OnSelected()
        {
            base.OnSelected();

            FSLogger.DebugC("OnSelected %s1 - %s2", ClassID, InstanceID);
        }

        public override void Start()
        {
            FSLogger.DebugC("Start %s1 - %s2", ClassID, InstanceID);

            // The first Start after Create skips this because CreateViewModel already registered
            // the view model; after a Stop it registers again.
            if (!addVM)
            {
                NewPageModel.GetInstance().AddObserver(ViewModel);
                addVM = true;
            }
            base.Start();
        }

        public override void Stop(bool keepVM)
        {
            FSLogger.DebugC("Stop %s1 - %s2", ClassID, InstanceID);

            if (addVM)
            {
                // The observer is removed whatever keepVM is.
                NewPageModel.GetInstance().RemoveObserver(ViewModel);
                addVM = false;
            }

            base.Stop(keepVM);

        }

        public override void Update(Tile tile)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);

            base.Update(tile);
        }

        // abstract method implementation
        public override void CreateViewModel(Tile tile)
        {
            // With a null ViewModel nothing is registered and addVM stays false.
            if (ViewModel != null)
            {
                ((PageModelBase)NewPageModel.GetInstance()).AddObserver(ViewModel);
                addVM = true;

                // Only a ListViewModel is given the root tile; other view model types are only
                // registered.
                if (ViewModel as ListViewModel is ListViewModel Lvm)
                {
                    Lvm.SetRoot(RootTile);
                }
            }
        }

        // abstract method implementation
        public override void CreateView(FluxView myView)
        {
            CreateObject(myView);
        }

        private void CreateObject(FluxView myView)
        {
            // Each element is built only when its field is null, so calling CreateView again adds
            // no duplicates.
            if (fullFlexHLayout == null)
            {
                // Full-screen container that fills its parent in both directions, arranges items
                // top to bottom, aligns them top-left and leaves no gap between them.
                fullFlexHLayout = new Layout(LayoutTypes.FLEX_H)
                {
                    Name = "fullFrameLayout",
                    UnitSize = myView.UnitSize,
                    LayoutParam =
                    {
                        Rearrange = RearrangeRules.TOP_TO_BOTTOM,
                        Align = Aligns.TL,
                        WidthResizePolicy  = ResizePolicyTypes.FILL_TO_PARENT,
                        HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                        ItemGap = 0
                    }
                };
                myView.Add(fullFlexHLayout);
            }

            if (dummyComponent == null)
            {
                // One unit in size and hidden at once, so it can hold focus without being seen.
                dummyComponent = new Component
                {
                    Focusable = true,
                    UnitSize = new UnitSize(1, 1)
               };
                dummyComponent.Hide();
                fullFlexHLayout.Add(dummyComponent);
                dummyComponent.UpdateLayout();
            }

            if (titleTextBox == null)
            {
                // Title box is 94 by 20 units with text centered both ways.
                titleTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "Title",
                    PointSize = Constant.T40,
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    UnitSizeWidth = 94,
                    UnitSizeHeight = 20
                };
                fullFlexHLayout.Add(titleTextBox);
                // Text is set after the box is added, then the box and the container are laid out
                // again so the new text is placed.
                titleTextBox.Text = "Need To HomeUpdate...";
                titleTextBox.UpdateLayout();
                fullFlexHLayout.UpdateLayout();
            }

            // Sent on every call, including when all elements already exist.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BOOT_REMOTE_CONTROL_CHECK_SYSTEMAPP_AVAIL, "DPI06Finished");

            // Marks page loading as complete once the view is in place.
            CurrentState.PageLoadingCompletedInvoke();
        }
    }
}
