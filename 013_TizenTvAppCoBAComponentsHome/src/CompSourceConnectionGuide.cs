/*
 * Implements the home "Connection Guide" tile, which launches the connection-guide application
 * instead of switching to a hardware input. Run reads a boolean config to set visibility before
 * the base class runs. The single element builds its preview UI JSON and title from resources on
 * Update. DoSourceChange launches the app and passes along whatever "SelectedBy" value is stored.
 * WantToMaintainLastFocus keeps focus on the tile only when the package just updated is the
 * connection-guide app and it was given no meaningful app-control data.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    // **************************************************************
    // 연결가이드
    // **************************************************************
    public class CompSourceConnectionGuide : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.connectionguide";
        public static readonly string CONNECTION_GUIDE = "CONNECTION_GUIDE";

        public CompSourceConnectionGuide(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // Only one element exists, so CurrentElement is always Elements[0].
            Elements = new Element[]
            {
                new CompSourceConnectionGuideElement(this)
            };
            CurrentElement = Elements[0];

            SourceChangeFirstMode = false;
        }
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSourceConnectionGuide(parent, instanceId);
        }
        public override void Run(int syncCount = 0)
        {
            bool visible;
            // Visible is assigned before base.Run, so the base run already sees the configured
            // visibility.
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.CONNECTION_GUIDE_VISIBLE, out visible);
            FSLogger.InfoC("ConnectionGuide visible : %s1", visible ? "T" : "F");
            Visible = visible;

            base.Run(syncCount);
        }
        public override bool WantToMaintainLastFocus()
        {
            FSLogger.InfoC("WantToMaintainLastFocus: %s1", Singleton<Vdb>.GetInstance().Data(Vdb.StringKey._UPDATE_PACKAGE));
            // The match is an exact string comparison, so a null or different package id falls
            // through to false.
            if (Singleton<Vdb>.GetInstance().Data(Vdb.StringKey._UPDATE_PACKAGE) == "org.tizen.connection-guide-app")
            {
                // Allow focus only if application-control data is null or "{}". Otherwise, do not keep focus owned by connection guide.
                string applicationControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.APP_CONTROL_DATA);
                FSLogger.InfoC("AppControlData: %s1", applicationControlData);
                // For example, null, "" or "{}" return true, while "{\"uri\":\"x\"}" returns
                // false.
                if (applicationControlData != null && applicationControlData != "" && applicationControlData != "{}")
                    return false;
                return true;
            }
            return false;
        }
        public override string AcceleratorType()
        {
            return "function";
        }

        public override void DoSourceChange()
        {
            FSLogger.InfoC("launch Connection Guide !!!");
            Dictionary<string, string> dicDefaultLaunchingApp = new Dictionary<string, string>();
            // The stored value is turned into a string. If that string is empty, the app is
            // launched with an empty argument dictionary.
            string dictLaunchApp = Singleton<Vdb>.GetInstance().DataCustomKey("SelectedBy").ToString();

            FSLogger.InfoC("PNAMEONSELECT :  %s1", dictLaunchApp);
            if (!String.IsNullOrEmpty(dictLaunchApp))
            {
                // Both keys carry the same value, so the launched app receives the caller under
                // two names.
                dicDefaultLaunchingApp.Add("launchedby", dictLaunchApp);
                dicDefaultLaunchingApp.Add("__K_RELOCATE_BELOW", dictLaunchApp);
            }
            CompSourceCommon.LaunchApp("org.tizen.connection-guide-app", dicDefaultLaunchingApp);
        }
    }
    class CompSourceConnectionGuideElement : CompSourceElementBase
    {
        public static readonly string TITLE = "Connection Guide";
        public CompSourceConnectionGuideElement(Entity entity) : base(entity, false)
        {
        }
        public override void Update()
        {
            // The preview JSON is keyed by CONNECTION_GUIDE. The title is then pulled from that
            // JSON, with TITLE passed along as the default text.
            UIJson = ResourceSource.SourcePreviewWithAnimation(CompSourceConnectionGuide.CONNECTION_GUIDE);
            FSLogger.DebugC(UIJson);
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, TITLE);
        }
    }
    // **************************************************************
}
