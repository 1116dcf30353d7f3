using Tizen.NUI.Binding;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Picks the tile of a category: the double-line tile for a category with sub-categories (its second line names
    /// the chosen one) or for the view-type name "DoubleLine", else the single-line tile.
    /// </summary>
    public class CategoryDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SingleLineDataTemplate { get; set; }
        public DataTemplate DoubleLineDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object data, BindableObject container)
        {
            bool doubleLine = data is CategoryItem item ? item.HasSubcategories : (data as string) == ChannelItemDataTemplateSelector.DoubleLine;
            return doubleLine ? DoubleLineDataTemplate : SingleLineDataTemplate;
        }
    }
}
