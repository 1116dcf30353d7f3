using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public partial class CompPIGLayer
    {
        /// <summary>
        /// The layer's title: a Recommended layer shows its section's title from the preview store; Recent and
        /// Default layers have none.
        /// </summary>
        public string GetTitle()
        {
            if (Type != PIGType.Recommended || string.IsNullOrEmpty(sectionID))
            {
                return null;
            }
            return LiveTVUtil.GetJsonValue(new PreviewManager().Data(sectionID), "title");
        }
    }
}
