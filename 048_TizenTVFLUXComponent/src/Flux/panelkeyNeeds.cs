// FLUX core additions for 034 PanelKeyApp (own code over the NUI stand-in): a root layout placed on a window
// layer, the bottom image tile and the toast the panel-key pages show, the layout/state values their .xaml
// files set, and XAML converters for the layout enums that accept the names those files use.
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public partial class FluxApplication
    {
        /// <summary>Set before the application is made: every component scales with the screen.</summary>
        public static bool IsAllScalable { get; set; }
    }

    public partial class FluxView
    {
        public UnitSize MinimumUnitSize { get; set; }

        private UnitSize maximumUnitSize;

        /// <summary>The largest size the view may take; by default the window's size.</summary>
        public UnitSize MaximumUnitSize
        {
            get => maximumUnitSize ??= TVWindow.GetWindowUnitSize(Window.Instance);
            set => maximumUnitSize = value;
        }
    }
}

namespace Tizen.TV.FLUX.Component
{
    public partial class RootLayout
    {
        /// <summary>A root layout shown on a window layer (it is added to the layer and takes the window's size).</summary>
        public RootLayout(Layer parent, LayoutTypes type, bool enableDefaultBackground) : this(type)
        {
            UnitSize = TVWindow.GetWindowUnitSize(Window.Instance);
            parent?.Add(this);
        }

        public RootLayout(Layer parent, LayoutTypes type) : this(parent, type, false)
        {
        }

        public RootLayout(Layer parent) : this(parent, LayoutTypes.Frame, false)
        {
        }
    }

    public partial class RootLayoutParam
    {
        public string MarginAreaPolicy { get; set; }
    }

    /// <summary>How an item is laid out in its parent layout.</summary>
    public class LayoutItemParam : FluxLayoutParam
    {
        public LayoutItemParam() { }
    }

    /// <summary>A property value a component takes in a state (e.g. Scale when Focused).</summary>
    public class StatePropertyDefinition
    {
        public string StateName { get; set; }
        public string PropertyName { get; set; }
        public object PropertyValue { get; set; }
    }

    public partial class ImageBox
    {
        public bool AutoTransparencyEnabled { get; set; }
        // RoundCornerEnabled: in the core (ComponentBase, Component/ComponentMembers.cs).
        public int UnitPadding { get; set; }
        public string ScaleType { get; set; }
        public bool CropToMask { get; set; }
    }

    // TextBox.TextWeight / HorizontalAlign / VerticalAlign: in the core (Component/Controls.cs).

    /// <summary>An image tile with its main text below the picture; focusable.</summary>
    public partial class ImageTileBottom : Component
    {
        private readonly Tizen.NUI.BaseComponents.TextLabel mainText = new Tizen.NUI.BaseComponents.TextLabel { Name = "MainText" };

        public ImageTileBottom(string presetName) : base(presetName, "ImageTileBottom")
        {
            Focusable = true;
            Add(mainText);
        }

        public string MainText
        {
            get => mainText.Text;
            set => mainText.Text = value;
        }

        public string SubText1 { get; set; }
        public UnitSize ImageTileBasicUnitSize { get; set; }
        public string AdditionalInfo2MainImageResourceURL { get; set; }
        public string AdditionalInfo2MainImageThemeOverlayColorPreset { get; set; }
        public float TextTileUnitSizeHeight { get; set; }
        public string TextTileInfoAreaAlignment { get; set; }
        public int TextTileInfoAreaItemGap { get; set; }
        public Padding TextTileInfoAreaPadding { get; set; }
        public List<StatePropertyDefinition> StatePropertyDefinitions { get; } = new List<StatePropertyDefinition>();
        public Dictionary<string, object> TextTileMainTextPropertyMap { get; set; }
        public Dictionary<string, object> TextTileSubText1PropertyMap { get; set; }
    }

    /// <summary>A toast: one message text.</summary>
    public partial class PopupToast : Component
    {
        private readonly Tizen.NUI.BaseComponents.TextLabel message = new Tizen.NUI.BaseComponents.TextLabel { Name = "MessageText" };

        public PopupToast(string presetName) : base(presetName, "PopupToast")
        {
            Add(message);
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }
    }

    /// <summary>
    /// XAML text to a layout enum: a member name (any case, '_' ignored), else the member the name
    /// stands for in the layout tools' other vocabulary, else the enum's first member.
    /// </summary>
    public abstract class FluxEnumTypeConverter<T> : Tizen.NUI.Binding.TypeConverter where T : struct, Enum
    {
        protected virtual Dictionary<string, T> OtherNames { get; } = new Dictionary<string, T>();

        public override object ConvertFromInvariantString(string value)
        {
            string name = (value ?? "").Trim();
            if (Enum.TryParse(name.Replace("_", ""), true, out T parsed) && Enum.IsDefined(parsed))
            {
                return parsed;
            }
            return OtherNames.TryGetValue(name, out T other) ? other : default(T);
        }
    }

    public class LayoutTypesTypeConverter : FluxEnumTypeConverter<LayoutTypes>
    {
        protected override Dictionary<string, LayoutTypes> OtherNames { get; } = new Dictionary<string, LayoutTypes>
        {
            { "Horizontal", LayoutTypes.FlexH }, { "Vertical", LayoutTypes.FlexV },
        };
    }

    public class AlignsTypeConverter : FluxEnumTypeConverter<Aligns>
    {
        protected override Dictionary<string, Aligns> OtherNames { get; } = new Dictionary<string, Aligns>
        {
            { "Bottom", Aligns.BottomCenter }, { "Left", Aligns.CenterLeft }, { "LeftCenter", Aligns.CenterLeft },
            { "Right", Aligns.CenterRight }, { "Middle_Center", Aligns.Center },
        };
    }

    public class ResizePolicyTypesTypeConverter : FluxEnumTypeConverter<ResizePolicyTypes>
    {
        protected override Dictionary<string, ResizePolicyTypes> OtherNames { get; } = new Dictionary<string, ResizePolicyTypes>
        {
            { "Fill", ResizePolicyTypes.MatchParent }, { "Match", ResizePolicyTypes.MatchParent },
            { "FitToContent", ResizePolicyTypes.Wrap }, { "FitToContentWidthOnly", ResizePolicyTypes.Wrap },
            { "FixedToContent", ResizePolicyTypes.Wrap }, { "UseNaturalSize", ResizePolicyTypes.Wrap },
            { "ResizeToChildren", ResizePolicyTypes.Wrap }, { "AdjustToTextBoxLimitCharConstraintAndText", ResizePolicyTypes.Wrap },
            { "UseNaturalSizeAndExpandToParentSize", ResizePolicyTypes.MatchParent }, { "DependsOnParent", ResizePolicyTypes.MatchParent },
            { "FillParentUpToSibling", ResizePolicyTypes.Shared }, { "Reference", ResizePolicyTypes.Shared },
            { "SameSizeWithOppositeReferencingLength", ResizePolicyTypes.Shared },
            { "SameSizeWithOppositeReferencingLengthToParent", ResizePolicyTypes.Shared },
        };
    }

    public class RearrangeRulesTypeConverter : FluxEnumTypeConverter<RearrangeRules>
    {
    }

    public class OmissionRulesTypeConverter : FluxEnumTypeConverter<OmissionRules>
    {
    }
}
