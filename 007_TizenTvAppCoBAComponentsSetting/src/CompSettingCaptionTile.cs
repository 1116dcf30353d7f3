/*
 * Presents one caption choice as a tile whose instance ID names that choice. Selecting a tile
 * stores its value in the caption config and asks the parent to update all children. Each tile's
 * element then compares the stored status with its own value to show whether it is selected.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingCaptionTile : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.captiontile";

        private CaptionCommon.CaptionOnOff captionOnOff;

        public CompSettingCaptionTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(instanceId);
            // An instance ID that is neither a member name nor a number makes Enum.Parse throw, so
            // construction fails.
            captionOnOff = (CaptionCommon.CaptionOnOff)Enum.Parse(typeof(CaptionCommon.CaptionOnOff), instanceId);
            Elements = new Element[] { new CaptionTileElement(this,
                        CaptionCommon.GetUIType(captionOnOff), captionOnOff) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSettingCaptionTile(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            CaptionUtil.SetCaptionConfig(captionOnOff);
            Parent?.UpdateAll();
        }

    }

    internal sealed class CaptionTileElement : Element
    {
        private ResourceCaption.UIType type;
        private CaptionCommon.CaptionOnOff captionOnOff;

        public CaptionTileElement(Entity parent, ResourceCaption.UIType type, CaptionCommon.CaptionOnOff captionOnOff) : base(parent)
        {
            this.type = type;
            this.captionOnOff = captionOnOff;
            ElementID = parent?.ID;
        }

        public override void Update()
        {
            // Selected is true when the stored status equals this tile's value. With the config
            // set to 1, the On tile is selected and the Off tile is not.
            UIJson = ResourceCaption.TileData(type, CaptionUtil.GetCurrentCaptionStatus() == captionOnOff);
        }

    }

}
