using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Audio Format 항목
    /// </summary>
    internal sealed class AudioFormatElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// UI Type
        /// </summary>
        private ResourceAudioFormat.UIType uiType;

        /// <summary>
        /// Disable 여부
        /// </summary>
        private bool flagDim;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="parent">부모</param>
        /// <param name="type">UI Type</param>
        /// <param name="enable">최소 값 초과 여부</param>
        public AudioFormatElement(Component parent, ResourceAudioFormat.UIType type, bool enable) : base(parent)
        {
            FSLogger.DebugC("UIType: %s1, enable: %s2", FSLogger.GetEnumName(type), enable ? "T" : "F");

            this.flagDim = false;

            this.uiType = type;
            this.flagDim = !enable;

            // A null parent gives an ID that starts with "@" followed by the type name.
            this.ElementID = $"{((Entity)parent)?.ID}@{type.ToString()}";
        }

        /// <summary>
        /// 갱신
        /// </summary>
        public override void Update()
        {
            // The screen data is rebuilt from the current dim flag on every call, so a change made
            // through UpdateEnable shows only after the next Update.
            this.UIJson = ResourceAudioFormat.Data(this.uiType, this.flagDim);
            FSLogger.DebugC("UIJson: %s1", this.UIJson);

            base.Update();
        }

        /// <summary>
        /// Enable 상태 갱신
        /// </summary>
        /// <param name="enable">최소 값 초과 여부</param>
        public override void UpdateEnable(bool enable)
        {
            // This only stores the flag; nothing is redrawn here.
            this.flagDim = !enable;
        }
    }
}
