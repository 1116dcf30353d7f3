/*
 * Event payload carrying a single Category, settable after construction, for category-related
 * events.
 */
using Tizen.NUI.Binding;
namespace Tizen.TV.App.ChannelList.Common
{
    public class CategoryEventArgs : global::System.EventArgs
    {
        public CategoryEventArgs(Category _category) {
            category = _category;
        }
        public Category category { get; set; }
    }
}
