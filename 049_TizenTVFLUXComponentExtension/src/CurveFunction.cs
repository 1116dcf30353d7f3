/*
 * Maps an animation progress between 0 and 1 to an eased value between a start and an end float.
 * CalculateCurrentFloatFixed handles the trivial ends and the sine and linear curves itself, and
 * passes every other curve type to GetBezierValueFixed. That method looks up or fills a per-type
 * table of 1001 cached ratios, and GetCurveValues supplies the curve's two inner control points.
 * GetBezierValue solves the cubic Bezier for the parameter whose x equals the progress and returns
 * its y. CurrentProgress turns a ratio's begin and end nanosecond stamps into that progress using
 * the steady clock, and marks the ratio done once the end time passes.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    internal static class CurveFunction
    {
        /// <summary>
        /// Sentinel stored in cache slots whose ratio has not been computed yet.
        /// </summary>
        private const float UNDEFINED = -1000.0f;
        /// <summary>
        /// One lazily filled table per curve type, shared by every caller; slot k holds the ratio
        /// computed for the first progress that truncated to k/1000.
        /// </summary>
        private static readonly Dictionary<CurveType, float[]> FixedBezierDictionary = new Dictionary<CurveType, float[]>();

        // be devided to [BezierDegree] segments
        private const int BezierDegree = 1000;

        /// <summary>
        /// Each pair below is the first and second inner control point of a cubic Bezier whose ends
        /// are fixed at (0,0) and (1,1); X is the time axis and Y the eased ratio. With both Y at
        /// 1, y(t) = 1 - (1-t)³, so Normal rises fast and never passes 1.
        /// </summary>
        private static readonly Vector2 NORMAL_P1 = new Vector2(0.14f, 1.0f);
        private static readonly Vector2 NORMAL_P2 = new Vector2(0.34f, 1.0f);

        /// <summary>
        /// A first Y below Normal's makes the ratio climb more gently at the start.
        /// </summary>
        private static readonly Vector2 SHORTPRESS_P1 = new Vector2(0.14f, 0.8f);
        private static readonly Vector2 SHORTPRESS_P2 = new Vector2(0.34f, 1.0f);

        private static readonly Vector2 LONGPRESS_P1 = new Vector2(0.14f, 0.7f);
        private static readonly Vector2 LONGPRESS_P2 = new Vector2(0.34f, 1.0f);

        /// <summary>
        /// Slide is an ease-in-out curve that is symmetric about its midpoint.
        /// </summary>
        private static readonly Vector2 SLIDE_P1 = new Vector2(0.33f, 0f);
        private static readonly Vector2 SLIDE_P2 = new Vector2(0.67f, 1f);

        /// <summary>
        /// A first Y of 1.5 makes the curve overshoot: at t = 0.5, y = 0.5625 + 0.375 + 0.125 =
        /// 1.0625, so the value passes dest before settling.
        /// </summary>
        private static readonly Vector2 FoucsIn_P1 = new Vector2(0.21f, 1.5f);
        private static readonly Vector2 FoucsIn_P2 = new Vector2(0.54f, 1f);

        private static readonly Vector2 FoucsOut_P1 = new Vector2(0.15f, 1.0f);
        private static readonly Vector2 FoucsOut_P2 = new Vector2(0.35f, 1.0f);

        /// <summary>
        /// Equal endpoints or a progress of exactly 0 give sour, and exactly 1 gives dest, without
        /// touching any curve; these checks use exact equality, so other values outside 0..1 still
        /// reach the switch.
        /// </summary>
        public static float CalculateCurrentFloatFixed(float sour, float dest, float progress, CurveType type = CurveType.Normal)
        {
            if (dest.Equals(sour) || progress.Equals(0.0f))
            {
                return sour;
            }
            else if (progress.Equals(1.0f))
            {
                return dest;
            }
            switch (type)
            {
                // Jump reaches dest at once for any progress other than 0.
                case CurveType.Jump:
                    return dest;
                case CurveType.Line:
                    // Linear interpolation, e.g. sour 10, dest 30, progress 0.25 gives 15.
                    return ((dest - sour) * progress + sour);
                case CurveType.Sin2:
                    {
                        float ratio;
                        // Quarter sine over the first half: progress 0.25 gives sin(45°) ≈ 0.707,
                        // and 0.5 already reaches 1; the second half holds at dest.
                        if (progress < 0.5)
                        {
                            ratio = (float)Math.Sin(progress * 2f * 90f * 3.1415926 / 180);
                        }
                        else
                        {
                            ratio = 1.0f;
                        }
                        return (float)((dest - sour) * ratio + sour);
                    }
                case CurveType.Sin:
                    {
                        float ratio;
                        // Quarter sine over the whole span eases out: progress 0.5 gives sin(45°)
                        // ≈ 0.707.
                        ratio = (float)Math.Sin(progress * 90f * 3.1415926 / 180);
                        return (float)((dest - sour) * ratio + sour);
                    }
                case CurveType.SinSin:
                    {
                        float ratio;
                        ratio = (float)Math.Sin(progress * 90f * 3.1415926 / 180);

                        // Squaring the quarter sine slows the start: progress 0.5 gives 0.707² =
                        // 0.5.
                        return (float)((dest - sour) * (ratio * ratio) + sour);
                    }
                default:
                    {
                        // Every remaining type, Normal included, goes through the cached Bezier
                        // table.
                        float ratio = GetBezierValueFixed(progress, type);
                        float value = (dest - sour) * ratio + sour;
                        return value;
                    }
            }
        }

        /// <summary>
        /// The first half of progress moves from sour to mid and the second half from mid to dest,
        /// each half rescaled to 0..1 and eased with the same curve. Unlike the two-point overload,
        /// out-of-range progress is clamped here.
        /// </summary>
        public static float CalculateCurrentFloatFixed(float sour, float mid, float dest, float progress, CurveType type = CurveType.Normal)
        {
            if (progress <= 0.0f)
            {
                return sour;
            }
            else if (progress >= 1.0f)
            {
                return dest;
            }

            if (progress <= 0.5f)
            {
                float first = progress / 0.5f;
                return CalculateCurrentFloatFixed(sour, mid, first, type);
            }
            else
            {
                // E.g. progress 0.75 becomes 0.5 on the mid-to-dest leg.
                float first = (progress - 0.5f) / 0.5f;
                return CalculateCurrentFloatFixed(mid, dest, first, type);
            }

        }

        /// <summary>
        /// GetBezierValue runs only on the first request for a slot; later progress values that
        /// truncate to the same thousandth reuse the stored result.
        /// </summary>
        public static float GetBezierValueFixed(float progress, CurveType curveType)
        {
            // E.g. 0.4567 maps to slot 456; negative progress clamps to slot 0, whose preset 0
            // yields sour, and progress of 1 or more clamps to the last slot.
            int key = (int)(progress * BezierDegree);
            if (key < 0)
            {
                key = 0;
            }
            else if (key >= BezierDegree)
            {
                key = BezierDegree;
            }
            Vector2 v1;
            Vector2 v2;

            float[] values = GetCurveValues(curveType, out v1, out v2);
            if (values[key] == UNDEFINED)
            {
                values[key] = GetBezierValue(progress, v1, v2);
            }

            return values[key];
        }

        /// <summary>
        /// Creates the type's table on first use, with slot 0 preset to 0 and every other slot
        /// UNDEFINED, and outputs that type's control points.
        /// </summary>
        private static float[] GetCurveValues(CurveType curveType, out Vector2 v1, out Vector2 v2)
        {
            float[] values;
            if (!FixedBezierDictionary.TryGetValue(curveType, out values))
            {
                values = new float[BezierDegree + 1];
                values[0] = 0.0f;
                for (int i = 1; i <= BezierDegree; i++)
                {
                    values[i] = UNDEFINED;
                }
                FixedBezierDictionary.Add(curveType, values);
            }

            switch (curveType)
            {
                case CurveType.FocusIn:
                    {
                        v1 = FoucsIn_P1;
                        v2 = FoucsIn_P2;
                        break;
                    }
                // These three share the control points from Constant but each keeps its own table.
                case CurveType.Basic:
                case CurveType.FadeIn:
                case CurveType.FadeOut:
                    {
                        v1 = Constant.CURVE_BASIC_V1;
                        v2 = Constant.CURVE_BASIC_V2;
                        break;
                    }
                case CurveType.FocusOut:
                    {
                        v1 = FoucsOut_P1;
                        v2 = FoucsOut_P2;
                        break;
                    }
                case CurveType.Disappear:
                    {
                        v1 = Constant.CURVE_OUT_V1;
                        v2 = Constant.CURVE_OUT_V2;
                        break;
                    }
                case CurveType.ShortPress:
                    {
                        v1 = SHORTPRESS_P1;
                        v2 = SHORTPRESS_P2;
                        break;
                    }
                case CurveType.LongPress:
                    {
                        v1 = LONGPRESS_P1;
                        v2 = LONGPRESS_P2;
                        break;
                    }
                case CurveType.Slide:
                    {
                        v1 = SLIDE_P1;
                        v2 = SLIDE_P2;
                        break;
                    }
                case CurveType.Appear:
                    {                        
                        v1 = Constant.CURVE_APPEAR_V1;
                        v2 = Constant.CURVE_APPEAR_V2;
                        break;
                    }

                // Normal and any type not listed above use the Normal points.
                default:
                    {
                        v1 = NORMAL_P1;
                        v2 = NORMAL_P2;
                        break;
                    }
            }
            return values;
        }


        /// <summary>
        /// Updates the caller's ratio in place: it stores the latest clock reading in current and
        /// sets the done flag once the end is reached. A ratio already done keeps returning 1.
        /// </summary>
        static public float CurrentProgress(ref SRatio ratio)
        {
            if (ratio.FlagDone())
            {
                return 1.0f;
            }
            else if (ratio.begin == ratio.end && !(ratio.curveType == CurveType.Slide))
            {
                ratio.SetDone();
                return 1.0f;
            }

            ulong nanoseconds = SteadyClock.GetNanoseconds();
            if (nanoseconds < ratio.begin)
            {
                // Before begin the progress is 0 and current is left unchanged.
                return 0.0f;
            }
            else if (nanoseconds >= ratio.end)
            {
                ratio.current = ratio.end;
                ratio.SetDone();
                return 1.0f;
            }

            // E.g. begin 1000, end 3000, clock 1500 gives 500 / 2000 = 0.25.
            ulong sectionT = ratio.end - ratio.begin;
            ulong currentT = nanoseconds - ratio.begin;

            ratio.current = nanoseconds;

            return (float)currentT / (float)sectionT;
        }


        /**
         * Get Value By Input X
         */
        public static float GetBezierValue(float progress, Vector2 v1, Vector2 v2)
        {
            // Progress outside 0..1 is returned unchanged.
            float ret = progress;

            if (ret < 0.0f || ret > 1.0f)
            {
                return ret;
            }

            float tMin = 0.0f, tMax = 1.0f;
            float t = 0.5f;

            // Bisection relies on x growing with t, which holds while both control X values lie in
            // 0..1. For Normal, t = 0.5 gives x = 0.0525 + 0.1275 + 0.125 = 0.305.
            float x = EvaluateCubicBezier(v1.X, v2.X, t);

            // Halves the search interval until x is within 0.001 of progress.
            while (Math.Abs(progress - x) > 1e-3)
            {
                if (progress > x)
                {
                    tMin = t;
                }
                else
                {
                    tMax = t;
                }
                t = (tMax + tMin) * 0.5f;

                x = EvaluateCubicBezier(v1.X, v2.X, t);
            }

            // Continuing the Normal example, progress 0.305 stops at t = 0.5 and returns y = 0.375
            // + 0.375 + 0.125 = 0.875.
            ret = EvaluateCubicBezier(v1.Y, v2.Y, t);

            return ret;
        }


        /// <summary>
        /// Computes one coordinate as 3(1-t)²t·p0 + 3(1-t)t²·p1 + t³, where p0 and p1 are the inner
        /// control points, so t = 0 gives 0 and t = 1 gives 1.
        /// </summary>
        private static float EvaluateCubicBezier(float p0, float p1, float t)
        {
            float value;

            float tPow2 = t * t;
            float tPow3 = tPow2 * t;

            value = ((3.0f) * (1 - t) * (1 - t) * t * p0) + ((3.0f) * (1 - t) * tPow2 * p1) + tPow3;

            return value;
        }
    }
}
