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
    public enum VisualTransformPolicyType { Relative = 0, Absolute = 1 }
    public enum WindowType { Normal, Notification, Utility, Dialog, IME, Desktop }

    /// <summary>Whether a visibility change came from the view itself or from a parent.</summary>
    public enum VisibilityChangeType
    {
        SELF,
        PARENT,
        Self = SELF,
        Parent = PARENT,
    }
}
