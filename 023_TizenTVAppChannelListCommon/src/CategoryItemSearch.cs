/*
 * Predicate holder for list searches: it matches each CategoryItem whose Category equals the one
 * fixed at construction.
 */
namespace Tizen.TV.App.ChannelList.Common
{
    public class CategoryItemSearch
    {
        private Category category;
        public CategoryItemSearch(Category category)
        {
            this.category = category;
        }

        public bool ByCategory(CategoryItem categoryItem)
        {
            return category == categoryItem.Category;
        }
    }
}
