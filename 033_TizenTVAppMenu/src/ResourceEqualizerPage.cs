/*
 * Builds the equalizer page JSON with a back icon, a reset message and the current slider values
 * from DataManager.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceEqualizerPage
    {
        public static MenuPageUIJsonBase Data(string title)
        {
            // The page is configured for seven sliders, each resetting to 0.
            EqualizerUIJson equalizerUIJson = new EqualizerUIJson
            {
                Title = title,
                PreviousIconEnable = true,
                PreviousIconUIJson = ResourcePreviousTile.Data(),
                resetRestContent = TextResourceHelper.GetText(MessageType.ResetCompleteContent),
                sliderValue = Singleton<DataManager>.GetInstance().GetSoundEqualizerValue(),
                resetValue = 0,
                sliderCount = 7,
            };

            return equalizerUIJson;
        }
    }
}
