// Stand-in for Tizen.NUI (additions named by the FLUX extension): a pan gesture's source as Gesture.SourceType,
// an axis name where a Vector3 axis is expected, and a view's world scale (its scale times its parents').
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public partial class PanGesture
    {
        /// <summary>The input source of the pan (mouse, touch ...), typed as callers compare it.</summary>
        public new Gesture.SourceType Source
        {
            get => (Gesture.SourceType)base.Source;
            set => base.Source = (GestureSourceType)value;
        }
    }

    public partial class Vector3
    {
        /// <summary>The unit vector of an axis (X, Y or Z; the Move names give the same axes).</summary>
        public static implicit operator Vector3(PositionAxis axis)
        {
            switch (axis)
            {
                case PositionAxis.X:
                case PositionAxis.MoveX:
                    return new Vector3(1, 0, 0);
                case PositionAxis.Y:
                case PositionAxis.MoveY:
                    return new Vector3(0, 1, 0);
                default:
                    return new Vector3(0, 0, 1);
            }
        }
    }
}

namespace Tizen.NUI.BaseComponents
{
    public partial class View
    {
        /// <summary>The scale of the view in the window: its own scale times its parents'.</summary>
        public Vector3 WorldScale
        {
            get
            {
                float x = Scale.X, y = Scale.Y, z = Scale.Z;
                for (View p = GetParent() as View; p != null; p = p.GetParent() as View)
                {
                    x *= p.Scale.X;
                    y *= p.Scale.Y;
                    z *= p.Scale.Z;
                }
                return new Vector3(x, y, z);
            }
        }
    }
}
