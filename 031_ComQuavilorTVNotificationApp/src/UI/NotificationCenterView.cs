/*
 * Shows a notification center panel made of a header, a background and either a list of
 * notification banners or an empty-state message with a close button. The list is built through
 * NotificationListBridge, which owns the data in group 0 and creates one NotiCenterItem per loaded
 * row. Adds and deletes go through the bridge and then OnCountChanged, which updates the header
 * count, resizes the body and swaps the list and empty areas. Pair notifications are kept at index
 * 0 and cannot take focus. Inside a row, keys move FakeMotionHelper focus effects across the
 * banner's buttons, and rows pass their focus position to the next row through flags on the static
 * CurrentView.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Voice;


namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The root is a MatchParent layout. The instance built last is kept in CurrentView so list
    /// rows, which hold no reference to this view, can read and write its focus flags and bridge.
    /// </summary>
    internal class NotificationCenterView : Layout
    {
        /// <summary>
        /// Vertical stack holding the header above bodyLayout.
        /// </summary>
        private Layout mainLayout;
        public NotificationCenterHeader header;
        /// <summary>
        /// Holds the background image and either listAreaLayout or noNotificationLayout. Its
        /// UnitSizeHeight is what CalculateListHeight, AutoResizeList and CreateNoNotificationArea
        /// change to resize the panel.
        /// </summary>
        private Layout bodyLayout;
        /// <summary>
        /// Wraps notiList with 2 units of top and bottom padding. It is created and disposed
        /// together with notiList, so code that checks only notiList assumes this layout exists
        /// too.
        /// </summary>
        private Layout listAreaLayout;
        /// <summary>
        /// Empty-state area. It exists only while the count is zero, and while it is visible
        /// SetFocus targets the close button.
        /// </summary>
        private Layout noNotificationLayout;
        private ImageBox bgImage;
        private ListV notiList;
        private ButtonBasicText closeButton;
        private TextBox noNotificationText;
        private Layout closeButtonLayout;

        private FluxAnimation disappearAni;
        private FluxAnimation appearAni;

        /// <summary>
        /// True until the close button has spoken the full empty-state guide once.
        /// ShowNoNotification and Dispose set it back, so the next empty state speaks the guide
        /// again.
        /// </summary>
        private bool firstEnterIntoCloseButton = true;

        /// <summary>
        /// A row sets this on Up when focus leaves through its top component. The row that gains
        /// focus next reads it and starts at its last component instead of its first, then clears
        /// it.
        /// </summary>
        private bool flagLastComponentInListItemShouldBeFocused = false;
        /// <summary>
        /// Records whether the right button of a horizontal two-button row had focus when focus
        /// left that row, so the next row can open on its own right button. Every Up and Down key
        /// in a row resets it first.
        /// </summary>
        private bool LastItemHori2ndBtnFocused = false;

        /// <summary>
        /// Panel width in layout units. NotiCenterItem.UpdateLayout also uses it as each row's
        /// width.
        /// </summary>
        const int baseLayoutUnitWidth = 52;
        /// <summary>
        /// Body height used when there is nothing to list.
        /// </summary>
        const int bodyLayoutNoItemUnitHeight = 28;
        /// <summary>
        /// Upper bound on the body height. Rows beyond it are reached by scrolling the list.
        /// </summary>
        const int bodyLayoutMaxUnitHeight = 116;
        /// <summary>
        /// Set in the constructor. Dispose clears it only when it still points at the instance
        /// being disposed.
        /// </summary>
        private static NotificationCenterView CurrentView { get; set; } = null;

        /// <summary>
        /// Subscriptions are stored on the header's DeleteIconClick, so they live only as long as
        /// that header object.
        /// </summary>
        public event System.Action OnDeleteAllButtonClick
        {
            add
            {
                header.DeleteIconClick += value;
            }
            remove
            {
                header.DeleteIconClick -= value;
            }
        }

        public event System.Action OnSettingButtonClick
        {
            add
            {
                header.SettingIconClick += value;
            }
            remove
            {
                header.SettingIconClick -= value;
            }
        }

        /// <summary>
        /// Raised by the empty state's close button, from both its key event and its Execute event.
        /// </summary>
        public event System.Action OnReturnButtonClick;
        #region private properties

        /// <summary>
        /// Counts group 0 of the bridge, pair items included. Returns 0 when there is no list or no
        /// bridge.
        /// </summary>
        public int ItemCount => Bridge?.NotificationList?.Count ?? 0;

        /// <summary>
        /// Read through notiList on every access, so it becomes null as soon as notiList is set to
        /// null. For that reason every unsubscribe from OnListViewFocusLost happens before notiList
        /// is cleared.
        /// </summary>
        private NotificationListBridge Bridge => (notiList?.GetBridge() as NotificationListBridge) ?? null;

        /// <summary>
        /// True only when a list exists and is visible. SetFocus uses it to choose between list
        /// focus and the empty-state or header fallbacks.
        /// </summary>
        private bool IsListVisible => notiList != null && notiList.Visibility;

        #endregion

        /// <summary>
        /// Callbacks passed to Disappear build up here. They run once, and are then cleared, when a
        /// disappear animation finishes.
        /// </summary>
        public System.Action OnAnimationFinishedAction { get; private set; }

        /// <summary>
        /// Builds only the header and the body. SetNotificationList or AddItem adds the list or the
        /// empty area later.
        /// </summary>
        public NotificationCenterView() : base(LayoutTypes.MatchParent)
        {
            // Root size is 52 by 125 units.
            UnitSize = new UnitSize(baseLayoutUnitWidth, 125);

            mainLayout = new Layout(LayoutTypes.LinearVertical);
            // Padding is 1 unit at the bottom only. Items sit 2 units apart, aligned top centre.
            mainLayout.LayoutParam.Padding.Bottom = 1;
            mainLayout.LayoutParam.Padding.Top = 0;
            mainLayout.LayoutParam.Padding.Right = 0;
            mainLayout.LayoutParam.Padding.Left = 0;
            mainLayout.LayoutParam.ItemGap = 2;
            mainLayout.LayoutParam.Align = Aligns.TopCenter;
            Add(mainLayout);

            header = new NotificationCenterHeader
            {
                UnitSizeHeight = 6,
            };
            header.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            mainLayout.Add(header);
            // The delete-all icon is hidden when the provider reports no notifications at
            // construction time.
            int totalCount = NotificationDataProvider.GetNotificationCount();
            if (totalCount == 0) {
                header.deleteAllIcon.Hide();
            }

            // The first body height is measured from the data controller's current list before any
            // list is shown here. CalculateListHeight also sorts that list in place.
            bodyLayout = new Layout(LayoutTypes.MatchParent)
            {
                UnitSizeHeight = CalculateListHeight(NotificationDataController.Instance.GetNotificationList())
            };
            bodyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToFitContent;
            mainLayout.Add(bodyLayout);
            // Background image. Its opacity is replaced with SystemConfig.GetAutoTransparency when
            // the appear animation finishes.
            bgImage = new ImageBox()
            {
                SynchronousLoading = true,
                ResourceUrl = Resource.SlimBannerBG,
                AutoTransparencyEnabled = true
            };
            bodyLayout.Add(bgImage);

            // Raises the header above its sibling bodyLayout in drawing order.
            header.RaiseToTop();

            // Registering here lets rows created later find this view through CurrentView.
            CurrentView = this;
            // The handler returns true for every touch state, so touches on the body are consumed
            // here. Only the Down state is logged.
            bodyLayout.TouchEvent += (s, e) =>
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    NotiLogger.Info("Touch on Center Area");
                }
                return true;
            };
        }

        /// <summary>
        /// Releases children and animations, then calls the base Dispose last.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // Clears CurrentView only when it still points at this instance, so disposing an older
            // view leaves a newer view registered.
            if (CurrentView != null && CurrentView.ID == base.ID)
            {
                CurrentView = null;
            }

            header?.UnparentAndDispose();
            header = null;
            // The unsubscribe must come before notiList is disposed, because Bridge is reached
            // through notiList.
            if (Bridge != null)
            {
                Bridge.OnListViewFocusLost -= OnNotiListFocusLost;
            }

            notiList?.UnparentAndDispose();
            notiList = null;
            noNotificationText?.UnparentAndDispose();
            noNotificationText = null;
            closeButton?.UnparentAndDispose();
            closeButton = null;
            closeButtonLayout?.UnparentAndDispose();
            closeButtonLayout = null;
            noNotificationLayout?.UnparentAndDispose();
            noNotificationLayout = null;
            listAreaLayout?.UnparentAndDispose();
            listAreaLayout = null;
            bgImage?.UnparentAndDispose();
            bgImage = null;
            bodyLayout?.UnparentAndDispose();
            bodyLayout = null;
            firstEnterIntoCloseButton = true;
            mainLayout?.UnparentAndDispose();
            mainLayout = null;
            // Each animation's Finished handler is removed before disposal, so a late finish
            // cannot call back into this view.
            if (appearAni != null)
            {
                appearAni.Finished -= OnAppearAniFinished;
                appearAni.Dispose();
                appearAni = null;
            }
            if (disappearAni != null)
            {
                disappearAni.Finished -= OnDisappearAniFinished;
                disappearAni.Dispose();
                disappearAni = null;
            }
            base.Dispose(type);
        }

        #region list related apis
        /// <summary>
        /// Set latest Notification List for rendering
        /// </summary>
        /// <param name="value">Latest Notification List</param>
        public void SetNotificationList(List<NotificationInfo> value)
        {
            // A null list changes nothing. An empty list skips list creation and goes straight to
            // OnCountChanged(0), which shows the empty state.
            if (value == null) return;

            if (value.Count != 0)
            {
                // A non-empty input replaces any existing list with one built on this same List
                // object. The bridge setup sorts and reorders that list in place.
                CreateListArea(value);
                this.UpdateLayout();
            }
            OnCountChanged(value.Count);
        }

        /// <summary>
        /// Find notification that is a pair noti in current notification list
        /// </summary>
        public NotificationInfo GetPairInfo()
        {
            // Relies on the rule kept by the bridge and AdjustPairPosition that a pair
            // notification, when present, sits at index 0. A pair at any other index is not found.
            List<NotificationInfo> notis = GetNotificationList();
            if (notis != null && notis.Count != 0 && notis[0].IsPair)
            {
                NotiLogger.Info("Center Has Pair item!");
                return notis[0];
            }
            return null;
        }

        /// <summary>
        /// Get current notifications that is loaded in center.
        /// </summary>
        public List<NotificationInfo> GetNotificationList()
        {
            // Returns the bridge's own group 0 list, not a copy. Changes the caller makes to it
            // bypass the bridge's change notifications.
            if (Bridge != null)
            {
                return Bridge.NotificationList;
            }
            return null;
        }

        /// <summary>
        /// Add new notification to current list
        /// </summary>
        /// <param name="info">New Notification</param>
        public void AddItem(NotificationInfo info)
        {
            // The first item after the empty state needs a list. CreateListArea builds one,
            // replacing any list that exists.
            if (notiList == null || Bridge == null)
            {
                CreateListArea(new List<NotificationInfo>());
                this.UpdateLayout();
            }

            // Bridge is still null here only if notiList carries no NotificationListBridge. In
            // that case the item is dropped.
            if (Bridge == null) return;

            // A pair item replaces the pair already listed. Other items go to the top, or just
            // below a pair.
            if (info.IsPair)
            {
                Bridge.AddPairData(info);
            }
            else
            {
                Bridge.AddData(info);
            }
            // The count is read from the bridge after the insert. An AddData call that found a
            // duplicate UniqueId updated the item in place, so the count may be unchanged.
            OnCountChanged(Bridge.GetItemCount(0));
        }

        /// <summary>
        /// Update current item that has same uniqueID with info
        /// </summary>
        /// <param name="info">notification data</param>
        public void UpdateItem(NotificationInfo info)
        {
            NotiLogger.Info("update. noti : " + info.UniqueId);
            // With no list yet, the update becomes an add.
            if (notiList == null)
            {
                AddItem(info);
            }
            else
            {
                if (Bridge == null)
                {
                    return;
                }
                int index = Bridge.FindIndex(info.UniqueId);
                NotiLogger.Info("returned index : " + index);
                // -1 means the item is not listed yet, so it is added.
                if (index == -1)
                {
                    AddItem(info);
                }
                else if (index == 0)
                {
                    // The top row is updated in place.
                    Bridge.UpdateData(index, info);
                }
                else
                {
                    // Any other row is removed and re-added, which moves it to the top or just
                    // below a pair. For example, in [P, A, B], updating B gives [P, A] and then
                    // [P, B, A]. The count does not change, so OnCountChanged is not called.
                    Bridge.RemoveData(index, 1);
                    Bridge.AddData(info);
                }
            }
        }

        /// <summary>
        /// Delete item that has same uniqueID with given param
        /// </summary>
        /// <param name="uniqueID">UniqueID</param>
        public void DeleteItem(int uniqueID)
        {
            if (Bridge == null) return;
            // Unknown ids are ignored and the count does not change.
            int index = Bridge.FindIndex(uniqueID);
            NotiLogger.Info("remove at " + index);
            if (index == -1)
            {
                return;
            }
            Bridge.RemoveData(index, 1);
            OnCountChanged(Bridge.GetItemCount(0));
        }

        /// <summary>
        /// Remove all items
        /// </summary>
        public void DeleteAll()
        {
            // Clears through the bridge when one exists. OnCountChanged(0) then disposes the list
            // and shows the empty state.
            Bridge?.RemoveAll();
            OnCountChanged(0);
        }

        /// <summary>
        /// Find focusable item and give focus to it.
        /// </summary>
        /// 
        public void SetFocus()
        {
            // Focus order: nothing while a popup is shown. In a visible list, the first non-pair
            // row, with the delete-all icon as fallback. Otherwise the empty state's close button.
            // Otherwise the header's setting icon.
            NotiLogger.Info("SetFocus");
            if (NotificationApp.Instance.IsPopupOn)
            {
                NotiLogger.Error("Failed to set the focus since Popup is above the notificationCenter");
                return;
            }

            if (IsListVisible)
            {
                notiList.GetFocusedItemIndex(out int group, out int focusedIndex);
                NotiLogger.Info($"group : {group} focusedIndex : {focusedIndex}");

                // Acts only when no row is focused; if a row already has focus, it stays where it
                // is. ScrollTo(0, 0) brings the top rows into view before one is chosen.
                if (focusedIndex == -1 && ItemCount > 0)
                {
                    notiList.ScrollTo(0, 0);
                    // A list holding only a pair item has nothing focusable, so focus goes to the
                    // delete-all icon.
                    if (SetProperFocus() == false)
                    {
                        if (header != null && header.deleteAllIcon != null)
                        {
                            FocusManager.Instance.SetCurrentFocusView(header.deleteAllIcon);
                        }
                    }
                }
            }
            else if (closeButton != null && noNotificationLayout != null && noNotificationLayout.Visibility == true)
            {
                FocusManager.Instance.SetCurrentFocusView(closeButton);
            }
            else if (header != null && header.settingIcon != null)
            {
                FocusManager.Instance.SetCurrentFocusView(header.settingIcon);
            }
            else
            {
                NotiLogger.Error("currently no item to be focused");
            }
        }

        #endregion

        #region Animation

        /// <summary>
        /// The animation is built once and reused. Each call first resets the view to 0.5 opacity
        /// and 0.9 scale, so every appear starts from the same state.
        /// </summary>
        public void Appear()
        {
            if (appearAni == null)
            {
                appearAni = new FluxAnimation();
                // Opacity runs over the span 0 to 200 and scale over 0 to 500 with an elastic
                // curve, so scale settles after opacity.
                appearAni.AnimateTo(this, "Opacity", 1f, 0, 200, Style.GetAlphaFunction(AnimationStyle.Basic));
                appearAni.AnimateTo(this, "Scale", new Size(1, 1, 1), 0, 500, Style.GetAlphaFunction(AnimationStyle.Elastic));
                appearAni.Finished += OnAppearAniFinished;
            }

            Opacity = 0.5f;
            Scale = new Vector3(0.9f, 0.9f, 0.9f);
            appearAni.Play();
        }

        public void Disappear(System.Action callback = null)
        {
            // Focus is cleared first, so no control in the panel keeps focus while it fades.
            FocusManager.Instance.ClearFocus();
            // A new animation is created on every call, going to opacity 0 and scale 0.95.
            disappearAni = new FluxAnimation();
            disappearAni.AnimateTo(this, "Opacity", 0f, 0, 200, Style.GetAlphaFunction(AnimationStyle.Basic));
            disappearAni.AnimateTo(this, "Scale", new Size(0.95f, 0.95f, 0.95f), 0, 500, Style.GetAlphaFunction(AnimationStyle.Out));
            disappearAni.Finished += OnDisappearAniFinished;
            // Callbacks are added, not replaced. If Disappear is called twice before a finish,
            // both callbacks run when the first of those animations finishes, and then the list is
            // emptied.
            if (callback != null)
            {
                OnAnimationFinishedAction += callback;
            }
            disappearAni.Play();
        }

        private void OnAppearAniFinished(object sender, System.EventArgs e)
        {
            NotiLogger.Error("appear done!");
            // The background takes its system transparency only after appear completes.
            if (bgImage != null)
            {
                // transparent appears.
                bgImage.Opacity = SystemConfig.GetAutoTransparency;
            }
        }

        private void OnDisappearAniFinished(object sender, System.EventArgs e)
        {
            OnAnimationFinishedAction?.Invoke();
            OnAnimationFinishedAction = null;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Switches to the empty state. The list is disposed, the close-button voice flag is set
        /// again, and the empty area is built if it is absent.
        /// </summary>
        private void ShowNoNotification()
        {
            NotiLogger.Info("Show");
            RemoveNotificationList();
            firstEnterIntoCloseButton = true;
            CreateNoNotificationArea();
            this.UpdateLayout();
        }

        /// <summary>
        /// Unsubscribes from the bridge before disposing notiList, since Bridge is reached through
        /// it. listAreaLayout is disposed along with it.
        /// </summary>
        private void RemoveNotificationList()
        {
            if (notiList != null)
            {
                if (Bridge != null)
                {
                    Bridge.OnListViewFocusLost -= OnNotiListFocusLost;
                }
                notiList.UnparentAndDispose();
                notiList = null;
            }

            if (listAreaLayout != null)
            {
                listAreaLayout.UnparentAndDispose();
                listAreaLayout = null;
            }
        }

        /// <summary>
        /// Disposes the empty-state controls from inner to outer, each only if present. When the
        /// empty state is absent, the call only triggers UpdateLayout. The body height is left to
        /// AutoResizeList, which OnCountChanged runs first.
        /// </summary>
        private void RemoveNoNotifications()
        {
            if (closeButton != null)
            {
                closeButton.UnparentAndDispose();
                closeButton = null;
            }
            if (closeButtonLayout != null)
            {
                closeButtonLayout?.UnparentAndDispose();
                closeButtonLayout = null;
            }
            if (noNotificationText != null)
            {
                noNotificationText.UnparentAndDispose();
                noNotificationText = null;
            }
            if (noNotificationLayout != null)
            {
                noNotificationLayout.UnparentAndDispose();
                noNotificationLayout = null;
            }
            this.UpdateLayout();
        }

        /// <summary>
        /// Moves the first pair found to index 0, unless index 0 already holds a pair; later pairs
        /// stay where they are. Inserting at 0 shifts the pair one place right, so ++index removes
        /// that old copy. Example: [A, B, P, C] becomes [P, A, B, P, C] after the insert, then [P,
        /// A, B, C] after removing index 3.
        /// </summary>
        private void AdjustPairPosition(ref List<NotificationInfo> notifications)
        {
            if (notifications.Count > 0)
            {
                if (notifications[0].IsPair)
                {
                    return;
                }
                for (int index = 1; index < notifications.Count; index++)
                {
                    if (notifications[index].IsPair && index != 0)
                    {
                        notifications.Insert(0, notifications[index]);
                        notifications.RemoveAt(++index);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the first non-pair row in group 0 and reports whether one exists. With an empty
        /// or pair-only list it returns false.
        /// </summary>
        private bool SetProperFocus()
        {
            List<NotificationInfo> noti = GetNotificationList();
            if (noti != null)
            {
                for (int i = 0; i < noti.Count; i++)
                {
                    if (noti[i].IsPair == false)
                    {
                        NotiLogger.Error($"focus to item {i}");
                        notiList.SetFocusTo(0, i);
                        return true;
                    }
                }
            }
            NotiLogger.Error("no item to focus!");
            return false;
        }

        /// <summary>
        /// Called by the bridge when a row view is destroyed and no non-pair data remains. SetFocus
        /// then looks for a new target outside the rows.
        /// </summary>
        private void OnNotiListFocusLost()
        {
            NotiLogger.Error("list lost focus, no item focusable!");
            this.SetFocus();
        }

        /// <summary>
        /// Measures the body height before the real list exists. A separate ListV with the maximum
        /// height of 116 is bound to the notifications and laid out, and the heights of the rows it
        /// loads are summed. Summing stops once the total plus 4 reaches 116; then 4 is added for
        /// the list area's 2 + 2 padding and the result is capped at 116. Example: rows of 20 and
        /// 30 give 54; rows of 60 and 60 reach 124, which is capped to 116. With no loaded rows it
        /// returns 28.
        /// </summary>
        private int CalculateListHeight(List<NotificationInfo> notifications)
        {
            ListV listV = new ListV("P_ListV_01")
            {
                Padding = new Extents(0, 0, 0, 0),
                AutoFocusEnabled = true,
                ColumnGap = 0,
                RowGap = 0,
                GroupGap = 0,
                TitleGap = 0
            };

            listV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            listV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            listV.UnitSizeHeight = bodyLayoutMaxUnitHeight;
            listV.UnitSizeWidth = baseLayoutUnitWidth;
            NotiLogger.Info($"notis count : {notifications.Count}");
            // Sorts the given list in place using NotificationInfo's default ordering.
            notifications.Sort();
            NotificationListBridge notiBridge = new NotificationListBridge(notifications);
            listV.SetBridge(notiBridge);
            listV.UpdateLayout();
            NotiLogger.Info("updateLayout");

            int unitSize = 0;
            List<ListBase.Item> stackPool = listV.GetLoadedItems();
            NotiLogger.Info($"list count : {stackPool.Count}");
            if (stackPool.Count > 0)
            {
                foreach (var loadedItem in stackPool)
                {
                    unitSize += loadedItem.ItemView.UnitSizeHeight;
                    NotiLogger.Error($"{loadedItem.ItemView.UnitSizeHeight}");
                    if (unitSize + 4 >= bodyLayoutMaxUnitHeight)
                    {
                        NotiLogger.Error("list size exceed MAX!");
                        break;
                    }
                }
                unitSize += 4;
                NotiLogger.Error($"list size is {unitSize}!");
                return unitSize < bodyLayoutMaxUnitHeight ? unitSize : bodyLayoutMaxUnitHeight;
            }
            else
            {
                return bodyLayoutNoItemUnitHeight;
            }
        }

        /// <summary>
        /// If a list already exists, this call disposes it first and then builds a new list.
        /// </summary>
        private void CreateListArea(List<NotificationInfo> notifications)
        {
            // Unsubscribes before disposal, since Bridge is reached through notiList.
            if (notiList != null)
            {
                if (Bridge != null)
                {
                    Bridge.OnListViewFocusLost -= OnNotiListFocusLost;
                }
                notiList?.UnparentAndDispose();
                notiList = null;
                listAreaLayout?.UnparentAndDispose();
                listAreaLayout = null;
            }
            {
                notiList = new ListV("P_ListV_01")
                {
                    Padding = new Extents(0, 0, 0, 0),
                    AutoFocusEnabled = true,
                };
                // Gaps are 0 here, as in the measuring list of CalculateListHeight, so both lists
                // lay out rows alike.
                notiList.ScrollBarEnable = false;
                notiList.ColumnGap = 0;
                notiList.RowGap = 0;
                notiList.GroupGap = 0;
                notiList.TitleGap = 0;
                notiList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                notiList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

                listAreaLayout = new Layout(LayoutTypes.LinearVertical);
                listAreaLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                listAreaLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                // 2 units at top and bottom. AutoResizeList adds this padding to the summed row
                // heights.
                listAreaLayout.LayoutParam.Padding.Top = listAreaLayout.LayoutParam.Padding.Bottom = 2;
                listAreaLayout.Add(notiList);
                bodyLayout.Add(listAreaLayout);

                // Sorting and pair adjustment change the passed list in place. The bridge then
                // wraps that same list as group 0.
                notifications.Sort();
                AdjustPairPosition(ref notifications);
                NotificationListBridge notiBridge = new NotificationListBridge(notifications);
                notiList.SetBridge(notiBridge);
                // Focus is requested on the first row, which may be a pair row that cannot take
                // focus.
                notiList.SetFocusTo(0, 0);

                // Every path that later disposes notiList removes this subscription first.
                notiBridge.OnListViewFocusLost += OnNotiListFocusLost;

                // Bounce, push-back, press feedback and remind effects are turned off on the list.
                notiList.BounceBackEnabled = false;
                notiList.PushedBackEnabled = false;
                notiList.PressFeedbackEnabled = false;
                notiList.RemindEnabled = false;
            }
        }

        /// <summary>
        /// Does nothing when the empty area already exists, so repeated zero counts do not stack
        /// copies. It sets bodyLayout to the empty height of 28 and builds a 44 by 13 text above a
        /// 44 by 7 container holding a 44 by 6 close button.
        /// </summary>
        private void CreateNoNotificationArea()
        {
            if (noNotificationLayout != null) return;

            noNotificationLayout = new Layout(LayoutTypes.LinearVertical);
            noNotificationLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            noNotificationLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            noNotificationLayout.LayoutParam.Align = Aligns.Center;
            bodyLayout.Add(noNotificationLayout);

            bodyLayout.UnitSizeHeight = bodyLayoutNoItemUnitHeight;
            noNotificationText = new TextBox("C_TextBoxMultiLine_01")
            {
                Text = NotificationAppTextResources.Resources.TV_SID_THERE_NO_NOTIFICATIONS,
                UnitSize = new UnitSize(44, 13),
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 1,
            };
            noNotificationText.VerticalAlign = VerticalAlignment.Center;
            noNotificationText.HorizontalAlign = HorizontalAlignment.Center;

            noNotificationLayout.Add(noNotificationText);

            closeButtonLayout = new Layout(LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(44, 7)
            };
            closeButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            closeButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            closeButtonLayout.LayoutParam.Align = Aligns.BottomCenter;
            closeButtonLayout.LayoutParam.ItemGap = 0;
            noNotificationLayout.Add(closeButtonLayout);

            //closeButton
            closeButton = new ButtonBasicText("C_ButtonBasicText_01", null, ButtonBase.CapsuleTypes.Right)
            {
                UnitSize = new UnitSize(44, 6),
                Text = NotificationAppTextResources.Resources.COM_SID_CLOSE,
            };
            // The label element is looked up by name and resized only if it is a TextBox.
            var closeButtonLabel = closeButton.GetElement("Label") as TextBox;
            if (closeButtonLabel != null)
            {
                closeButtonLabel.PointSize = Constant.T20;
            }
            closeButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            // The key, Execute and FocusGained handlers drive closing and the voice guide.
            closeButton.KeyEvent += OnReturnButtonKeyEvent;
            closeButton.Execute += OnReturnButtonExecute;
            closeButton.FocusGained += OnReturnButtonFocusGained;
            // The focused state keeps scale 1, so the button does not grow on focus.
            closeButton.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1, 1, 1));
            closeButtonLayout.Add(closeButton);
        }

        /// <summary>
        /// Voice guide for the close button. On the first focus into the center, or the first focus
        /// since the empty state was last built, the empty message is spoken before the button text
        /// and both flags are cleared. Later focuses speak only the button text and the word for
        /// button. With voice off, only the app-wide first-entry flag is cleared.
        /// </summary>
        private void OnReturnButtonFocusGained(object sender, System.EventArgs e)
        {
            if (SystemConfig.IsTTSON)
            {
                string closeButtonGuide = closeButton.Text + "," + NotificationAppTextResources.Resources.TV_SID_BUTTON;
                if (AppStatus.IsFirstEnterIntoNotificationCenter ||
                    firstEnterIntoCloseButton)
                {
                    TtsHelper.Instance.PlayVoiceGuide(
                        NotificationAppTextResources.Resources.TV_SID_THERE_NO_NOTIFICATIONS
                        + ","
                        + closeButtonGuide);
                    AppStatus.IsFirstEnterIntoNotificationCenter = false;
                    firstEnterIntoCloseButton = false;
                }
                else
                {
                    TtsHelper.Instance.PlayVoiceGuide(closeButtonGuide);
                }
            }
            else
            {
                if (AppStatus.IsFirstEnterIntoNotificationCenter)
                {
                    AppStatus.IsFirstEnterIntoNotificationCenter = false;
                }
            }
        }

        /// <summary>
        /// Measures like CalculateListHeight but on the live list, using listAreaLayout's actual
        /// padding. The loop breaks once rows plus padding reach 116, and the result is capped at
        /// 116. bodyLayout is written only when the value differs, and is left unchanged when the
        /// list has no loaded rows. Assumes listAreaLayout exists whenever notiList does.
        /// </summary>
        private void AutoResizeList()
        {
            if (notiList == null)
            {
                NotiLogger.Info("notiList is null");
                return;
            }
            // Layout runs first so GetLoadedItems reflects the current data.
            notiList.UpdateLayout();
            int unitSize = 0;
            List<ListBase.Item> stackPool = notiList.GetLoadedItems();
            NotiLogger.Info($"list count : {stackPool.Count}");
            if (stackPool.Count > 0)
            {
                foreach (var loadedItem in stackPool)
                {
                    unitSize += loadedItem.ItemView.UnitSizeHeight;
                    NotiLogger.Error($"{loadedItem.ItemView.UnitSizeHeight}");
                    if (unitSize + (listAreaLayout.LayoutParam.Padding.Top + listAreaLayout.LayoutParam.Padding.Bottom) >= bodyLayoutMaxUnitHeight)
                    {
                        NotiLogger.Error("list size exceed MAX!");
                        break;
                    }
                }
                unitSize += listAreaLayout.LayoutParam.Padding.Top + listAreaLayout.LayoutParam.Padding.Bottom;
                if (unitSize != bodyLayout.UnitSizeHeight)
                {
                    NotiLogger.Error($"list resize {unitSize}!");
                    if (unitSize < bodyLayoutMaxUnitHeight)
                    {
                        bodyLayout.UnitSizeHeight = unitSize;
                    }
                    else
                    {
                        bodyLayout.UnitSizeHeight = bodyLayoutMaxUnitHeight;
                    }
                }
            }
        }

        /// <summary>
        /// Common step after any count change: header count, body height, swap between the empty
        /// state and the list, then focus recovery. AutoResizeList runs before the swap, so with
        /// zero items ShowNoNotification then replaces the height with 28.
        /// </summary>
        private void OnCountChanged(int count)
        {
            header.NotificationCount = count;
            NotiLogger.Info("NotificationCount : " + count.ToString());
            AutoResizeList();
            if (count == 0)
            {
                ShowNoNotification();
            }
            else
            {
                RemoveNoNotifications();
            }
            // Focus is restored only when the center is the current view and nothing holds focus,
            // for example after the focused row was deleted.
            if (ViewManager.Instance.Current == ViewManager.Instance.NotiCenter && FocusManager.Instance.GetCurrentFocusView() == null)
            {
                this.SetFocus();
            }
        }

        #endregion
        private bool OnReturnButtonKeyEvent(object source, View.KeyEventArgs e)
        {
            // An OK press on the close button closes the center.
            if (e.IsPressed())
            {
                OnReturnButtonClick?.Invoke();
                return true;
            }
            // When IsPressed is false the event is not consumed.
            return false;
        }

        /// <summary>
        /// Invokes the close action only when a subscriber exists and the source is a
        /// ButtonBasicText.
        /// </summary>
        private void OnReturnButtonExecute(object source, Component.ExecuteEventArgs e)
        {
            NotiLogger.Error("OnReturnButtonExecute!");
            if (OnReturnButtonClick != null && source as ButtonBasicText != null)
            {
                NotiLogger.Info("Invoke return action");
                OnReturnButtonClick();
            }
        }

        /// <summary>
        /// Adapter between the notification data and ListV. The data is a list of groups, but every
        /// edit method works on group 0 only, and each edit keeps a pair notification first when
        /// one is present. Each edit calls the matching Notify method, so the list rebinds or
        /// reloads rows.
        /// </summary>
        public class NotificationListBridge : Bridge
        {
            #region private list

            // key: group index
            private List<List<NotificationInfo>> mDatas;
            #endregion

            #region public properties
            /// <summary>
            /// Returns group 0 by reference. Indexing throws if there are no groups.
            /// </summary>
            public List<NotificationInfo> NotificationList => mDatas[0];

            #endregion

            #region public event

            /// <summary>
            /// Raised from OnDestroyItemView when no non-pair item is left.
            /// </summary>
            public event System.Action OnListViewFocusLost;
            #endregion

            #region constructor
            /// <summary>
            /// Constructor with group list
            /// </summary>
            /// <param name="datas">Notifications list</param>
            public NotificationListBridge(List<List<NotificationInfo>> datas)
            {
                // Keeps the caller's outer list itself as mDatas.
                mDatas = datas;
            }

            /// <summary>
            /// Constructor with only one list
            /// </summary>
            /// <param name="datas">Notification list</param>
            public NotificationListBridge(List<NotificationInfo> datas)
            {
                // Wraps the single list as group 0, again by reference.
                mDatas = new List<List<NotificationInfo>>
                {
                    datas
                };
            }
            #endregion

            #region Common APIs
            /// <summary>
            /// No dividers are drawn between rows.
            /// </summary>
            public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
            {
                return false;
            }

            /// <summary>
            /// Add data in notifications list
            /// </summary>
            /// <param name="data">notification info</param>
            public void AddData(NotificationInfo data)
            {
                // An id already present is updated in place and keeps its position. Otherwise the
                // item is inserted at the top, or at index 1 when index 0 holds a pair, so the
                // pair stays first.
                int index = FindIndex(data.UniqueId);
                NotiLogger.Info("found idx " + index);

                if (index != -1)
                {
                    UpdateData(index, data);
                    return;
                }

                // check the first item is pair
                if (mDatas[0].Count != 0 && mDatas[0][0] != null && mDatas[0][0].IsPair)
                {
                    NotiLogger.Info("insert idx 1 with data");
                    mDatas[0].Insert(1, data);
                    NotifyDataInserted(0, 1, 1);
                }
                else
                {
                    NotiLogger.Info("insert idx 0 with data");
                    mDatas[0].Insert(0, data);
                    NotifyDataInserted(0, 0, 1);
                }
            }

            /// <summary>
            /// Add pair notification data in list
            /// Move previous pair item in notification list to data list
            /// </summary>
            /// <param name="data">new pair notification</param>
            public void AddPairData(NotificationInfo data)
            {
                // The first pair found is replaced in its slot, and the old one is deleted from
                // NotificationDataController by AppID and UniqueId. With no pair present, the new
                // one is inserted at index 0.
                int index = FindIndexOfPair();
                NotiLogger.Info("add pair");
                // found previous data, delete it
                if (index != -1)
                {
                    NotificationInfo deleting = mDatas[0][index];
                    UpdateData(index, data);

                    NotificationDataController.Instance.Delete(deleting.AppID, deleting.UniqueId);
                }
                else
                {
                    mDatas[0].Insert(0, data);
                    NotifyDataInserted(0, 0, 1);
                }
            }

            /// <summary>
            /// Remove notifications from list, and notify remove to Bridge
            /// </summary>
            /// <param name="fromIndex">Index to start</param>
            /// <param name="removeNum">Number of items to remove</param>
            public void RemoveData(int fromIndex, int removeNum)
            {
                // Rejects ranges outside group 0. With 3 items, RemoveData(2, 1) removes the last
                // item, but RemoveData(3, 1) or RemoveData(2, 2) does nothing.
                if (fromIndex < 0 || (fromIndex + removeNum) > GetItemCount(0))
                {
                    NotiLogger.Info("return");
                    return;
                }
                NotiLogger.Info("remove");
                mDatas[0].RemoveRange(fromIndex, removeNum);
                NotifyDataRemoved(0, fromIndex, removeNum);
            }

            /// <summary>
            /// Remove all notifications
            /// </summary>
            public void RemoveAll()
            {
                // Clears group 0 only and asks the list to reload everything.
                mDatas[0].Clear();
                NotifyDataReset();
            }

            /// <summary>
            /// Update notification data
            /// </summary>
            /// <param name="index">index of the item to update</param>
            /// <param name="data">new notification data</param>
            public void UpdateData(int index, NotificationInfo data)
            {
                // Out-of-range indexes are ignored. Otherwise the item is replaced and only that
                // row is rebound.
                if (index < 0 || index >= GetItemCount(0)) return;
                mDatas[0][index] = data;
                NotiLogger.Info("notify " + index.ToString());
                NotifyDataChanged(0, index, 1);
            }

            /// <summary>
            /// Get index of the uniqueId from current notifications
            /// </summary>
            /// <param name="uniqueId">UniqueId to search</param>
            public int FindIndex(int uniqueId)
            {
                // Linear search in group 0 by UniqueId, returning the first match or -1.
                for (int i = 0; i < mDatas[0].Count; i++)
                {
                    NotiLogger.Info($"mDatas[0][{i}] = {mDatas[0][i].UniqueId}/{mDatas[0][i].TitleText}");
                    if (mDatas[0][i].UniqueId == uniqueId)
                    {
                        return i;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Get index of a pair item in current list
            /// </summary>
            public int FindIndexOfPair()
            {
                // Index of the first pair in group 0, or -1.
                for (int i = 0; i < mDatas[0].Count; i++)
                {
                    if (mDatas[0][i].IsPair)
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Remove datas from the list, and reset the list
            /// </summary>
            public void ResetData(List<List<NotificationInfo>> datas)
            {
                // The old outer list object is emptied before the new one is adopted, so a caller
                // still holding it sees it cleared.
                mDatas.Clear();
                mDatas = datas;
                NotifyDataReset();
            }

            /// <summary>
            /// Create new notification UI 
            /// </summary>
            public override Component OnCreateItemView(string viewType)
            {
                // Every row view is a NotiCenterItem, whatever the viewType.
                NotiLogger.Info("CreateItemView : " + viewType);
                return new NotiCenterItem();
            }

            /// <summary>
            /// Bind data to the view
            /// </summary>
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                NotiLogger.Info($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex}");
                // Binding any other view type throws InvalidCastException.
                var centerItemView = itemView as NotiCenterItem;
                if (centerItemView != null)
                {
                    centerItemView.Bind(mDatas[groupIndex][itemIndex]);
                }
                else
                {
                    throw new System.InvalidCastException($"the type of item is invalid ({itemView.GetType()})");
                }
            }

            /// <summary>
            /// Check if there is any focusable item in the list.
            /// </summary>
            public bool IsDataListFocusable()
            {
                if (NotificationList != null)
                {
                    for (int i = 0; i < NotificationList.Count; i++)
                    {
                        if (NotificationList[i].IsPair == false)
                        {
                            NotiLogger.Error("datalist is focusable!");
                            return true;
                        }
                    }
                }
                NotiLogger.Error("no item in list focusable!");
                return false;
            }

            /// <summary>
            /// Disposes the row view, then raises OnListViewFocusLost when no focusable data is
            /// left, so the center can move focus off the list.
            /// </summary>
            public override void OnDestroyItemView(Component tile)
            {
                NotiLogger.Info($"OnDestroyViewHolder... viewID: {tile?.ID}");

                if (tile != null)
                {
                    tile.Dispose();
                }

                if (IsDataListFocusable() == false)
                {
                    OnListViewFocusLost?.Invoke();
                }
            }

            public override int GetGroupCount()
            {
                return mDatas.Count;
            }

            public override int GetItemCount(int groupIndex)
            {
                return mDatas[groupIndex].Count;
            }

            public override string GetTitleText(int groupIndex)
            {
                // With one group no title is shown. With more groups, each title is "Group" plus
                // the group index.
                if (mDatas.Count <= 1)
                {
                    return null;
                }

                return "Group" + groupIndex;
            }
            #endregion

            /// <summary>
            /// One list row. It holds a BannerGUI built from its notification and moves focus
            /// effects among the banner's buttons and check box. The row itself takes real focus,
            /// its buttons are made unfocusable, and key events move an index whose setter plays
            /// FakeMotionHelper focus-out and focus-in effects.
            /// </summary>
            public class NotiCenterItem : Component
            {
                public BannerGUI banner;
                public NotificationInfo notification;
                /// <summary>
                /// True between FocusGained and FocusLost. Keys are ignored otherwise.
                /// </summary>
                private bool isFocused = false;

                // negative value case : not focused

                private const int NotAvailable = -1;
                // flexV - Button Area : CheckText index '0' / Button index '0~'
                // flexH - Button Area : CheckText index '0' / Button left index '0' / Button right index '1'
                // 0 or 1 values are same
                private bool isFirstEnteredIntoBanner = true;
                private int focusedComponentIndex = NotAvailable;
                /// <summary>
                /// The setter applies only when the banner's FocusableItems exist; otherwise the
                /// value is dropped and the field keeps its old value. When it applies, the old
                /// component gets a focus-out effect, the new one gets a focus-in effect, and
                /// OnComponentFocused speaks the new item's text.
                /// </summary>
                private int FocusedComponentIndex
                {
                    get
                    {
                        return focusedComponentIndex;
                    }
                    set
                    {
                        if (banner != null && banner.btnContent != null && banner.btnContent.FocusableItems != null)
                        {
                            NotiLogger.Info($"current : {focusedComponentIndex} value: {value}");
                            // if current active Index is not NotAvailable
                            if (focusedComponentIndex != NotAvailable)
                            {
                                Component focusedItem = banner.btnContent.FocusableItems[FocusedComponentIndex];
                                FakeMotionHelper.FocusOut(focusedItem);
                            }
                            focusedComponentIndex = value;
                            // if value is not NotAvailable
                            if (value != NotAvailable)
                            {
                                Component focusableItem = banner.btnContent.FocusableItems[focusedComponentIndex];
                                FakeMotionHelper.FocusIn(focusableItem);
                                OnComponentFocused(banner.btnContent.GetItemText(focusedComponentIndex));
                            }
                        }
                    }
                }

                /// <summary>
                /// Called for both new and recycled rows. A progress notification on a row that
                /// already has a banner only updates its progress bar. Any other type rebuilds the
                /// banner.
                /// </summary>
                public void Bind(NotificationInfo noti)
                {
                    notification = noti;
                    if (banner == null)
                    {
                        NotiLogger.Info("Create Banner");
                        CreateBanner(noti);
                    }
                    else
                    {
                        NotiLogger.Info("Update Banner");
                        if (noti.BannerType == BannerViewType.Progress)
                        {
                            banner.content.UpdateProgressBar(noti);
                        }
                        else
                        {
                            DestroyBanner();
                            CreateBanner(noti);
                        }
                    }
                }

                /// <summary>
                /// Row size follows the banner: width of 52 units and the banner's height. These
                /// are the heights the center sums to size the body. Without a banner nothing is
                /// laid out.
                /// </summary>
                public override void UpdateLayout()
                {
                    if (banner != null)
                    {
                        banner.UpdateLayout();
                        this.UnitSize = new UnitSize(baseLayoutUnitWidth, banner.UnitSize.Height);
                        base.UpdateLayout();
                    }
                }

                protected override void Dispose(DisposeTypes type)
                {
                    DestroyBanner();
                    base.Dispose(type);
                }

                /// <summary>
                /// Resets the focus flags, then unsubscribes and disposes the banner.
                /// DeInitializeFakeInteraction runs after banner is null, so the setter drops its
                /// FocusedComponentIndex reset. The direct write to focusedComponentIndex
                /// afterwards is what actually clears the index.
                /// </summary>
                public void DestroyBanner()
                {
                    isFocused = false;
                    isFirstEnteredIntoBanner = true;
                    if (banner == null) return;
                    banner.btnContent.ButtonClick -= OnComponentClicked;
                    banner.UnparentAndDispose();
                    banner = null;
                    DeInitializeFakeInteraction();
                    focusedComponentIndex = NotAvailable;
                }

                /// <summary>
                /// The banner is centred, added and laid out before InitializeFakeInteraction reads
                /// its FocusableItems.
                /// </summary>
                private void CreateBanner(NotificationInfo noti)
                {
                    NotiLogger.Info("Create Banner");
                    isFirstEnteredIntoBanner = true;

                    banner = new BannerGUI(noti);

                    // notification was already set to noti by Bind. Non-pair banners get a
                    // timestamp, and buttonless ones get a default button.
                    if (!notification.IsPair)
                    {
                        //show time
                        banner.content?.CreateTimestamp(noti.CreateTime);

                        if(notification.IsButtonless)
                        {
                            banner.btnContent.CreateDefaultButton();
                        }
                    }


                    // calling with null check(banner.content) is not problem as banner would has been created
                    banner.PivotPoint = PivotPoint.Center;
                    banner.ParentOrigin = ParentOrigin.Center;
                    banner.PositionUsesPivotPoint = true;
                    this.Add(banner);
                    this.UpdateLayout();
                    InitializeFakeInteraction();
                    banner.ProcessContentPostShow(noti);
                }

                /// <summary>
                /// Pair rows cannot take focus. Every button inside is made unfocusable, so real
                /// focus stays on the row and keys reach OnNotiCenterItemKeyEvent. ButtonClick
                /// events are routed to OnComponentClicked.
                /// </summary>
                private void InitializeFakeInteraction()
                {
                    if (notification.IsPair)
                    {
                        Focusable = false;
                    }
                    else
                    {
                        Focusable = true;
                    }
                    // These handlers are added each time a banner is created and removed by
                    // DeInitializeFakeInteraction when it is destroyed, so recreating a banner
                    // does not stack them.
                    this.FocusGained += OnNotiCenterItemFocusGained;
                    this.FocusLost += OnNotiCenterItemFocusLost;
                    this.KeyEvent += OnNotiCenterItemKeyEvent;
                    foreach (var button in banner.btnContent.FocusableItems)
                    {
                        button.Focusable = false;
                    }

                    banner.btnContent.ButtonClick += OnComponentClicked;
                }

                private void DeInitializeFakeInteraction()
                {
                    FocusedComponentIndex = NotAvailable;

                    //subscribed at Create
                    this.FocusGained -= OnNotiCenterItemFocusGained;
                    this.FocusLost -= OnNotiCenterItemFocusLost;
                    this.KeyEvent -= OnNotiCenterItemKeyEvent;
                }

                private string CheckToRevertLeftRightKey(string keyName)
                {
                    // In right-to-left UI direction, only the key name needs changing.
                    if (this.UIDirection == UIDirection.Right)
                    {
                        if (keyName == "Left")
                        {
                            return "Right";
                        }
                        else if (keyName == "Right")
                        {
                            return "Left";
                        }
                    }
                    return keyName;
                }

                /// <summary>
                /// Runs only while the row holds focus, and only for key-down. Returning true keeps
                /// the key inside the row. Returning false lets the list move to the next row, with
                /// the flags on CurrentView telling that row where to start. FocusableItems may
                /// begin with a check box at index 0. In a horizontal (FlexH) layout, the last two
                /// items are the left and right buttons.
                /// </summary>
                private bool OnNotiCenterItemKeyEvent(object source, View.KeyEventArgs e)
                {
                    //intentional key block in center by ctr layout
                    if (isFocused == false)
                    {
                        return false;
                    }
                    var result = false;
                    if (e.Key.State == Key.StateType.Down)
                    {
                        // In front language focus, Key should be reverted
                        string keyName = CheckToRevertLeftRightKey(e.Key.KeyPressedName);
                        NotiLogger.Info("key navi => " + e.Key.KeyPressedName + ", converted key " + keyName);

                        switch (keyName)
                        {
                            case "Up":
                                // Up at the top component leaves the row. The top component is
                                // index 0, or the right button of a horizontal row without a check
                                // box.
                                CurrentView.LastItemHori2ndBtnFocused = false;
                                {
                                    NotiLogger.Info($"FocusedComponentIndex {FocusedComponentIndex} , banner.btnContent.FocusableItems.Length {banner.btnContent.FocusableItems.Length}");
                                    if (FocusedComponentIndex == 0
                                        || (banner.btnContent.IsButtonLayoutFlexH() && !banner.btnContent.HasCheckBox() && FocusedComponentIndex == 1))
                                    {

                                        // if current notification is the only one in center && pair view is included
                                        if (CurrentView.Bridge?.FindIndex(notification.UniqueId) == 0 || (CurrentView.Bridge?.FindIndex(notification.UniqueId) == 1 && CurrentView.Bridge?.NotificationList?[0].IsPair == true))
                                        {
                                            // The first non-pair row (index 0, or index 1 below a
                                            // pair) has no row above it, so the flag is cleared
                                            // and the key is left unhandled.
                                            CurrentView.flagLastComponentInListItemShouldBeFocused = false;
                                            result = false;
                                        }
                                        else
                                        {
                                            // other notifications are in center
                                            CurrentView.flagLastComponentInListItemShouldBeFocused = true;
                                            // Otherwise the row above is told to open at its last
                                            // component. For a horizontal row without a check box,
                                            // it is also told whether the right button was
                                            // focused.
                                            if (banner.btnContent.IsButtonLayoutFlexH() && !banner.btnContent.HasCheckBox())
                                            {
                                                CurrentView.LastItemHori2ndBtnFocused = FocusedComponentIndex == 1;
                                                NotiLogger.Info($"{CurrentView.LastItemHori2ndBtnFocused}");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Inside the row, a horizontal row with a check box goes
                                        // back to the check box, and a vertical layout steps one
                                        // item up.
                                        if (banner.btnContent.IsButtonLayoutFlexH())
                                        {
                                            // reset checkbox if flexH
                                            if (banner.btnContent.HasCheckBox())
                                            {
                                                FocusedComponentIndex = 0;
                                            }
                                        }
                                        else if (FocusedComponentIndex != NotAvailable)
                                        {
                                            FocusedComponentIndex--;
                                        }
                                        // in flexV, no need to reset

                                        result = true;
                                        NotiLogger.Info("changed focused button index" + FocusedComponentIndex);
                                    }
                                }
                                break;
                            case "Down":
                                NotiLogger.Info($"FocusedComponentIndex {FocusedComponentIndex} , banner.btnContent.FocusableItems.Length {banner.btnContent.FocusableItems.Length}");
                                CurrentView.LastItemHori2ndBtnFocused = false;
                                // Down leaves the row from the last item, from either button of a
                                // horizontal row with a check box, or from any item of a
                                // horizontal row without one. Example with FlexH [check box, left,
                                // right]: Down at 0 moves to 1. Down at 1 or 2 leaves the row, and
                                // at 2 the next row is told the right button had focus.
                                bool isLastComponent = FocusedComponentIndex == banner.btnContent.FocusableItems.Length - 1
                                    || (banner.btnContent.IsButtonLayoutFlexH() && banner.btnContent.HasCheckBox() && FocusedComponentIndex != 0)
                                    || (banner.btnContent.IsButtonLayoutFlexH() && !banner.btnContent.HasCheckBox());
                                if (isLastComponent)
                                {
                                    CurrentView.flagLastComponentInListItemShouldBeFocused = false;
                                    if (banner.btnContent.IsButtonLayoutFlexH())
                                    {
                                        CurrentView.LastItemHori2ndBtnFocused = FocusedComponentIndex == banner.btnContent.FocusableItems.Length - 1;
                                        NotiLogger.Info($"{CurrentView.LastItemHori2ndBtnFocused}");
                                    }
                                }
                                else if (FocusedComponentIndex != NotAvailable)
                                {
                                    FocusedComponentIndex++;
                                }
                                // The key is consumed only when focus stayed inside the row.
                                result = !isLastComponent;
                                break;
                            case "Return":
                                // Return activates the focused component. With none focused, the
                                // key passes on.
                                if (FocusedComponentIndex != NotAvailable)
                                {
                                    NotiLogger.Info($"item{FocusedComponentIndex} clicked");
                                    OnComponentClicked(FocusedComponentIndex);
                                    result = true;
                                }
                                break;
                            case "Left":
                                // Left moves from the right button to the left button in a
                                // horizontal row.
                                if (banner.btnContent.IsButtonLayoutFlexH() && FocusedComponentIndex == banner.btnContent.FocusableItems.Length - 1)
                                {
                                    FocusedComponentIndex--;
                                    result = true;
                                    NotiLogger.Info("changed focused button index" + FocusedComponentIndex);
                                }
                                break;
                            case "Right":
                                //in case FlexH without checkBox, value is actual button index
                                //To prevent FocusedComponentIndex going to banner.btnContent.FocusableItems.Length+1
                                if (((banner.btnContent.IsButtonLayoutFlexH() && banner.btnContent.HasCheckBox()) && FocusedComponentIndex == 1)
                                    || ((banner.btnContent.IsButtonLayoutFlexH() && !banner.btnContent.HasCheckBox()) && FocusedComponentIndex == 0))
                                {
                                    // With a check box, index 1 goes to 2. Without one, index 0
                                    // goes to 1.
                                    FocusedComponentIndex++;
                                    result = true;
                                    NotiLogger.Info("changed focused button index" + FocusedComponentIndex);
                                }
                                break;
                        }
                    }
                    return result;
                }

                /// <summary>
                /// Clears the focus state and sets the first-entry voice guide again for the next
                /// visit.
                /// </summary>
                private void OnNotiCenterItemFocusLost(object sender, System.EventArgs e)
                {
                    NotiLogger.Info("NotiCenterItem FocusLost");

                    isFocused = false;

                    if (FocusedComponentIndex != NotAvailable)
                    {
                        FakeMotionHelper.FocusOut(banner.btnContent.FocusableItems[FocusedComponentIndex]);
                        FocusedComponentIndex = NotAvailable;
                    }
                    isFirstEnteredIntoBanner = true;
                }

                /// <summary>
                /// Chooses where focus starts. Coming up from the row below: the last component, or
                /// the left button of a horizontal row unless the right button was recorded.
                /// Otherwise: the first component, or the right button of a horizontal row without
                /// a check box when the right button was recorded. Example: FlexH [left, right]
                /// entered by Up from a left button gives Length - 2 = 0. The setter speaks the
                /// full banner guide because isFirstEnteredIntoBanner is still true at that point.
                /// </summary>
                private void OnNotiCenterItemFocusGained(object sender, System.EventArgs e)
                {
                    NotiLogger.Info("NotiCenterItem FocusGained");

                    isFocused = true;
                    // to be used in the case move ListItemFocus 'down' to 'up'
                    bool isBtnLayoutFlexHWithoutCheckBox = banner.btnContent.IsButtonLayoutFlexH() && !banner.btnContent.HasCheckBox();
                    // check the last item and move to index 1 from '0'/ vertical - button position needs to be reset
                    if (CurrentView.flagLastComponentInListItemShouldBeFocused)
                    {
                        if (banner.btnContent.IsButtonLayoutFlexH() == true && CurrentView.LastItemHori2ndBtnFocused == false)
                        {
                            FocusedComponentIndex = banner.btnContent.FocusableItems.Length - 2;   // button left'0'
                        }
                        else
                        {
                            FocusedComponentIndex = banner.btnContent.FocusableItems.Length - 1;  // last index or button right'1'
                        }
                        CurrentView.flagLastComponentInListItemShouldBeFocused = false;
                    }
                    else
                    {
                        // 'is Button layout Horizontal without CheckBox' or is MainLayout
                        if (CurrentView.LastItemHori2ndBtnFocused == true && isBtnLayoutFlexHWithoutCheckBox == true)
                        {
                            FocusedComponentIndex = 1;  // button right'1'
                        }
                        else
                        {
                            FocusedComponentIndex = 0;  // First index
                        }
                    }

                    isFirstEnteredIntoBanner = false;
                }

                /// <summary>
                /// True only for an index inside btnContent.Buttons. False when the banner, its
                /// content or the button array is missing or empty.
                /// </summary>
                private bool IsValidButtonIndex(int index)
                {
                    if (banner == null || banner.content == null || banner.btnContent.Buttons == null || banner.btnContent.Buttons.Length == 0)
                    {
                        return false;
                    }
                    return (index >= 0 && index < banner.btnContent.Buttons.Length);
                }

                private void OnComponentClicked(int index)
                {
                    // index counts FocusableItems, but buttons are numbered without the check box,
                    // so the index drops by one when CheckBoxNoShowAgain exists. Example: with a
                    // check box and two buttons, index 2 is button 1.
                    if (banner.btnContent.FocusableItems[index] is ButtonBasicText)
                    {
                        // special offset if checBox exists
                        int btnIndex = (banner.btnContent.CheckBoxNoShowAgain == null) ? index : index - 1;
                        if (notification != null)
                        {
                            // The button's action runs first, tagged with the source "center".
                            NotificationApp.Instance.PerformNotificationButtonPressedAction(notification, btnIndex, "center");

                            // If the action's extra data has the remind key, the notification
                            // stays. Otherwise it is reported as hidden by timeout and deleted,
                            // and the center closes when the action's CLOSE_CENTER_ON_CLICK value
                            // is "true".
                            if (notification?.GetBtnAction(btnIndex)?.ExtraData?.TryGet("KEY_NOTIFICATION_REMIND_REQUESTED", out string _) == true)
                            {
                                NotiLogger.Info("HiddenByUser, DisableAutoDelete");
                            }
                            else
                            {
                                NotificationDataController.Instance.SendEvent(notification, Tizen.Applications.NotificationEventListener.UserEventType.HiddenByTimeout);
                                NotificationDataController.Instance.Delete(notification.AppID, notification.UniqueId);

                                if (notification?.GetBtnAction(btnIndex)?.ExtraData?.TryGet("CLOSE_CENTER_ON_CLICK", out string closeNotiCenter) == true
                                    && closeNotiCenter == "true")
                                {
                                    NotiLogger.Info("button config to close center!");
                                    // The exit handler is given the back key name.
                                    ViewManager.Instance.NotiCenter.OnExitKeyReceived("XF86Back");
                                }
                            }
                        }

                        // After a click, no component keeps focus effects until the next key or
                        // focus event.
                        FakeMotionHelper.FocusOut(banner.btnContent.FocusableItems[index]);
                        FocusedComponentIndex = NotAvailable;
                    }
                    else
                    {
                        // Any non-button item is treated as a check box: its checked state is
                        // toggled and reported together with the banner's notification info.
                        var checkBox = banner.btnContent.FocusableItems[index] as TextTileSingleLine;
                        if (checkBox != null)
                        {
                            NotiLogger.Info($"checkBox pressed and will toggle: {checkBox.Checked} -> {!checkBox.Checked}");
                            checkBox.Checked = !checkBox.Checked;
                            NotificationDataController.Instance.FeedbackCheckState(banner.btnContent.NotiInfo, checkBox.Checked);
                        }
                    }
                }

                /// <summary>
                /// The voice message is built before the first-entry flags are cleared, so only the
                /// first component focused after entering the row, or the center, gets the long
                /// guide.
                /// </summary>
                private void OnComponentFocused(string buttonText)
                {
                    if (SystemConfig.IsTTSON)
                    {
                        TtsHelper.Instance.PlayVoiceGuide(GetVoiceGuideMessage(FocusedComponentIndex));
                    }

                    if (AppStatus.IsFirstEnterIntoNotificationCenter)
                    {
                        AppStatus.IsFirstEnterIntoNotificationCenter = false;
                    }

                    if (isFirstEnteredIntoBanner)
                    {
                        isFirstEnteredIntoBanner = false;
                    }
                }

                /// <summary>
                /// On first entry into a row, the banner's content guide is spoken. It is preceded
                /// by a notification-count guide only on the first entry into the center; when no
                /// prefix applies, the null prefix joins as empty and the message starts with the
                /// separator. Later moves speak the item text followed by the button word or "check
                /// box". Any other item type gives null.
                /// </summary>
                private string GetVoiceGuideMessage(int focusedItemIndex)
                {
                    string message;
                    if (isFirstEnteredIntoBanner)
                    {
                        string notiShowGuide = null;
                        string bannerContentGuide = TtsHelper.BuildVoiceText(notification, banner, focusedItemIndex);

                        if (AppStatus.IsFirstEnterIntoNotificationCenter && NotificationCenterView.CurrentView != null)
                        {
                            NotiLogger.Info("first entered into NotificationCenter.");
                            // The count comes from CurrentView.ItemCount, so pair items are
                            // included.
                            string showCountText = string.Format(NotificationAppTextResources.Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, NotificationCenterView.CurrentView.ItemCount);
                            notiShowGuide = NotificationAppTextResources.Resources.COM_SID_VOICE_NOTIFICATION
                                            + ","
                                            + showCountText;
                        }

                        message = notiShowGuide
                            + ","
                            + bannerContentGuide;
                    }
                    else
                    {
                        if (banner.btnContent.FocusableItems[focusedItemIndex] is ButtonBasicText)
                        {
                            message = banner.btnContent.GetItemText(focusedItemIndex)
                                + ","
                                + NotificationAppTextResources.Resources.TV_SID_BUTTON;
                        }
                        else if (banner.btnContent.FocusableItems[focusedItemIndex] is TextTileSingleLine)
                        {
                            message = banner.btnContent.GetItemText(focusedItemIndex) + ", check box";
                        }
                        else
                        {
                            NotiLogger.Error("Invalid item voice guide!");
                            message = null;
                        }
                    }

                    return message;
                }
            }
        }
    }
}
