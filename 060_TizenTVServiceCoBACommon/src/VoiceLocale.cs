/*
 * Chooses the culture used for voice control from the TV menu language. The constructor ensures
 * the voice-control client is initialized and snapshots its supported languages once.
 * CurrentCultureInfo cuts the menu language to five characters and checks it against that
 * snapshot. An unsupported language maps to a related regional variant or to en_US. The underscore
 * form is then converted to a CultureInfo name.
 */
using System.Collections.Generic;
using System.Globalization;
using Tizen.Uix.VoiceControl;
using ASR = Tizen.Uix.VoiceControl.VoiceControlClient;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// The Voice Locale manager class.
    /// </summary>
    public sealed class VoiceLocale : Singleton<VoiceLocale>
    {
        /// <summary>
        /// Filled only in the constructor, so languages the service adds later are not seen.
        /// </summary>
        private List<string> SupportedLanguageList = new List<string>();

        private VoiceLocale()
        {
            // Initialize is called only from states other than Initialized or Ready, so an already
            // usable client is left alone.
            if (ASR.State != State.Initialized && ASR.State != State.Ready)
            {
                FSLogger.DebugC("Voice Service isn't intialized. Try to init.");
                ASR.Initialize();
            }
            foreach (string lang in ASR.GetSupportedLanguages())
            {
                FSLogger.DebugC("Voice Service Supported Language: %s1", lang);
                SupportedLanguageList.Add(lang);
            }
            FSLogger.DebugC("Voice Service Supported Language Count: %d1", SupportedLanguageList.Count);
        }

        /// <summary>
        /// Uses a fallback language, or "en_US", if the menu language isn't supported.
        /// </summary>
        /// <returns>Voice Current Locale</returns>
        public CultureInfo CurrentCultureInfo()
        {
            string cur = MenuLanguageUtil.GetInstance().MenuLanguage();
            FSLogger.DebugC("Current Menu Lagnuage: %s1", cur);
            // Keeps only the language_region prefix, e.g. a seven-character value keeps its first
            // five characters before the lookup.
            if (cur.Length > 5)
            {
                cur = cur.Substring(0, 5);
            }
            // The mapped fallbacks are not checked against the supported list themselves.
            if (!SupportedLanguageList.Contains(cur))
            {
                FSLogger.DebugC("%s1 is NOT supported in Voice Service.", cur);
                if (cur == "es_MX") // spanish LPP or Latin American
                {
                    cur = "es_ES";
                }
                else if (cur == "pt_PT") // Portuguesae
                {
                    cur = "pt_BR";
                }
                else if (cur == "fr_CA") // Frenchi
                {
                    cur = "fr_FR";
                }
                else
                {
                    cur = "en_US";
                }
                FSLogger.DebugC("Voice Language is changing to %s1.", cur);
            }
            else
            {
                FSLogger.DebugC("%s1 is supported in Voice Service.", cur);
            }
            // Converts the underscore form to a hyphenated culture name, e.g. "pt_BR" becomes
            // "pt-BR".
            return new CultureInfo(cur.Replace('_', '-'));
        }
    }
}
