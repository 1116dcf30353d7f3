/*
 * Builds and caches one NumericModel per LayoutKind, describing which numeric pad buttons appear
 * and in what grouped order. GetModel creates a model only on the first request for a layout and
 * returns that same instance afterward, so focus changes made on it persist between callers.
 * CreateModel picks groups by layout: right-to-left layouts reverse both the order of groups and
 * the order of items inside each group relative to their left-to-right counterpart, and
 * unrecognized layouts fall back to digits plus Delete. Every model starts focused on Numeric_6,
 * which each layout's digit group contains.
 */
using System.Collections.Generic;

using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.Infrastructures;

namespace VirtualRemoteControl.Core.Models
{
    public class NumericSoloModelFactory
    {
        /// <summary>
        /// Keyed by layout, and entries are never removed, so a model built once is reused for the
        /// factory's lifetime, including its CurrentFocusedItem and its group lists.
        /// </summary>
        private Dictionary<LayoutKind, NumericModel> _modelCache = new Dictionary<LayoutKind, NumericModel>();

        private ILogger _logger;
        private ISystemInfoManager _sysMgr;

        public NumericSoloModelFactory(ILogger logger, ISystemInfoManager sysMgr)
        {
            _logger = logger;
            _sysMgr = sysMgr;
        }

        /// <summary>
        /// Creates the model on a cache miss, then reads it back through the indexer; a second call
        /// for the same layout returns the identical object without logging or rebuilding.
        /// </summary>
        public NumericModel GetModel(LayoutKind layout)
        {
            if (!_modelCache.ContainsKey(layout))
            {
                var model = CreateModel(layout);
                _modelCache.Add(layout, model);
            }

            return _modelCache[layout];
        }

        /// <summary>
        /// Allocates new group lists on every call; it is reached only through GetModel here, which
        /// stores the result so each layout is built once.
        /// </summary>
        private NumericModel CreateModel(LayoutKind layout)
        {
            _logger.Info($"layout={layout}");

            // Shared by every branch, including the fallback; Numeric_6 is present in all digit
            // groups built below, so the focused item is always one of the listed buttons.
            MenuItemId defaultFocusedId = MenuItemId.Numeric_6;
            var groups = new List<List<MenuItemId>>();

            switch (layout)
            {
                // Left-to-right IP layout: digits 1 to 9 then 0 in one group, followed by an
                // editing group with Delete and the two cursor arrows.
                case LayoutKind.NumPadSolo_IP:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_1,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_0
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Delete,
                        MenuItemId.Numeric_Left,
                        MenuItemId.Numeric_Right
                    });
                    break;
                // Mirror of NumPadSolo_IP: the editing group comes first and is reversed to Right,
                // Left, Delete, and the digits run from 0 down to 1.
                case LayoutKind.NumPadSolo_IP_RTL:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Right,
                        MenuItemId.Numeric_Left,
                        MenuItemId.Numeric_Delete,
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_0,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_1
                    });
                    break;
                // The ZIP layout differs from IP only by omitting the arrows, which leaves Delete
                // alone in the second group.
                case LayoutKind.NumPadSolo_ZIP:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_1,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_0
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Delete
                    });
                    break;
                // Mirrored ZIP: the lone Delete group comes before the reversed digit row.
                case LayoutKind.NumPadSolo_ZIP_RTL:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Delete,
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_0,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_1
                    });
                    break;
                // The secure input group is added only when the system reports secret support, and
                // the check runs once per factory because the result is cached. For example, with
                // support the model holds three groups, [SecureInput], [1..9, 0] and [Delete], and
                // without it two.
                case LayoutKind.NumPadSolo_PIN:
                    if (_sysMgr.IsSupportSecret())
                    {
                        groups.Add(new List<MenuItemId>()
                        {
                            MenuItemId.Numeric_SecureInput
                        });
                    }
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_1,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_0
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Delete
                    });
                    break;
                // Mirrored PIN puts SecureInput last instead of first, so the group order is
                // Delete, reversed digits, then the optional SecureInput.
                case LayoutKind.NumPadSolo_PIN_RTL:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Delete
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_0,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_1
                    });
                    if (_sysMgr.IsSupportSecret())
                    {
                        groups.Add(new List<MenuItemId>()
                        {
                            MenuItemId.Numeric_SecureInput
                        });
                    }
                    break;
                // The three picker-style layouts share one model shape: digits plus Left and
                // Right, with no Delete button. Each still gets its own cache entry because the
                // key is the layout.
                case LayoutKind.NumPadSolo_Date_Time:
                case LayoutKind.NumPadSolo_SpinCtrl:
                case LayoutKind.NumPadSolo_BasicPicker:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_1,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_0
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Left,
                        MenuItemId.Numeric_Right
                    });
                    break;
                // Mirrored picker layouts: Right before Left, then digits from 0 down to 1.
                case LayoutKind.NumPadSolo_Date_Time_RTL:
                case LayoutKind.NumPadSolo_SpinCtrl_RTL:
                case LayoutKind.NumPadSolo_BasicPicker_RTL:
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Right,
                        MenuItemId.Numeric_Left,
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_0,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_1
                    });
                    break;
                // An unlisted layout is logged as an error but still yields a usable model
                // matching the ZIP shape, so callers never receive an empty group list; that
                // fallback is cached like any other.
                default:
                    _logger.Error($"{layout}");
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_1,
                        MenuItemId.Numeric_2,
                        MenuItemId.Numeric_3,
                        MenuItemId.Numeric_4,
                        MenuItemId.Numeric_5,
                        MenuItemId.Numeric_6,
                        MenuItemId.Numeric_7,
                        MenuItemId.Numeric_8,
                        MenuItemId.Numeric_9,
                        MenuItemId.Numeric_0
                    });
                    groups.Add(new List<MenuItemId>()
                    {
                        MenuItemId.Numeric_Delete
                    });
                    break;
            }

            return new NumericModel(defaultFocusedId, groups);
        }
    }
}
