// Stand-in for the toolkit's enumerations (Tizen.NUI) that the repo names.
namespace Tizen.NUI
{
    public enum DisposeTypes { Explicit = 1, Implicit = 2 }
    public enum ResizePolicyType { Fixed, UseNaturalSize, FillToParent, SizeRelativeToParent, SizeFixedOffsetFromParent, FitToChildren, DimensionDependency, UseAssignedSize }
    public enum PointStateType { Started = 0, Down = Started, Finished = 1, Up = Finished, Motion = 2, Leave = 3, Stationary = 4, Interrupted = 5 }
    public enum HorizontalAlignment { Begin, Center, End }
    public enum VerticalAlignment { Top, Center, Bottom }
    public enum HorizontalAlignmentType { Left, Center, Right }
    public enum VerticalAlignmentType { Top, Center, Bottom }
    public enum ClippingModeType { Disabled, ClipChildren, ClipToBoundingBox }
    public enum DrawModeType { Normal = 0, Overlay2D = 1, OverlayChildren = 2 }
    public enum MouseButton { Invalid = -1, Primary = 1, Secondary = 3 }
    public enum NotificationLevel { None = -1, Base = 10, Medium = 20, High = 30, Top = 40 }
    public enum PositionAxis { X, Y, Z, MoveX, MoveY, MoveZ }
    public enum ColorMode { UseOwnColor, UseParentColor, UseOwnMultiplyParentColor, UseOwnMultiplyParentAlpha }
    public enum LayoutDirection { LeftToRight, RightToLeft }
    public enum DimensionType { Width = 0x1, Height = 0x2, AllDimensions = 0x3 }
    public enum SizeScalePolicyType { UseSizeSet, FitWithAspectRatio, FillWithAspectRatio }
    public enum ScreenMode { Default, Primary, Secondary }
    public enum VisualTransformPolicyType { Relative = 0, Absolute = 1 }
    public enum FittingModeType { ShrinkToFit, ScaleToFill, FitWidth, FitHeight }
    public enum SamplingModeType { Box, Nearest, Linear, BoxThenNearest, BoxThenLinear, NoFilter, DontCare }
    public enum TextDirection { LeftToRight, RightToLeft }
    public enum LineWrapMode { Word, Character, Hyphenation, Mixed }
    public enum EllipsisPosition { End, Start, Middle }
    public enum FontWidthType { None, UltraCondensed, ExtraCondensed, Condensed, SemiCondensed, Normal, SemiExpanded, Expanded, ExtraExpanded, UltraExpanded }
    public enum FontWeightType { None, Thin, UltraLight, ExtraLight, Light, DemiLight, SemiLight, Book, Normal, Regular, Medium, DemiBold, SemiBold, Bold, UltraBold, ExtraBold, Black, Heavy, ExtraBlack }
    public enum FontSlantType { None, Normal, Roman, Italic, Oblique }
    public enum WindowType { Normal, Notification, Utility, Dialog, IME, Desktop }
    public enum BlendMode { Off, Auto, On }
}
