/*
 * Builds the account tile JSON from a title and an image path, using fixed account styles, a 1.04
 * focus scale and a default subtitle string, and sizes it from the account tile style.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.App.Menu
{
    internal class ResourceAccountTile
    {
        public static TileUIJsonBase Data(string title, string imageResource)
        {
            FSLogger.InfoC("TileUIJsonBase Start");
            // The tile is enabled during the first render of the first page launch. At any other
            // time, its enable state is queried from DataProvider for the account item.
            TileUIJsonBase accountTileJsonBase = new TileUIJsonBase
            {
                Enable = (StateMachine.UIStatus.FirstRenderForFirstPageLaunch) ? true : Singleton<DataProvider>.GetInstance().GetItemEnable("quaviloraccount", false),
                Style = TileStyle.Account,
                SelectStyle = TileSelectStyle.AccountPopup,
                Title = title,
                ImageResourcePath = imageResource,
                focusScale = 1.04f,
                SubTitle = DefaultData.GetDefaultString("COM_TV_SID_QUAVILOR_ACCOUNT")
            };
            
            accountTileJsonBase.Width = ResourceCommon.GetTileWidth(accountTileJsonBase.Style);
            accountTileJsonBase.Height = ResourceCommon.GetTileHeight(accountTileJsonBase.Style);
            accountTileJsonBase.WrapperWidth = ResourceCommon.GetTileWidth(accountTileJsonBase.Style) + 2;
            accountTileJsonBase.WrapperHeight = ResourceCommon.GetTileHeight(accountTileJsonBase.Style);
            FSLogger.InfoC("TileUIJsonBase End");
            return accountTileJsonBase;
        }
    }
}
