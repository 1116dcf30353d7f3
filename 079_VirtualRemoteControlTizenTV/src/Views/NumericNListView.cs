/*
 * Hosts the numeric button row as a horizontal FLUX NList driven by a NumericNListBridge created
 * in the constructor. UpdateItems pushes new groups into the bridge, resizes the list from the
 * width the bridge computed, and returns that width. Execute events from the list are turned into
 * MenuItemId values and passed to ItemClickedHandler. OnKey adds wrap-around focus between the
 * first and last items, with Left and Right swapped for right-to-left layouts.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;
using VirtualRemoteControl.Core.Infrastructures;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TizenTV.Shared;

namespace VirtualRemoteControl.TizenTV.Views
{
    internal class NumericNListView : NList
    {
        private ILogger _logger;
        private ISystemInfoManager _sysMgr;
        private NumericNListBridge? _bridge;

        /// <summary>
        /// Receives the id of each executed button. It may be left null, in which case executes are
        /// dropped.
        /// </summary>
        public Action<MenuItemId> ItemClickedHandler;

        /// <summary>
        /// Set on every key release and cleared after a press that does not wrap. It starts false,
        /// so nothing wraps until a key has been released. While a key is held and repeating, at
        /// most one wrap happens before the next release.
        /// </summary>
        private bool _loop;
        /// <summary>
        /// Cached layout direction, refreshed on UIDirectionChangedEvent. It decides which arrow
        /// key wraps at each end.
        /// </summary>
        private UIDirection _direction;

        /// <summary>
        /// Logs groups.Count, so groups must not be null. Reapplying the current orientation is
        /// what copies the bridge's new width onto the list.
        /// </summary>
        public int UpdateItems(List<List<MenuItemId>> groups)
        {
            _logger.Info($"{groups.Count}");
            _bridge!.UpdateItems(groups);
            OnOrientationChanged(_sysMgr.GetOrientation());
            return _bridge!.NListWidth;
        }

        public void SetFocusedItem(MenuItemId item)
        {
            if (_bridge!.TryGetGroupAndItemIndex(item, out int groupIndex, out int itemIndex))
            {
                SetFocusTo(groupIndex, itemIndex);
            }
        }

        public void OnOrientationChanged(ContentPageOrientation orientation)
        {
            _bridge!.SetOrientation(orientation);
            UpdateNListWidth();
        }

        public void ResetBridgeData()
        {
            _bridge!.NotifyDataReset();
        }

        private void UpdateNListWidth()
        {
            // Width comes from the bridge's last UpdateItems calculation and the height is one
            // button. The gaps match the ones the bridge used, so the computed width fits the
            // laid-out items.
            UnitSizeWidth = _bridge!.NListWidth;
            UnitSizeHeight = Defined.NumButtonSize;
            ColumnUnitGap = Defined.NumItemGap;
            GroupUnitGap = Defined.NumGroupGap;
            this.UpdateLayout();
        }

        /// <summary>
        /// FixedFocus is switched off on the bridge before SetBridge attaches it. The two event
        /// handlers wired here are removed again in Dispose.
        /// </summary>
        public NumericNListView(ILogger logger, ISystemInfoManager sysMgr) : base("P_NListH_01", null)
        {
            _logger = logger;
            _sysMgr = sysMgr;
            _direction = UIDirection;
            _bridge = new NumericNListBridge();
            _bridge.ListInfo.FixedFocus = false;

            SetBridge(_bridge);
            IsItemForFastScroll = true;
            ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = Tizen.TV.FLUX.Component.Extension.ClippingArea.TYPE_FIXED,
                ClippingUnitArea = new Extents(Defined.NumItemExtentSize, Defined.NumItemExtentSize, Defined.NumItemExtentSize, Defined.NumItemExtentSize),
            };

            ItemFocusScaleValue = 1.35f;
            UIDirectionChangedEvent += OnUIDirectionChanged;
            ItemClickEvent += OnNListItemClickEvent;
        }

        private void OnUIDirectionChanged(object sender, Tizen.TV.FLUX.FluxView.DirectionChangedEventArgs e)
        {
            _direction = UIDirection;
            _logger.Error($"UIDirection: {_direction}");
        }

        /// <summary>
        /// Only an explicit dispose unhooks the handlers and drops the bridge. The Disposed check
        /// makes repeated calls do nothing.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                UIDirectionChangedEvent -= OnUIDirectionChanged;
                ItemClickEvent -= OnNListItemClickEvent;
                _bridge = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Only Execute events reach ItemClickedHandler; Click and LongPressExecute are only
        /// logged.
        /// </summary>
        private void OnNListItemClickEvent(object? source, ItemClickEventArgs e)
        {
            _logger.TraceBegin();
            int groupIndex = e.GroupIndex;
            int itemIndex = e.ItemIndex;
            _logger.Info($"{e.Type} [{groupIndex},{itemIndex}]");
            if (e.Type == "Click")
            {
                // touch
            }
            else if (e.Type == "Execute")
            {
                ExecuteItem(groupIndex, itemIndex);
            }
            else if (e.Type == "LongPressExecute")
            {
                // longpressexecute
            }
            _logger.TraceEnd();
        }

        /// <summary>
        /// Out-of-range indexes give MenuItemId.empty, which is still passed to the handler.
        /// </summary>
        public void ExecuteItem(int groupIndex, int itemIndex)
        {
            MenuItemId menuItemId = GetItem(groupIndex, itemIndex);
            ItemClickedHandler?.Invoke(menuItemId);
        }

        public MenuItemId GetItem(int groupIndex, int itemIndex)
        {
            return _bridge!.GetItem(groupIndex, itemIndex);
        }

        private bool IsFirstIndex(int groupIndex, int itemIndex)
        {
            return groupIndex == 0 && itemIndex == 0;
        }

        private bool IsLastIndex(int groupIndex, int itemIndex)
        {
            return groupIndex == GetBridge().GetGroupCount() - 1 &&
                itemIndex == GetBridge().GetItemCount(groupIndex) - 1;
        }

        private void MoveToFirst()
        {
            _logger.TraceBegin();
            SetFocusTo(0, 0);
            _logger.TraceEnd();
        }

        private void MoveToLast()
        {
            _logger.TraceBegin();
            int groupIndex = GetBridge().GetGroupCount() - 1;
            SetFocusTo(groupIndex, GetBridge().GetItemCount(groupIndex) - 1);
            _logger.TraceEnd();
        }

        /// <summary>
        /// On a press at the first item, Left (Right in RTL) jumps to the last item. At the last
        /// item, Right (Left in RTL) jumps to the first. A wrap consumes the key, and everything
        /// else goes to the base list handling. Example: in LTR with one group of ten items and
        /// focus on [0,0], a fresh Left press moves focus to [0,9].
        /// </summary>
        public override bool OnKey(Key key)
        {
            _logger.Info($"{key.KeyPressedName} {key.State}");
            if (key.State == Key.StateType.Down)
            {
                if (_loop)
                {
                    GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                    _logger.Info($"[{groupIndex}, {itemIndex}]");
                    if (IsFirstIndex(groupIndex, itemIndex))
                    {
                        if (_direction != UIDirection.Rtl)
                        {
                            if (key.KeyPressedName == "Left")
                            {
                                MoveToLast();
                                return true;
                            }
                        }
                        else
                        {
                            if (key.KeyPressedName == "Right")
                            {
                                MoveToLast();
                                return true;
                            }
                        }
                    }
                    else if (IsLastIndex(groupIndex, itemIndex))
                    {
                        if (_direction != UIDirection.Rtl)
                        {
                            if (key.KeyPressedName == "Right")
                            {
                                MoveToFirst();
                                return true;
                            }
                        }
                        else
                        {
                            if (key.KeyPressedName == "Left")
                            {
                                MoveToFirst();
                                return true;
                            }
                        }
                    }
                }
                _loop = false;
            }
            else if (key.State == Key.StateType.Up)
            {
                _loop = true;
            }
            return base.OnKey(key);
        }
    }
}
