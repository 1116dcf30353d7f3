/*
 * Chooses a channel item template from a view-type string.
 */
using Tizen.NUI.Binding;

namespace Tizen.TV.App.ChannelList.Common
{
    public class ChannelItemDataTemplateSelector : DataTemplateSelector
    {
        public static readonly string SingleLine = "SingleLine";
        public static readonly string DoubleLine = "DoubleLine";
        public static readonly string InfoTray = "InfoTray";

        public DataTemplate SingleLineDataTemplate;
        public DataTemplate DoubleLineDataTemplate;
        public DataTemplate InfoTrayDataTemplate;

        public ChannelItemDataTemplateSelector()
        {
            Logger.Debug("");
        }

        /// <summary>
        /// The bound data is read as a string. DoubleLine and SingleLine pick their own templates,
        /// and anything else, including null or a non-string object, falls back to
        /// InfoTrayDataTemplate. The templates are public fields and come back null if never
        /// assigned.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object data, BindableObject container)
        {
            var viewType = data as string;

            Logger.Debug($"viewType=" + viewType);
            Logger.Debug($"container={container}");

            if (viewType == DoubleLine)
            {
                return DoubleLineDataTemplate;
            }
            else if (viewType == SingleLine)
            {
                return SingleLineDataTemplate;
            }
            else
            {
                return InfoTrayDataTemplate;
            }
        }
    }

}
