/*
 * Builds the balance page JSON: a back icon, the balance item's help text, and the current slider
 * value from DataManager. It also adds a reset message, an illustration path, and left and right
 * labels.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceBalancePage
    {
        public static MenuPageUIJsonBase Data(string title)
        {
            string descriptionText = string.Empty;
            // GetItemHelpText writes into descriptionText by reference; if it leaves the string
            // untouched, the page shows an empty description.
            Singleton<DataProvider>.GetInstance().GetItemHelpText("balance", ref descriptionText);
            BalanceUIJson balanceUIJsonBase = new BalanceUIJson
            {
                Title = title,
                PreviousIconEnable = true,
                PreviousIconUIJson = ResourcePreviousTile.Data(),
                descriptionText = descriptionText,
                sliderValue = Singleton<DataManager>.GetInstance().GetBalanceValue(),
                resetCompletePopupContent = TextResourceHelper.GetText(MessageType.ResetCompleteContent),
                ResourceUrl = CommonUIData.RES_PATH + "Sound Resource/i_core_setting_ris_sound_balance.svg",
                leftText = TextResourceHelper.GetText(TextType.L),
                rightText = TextResourceHelper.GetText(TextType.R),
            };

            return balanceUIJsonBase;
        }
    }
}
