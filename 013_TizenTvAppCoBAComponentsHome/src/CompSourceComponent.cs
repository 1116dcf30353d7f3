using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Component (YPbPr) input tiles: an input of the TV, switched to through the TV viewer.
    /// </summary>
    public class CompSourceComponent : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.comp";

        public CompSourceComponent(Component parent, string instanceId, SourceInfo sourceInfo) : this(parent, CLASS_ID, instanceId, sourceInfo)
        {
        }

        /// <summary>An input of another class id that is switched to the same way (OPS, SDI).</summary>
        protected CompSourceComponent(Component parent, string classId, string instanceId, SourceInfo sourceInfo) : base(parent, classId, instanceId, sourceInfo)
        {
            Elements = new Element[]
            {
                new CompSourceDVIElement(this)
            };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceComponent), parent, instanceId);
        }

        /// <summary>
        /// Switches to this input; the name and icon come from the resource table for the source type unless
        /// the source or its element gives its own.
        /// </summary>
        public override void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                throw new Exception("Invalid Source Info : [" + ID + "]");
            }

            // The element is the DVI input's: the same icon refresh and current-source watch.
            CompSourceDVIElement element = CurrentElement as CompSourceDVIElement;
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, SourceInfo.SourceType.ToString(), out Tuple<string, string, string, string, string> res);
            if (res == null)
            {
                FSLogger.ErrorC("[%s1] resourceInfo is null", ID);
                return;
            }
            string name = (SourceInfo.DetectedName != null) ? SourceInfo.SourceType.ToString() : res.Item1;
            string icon = element?.sourceIconPath ?? res.Item2;
            CompSourceCommon.ChangeSource(InstanceID, new Tuple<string, string>(name, icon), element?.prefixTitle, IsSupportMSLayer);
        }

        public override bool IsEditable()
        {
            return true;
        }
    }
}
