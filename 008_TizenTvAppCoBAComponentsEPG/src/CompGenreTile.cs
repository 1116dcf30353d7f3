/*
 * Defines the genre tile component, one per genre key, whose single element renders that genre's
 * tile. Selecting a tile sends a click KPI event built from the genre's stored title and index
 * plus the previous and current tab names.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Logger;

namespace Tizen.Tv.App.CoBA.Components.EPG
{
    public class CompGenreTile : Component
    {
        public static readonly string CLASS_ID = "s/epg.genre";
        /// <summary>
        /// Holds the genre key this tile was created for, used on selection to look the genre up
        /// again.
        /// </summary>
        private string InstanceId = "";

        public CompGenreTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            InstanceId = instanceId;
            Elements = new Element[] { new CompGenreTileElement(this, instanceId) };
            CurrentElement = Elements[0];
            FSLogger.Info(Const.LOG_TAG + $"CompGenreTile Constructor - {instanceId}");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompGenreTile(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // An unknown key yields a fresh UIData with a null title and index 0, so the message
            // then carries an empty title and the number 0.
            UIData uiData = GenreManager.Instance.GetGenreData(InstanceId);
            string loggingPid = Const.KPI_SERVICE_NAME;
            string loggingEventId = "EPG_TILE_CLICK";
            string sii = "EV701";
            string loggingMessage = " {appver="
                                    + ResourceEPG.GetAppVersion()
                                    + ";selected_title="
                                    + uiData.title
                                    + ";selected_number="
                                    + uiData.index.ToString()
                                    + ";previous_tab="
                                    + TabReader.Instance.PreviousTab
                                    + ";current_tab="
                                    + TabReader.Instance.CurrentTab
                                    + "}";
            FSLogger.Info(Const.LOG_TAG + $"{ResourceEPG.PACKAGE_ID} Send KPI {loggingPid} {loggingEventId} {sii} {loggingMessage}");
            Logger.AddEventLogAsync(loggingPid, loggingEventId, sii, loggingMessage);
        }
    }
}
