/*
 * A GLEffectObj subclass that shows keyword text through a native plugin and reports its show and
 * hide animations. At construction it fixes plugin, resource and config paths from the application
 * directories and a device type read from system configuration. Text, style and effect set before
 * insertion go into the property dictionary at creation; after creation, UpdateText pushes them by
 * script. OnSignal turns the plugin's animation signal into an AnimationType and raises
 * AnimationEvent.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX.Extension.SPhysics;

namespace Tizen.TV.FLUX.Extension
{
    internal class KeywordVisualizationText : GLEffectObj
    {
        /// <summary>
        /// Signal from plugin - Animation event.
        /// </summary>
        private static readonly string SIGNAL_ANIMATION = "KeywordVisualizationTextObjAnimation";

        /// <summary>
        /// Event - Notify animation process.
        /// </summary>
        public event EventHandler<AnimationType> AnimationEvent;

        /// <summary>
        /// Animation note - begin/end of show/hide.
        /// </summary>
        public enum AnimationType
        {
            /// <summary>
            /// OnSignal casts the received integer directly, so 0 is ShowEnd, 1 HideEnd, 2
            /// ShowBegin and 3 HideBegin, and reordering members changes that mapping.
            /// </summary>
            ShowEnd = 0,
            HideEnd,
            ShowBegin,
            HideBegin,
        };

        /// <summary>
        /// Device Type;
        /// </summary>
        public enum DeviceType
        {
            /// <summary>
            /// Filled by casting a system configuration integer; a value outside 0 to 2 passes
            /// through the cast unchanged and is still sent as that integer.
            /// </summary>
            QTV = 0,
            WALL,
            MLED,
        }

        /// <summary>
        /// Text effect types.
        /// </summary>
        public enum TextEffect
        {
            /// <summary>
            /// No effect
            /// </summary>
            None = 0,
            /// <summary>
            /// Confetti showing when text show up
            /// </summary>
            Confetti,
        }

        /// <summary>
        /// Set text. -
        /// </summary>
        public string Text
        {
            set
            {
                // Null or empty input is rejected and the earlier text is kept, so text stays null
                // if no valid value was ever set.
                if (!string.IsNullOrEmpty(value))
                {
                    text = value;
                    ELog.I("KeywordText text set as: " + value);
                }
                else
                {
                    ELog.E("Text is null, invalid!!!");
                }
            }
        }

        /// <summary>
        /// Available text styles.
        /// </summary>
        public enum TextStyle
        {
            /// <summary>
            /// Styles are sent by name through ToString(), so each member name is the string the
            /// plugin receives.
            /// </summary>
            None = 0,
            Signature_Main_0,
            Signature_Main_1,
            Signature_Main_2,
            Signature_Main_3,
            Signature_Main_4,
            Signature_Main_5,
        }

        /// <summary>
        /// Set text style
        /// </summary>
        public TextStyle Style
        {
            set {
                // None is ignored rather than stored, so once a style is set it cannot be reset to
                // None through this setter.
                if (value != TextStyle.None)
                {
                    style = value;
                    ELog.I("KeywordVisualizationText style set as: " + value.ToString());
                }
                else
                {
                    ELog.I("KeywordVisualizationText will use default style!!!");
                }
            }
        }

        /// <summary>
        /// Set text effect.
        /// </summary>
        public TextEffect Effect
        {
            set { 
                // As with Style, None is ignored, so an effect once set cannot be cleared here.
                if (value != TextEffect.None)
                {
                    effect = value;
                    ELog.I("KeywordVisualizationText effect set as: " + value.ToString());
                }
                else
                {
                    ELog.I("KeywordVisualizationText will not use any effect to current text!!!");
                }
            }
        }

        /// <summary>
        /// These initializers run at construction and read Application.Current, so an instance can
        /// only be created within a running application.
        /// </summary>
        private readonly string pluginPath = global::Tizen.Applications.Application.Current.DirectoryInfo.Resource + "/system/obj/keywordvisualization/libgl-demo-app.so";
        private readonly string resPath = global::Tizen.Applications.Application.Current.DirectoryInfo.SharedResource + "/trusted";
        private readonly string configPath = global::Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted;
        /// <summary>
        /// The device type is read once per instance and not refreshed afterwards.
        /// </summary>
        private readonly DeviceType deviceType = (DeviceType)Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version");

        private string text = null;
        private TextStyle style = TextStyle.None;
        private TextEffect effect = TextEffect.None;

        public KeywordVisualizationText() : base(ObjType.KeywordVisualizationText)
        {
            ELog.I("KeywordVisualizationText Inited!");
        }

        internal override void MakeProperty(Dictionary<string, object> properties)
        {
            base.MakeProperty(properties);
            properties["pluginPath"] = pluginPath;
            properties["resPath"] = resPath;
            properties["configPath"] = configPath;
            properties["deviceType"] = (int)deviceType;
            // text may still be null here if it was never set to a non-empty value.
            ELog.I($"KeywordVisualizationText text: {text}, style: {style.ToString()}, effect: {effect.ToString()}"); properties["text"] = text;
            properties["style"] = style.ToString();
            properties["effect"] = effect.ToString();

        }

        /// <summary>
        /// Update text, style and effect.
        /// </summary>
        public void UpdateText()
        {
            // Before creation this does nothing; the current values are sent by MakeProperty when
            // the object is created instead.
            if (IsInvalidNativeObjID())
            {
                return;
            }

            ELog.I($"New text: {text}, new style: {style.ToString()}, new effect: {effect.ToString()}");
            // Backslashes are doubled before quotes are escaped, so a'b\c becomes a\'b\\c; doing
            // it the other way round would double the backslash just added for the quote.
            string escapedText = text?.Replace("\\", "\\\\").Replace("'", "\\'");
            RunScript($"EventGLObj(this, '{escapedText}', '{style.ToString()}', '{effect.ToString()}')");
        }

        /// <summary>
        /// Need to override.
        /// GLEffectObj OnCreateObj
        /// </summary>
        internal override bool OnCreateObj(GLEffectView view, GLEffectObj parentObj)
        {
            // The base result is discarded, so this returns true even when the base refused a null
            // view or an already created object.
            base.OnCreateObj(view, parentObj);
            return true;
        }

        /// <summary>
        /// Signal from plugin -animation notification.
        /// </summary>
        internal override void OnSignal(string msg, List<SPCValueReader> args)
        {
            base.OnSignal(msg, args);
            // Any other message, or this message with no arguments, is only logged as an error.
            if (msg == SIGNAL_ANIMATION && args.Count > 0)
            {
                ELog.I("KeywordVisualizationText received animation signal!");
                AnimationType type = (AnimationType)args[0].ToInt();
                AnimationEvent?.Invoke(this, type);
            }
            else
            {
                ELog.E("Signal invalid!!!");
            }
        }

        /// <summary>
        /// Destroy keywordsvisualizationtext
        /// </summary>
        public override void Dispose()
        {
            // Only the base cleanup runs; AnimationEvent subscribers are not removed.
            base.Dispose();
        }
    }
}
