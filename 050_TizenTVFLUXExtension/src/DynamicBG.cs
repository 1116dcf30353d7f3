/*
 * Wraps a GL background effect whose settings are kept in fields and also pushed to the object's
 * script side. Each write-only property stores its value and then calls RunScript with a matching
 * Set… call that carries the value as text. MakeProperty copies every cached field into a property
 * dictionary under fixed keys. OnSignal turns the animation-end signal into the AnimationEnd
 * event.
 */
using System;
using System.Text.Json.Serialization;
using System.Collections.Generic;
using System.Globalization;

namespace Tizen.TV.FLUX.Extension
{
    /// <summary>
    /// GL dynamic BG.
    /// </summary>
    public class DynamicBG : GLEffectObj
    {
        /// <summary>
        /// Values are read by ordinal from the integer in the animation-end signal (0 Show, 1
        /// Ripple, 2 Hide), so reordering the members changes how signals are decoded.
        /// </summary>
        public enum AnimationEndType
        {
            Show,
            Ripple,
            Hide
        };

        /// <summary>
        /// Raised from OnSignal with this object as sender and the end type decoded from the first
        /// signal argument.
        /// </summary>
        public event EventHandler<AnimationEndType> AnimationEnd;
        /// <summary>
        /// OnSignal compares incoming message names with this text, and only an exact match raises
        /// AnimationEnd.
        /// </summary>
        private static readonly string SIGNAL_ANIMATION_END = "DynamicBGObjAnimationEnd";

        /// <summary>
        /// Passes ObjType.DynamicBG to the base so the object carries this effect type; the name
        /// defaults to an empty string.
        /// </summary>
        public DynamicBG(string name = "") : base(ObjType.DynamicBG, name)
        {
        }

        /// <summary>
        /// The member name reaches the script and MakeProperty through ToString(), not its number,
        /// so renaming a member changes the string that is sent.
        /// </summary>
        public enum StyleType
        {
            Ripple,
            Searching,
            // The style the wizard (070) asks for.
            Original
        }
        
        /// <summary>
        /// Sent as its member name: Yellow becomes the script call SetBGType(this, 'Yellow') and
        /// the property bgColorType = "Yellow".
        /// </summary>
        public enum ColorTheme
        {
            Red,
            Green,
            Blue,
            Yellow,
            Pink,
            // The theme the wizard (070) asks for.
            WarmGray
        }

        /// <summary>
        /// Yellow until BGColorTheme is set; MakeProperty reports it.
        /// </summary>
        private ColorTheme colorTheme = ColorTheme.Yellow;

        /// <summary>
        /// Write-only; the field is updated before the script runs, so MakeProperty reflects the
        /// new theme.
        /// </summary>
        public ColorTheme BGColorTheme
        {
            set
            {
                colorTheme = value;
                RunScript($"SetBGType(this, '{value.ToString()}')");
            }
        }

        /// <summary>
        /// Ripple until BGStyleType is set; MakeProperty reports it as bgStyleType.
        /// </summary>
        private StyleType styleType = StyleType.Ripple;

        public StyleType BGStyleType
        {
            set
            {
                styleType = value;
                RunScript($"SetBGStyle(this, '{value.ToString()}')");
            }
        }

        /// <summary>
        /// Starts at 0 and is reported by MakeProperty as zoomScale.
        /// </summary>
        private float zoomScale = 0.0f;
        public float ZoomScale
        {
            set
            {
                zoomScale = value;
                // The float is formatted with the invariant culture, so the script always gets
                // a dot decimal separator.
                RunScript($"SetZoomScale(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        /// <summary>
        /// MakeProperty sends this flag as the int 1 or 0, not as a bool.
        /// </summary>
        private bool turbHeavyMode = false;

        private float ovalMaskScale = 1.0f;

        public float OvalMaskScale
        {
            set
            {
                ovalMaskScale = value;
                // Same invariant formatting as ZoomScale: 1.5f produces SetOvalMaskScale(this,
                // 1.5), never 1,5 under a comma-decimal culture.
                RunScript($"SetOvalMaskScale(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        private float noiseAmount = 0.05f;

        public float NoiseAmount
        {
            set
            {
                noiseAmount = value;
                RunScript($"SetNoiseAmount(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        private float noiseMovement = 0.05f;

        public float NoiseMovement
        {
            set
            {
                noiseMovement = value;
                RunScript($"SetNoiseMovement(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        private float bgColorPow = 1.0f;

        public float BGColorPow
        {
            set
            {
                bgColorPow = value;
                RunScript($"SetBGColorPow(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        private float bgColorScale = 0.9f;

        public float BGColorScale
        {
            set
            {
                bgColorScale = value;
                RunScript($"SetBGColorScale(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        private float filterScale = 0.4f;

        public float FilterScale
        {
            set
            {
                filterScale = value;
                // The script function name differs from the property name: FilterScale calls
                // SetFilterTargetScale.
                RunScript($"SetFilterTargetScale(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        private float canvasScale = 0.4f;

        public float CanvasScale
        {
            set
            {
                canvasScale = value;
                // Likewise, CanvasScale maps to SetCanvasTargetScale.
                RunScript($"SetCanvasTargetScale(this, {value.ToString(CultureInfo.InvariantCulture)})");
            }
        }

        public void StartRippleAnimation()
        {
            RunScript($"StartRippleAnimation(this)");
        }

        internal override void OnSignal(string msg, List<SPhysics.SPCValueReader> args)
        {
            // Base handling runs first, before AnimationEnd subscribers see the event.
            base.OnSignal(msg, args);
            // The count check keeps args[0] from throwing when the signal carries no arguments.
            if (msg == SIGNAL_ANIMATION_END && args.Count > 0)
            {
                // Ordinal cast, so an argument of 2 becomes Hide; a number outside 0–2 is not
                // rejected and yields an unnamed enum value.
                AnimationEndType type = (AnimationEndType)args[0].ToInt();
                // The null-conditional call skips invocation when no handler is attached.
                AnimationEnd?.Invoke(this, type);
            }
        }

        internal override void MakeProperty(Dictionary<string, object> properties)
        {
            // Base entries are added first, so the keys below overwrite any base entry with the
            // same name.
            base.MakeProperty(properties);

            // Enums go in as their names and floats as raw values, the same forms the setters pass
            // to the script.
            properties["bgColorType"] = colorTheme.ToString();
            properties["bgStyleType"] = styleType.ToString();
            properties["filterScale"] = filterScale;
            properties["canvasScale"] = canvasScale;
            properties["zoomScale"] = zoomScale;
            properties["ovalMaskScale"] = ovalMaskScale;
            properties["noiseMovement"] = noiseMovement;
            properties["noiseAmount"] = noiseAmount;
            properties["bgColorPow"] = bgColorPow;
            properties["bgColorScale"] = bgColorScale;
            properties["tuebHeavyMode"] = turbHeavyMode ? 1 : 0;
        }
    }
}
