/*
 * Holds one numeric pad's button groups with a fixed default focus and a settable current focus;
 * both start at the same item when the model is constructed.
 */
using System.Collections.Generic;

using VirtualRemoteControl.Core.Shared;

namespace VirtualRemoteControl.Core.Models
{
    public class NumericModel
    {
        public MenuItemId DefaultFocusedItem { get; }
        public MenuItemId CurrentFocusedItem { get; set; }
        public List<List<MenuItemId>> MenuItemGroups { get; }

        public NumericModel(MenuItemId defaultFocusedId, List<List<MenuItemId>> groups)
        {
            DefaultFocusedItem = defaultFocusedId;
            CurrentFocusedItem = defaultFocusedId;
            MenuItemGroups = groups;
        }
    }
}
