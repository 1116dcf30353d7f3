/*
 * Setting element for one audio language entry. It keeps the AudioLanguageElementData it was built
 * with and attaches a single AudioLangMenuItem, which is dimmed when the element is disabled or
 * the data is flagged dim. On each Update it turns that data into UI JSON through
 * ResourceAudioLang.Data.
 */
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// @internal
    /// \brief general purpose CompSetting audio language element
    ///
    internal sealed class AudioLanguageElement : SettingAcceleratorElementBase
    {
        public class AudioLanguageElementData
        {
            /// <summary>
            /// Defaults to -1 cast to LanguageCode; UIData uses it only when languageName is null
            /// or empty.
            /// </summary>
            public LanguageCode languageCode = (LanguageCode)(-1);
            public string languageName = null;
            public int index;
            public string descriptor;
            public string formatName;
            public bool flagDim = false;
        }

        private AudioLanguageElementData audioLanguageElementData;
        private bool flagDim = false;

        public AudioLanguageElement(Component parent, AudioLanguageElementData data, bool enable) : base(parent)
        {
            flagDim = !enable;
            this.audioLanguageElementData = data;
            Menu = new global::System.Collections.Generic.List<MenuItem>();
            // The menu item is dimmed if either the element is disabled or the data carries its
            // own dim flag.
            Menu.Add(new AudioLangMenuItem(this, flagDim | audioLanguageElementData.flagDim));
            // Element IDs join the parent ID and the data index with '@': a parent ID of A and
            // index 3 give "A@3", and a null parent gives "@3".
            ElementID = parent?.ID + '@' + data.index.ToString();
        }

        //-- BPI : Message Handling
        public override void Update()
        {
            UIJson = UIData(audioLanguageElementData);
            base.Update();
        }

        public AudioLanguageElementData ElementData()
        {
            return audioLanguageElementData;
        }

        private string UIData(AudioLanguageElementData audioLanguageElementData)
        {
            ResourceAudioLang.InputData inputData = new ResourceAudioLang.InputData();

            // An explicit name wins; otherwise the name comes from
            // CompSettingCommon.LanguageCodeText for languageCode.
            if (!string.IsNullOrEmpty(audioLanguageElementData.languageName))
                inputData.languageName = audioLanguageElementData.languageName;
            else
                inputData.languageName = CompSettingCommon.LanguageCodeText(audioLanguageElementData.languageCode);
            inputData.descriptor = audioLanguageElementData.descriptor;
            inputData.formatName = audioLanguageElementData.formatName;
            inputData.languageIndex = audioLanguageElementData.index;

            FSLogger.DebugC("inputData.languageName: %s1", inputData.languageName);
            FSLogger.DebugC("inputData.descriptor: %s1", inputData.descriptor);
            FSLogger.DebugC("inputData.formatName: %s1", inputData.formatName);
            FSLogger.DebugC("inputData.languageIndex: %d1", inputData.languageIndex);
            FSLogger.DebugC("inputData.flagDim: %s1", audioLanguageElementData.flagDim ? "T" : "F");

            // The field is OR-ed with the data's flag on every Update, so the element renders dim
            // whenever the data is dim, whatever UpdateEnable last set.
            flagDim |= audioLanguageElementData.flagDim;
            return ResourceAudioLang.Data(inputData, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            // UpdateMenu gets the new state before the field changes; the field only affects the
            // UI JSON built on the next Update.
            UpdateMenu(enable);
            flagDim = !enable;
        }
    }
}
