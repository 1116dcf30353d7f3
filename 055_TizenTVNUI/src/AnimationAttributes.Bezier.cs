using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>The cubic Bezier curve of an animation (its two control points), used instead of CurveType.</summary>
    public partial class AnimationAttributes
    {
        public Vector2 BezierPoint1;
        public Vector2 BezierPoint2;
    }
}
