// Stand-in for the toolkit's value types (Tizen.NUI): colours, vectors, sizes, positions, extents,
// rectangles, angles, rotations and the ParentOrigin/PivotPoint constants. Plain values.
using System;

namespace Tizen.NUI
{
    public class Color : IEquatable<Color>
    {
        public Color() { }
        public Color(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
        public Color(Color other) : this(other.R, other.G, other.B, other.A) { }
        public Color(string text)
        {
            string s = text.Trim().TrimStart('#');
            if (s.Length == 6 || s.Length == 8)
            {
                R = Convert.ToInt32(s.Substring(0, 2), 16) / 255f;
                G = Convert.ToInt32(s.Substring(2, 2), 16) / 255f;
                B = Convert.ToInt32(s.Substring(4, 2), 16) / 255f;
                A = s.Length == 8 ? Convert.ToInt32(s.Substring(6, 2), 16) / 255f : 1f;
            }
        }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public static Color Black => new Color(0, 0, 0, 1);
        public static Color White => new Color(1, 1, 1, 1);
        public static Color Red => new Color(1, 0, 0, 1);
        public static Color Blue => new Color(0, 0, 1, 1);
        public static Color Transparent => new Color(0, 0, 0, 0);

        public bool Equals(Color other) => other is object && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => Equals(obj as Color);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A);
        public static bool operator ==(Color a, Color b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Color a, Color b) => !(a == b);
        public override string ToString() => $"{R},{G},{B},{A}";
    }

    public class Vector2 : IEquatable<Vector2>
    {
        public Vector2() { }
        public Vector2(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
        public static Vector2 Zero => new Vector2(0, 0);
        public static Vector2 One => new Vector2(1, 1);
        public float Length() => (float)Math.Sqrt(X * X + Y * Y);
        public bool Equals(Vector2 other) => other is object && X == other.X && Y == other.Y;
        public override bool Equals(object obj) => Equals(obj as Vector2);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Vector2 a, Vector2 b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public override string ToString() => $"{X},{Y}";
    }

    public class Vector3 : IEquatable<Vector3>
    {
        public Vector3() { }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        /// <summary>All three components set to one value.</summary>
        public Vector3(float value) : this(value, value, value) { }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
        public float Depth { get => Z; set => Z = value; }
        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 One => new Vector3(1, 1, 1);
        public static Vector3 ZAxis => new Vector3(0, 0, 1);
        public bool Equals(Vector3 other) => other is object && X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => Equals(obj as Vector3);
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
        public static bool operator ==(Vector3 a, Vector3 b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static implicit operator Vector3(Size s) => s == null ? null : new Vector3(s.Width, s.Height, s.Depth);
        public static implicit operator Vector3(Position p) => p == null ? null : new Vector3(p.X, p.Y, p.Z);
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
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public class Vector4 : IEquatable<Vector4>
    {
        public Vector4() { }
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
        public float this[uint index] => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : W;
        public float R { get => X; set => X = value; }
        public float G { get => Y; set => Y = value; }
        public float B { get => Z; set => Z = value; }
        public float A { get => W; set => W = value; }
        public static Vector4 Zero => new Vector4(0, 0, 0, 0);
        public static Vector4 One => new Vector4(1, 1, 1, 1);
        public static implicit operator Vector4(float value) => new Vector4(value, value, value, value);
        public bool Equals(Vector4 other) => other is object && X == other.X && Y == other.Y && Z == other.Z && W == other.W;
        public override bool Equals(object obj) => Equals(obj as Vector4);
        public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);
        public static bool operator ==(Vector4 a, Vector4 b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Vector4 a, Vector4 b) => !(a == b);
        public override string ToString() => $"{X},{Y},{Z},{W}";
    }

    public class Size : IEquatable<Size>
    {
        public Size() { }
        public Size(float width, float height, float depth = 0) { Width = width; Height = height; Depth = depth; }
        public Size(Size2D s) : this(s.Width, s.Height) { }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }
        public bool Equals(Size other) => other is object && Width == other.Width && Height == other.Height && Depth == other.Depth;
        public override bool Equals(object obj) => Equals(obj as Size);
        public override int GetHashCode() => HashCode.Combine(Width, Height, Depth);
        public bool EqualTo(Size other) => Equals(other);
        public bool NotEqualTo(Size other) => !Equals(other);
        public static bool operator ==(Size a, Size b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Size a, Size b) => !(a == b);
        public static Size operator +(Size a, Size b) => new Size(a.Width + b.Width, a.Height + b.Height, a.Depth + b.Depth);
        public static Size operator *(Size a, float f) => new Size(a.Width * f, a.Height * f, a.Depth * f);
        public static implicit operator Size(Size2D s) => s == null ? null : new Size(s.Width, s.Height);
        public static implicit operator Size2D(Size s) => s == null ? null : new Size2D((int)s.Width, (int)s.Height);
        public override string ToString() => $"{Width}x{Height}";
    }

    public class Size2D : IEquatable<Size2D>
    {
        public Size2D() { }
        public Size2D(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Equals(Size2D other) => other is object && Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => Equals(obj as Size2D);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public bool EqualTo(Size2D other) => Equals(other);
        public static bool operator ==(Size2D a, Size2D b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Size2D a, Size2D b) => !(a == b);
        public override string ToString() => $"{Width}x{Height}";
    }

    public class Position : IEquatable<Position>
    {
        public Position() { }
        public Position(float x, float y, float z = 0) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        // Callers inside views write "ParentOrigin = ParentOrigin.Center", where the left name binds
        // to the view's Position property; these give that Position the constants' values.
        public Position TopLeft => Tizen.NUI.ParentOrigin.TopLeft;
        public Position TopCenter => Tizen.NUI.ParentOrigin.TopCenter;
        public Position TopRight => Tizen.NUI.ParentOrigin.TopRight;
        public Position CenterLeft => Tizen.NUI.ParentOrigin.CenterLeft;
        public Position Center => Tizen.NUI.ParentOrigin.Center;
        public Position CenterRight => Tizen.NUI.ParentOrigin.CenterRight;
        public Position BottomLeft => Tizen.NUI.ParentOrigin.BottomLeft;
        public Position BottomCenter => Tizen.NUI.ParentOrigin.BottomCenter;
        public Position BottomRight => Tizen.NUI.ParentOrigin.BottomRight;
        public bool Equals(Position other) => other is object && X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => Equals(obj as Position);
        public override int GetHashCode() => HashCode.Combine(X, Y, Z);
        public static bool operator ==(Position a, Position b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Position a, Position b) => !(a == b);
        public static Position operator +(Position a, Position b) => new Position(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static implicit operator Position(Vector3 v) => v == null ? null : new Position(v.X, v.Y, v.Z);
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public class Position2D : IEquatable<Position2D>
    {
        public Position2D() { }
        public Position2D(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
        public bool Equals(Position2D other) => other is object && X == other.X && Y == other.Y;
        public override bool Equals(object obj) => Equals(obj as Position2D);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Position2D a, Position2D b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Position2D a, Position2D b) => !(a == b);
        public override string ToString() => $"{X},{Y}";
    }

    public class Extents : IEquatable<Extents>
    {
        public Extents() { }
        public Extents(ushort start, ushort end, ushort top, ushort bottom) { Start = start; End = end; Top = top; Bottom = bottom; }
        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
        public bool Equals(Extents other) => other is object && Start == other.Start && End == other.End && Top == other.Top && Bottom == other.Bottom;
        public override bool Equals(object obj) => Equals(obj as Extents);
        public override int GetHashCode() => HashCode.Combine(Start, End, Top, Bottom);
        public static bool operator ==(Extents a, Extents b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Extents a, Extents b) => !(a == b);
        public override string ToString() => $"{Start},{End},{Top},{Bottom}";
    }

    public class Rectangle : IEquatable<Rectangle>
    {
        public Rectangle() { }
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Equals(Rectangle other) => other is object && X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => Equals(obj as Rectangle);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Rectangle a, Rectangle b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Rectangle a, Rectangle b) => !(a == b);
        public override string ToString() => $"{X},{Y} {Width}x{Height}";
    }

    public class Radian
    {
        public Radian() { }
        public Radian(float value) { Value = value; }
        public Radian(Degree degree) { Value = degree.Value * (float)Math.PI / 180f; }
        public float Value { get; set; }
    }

    public class Degree
    {
        public Degree() { }
        public Degree(float value) { Value = value; }
        public float Value { get; set; }
    }

    public class Rotation
    {
        public Rotation() { Axis = Vector3.ZAxis; }
        public Rotation(Radian angle, Vector3 axis) { Angle = angle.Value; Axis = axis; }
        /// <summary>The angle in radians about Axis.</summary>
        public float Angle { get; set; }
        public Vector3 Axis { get; set; }
        public override string ToString() => $"{Angle}@{Axis}";
    }

    public static class ParentOrigin
    {
        public static Position TopLeft => new Position(0f, 0f, 0.5f);
        public static Position TopCenter => new Position(0.5f, 0f, 0.5f);
        public static Position TopRight => new Position(1f, 0f, 0.5f);
        public static Position CenterLeft => new Position(0f, 0.5f, 0.5f);
        public static Position Center => new Position(0.5f, 0.5f, 0.5f);
        public static Position CenterRight => new Position(1f, 0.5f, 0.5f);
        public static Position BottomLeft => new Position(0f, 1f, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1f, 0.5f);
        public static Position BottomRight => new Position(1f, 1f, 0.5f);
    }

    public static class PivotPoint
    {
        public static Position TopLeft => new Position(0f, 0f, 0.5f);
        public static Position TopCenter => new Position(0.5f, 0f, 0.5f);
        public static Position TopRight => new Position(1f, 0f, 0.5f);
        public static Position CenterLeft => new Position(0f, 0.5f, 0.5f);
        public static Position Center => new Position(0.5f, 0.5f, 0.5f);
        public static Position CenterRight => new Position(1f, 0.5f, 0.5f);
        public static Position BottomLeft => new Position(0f, 1f, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1f, 0.5f);
        public static Position BottomRight => new Position(1f, 1f, 0.5f);
    }
}
