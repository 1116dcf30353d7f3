using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// The TV tile: instance "TV" is the broadcast tuner, "TVPLUS" the TV Plus service; both stand on the tuner
    /// source. Which of them the tile shows comes from its layer (CompSourceCommon.GetTVTypeFromComponent).
    /// </summary>
    public class CompSourceTV : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.tv";

        public CompSourceTV(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceTVElement(this)
            };
            CurrentElement = Elements[0];
        }

        /// <summary>Both instances take the tuner's SourceInfo; null when the source list has no tuner.</summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            SourceManager.GetInstance().GetSourceInfo(Globals.TV_TV, out SourceInfo sourceInfo);
            if (sourceInfo == null)
            {
                FSLogger.ErrorC("Unavailable Instance ID : [" + instanceId + "]");
                return null;
            }
            return new CompSourceTV(parent, instanceId, sourceInfo);
        }

        /// <summary>
        /// Switches to the tuner. A TV Plus tile whose service has no channels shows the TV Plus disabled
        /// message instead.
        /// </summary>
        public override void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            Globals.TVType tvType = CompSourceCommon.GetTVTypeFromComponent(this);
            if (tvType == Globals.TVType.TVPlus && CompSourceCommon.RealTVType(tvType) == Globals.TVType.None)
            {
                CompSourceCommon.ShowMsgTVplusDisabledStatus();
                return;
            }

            CompSourceTVElement element = CurrentElement as CompSourceTVElement;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, SourceInfo.SourceType.ToString(), out Tuple<string, string, string, string, string> res);
            string name = (InstanceID == Globals.TV_TVPLUS) ? (element?.title ?? res?.Item1) : res?.Item1;
            string icon = element?.sourceIconPath ?? res?.Item2;
            CompSourceCommon.ChangeSource(Globals.TV_TV, new Tuple<string, string>(name, icon), element?.prefixTitle, IsSupportMSLayer);
        }
    }
}
