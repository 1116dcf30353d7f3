/*
 * Wraps the picture size menu item in an element whose look comes from a UI type and a dim flag,
 * which is always the inverse of enabled.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using ResPictureSize = Tizen.Tv.App.CoBA.Components.Setting.ResourcePictureSize;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PictureSizeElement : SettingAcceleratorElementBase
    {
        private ResPictureSize.UIType uiType;
        private bool flagDim;

        public PictureSizeElement(Component parent, ResPictureSize.UIType type, bool enable) :base(parent)
        {
            flagDim = false;
            FSLogger.DebugC("UIType: %s1, enable: %s2", FSLogger.GetEnumName(type), enable ? "T" : "F");
            Menu = new List<MenuItem> { new PictureSizeMenuItem(this, enable) };

            uiType = type;

            flagDim = !enable;
            // For a parent with ID X and a type named T this gives X@T; a null parent gives @T.
            ElementID = parent?.ID + "@" + type.ToString();
        }

        public override void Update()
        {
            UIJson = ResPictureSize.Data(uiType, flagDim);
            FSLogger.DebugC("UIJson: %s1", UIJson);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            // Only the flag changes here; the JSON reflects it after the next Update call.
            flagDim = !enable;
        }
    }
}
