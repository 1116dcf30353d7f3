using System.Collections.Generic;
using Tizen.NUI;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Represents a tile for the EPG launcher card.
    /// </summary>
    internal class VPEPGLauncherTile : VPEPGBaseTile
    {
        public static readonly string CLASS_ID = "VPEPGLauncherTile";
        public static readonly string DOXYGEN = CLASS_ID + " Doxygen";

        /// <summary>
        /// Initializes a new instance of the VPEPGLauncherTile class.
        /// </summary>
        /// <param name="parent">The parent view plugin.</param>
        /// <param name="classId">The class identifier.</param>
        /// <param name="instanceId">The instance identifier.</param>
        public VPEPGLauncherTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Info(Const.LOG_TAG + "VPEPGLauncherTile constructor");
        }

        /// <summary>
        /// Allocates a view plugin base using the specified parent and instance identifier.
        /// </summary>
        /// <param name="parent">The parent view plugin.</param>
        /// <param name="instanceId">The instance identifier.</param>
        /// <returns>The allocated view plugin base.</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC(Const.LOG_TAG + "Alloc: %s1 - %s2", CLASS_ID, instanceId);
            // Every instance gets CLASS_ID as its class identifier, whatever the caller
            // registered.
            return new VPEPGLauncherTile(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Handles the event when the tile is selected.
        /// </summary>
        public override void OnSelected()
        {
            // The base selection handling runs before the guide is launched.
            base.OnSelected();
            FSLogger.InfoC(Const.LOG_TAG + "OnSelected %s1 - %s2", base.ClassID, base.InstanceID);

            // The caller marker tells the guide application which app launched it.
            Dictionary<string, string> bundle = new Dictionary<string, string>
            {
                { "called_app", "com.quavilor.tv.coba.epg" },
            };
            // The operation string selects the guide application; the bundle travels with the
            // launch request.
            AppLauncher.LaunchApp("http://quavilor.com/tv/appcontrol/operation/epg", bundle, false);
        }

        /// <summary>
        /// Gets the Doxygen documentation for the VPEPGLauncherTile class.
        /// </summary>
        /// <returns>The Doxygen documentation.</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Gets the size of the tile when it is not focused.
        /// </summary>
        /// <returns>The unfocused UnitSize.</returns>
        public override UnitSize UnfocusedUnitSize()
        {
            // The size comes from shared constants, so changing them resizes every launcher tile.
            return new UnitSize(Const.EPG_LAUNCHER_CARD_WIDTH, Const.EPG_LAUNCHER_CARD_HEIGHT);
        }

        /// <summary>
        /// Creates the card for the launcher tile.
        /// </summary>
        protected override void CreateCard()
        {
            // The preset is registered under the same name the card is built from below, so
            // registration has to come first.
            PresetManager.RegisterPreset("C_EPGLauncherCard_01", typeof(EPGLauncherCardPreset));

            card = new EPGTileCard("C_EPGLauncherCard_01", true);
            FSLogger.Info(Const.LOG_TAG + $"{"C_EPGLauncherCard_01"} created {card}");
        }

        /// <summary>
        /// Updates the card with the provided JSON object.
        /// </summary>
        /// <param name="uiJson">The JSON object containing the card data.</param>
        protected override void UpdateCard(JsonObject uiJson)
        {
            // The card exists only after CreateCard has run, so the icon is applied only when a
            // card is present; with no card the layout data is ignored.
            if (card)
            {
                // A missing "focused_icon" key yields null rather than an exception, leaving the
                // card with no icon URL.
                card.ImageUrlIcon = uiJson["focused_icon"]?.ToString();

                // The icon is set before the base update runs, so the base class works on a card
                // that already carries it.
                base.UpdateCard(uiJson);
            }
        }
    }
}
