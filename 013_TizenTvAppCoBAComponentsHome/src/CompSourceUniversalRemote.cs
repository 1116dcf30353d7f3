/*
 * Adds a home tile that launches the universal remote setup app. It does not switch to an input.
 * The component owns one element, which renders a fixed animated preview. The component also
 * decides whether home keeps its last focus, based on the caller app and its reply data that Vdb
 * holds when control returns.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceUniversalRemote : CompSourceBase
    {
        /// compile definition
        public static readonly string CLASS_ID = "s/source.layer.universalremote";

        /// <summary>
        /// Passed to the preview-with-animation layout as the resource key for this tile.
        /// </summary>
        public static readonly string UNIVERSAL_REMOTE = "UNIVERSAL_REMOTE";    // MBR String

        public CompSourceUniversalRemote(Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new Element[]{ new CompSourceUniversalRemoteElement(this) };
            CurrentElement = Elements[0];
        }

        public static Core.Component Alloc(Core.Component parent, string instanceId) {
            return new CompSourceUniversalRemote(parent, instanceId);
        }

        /// <summary>
        /// Returns true only when all of the following hold: the caller app id is the setup app,
        /// its reply data is non-empty JSON, and that JSON maps return_point to
        /// manual_return_firstscreen. Every other case returns false, including reply data that
        /// deserializes to null.
        /// </summary>
        public override bool WantToMaintainLastFocus() {
            string CallerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);

            FSLogger.DebugC("CallerAppId: %s1", CallerAppId);
            if (CallerAppId != "org.tizen.mbr-app") {
                return false;
            }

            string AppControlReplyData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlReplyData); 
            FSLogger.DebugC("AppControlReplyData: %s1", AppControlReplyData);
            if (AppControlReplyData == null || AppControlReplyData == "") {
                return false;
            }

            Dictionary<string, string> data = JsonMap.Deserialize<Dictionary<string, string>>(AppControlReplyData);
            if (data != null && data.ContainsKey("return_point") && data["return_point"] == "manual_return_firstscreen") {
                return true;
            }

            return false;
        }

        public override string AcceleratorType() {
            return "function";
        }

        public override void DoSourceChange() {
            FSLogger.InfoC("launch Universal Remote !!!");
            Dictionary<string, string> _paramList = new Dictionary<string, string>();
            // SelectedBy names the app that selected this tile. When it is non-empty, it is sent
            // both as the caller and as the relocate-below hint. When it is empty, the setup app
            // is launched with no parameters.
            string PnameOnSelect = Singleton<Vdb>.GetInstance().DataCustomKey("SelectedBy").ToString();
            FSLogger.InfoC("PNAMEONSELECT :  %s1", PnameOnSelect);
        
            if (!string.IsNullOrEmpty(PnameOnSelect)) {
                _paramList.Add("called_app", PnameOnSelect);
                _paramList.Add("__K_RELOCATE_BELOW", PnameOnSelect);
            }
            CompSourceCommon.LaunchApp("org.tizen.mbr-app", _paramList, false);
        }
    }

    class CompSourceUniversalRemoteElement : CompSourceElementBase
    {
        public static readonly string TITLE = "Universal Remote Setup";

        public CompSourceUniversalRemoteElement(Entity parent) : base(parent, false)
        {
        }

        public override void Update()
        {
            // The title comes from the rendered JSON, with TITLE passed along as the default
            // label.
            this.UIJson = ResourceSource.SourcePreviewWithAnimation(CompSourceUniversalRemote.UNIVERSAL_REMOTE);
            FSLogger.DebugC(UIJson);

            this.title = CompSourceCommon.ExtractTitle(this.parent.ID, this.UIJson, TITLE);
        }
    }
}
