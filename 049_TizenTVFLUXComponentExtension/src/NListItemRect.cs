/*
 * Keeps an item's layout rectangle together with copies of it used for motion. X, Y, Width and
 * Height hold the layout values, while sour, dest and curr hold a motion's start, target and
 * current state. Most setters snap all three copies to the new values. ApplyChanges with
 * motionFlag instead sets dest and restarts sour from curr. Sizes given in layout units are
 * converted through DisplayMetrics and stored, so DoScaleFactorChanged can convert them again. The
 * Scaled members grow the rectangle by ItemFocusScale around its center.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal class NListItemRect
    {
        public SRect curr;
        public SRect dest;
        public SRect sour;
        public SRect baked;

        public float X
        {
            get;
            set;
        } = 0.0f;

        public float Y
        {
            get;
            set;
        } = 0.0f;

        public float Width
        {
            get;
            set;
        } = 0.0f;

        public float Height
        {
            get;
            set;
        } = 0.0f;

        public int UnitWidth
        {
            get;
            set;
        } = 0;

        public int UnitHeight
        {
            get;
            set;
        } = 0;

        public const float OriginalScaleValue = 1.00f;

        public float ItemFocusScale
        {
            get;
            set;
        } = 1.0f;


        public bool IsScalable = false;

        float x = 0.0f;

        internal NListItemRect()
        {
            // Chained assignment sets Scale to 1 on curr, dest and sour; the curr position and
            // size it also touches are reset to 0 on the next line.
            curr.X = curr.Y = curr.Width = curr.Height = curr.Scale = dest.Scale = sour.Scale = OriginalScaleValue;
            curr.X = curr.Y = curr.Width = curr.Height = 0.0f;
            sour.X = sour.Y = sour.Width = sour.Height = 0.0f;
            dest.X = dest.Y = dest.Width = dest.Height = 0.0f;
        }

        /// <summary>
        /// Copies only the layout rectangle and Opacity; the other item's motion copies, units and
        /// scale are not copied.
        /// </summary>
        public void CopyFrom(NListItemRect other)
        {
            this.Set(other.X, other.Y, other.Width, other.Height);
            this.Opacity = other.Opacity;
        }

        /// <summary>
        /// 전달받은 값을 현재의 curr, sour, dest X, Y, Width, Height에 반영.
        /// 즉, 값이 주어진 요소들만 변경한다. 전달되지 않은 값은 현재 값을 유지한다.
        /// 나머지 다른 정보들은 건드리지 않는다.
        /// </summary>
        public void SetChanges(float? x = null, float? y = null, float? width = null, float? height = null)
        {
            float X = x ?? this.X;
            float Y = y ?? this.Y;
            float Width = width ?? this.Width;
            float Height = height ?? this.Height;

            // Going through InitRect drops any running motion and clears Opacity.
            this.InitRect(X, Y, Width, Height);
        }

        /// <summary>
        /// 전달받은 값을 현재의 curr, sour, dest X, Y, Width, Height에 반영하되, 현재 값을 최종 값으로 반영한다.
        /// 값이 주어지지 않은 곳은 현재의 sour curr dest를 동기화하여 더이상의 모션이 없다.
        /// </summary>
        public void ApplyChanges(float? x = null, float? y = null, float? w = null, float? h = null, bool motionFlag = false)
        {
            // For X and Y, motionFlag keeps curr and starts a motion from it: with curr.X 100 and
            // x 300, sour.X becomes 100 and dest.X becomes 300. Without the flag, and always for
            // width and height, all copies snap.
            if (x.HasValue)
            {
                X = x.Value;
                if (motionFlag)
                {
                    dest.X = X;
                    sour.X = curr.X;
                }
                else
                {
                    curr.X = sour.X = dest.X = X;
                }
            }

            if (y.HasValue)
            {
                Y = y.Value;
                if (motionFlag)
                {
                    dest.Y = Y;
                    sour.Y = curr.Y;
                }
                else
                {
                    curr.Y = sour.Y = dest.Y = Y;
                }
            }

            if (w.HasValue)
            {
                Width = w.Value;
                curr.Width = sour.Width = dest.Width = Width;
            }

            if (h.HasValue)
            {
                Height = h.Value;
                curr.Height = sour.Height = dest.Height = Height;
            }
            // Opacity is cleared even when no value was passed.
            Opacity = null;
        }

        /// <summary>
        /// 전달받은 값을 curr, sour, dest X, Y, Width, Height에 모두 반영.
        /// baked 값은 중지시킨다.
        /// </summary>
        public void InitRect(float x, float y, float w, float h)
        {
            Set(x, y, w, h);
            SetAnimation(x, y, w, h);
            Opacity = null;
        }

        /// <summary>
        /// 전달받은 값을 모든 값 (curr, sour, dest / X, Y, Width, Height) 에 추가로 반영
        /// </summary>
        /// <param name="diffX"></param>
        /// <param name="diffY"></param>
        public void ApplyDiff(float diffX, float diffY)
        {
            // Shifts the layout X and all three motion X copies together, so a motion in progress
            // keeps its remaining distance.
            Set(X + diffX, Y, Width, Height);

            curr.X += diffX;
            sour.X += diffX;
            dest.X += diffX;
        }

        /// <summary>
        /// Sets only the layout values; the motion copies stay as they are.
        /// </summary>
        void Set(float x, float y, float w, float h)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }

        /// <summary>
        /// Snapping curr, sour and dest to one rectangle leaves no motion pending.
        /// </summary>
        void SetAnimation(float x, float y, float w, float h)
        {
            curr.X = sour.X = dest.X = x;
            curr.Y = sour.Y = dest.Y = y;
            curr.Width = sour.Width = dest.Width = w;
            curr.Height = sour.Height = dest.Height = h;
        }
        /// <summary>
        /// Keeps the current X and Y and snaps size and motion copies through SetChanges.
        /// </summary>
        public void SetUnitWH(int unitW, int unitH)
        {
            UnitWidth = unitW;
            UnitHeight = unitH;

            float px_width = UnitToPixel(UnitWidth);
            float px_height = UnitToPixel(UnitHeight);

            SetChanges(null, null, px_width, px_height);
        }

        public void InitRectWithUnitWH(float x, float y, int unitW, int unitH)
        {
            UnitWidth = unitW;
            UnitHeight = unitH;

            float px_width = UnitToPixel(UnitWidth);
            float px_height = UnitToPixel(UnitHeight);

            InitRect(x, y, px_width, px_height);
        }

        /// <summary>
        /// Recomputes the pixel size from the stored units and snaps all copies to it, keeping the
        /// position.
        /// </summary>
        public void DoScaleFactorChanged()
        {
            Width = UnitToPixel(UnitWidth);
            Height = UnitToPixel(UnitHeight);

            float px_width = Width;
            float px_height = Height;
            SetChanges(null, null, px_width, px_height);
        }

        public override string ToString()
        {
            return $"ORI[{X},{Y},{Width},{Height}] CURR[{curr.X},{curr.Y},{curr.Width},{curr.Height}] DEST[{dest.X},{dest.Y},{dest.Width},{dest.Height}] ";
        }

        /// <summary>
        /// E.g. dest X 100 and Width 200 give a center X of 200. bChanged is only ever set to true,
        /// so the caller must start it at false.
        /// </summary>
        public void DestCenter(ref Vector3 vector, ref bool bChanged)
        {
            float vecX = dest.X + dest.Width / 2;
            float vecY = dest.Y + dest.Height / 2;

            if (vector.X != vecX || vector.Y != vecY)
            {
                bChanged = true;
            }

            vector.X = vecX;
            vector.Y = vecY;
            vector.Z = 0.0f;
        }

        public void CurrCenter(ref Vector3 vector, ref bool bChanged)
        {
            float vecX = curr.X + curr.Width / 2;
            float vecY = curr.Y + curr.Height / 2;

            if (vector.X != vecX || vector.Y != vecY)
            {
                bChanged = true;
            }

            vector.X = vecX;
            vector.Y = vecY;
            vector.Z = 0.0f;
        }

        /// <summary>
        /// Baked 관련 값을 전부 초기화 한다.
        /// </summary>
        public void InitBakedValues()
        {
            // Opacity gets -1 while every other baked field gets 0.
            baked.X = baked.Y = baked.Scale = baked.Width = baked.Height = 0;
            baked.Opacity = -1;
        }

        /// <summary>
        /// The result depends on IsScalable, so it must be set before units are converted.
        /// </summary>
        int UnitToPixel(int unit)
        {
            return DisplayMetrics.Instance.UnitToPixel(unit, IsScalable);
        }

        /// <summary>
        /// Width 200 with ItemFocusScale 1.1 gives ScaledWidth 220, so ScaledX is dest.X - 10.
        /// ScaledX starts from dest.X and ScaledY from the layout Y; the int cast truncates toward
        /// zero.
        /// </summary>
        public int ScaledX => (int)(dest.X - ((ScaledWidth) - Width) / 2);
        public int ScaledY => (int)(Y - ((ScaledHeight) - Height) / 2);

        public float ScaledWidth => Width * ItemFocusScale;
        public int ScaledDestX => (int)(dest.X - ((ScaledDestWidth) - dest.Width) / 2);

        public float ScaledDestWidth => dest.Width * ItemFocusScale;
        public float ScaledHeight => Height * ItemFocusScale;

        /// <summary>
        /// Null means no opacity is set; ApplyChanges and InitRect reset it to null.
        /// </summary>
        float? opacity = null;
        public float? Opacity { get => opacity; set => opacity = value; }

        /// <summary>
        /// A value struct, so the four SRect fields are changed in place through this object.
        /// </summary>
        public struct SRect
        {
            public float X;
            public float Y;
            public float Width;
            public float Height;
            public float Scale;
            public float Opacity;
        }

        /// <summary>
        /// Edges of the layout rectangle, truncated to int.
        /// </summary>
        public int Right
        {
            get { return (int)(X + Width); }
        }
        public int Left
        {
            get { return (int)X; }
        }

        public int Top
        {
            get { return (int)Y; }
        }

        public int Bottom
        {
            get { return (int)(Y + Height); }
        }

        /// <summary>
        /// Equals ScaledDestX plus ScaledDestWidth, computed in float before truncation.
        /// </summary>
        public int ScaledRight
        {
            get { return (int)(dest.X - (ScaledDestWidth - dest.Width) / 2 + ScaledDestWidth); }
        }
    }
    ;

}
