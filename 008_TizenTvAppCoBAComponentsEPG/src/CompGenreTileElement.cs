/*
 * Renders one genre tile as JSON by filling type and icons into the genre's stored UIData. The
 * launcher key gets the localized guide title and launcher images, with a type that depends on
 * genre filter support. Any other key gets a short or long text tile type and a background image
 * looked up by the genre name that TV Plus returns for the numeric key.
 */
using System;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    public class CompGenreTileElement : Element
    {
        /// <summary>
        /// Genre key; it must be the launcher key or a decimal number, because every other key goes
        /// through Convert.ToUInt64.
        /// </summary>
        string genreId = "";

        public CompGenreTileElement(Entity parent, string instanceId = "") : base(parent)
        {
            FSLogger.Info(Const.LOG_TAG + $"CompGenreTileElement Constructor - {instanceId}");
            genreId = instanceId;
        }

        public override void Update()
        {
            base.UIJson = UIData();
            FSLogger.Info(Const.LOG_TAG + base.UIJson);
        }

        private string UIData()
        {
            FSLogger.Info(Const.LOG_TAG + "CompGenreTileElement" + " - GenreId:" + genreId);
            // Known keys return the object held in GenreManager, so the fields set below change
            // that stored entry too; the else branch reads title.Length, so a non-launcher key
            // must be in the dictionary.
            UIData uiData = GenreManager.Instance.GetGenreData(genreId);

            if (genreId == Const.EPG_LAUNCHER)  // EPG Launcher
            {
                ResourceEPG.SetLanguage();
                uiData.title = Text.EPG.Resources.SID_GUIDE_KR_PYUNSUNGPYO;
                uiData.type = GenreManager.Instance.GenreFilterSupport ? "VPEPGLauncherTile" : "VPEPGLauncherOnlyTile";
                uiData.focused_bg_icon = ResourceEPG.GetResourcePath(ref ImageResourceConst.EPG_LAUNCHER_BG);
                uiData.focused_icon = ResourceEPG.GetResourcePath(ref ImageResourceConst.EPG_LAUNCHER_ICON);
                FSLogger.Info(Const.LOG_TAG + "bouquetID:" + genreId + "\tTitle:" + uiData.title + "\tfocused_bg_icon:" + uiData.focused_bg_icon);
            }
            else
            {
                // A title of 15 or more characters selects the long text tile; 14 or fewer selects
                // the normal one.
                uiData.type = uiData.title.Length > 14 ? "VPEPGGenreLongTextTile" : "VPEPGGenreTile";
                string genreName;
                if (!HybridcastAPIFactory.GetTVPlusAPI().GetGenreId(Convert.ToUInt64(genreId), out genreName))
                {
                    FSLogger.Error(Const.LOG_TAG + $"ITVPlus::GetGenreId({genreId}) fail");
                    genreName = "ALL";
                }
                uiData.focused_bg_icon = ResourceEPG.GetResourcePathByGenre(ref genreName);
                if (String.IsNullOrEmpty(uiData.focused_bg_icon))
                {
                    string defaultImage = "ALL";
                    uiData.focused_bg_icon = ResourceEPG.GetResourcePathByGenre(ref defaultImage);
                }

                FSLogger.Info(Const.LOG_TAG + "bouquetID:" + genreId + "\tGenreID:" + genreName + "\tTitle:" + uiData.title + "\tfocused_bg_icon:" + uiData.focused_bg_icon);
            }

            return JsonSerializer.Serialize(uiData);
        }
    }
}
