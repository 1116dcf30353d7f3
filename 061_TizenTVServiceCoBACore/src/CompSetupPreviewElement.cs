/*
 * Adapts an entity into a BPI element that renders the preview screen for a setup step. The
 * constructor picks a setup type from the entity's instance ID, and each Update rebuilds UIJson
 * from that type through ResourceSetup.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class CompSetupPreviewElement : BPI.Element
    {
        private CompSetupPreview parent;
        private ResourceSetup.SetupType SetupType;
        private string instanceId;
        private Dictionary<string, string> uiData = null;
        public CompSetupPreviewElement(Entity entity, Dictionary<string, string> uiData = null) : base(entity)
        {
            this.uiData = uiData;
            instanceId = entity.InstanceID;
            // The `as` cast leaves parent null when the entity is not a CompSetupPreview.
            parent = entity as CompSetupPreview;
            FSLogger.DebugC("instanceId(%s1) parent.InstanceID.ToUpperInvariant():%s2", instanceId, entity.InstanceID.ToUpperInvariant());
            // The match ignores case, so "SetupTv" becomes "SETUPTV" and maps to SetupTV; any
            // unlisted ID falls to OtherSetup.
            switch (entity.InstanceID.ToUpperInvariant())
            {
                case "SETUPTV":
                    SetupType = ResourceSetup.SetupType.SetupTV;
                    break;
                case "TNCAGREE":
                    SetupType = ResourceSetup.SetupType.TnCAgree;
                    break;
                default:
                    SetupType = ResourceSetup.SetupType.OtherSetup;
                    break;
            }
        }

        ~CompSetupPreviewElement()
        {
        }

        public override void Update()
        {
            FSLogger.DebugC("SetupType:%s1", FSLogger.GetEnumName(SetupType));
            UIJson = ResourceSetup.GenerateUIJsonPreview(SetupType);
        }
    }
}
