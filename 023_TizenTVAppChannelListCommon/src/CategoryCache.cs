using System.Collections.Generic;

namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>
    /// Cache of the service ids of each category and of the current category, both read from the TV service on
    /// first use and dropped by Invalidate after an edit.
    /// </summary>
    public static class CategoryCache
    {
        private static readonly Dictionary<Category, List<ulong>> services = new Dictionary<Category, List<ulong>>();
        private static Category currentCategory;

        /// <summary>The category the list shows; setting it also stores it in the TV service.</summary>
        public static Category CurrentCategory
        {
            get
            {
                if (currentCategory == null)
                {
                    currentCategory = TVSUtil.GetCurrentCategory() ?? Category.CategoryAll;
                }
                return currentCategory;
            }
            set
            {
                currentCategory = value;
                TVSUtil.SetCurrentCategory(value);
            }
        }

        public static List<ulong> GetServices(Category category)
        {
            lock (services)
            {
                if (!services.TryGetValue(category, out var ids))
                {
                    ids = TVSUtil.GetServicesFromTVS(category) ?? new List<ulong>();
                    services[category] = ids;
                }
                return ids;
            }
        }

        /// <summary>Drops the ids of one category, or of all when none is given.</summary>
        public static void Invalidate(Category category = null)
        {
            lock (services)
            {
                if (category == null)
                {
                    services.Clear();
                }
                else
                {
                    services.Remove(category);
                }
            }
        }

        public static void InvalidateCurrentCategory() => currentCategory = null;
    }
}
