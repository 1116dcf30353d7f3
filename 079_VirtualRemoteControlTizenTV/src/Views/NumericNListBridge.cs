/*
 * Supplies a horizontal FLUX NList with its numeric remote buttons, acting as the list's data
 * bridge. Items live in _groups, a list of groups of MenuItemId that starts as one group of the
 * ten digit keys and is replaced through UpdateItems. That call also recomputes NListWidth so the
 * owning view can size itself. The list calls the overrides to learn group and item counts and to
 * get a tile from GetItemViewType and OnCreateItemView. OnBindItemView then gives the tile its
 * icon. Position lookups are bounds-checked and map out-of-range indexes to MenuItemId.empty.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.TizenTV.Shared;
using VirtualRemoteControl.TizenTV.Utils;

#nullable enable
namespace VirtualRemoteControl.TizenTV.Views
{
    internal class NumericNListBridge : NListBridge
    {
        private const string TileStyleButtonBasicIcon01 = "C_ButtonBasicIcon_01";
        private const string TileStyleRoundedCard = "ReoundedCard";

        /// <summary>
        /// Total list width in layout units. It stays 0 until UpdateItems runs, even though _groups
        /// already has default content.
        /// </summary>
        private int _nlistWidth = 0;
        public int NListWidth
        {
            get
            {
                return _nlistWidth;
            }
        }

        /// <summary>
        /// Default content is one group holding the digit keys in the order 1 to 9, then 0.
        /// UpdateItems replaces the whole list reference.
        /// </summary>
        private List<List<MenuItemId>> _groups = new List<List<MenuItemId>>()
        {
            new List<MenuItemId>()
            {
                MenuItemId.Num_1_RED,
                MenuItemId.Num_2_YELLOW,
                MenuItemId.Num_3_BLUE,
                MenuItemId.Num_4_GREEN,
                MenuItemId.Num_5_CYAN,
                MenuItemId.Num_6_MAGENTA,
                MenuItemId.Num_7_VOL_UP,
                MenuItemId.Num_8_VOL_TEXT,
                MenuItemId.Num_9_VOL_DOWN,
                MenuItemId.Num_0_TTX
            }
        };

        private UnitSize _dividerSize = new(1, 7);

        public NumericNListBridge() : base()
        {
        }

        public void SetOrientation(ContentPageOrientation orientation)
        {
        }

        /// <summary>
        /// Stores the caller's list reference as is, so later changes the caller makes to it show
        /// up in counts and lookups here. NListWidth, however, is recalculated only on this call.
        /// </summary>
        public void UpdateItems(List<List<MenuItemId>> groups)
        {
            _groups = groups;

            UpdateNListSize();
        }

        /// <summary>
        /// Width is the sum of all buttons, plus one item gap between each pair of consecutive
        /// items counted across all groups, plus one group gap between consecutive groups. Example:
        /// groups of 3 and 2 items give 1 group gap, 5 buttons and 4 item gaps, so width =
        /// NumGroupGap + 5*NumButtonSize + 4*NumItemGap. With null _groups the width stays 0.
        /// </summary>
        private void UpdateNListSize()
        {
            _nlistWidth = 0;
            if (_groups != null)
            {
                int groupGapNum = _groups.Count - 1;
                int groupGapSum = Defined.NumGroupGap * groupGapNum;
                _nlistWidth += groupGapSum;

                int itemNum = 0;
                foreach (var group in _groups)
                {
                    itemNum += group.Count;
                }
                int itemSizeSum = Defined.NumButtonSize * itemNum;
                _nlistWidth += (Defined.NumItemGap * (itemNum - 1)) + itemSizeSum;
            }
        }

        // NListBridge override methods
        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            // All tiles have the same width, so both indexes are ignored.
            return Defined.NumButtonSize;
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return new UnitSize(Defined.NumButtonSize, Defined.NumButtonSize);
        }

        public override void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // Dictionary.Add throws if the map already holds this key, so the map passed in must
            // not contain it.
            propertyMap.Add("UnitSizeHeight", Defined.NlistHeight);
        }

        public override int GetGroupCount()
        {
            if (_groups != null)
            {
                return _groups.Count;
            }

            return 0;
        }

        public override int GetItemCount(int groupIndex)
        {
            // An out-of-range group reports zero items, which also makes IsValidItemIndex reject
            // every item index for that group.
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }

            return _groups[groupIndex].Count;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // Gets MenuItemId.empty when the position is out of range, which GetImageFilePath maps
            // to its fallback icon.
            MenuItemId key = GetItem(groupIndex, itemIndex);

            if (itemView is NumericItemIconView graphicsView)
            {
                graphicsView.IconResourceURL = GetImageFilePath(key);
                var plate = graphicsView.GetElement("Background") as UIPlate;
                if (plate != null)
                {
                    plate.BackgroundStrokeColorVisible = false;
                }
            }
            else if (itemView is NumericItemIconView textView)
            {
                textView.IconResourceURL = GetImageFilePath(key);
                if (TryGetTooltipText(key, out string text))
                {
                    textView.CreateAndAttachTooltip(text);
                }
                var plate = textView.GetElement("Background") as UIPlate;
                if (plate != null)
                {
                    plate.BackgroundStrokeColorVisible = false;
                }
            }
        }

        /// <summary>
        /// Digit keys and the strip key use the rounded-card style. Secure input, text mode, the
        /// arrows and delete use the basic-icon style. Any other id, including empty, falls back to
        /// rounded card.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            MenuItemId key = GetItem(groupIndex, itemIndex);

            switch (key)
            {
                case MenuItemId.Num_0_TTX:
                case MenuItemId.Num_1_RED:
                case MenuItemId.Num_2_YELLOW:
                case MenuItemId.Num_3_BLUE:
                case MenuItemId.Num_4_GREEN:
                case MenuItemId.Num_5_CYAN:
                case MenuItemId.Num_6_MAGENTA:
                case MenuItemId.Num_7_VOL_UP:
                case MenuItemId.Num_8_VOL_TEXT:
                case MenuItemId.Num_9_VOL_DOWN:
                case MenuItemId.Num_STRIP:
                    return TileStyleRoundedCard;
                case MenuItemId.secure_input_mode:
                case MenuItemId.text_mode:
                    return TileStyleButtonBasicIcon01;
                case MenuItemId.left_arrow:
                case MenuItemId.right_arrow:
                case MenuItemId.delete:
                    return TileStyleButtonBasicIcon01;
                default:
                    return TileStyleRoundedCard;
            }
        }

        /// <summary>
        /// The requested view type is not consulted. Each tile is a NumericItemIconView: a square
        /// of NumButtonSize with an icon of the same size, default motions off, and not focusable
        /// itself.
        /// </summary>
        public override Component? OnCreateItemView(string viewType)
        {
            var view = new NumericItemIconView()
            {
                UnitSizeWidth = Defined.NumButtonSize,
                UnitSizeHeight = Defined.NumButtonSize,
                IconSize = new UnitSize(Defined.NumButtonSize, Defined.NumButtonSize),
                DefaultFocusMotionEnabled = false,
                DefaultSelectMotionEnabled = false,
                Focusable = false,
            };
            view.UpdateLayout();
            return view;
        }

        /// <summary>
        /// The bridge creates these views, so it also disposes them when the list releases them.
        /// </summary>
        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }

        // Public methods of bridge
        private bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }

            return false;
        }

        private bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns MenuItemId.empty instead of throwing when either index is out of range. The
        /// view's execute path forwards that value unchanged.
        /// </summary>
        public MenuItemId GetItem(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return MenuItemId.empty;
            }
            return _groups[groupIndex][itemIndex];
        }

        /// <summary>
        /// Scans groups in order and items within each group. When nothing matches, both outs stay
        /// -1 and the result is false. The break leaves only the inner loop, so an id present in
        /// several groups resolves to the last such group, but to its first occurrence within a
        /// group.
        /// </summary>
        public bool TryGetGroupAndItemIndex(MenuItemId menuItemId, out int groupIndex, out int itemIndex)
        {
            groupIndex = -1;
            itemIndex = -1;
            bool bFind = false;
            if (_groups != null)
            {
                for (int groupNum = 0; groupNum < _groups.Count; groupNum++)
                {
                    for (int itemNum = 0; itemNum < _groups[groupNum].Count; itemNum++)
                    {
                        if (menuItemId == _groups[groupNum][itemNum])
                        {
                            groupIndex = groupNum;
                            itemIndex = itemNum;
                            bFind = true;
                            break;
                        }
                    }
                }
            }
            
            return bFind;
        }

        private string GetImageFilePath(MenuItemId menuItemId)
        {
            // Ids not listed here, including empty, fall back to the ttxmix icon. The relative
            // name becomes a full path through ImagePathUtility.
            string fileName = menuItemId switch
            {
                MenuItemId.secure_input_mode => "number_buttons/control_icon_security.svg",
                MenuItemId.Num_0_TTX => "number_buttons/control_icon_0.svg",
                MenuItemId.Num_1_RED => "number_buttons/control_icon_1.svg",
                MenuItemId.Num_2_YELLOW => "number_buttons/control_icon_2.svg",
                MenuItemId.Num_3_BLUE => "number_buttons/control_icon_3.svg",
                MenuItemId.Num_4_GREEN => "number_buttons/control_icon_4.svg",
                MenuItemId.Num_5_CYAN => "number_buttons/control_icon_5.svg",
                MenuItemId.Num_6_MAGENTA => "number_buttons/control_icon_6.svg",
                MenuItemId.Num_7_VOL_UP => "number_buttons/control_icon_7.svg",
                MenuItemId.Num_8_VOL_TEXT => "number_buttons/control_icon_8.svg",
                MenuItemId.Num_9_VOL_DOWN => "number_buttons/control_icon_9.svg",
                MenuItemId.Num_STRIP => "number_buttons/control_icon_dash.svg",
                MenuItemId.left_arrow => "number_buttons/control_icon_left.svg",
                MenuItemId.right_arrow => "number_buttons/control_icon_right.svg",
                MenuItemId.delete => "number_buttons/control_icon_delete.svg",
                _ => "number_buttons/control_icon_ttxmix.svg",
            };
            return ImagePathUtility.GetFilePath(fileName);
        }

        /// <summary>
        /// Only secure_input_mode has tooltip text, taken from the localized resources. Every other
        /// id yields an empty string and false.
        /// </summary>
        public bool TryGetTooltipText(MenuItemId menuItemId, out string text)
        {
            bool isHasText;
            switch (menuItemId)
            {
                case MenuItemId.secure_input_mode:
                    {
                        text = VirtualRemoteControl.TextResources.Resources.TV_SID_SECURE_INPUT;
                        isHasText = true;
                        break;
                    }
                default:
                    {
                        text = "";
                        isHasText = false;
                        break;
                    }
            }
            return isHasText;
        }
    }
}
