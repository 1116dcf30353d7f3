using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// One tab of the category list: its category, the sub-categories (genres, channel types) chosen from an option
    /// list, and whether it is the selected tab. Bound to the tab's view.
    /// </summary>
    public class CategoryItem : INotifyPropertyChanged
    {
        private Category category;
        private bool selected;

        public CategoryItem(Category category)
        {
            this.category = category;
            SubCategories.Add(category);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Category Category => category;

        public List<Category> SubCategories { get; } = new List<Category>();

        public int CurrentSubcategoryIndex { get; set; }

        public bool HasSubcategories => SubCategories.Count > 0;

        /// <summary>The name shown on the tab (the text of its string id): the chosen sub-category's for genres and channel types.</summary>
        public string Name => Utils.GetTextFromSIDOrEnterSID(SubCategories.Count > 1 ? SubCategories[CurrentSubcategoryIndex].categoryName : category.categoryName);

        public bool Selected
        {
            get => selected;
            set
            {
                if (selected != value)
                {
                    selected = value;
                    Notify();
                }
            }
        }

        public void AddSubcategory(Category subCategory) => SubCategories.Add(subCategory);

        /// <summary>Takes the new name (and state) of this tab's category.</summary>
        public void UpdateCategory(Category newCategory)
        {
            category = newCategory;
            SubCategories[0] = newCategory;
            Notify(nameof(Name));
        }

        private void Notify([CallerMemberName] string name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public override string ToString() => $"CategoryItem({category})";
    }

    /// <summary>Makes the tab views of a category list and keeps the selected tab marked.</summary>
    public class CategoryItemBridge : Bridge
    {
        private readonly CLViewType viewType;
        private readonly List<(Component view, CategoryItem item)> views = new List<(Component, CategoryItem)>();
        private int selectedIndex = -1;

        public CategoryItemBridge(CLViewType viewType)
        {
            this.viewType = viewType;
        }

        /// <summary>Called with on/off to show or hide the selection mark on a tab.</summary>
        public ParentOnOffHandler SelectIconOnOff { get; set; }

        public override Component OnCreateItemView(string type) => new TextTileSingleLine("C_TextTileSingleLine_02");

        public override void OnBindItemView(Component itemView, object data, int groupIndex, int itemIndex)
        {
            if (data is CategoryItem item)
            {
                itemView.Name = "CategoryItem";
                var label = new TextLabel { Name = "Text", Text = item.Name };
                itemView.Add(label);
                // A renamed tab shows its new name.
                item.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(CategoryItem.Name)) label.Text = item.Name; };
                while (views.Count <= itemIndex)
                {
                    views.Add((null, null));
                }
                views[itemIndex] = (itemView, item);
                if (item.Selected)
                {
                    selectedIndex = itemIndex;
                    SelectIconOnOff?.Invoke(viewType, itemView, true);
                }
            }
        }

        public void UpdateSelectedItem(int index)
        {
            UnselectCurrentItem();
            if (index >= 0 && index < views.Count && views[index].item != null)
            {
                selectedIndex = index;
                views[index].item.Selected = true;
                SelectIconOnOff?.Invoke(viewType, views[index].view, true);
            }
        }

        public void UnselectCurrentItem()
        {
            if (selectedIndex >= 0 && selectedIndex < views.Count && views[selectedIndex].item != null)
            {
                views[selectedIndex].item.Selected = false;
                SelectIconOnOff?.Invoke(viewType, views[selectedIndex].view, false);
            }
            selectedIndex = -1;
        }
    }
}
