/*
 * Drives a scroll animation on the render update thread and writes the result into scene nodes.
 * Callers set a target with UpdateDestination, or jump with SetCurrent, SetPositionBaseline or
 * ApplyDiff. On each frame, OnUpdate takes a spin lock and moves scrollPosition.curr along the
 * curve from sour to dest. It then runs the ProcessScroll and ProcessScale hooks and bakes the
 * value into the container node's X or Y, chosen by orientation. The shared bUpdate flag decides
 * whether a frame writes to the node. The Update* helpers bake position, size, scale and colour of
 * single components through reused vectors, and bake nothing while IsRunningOnMainThread is set.
 */
using Tizen.NUI;
using System;
using System.Threading;

namespace Tizen.TV.FLUX.Component.Extension
{
    class FrameRenderCallbackRT : FrameUpdateCallbackInterface
    {
        /// <summary>
        /// Animation state: sour and dest are the ends of the current move, curr is the value last
        /// computed, and ratio carries the curve type and timing read by CurveFunction.
        /// </summary>
        public SPosition scrollPosition;
        internal readonly LayoutOrientation orientation;
        public bool PauseRender { get; set; } = false;

        /// <summary>
        /// Set by UpdateDestination and cleared when OnUpdate reaches the end, so FinishDelegator
        /// runs once per started move and not on every settled frame.
        /// </summary>
        private bool moveStart = false;

        internal string Name { get; set; } = null;
        /// <summary>
        /// When true, every Update* helper skips its bake and returns false.
        /// </summary>
        internal bool IsRunningOnMainThread { get; set; } = false;
        /// <summary>
        /// Reference point for scroll positions; SetPositionBaseline keeps curr at the same offset
        /// from it when the baseline moves.
        /// </summary>
        private int posBaseline = 0;

        /// <summary>
        /// These vectors are reused across calls, so the helpers create no vectors per call; each
        /// call overwrites them, so their contents hold only until the next call.
        /// </summary>
        readonly private Vector3 vUpdateScale = new Vector3();
        /// <summary>
        /// Only the alpha of this colour is ever changed, so UpdateOpacity and the five-argument
        /// UpdateComponentProperty always bake white with the given alpha.
        /// </summary>
        readonly private Vector4 vUpdateColor = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
        readonly private Vector3 vUpdateComponentDiffPrePos = new Vector3();
        readonly private Vector3 vUpdateComponentDiffPreSize = new Vector3();
        readonly private Vector3 vUpdateComponentRectPos = new Vector3();
        readonly private Vector3 vUpdateComponentRectSize = new Vector3();
        readonly private Vector3 vUpdateComponentRectScale = new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// Despite the names, GetPositionAndSize fills these, so they hold the last read values and
        /// every caller of that method gets these same two objects.
        /// </summary>
        readonly private Vector3 zeroVector3Size = new Vector3(0.0f, 0.0f, 0.0f);
        readonly private Vector3 zeroVector3Pos = new Vector3(0.0f, 0.0f, 0.0f);

        public Action<float> ProcessScroll = null;
        public Func<bool> ProcessRenderer = null;
        /// <summary>
        /// Receives bUpdate by reference, so the hook can both replace the position written to the
        /// node and force or cancel this frame's write.
        /// </summary>
        public CurrentScaledScrollPositionDelegate ProcessScale = null;
        public Action FinishDelegator = null;

        internal delegate float CurrentScaledScrollPositionDelegate(ref bool bUpdate);

        private uint? containerID = null;

        private readonly Vector3 vOnUpdatePrePos = new Vector3();

        private SpinLock spinLock;
        /// <summary>
        /// Set whenever curr changes or a move finishes. OnUpdate writes and clears it only when
        /// ContainerID has a value, so a change made before the ID is set is applied once it is.
        /// </summary>
        private bool bUpdate = false;

        public FrameRenderCallbackRT(LayoutOrientation orientation)
        {
            this.orientation = orientation;
            scrollPosition = NewPosition;
            spinLock = new SpinLock();
        }

        public uint? ContainerID
        {
            get { return containerID; }
            set { containerID = value; }
        }

        public int GetPositionBaseline()
        {
            return posBaseline;
        }

        public void SetPositionBaseline(int value, bool isUIDirectionChanged = false)
        {
            // Example: curr 150 with baseline 100 gives offset 50; moving the baseline to 200 sets
            // curr to 250, or to 150 when the UI direction changed.
            int deltaPosition = (int)scrollPosition.curr - posBaseline;
            posBaseline = value;
            this.SetCurrent(isUIDirectionChanged ? posBaseline - deltaPosition : posBaseline + deltaPosition);
        }

        public void SetCurrent(float pos)
        {
            // With sour, curr and dest equal there is nothing to interpolate, so the next frame
            // lands on pos, and bUpdate makes that frame write it.
            scrollPosition.curr = scrollPosition.sour = scrollPosition.dest = pos;
            FluxExLogger.DebugP("[%d1] Set new Position to [%f1]", ContainerID ?? 0, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, scrollPosition.curr);
            bUpdate = true;
        }

        public void UpdateDestination(float from, float to, uint moveDuration = 1000, CurveType type = CurveType.Normal)
        {
            // A repeated request for the same target and curve returns early, so the running
            // animation's timing is not restarted.
            if (scrollPosition.dest == to && scrollPosition.ratio.curveType == type)
            {
                return;
            }
            FluxExLogger.DebugP("[%d1] Set new Destination from [%f1] to [%f2], type: [%d2] => [%d3]", ContainerID ?? 0, (int)scrollPosition.ratio.curveType, (int)type, 9999999, 9999999, null, null, null, null, null, scrollPosition.dest, to);
            // from need not equal curr, so a move can begin with a jump.
            scrollPosition.sour = from;
            scrollPosition.dest = to;
            scrollPosition.ratio.SetDuration(moveDuration, type);
            moveStart = true;
        }

        public override void OnUpdate(float elapsedSeconds)
        {
            if (PauseRender)
            {
                return;
            }

            bool lockTaken = false;
            // The cast applies to elapsedSeconds before the multiply, so any frame under one
            // second gives a timeout of 0 (0.016 s becomes 0), and TryEnter does not wait if the
            // lock is held.
            TakeRenderCallbackOwnership(ref lockTaken, (int)elapsedSeconds * 1000 / 60);
            if (!lockTaken)
            {
                return;
            }

            try
            {
                // A null hook counts as go-ahead; only an explicit false skips the frame, and the
                // finally block still releases the lock.
                bool? result = ProcessRenderer?.Invoke();
                if (result == false)
                {
                    return;
                }
                float progress = CurveFunction.CurrentProgress(ref scrollPosition.ratio);
                // Progress in [0, 0.999999) means mid-animation. Anything else, including negative
                // values, snaps curr exactly to dest and marks the curve done.
                if (0 <= progress && progress < 0.999999f)
                {
                    scrollPosition.curr = CurveFunction.CalculateCurrentFloatFixed(scrollPosition.sour, scrollPosition.dest, progress, scrollPosition.ratio.curveType);
                    bUpdate = true;
                }
                else
                {
                    scrollPosition.curr = scrollPosition.dest;
                    scrollPosition.ratio.SetDone();
                    if (moveStart)
                    {
                        FinishDelegator?.Invoke();
                        moveStart = false;
                        bUpdate = true;
                    }
                }
                ProcessScroll?.Invoke(scrollPosition.curr);

                // Without a ProcessScale hook the raw curr is written; with one, the hook's value
                // is written and it may change bUpdate.
                float currentOnScroll = ProcessScale is not null ? ProcessScale(ref bUpdate) : scrollPosition.curr;
                if (ContainerID.HasValue && bUpdate)
                {
                    // The node's current position is read first, so only the scrolling axis is
                    // replaced and the other coordinates keep their values.
                    base.GetPosition(ContainerID.Value, vOnUpdatePrePos);
                    
                    if (orientation == LayoutOrientation.Horizontal)
                    {
                        var delta = Math.Abs((float)currentOnScroll - vOnUpdatePrePos.X);
                        // A zero delta means the node already sits at the target, so no bake is
                        // made.
                        if (delta != 0)
                        {
                            FluxExLogger.DebugP("[%s1] Apply position to [%f2] delta [%f1]", -999999, -999999, -999999, -999999, -999999, Name, null, null, null, null, delta, scrollPosition.curr);
                            vOnUpdatePrePos.X = currentOnScroll;
                            UpdatePosition(ContainerID.Value, vOnUpdatePrePos);
                        }
                    }
                    else
                    {
                        var delta = Math.Abs((float)currentOnScroll - vOnUpdatePrePos.Y);
                        // This log runs on every flagged vertical frame, even when the delta is
                        // zero.
                        FluxExLogger.InfoP("[%d1] Apply position to [%f2] delta [%f1] progress: [%f3] elapsedSeconds:[%f4]", 
                        (int)ContainerID.Value, -999999, -999999, -999999, -999999,
                        null, null, null, null, null,
                        delta,  scrollPosition.curr, progress, elapsedSeconds);
                        if (delta != 0)
                        {
                            FluxExLogger.DebugP("[%s1] Apply position to [%f2] delta [%f1]", -999999, -999999, -999999, -999999, -999999, Name, null, null, null, null, delta, scrollPosition.curr);
                            vOnUpdatePrePos.Y = currentOnScroll;
                            UpdatePosition(ContainerID.Value, vOnUpdatePrePos);
                        }
                    }

                    // Cleared only here, so later frames write again only after something sets the
                    // flag.
                    bUpdate = false;
                }
            }
            finally
            {
                ReleaseRenderCallbackOwnership();
            }
        }

        public void UpdateComponentRect(uint componentID, NListItemRect newRect, float scale=0.0f)
        {
            // A call with plain vectors resolves to the base method, not this class's out
            // overload, and fills the shared rect vectors.
            GetPositionAndSize(componentID, vUpdateComponentRectPos, vUpdateComponentRectSize);
            // Z is not compared. When X, Y, width and height all match, nothing is written, scale
            // included.
            if (vUpdateComponentRectPos.X == newRect.X && vUpdateComponentRectPos.Y == newRect.Y
                && vUpdateComponentRectSize.Width == newRect.Width && vUpdateComponentRectSize.Height == newRect.Height)
            {
                return;
            }
            // Z of position and size keeps the value just read.
            vUpdateComponentRectPos.X = newRect.X;
            vUpdateComponentRectPos.Y = newRect.Y;
            vUpdateComponentRectSize.X = newRect.Width;
            vUpdateComponentRectSize.Y = newRect.Height;
            UpdatePosition(componentID, vUpdateComponentRectPos);
            UpdateSize(componentID, vUpdateComponentRectSize);

            // The default scale 0 leaves scale alone; any other value becomes uniform X and Y,
            // with Z fixed at 1.
            if (scale != 0.0f)
            {
                vUpdateComponentRectScale.X = vUpdateComponentRectScale.Y = scale;
                vUpdateComponentRectScale.Z = 1.0f;
                UpdateScale(componentID, vUpdateComponentRectScale);
            }
        }

        private bool CompareVector(Vector3 v1, Vector3 v2)
        {
            return (v1.X == v2.X && v1.Y == v2.Y && v1.Z == v2.Z);
        }

        /// <summary>
        /// Writes only values that differ from the node's current ones. Returns the last write's
        /// result, true when no write was needed and false when the current values cannot be read.
        /// The default scale 1 resets a scaled node to 1; pass 0 to leave scale unchanged.
        /// </summary>
        public bool UpdateComponentProperty(uint componentID, Vector3 pos, Vector3 size = null, float scale= 1.0f)
        {
            bool result = true;

            if (!base.GetPositionAndSize(componentID, vUpdateComponentRectPos, vUpdateComponentRectSize))
            {
                return false;
            }
            if (!CompareVector(vUpdateComponentRectPos, pos))
            {
                result = UpdatePosition(componentID, pos);
            }
            if (size != null)
            {
                if (!CompareVector(vUpdateComponentRectSize, size))
                {
                    result = UpdateSize(componentID, size);
                }
            }
            base.GetScale(componentID, vUpdateComponentRectScale);
            if (scale != 0.0f)
            {
                vUpdateScale.X = vUpdateScale.Y = scale;
                vUpdateScale.Z = 1.0f;
                if (!CompareVector(vUpdateComponentRectScale, vUpdateScale))
                {
                    result = UpdateScale(componentID, vUpdateScale);
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the overload above, plus an unconditional bake of white at the given opacity;
        /// that bake's result does not affect the return value.
        /// </summary>
        public bool UpdateComponentProperty(uint componentID, Vector3 pos, Vector3 size = null, float scale = 1.0f, float opacity = 1.0f)
        {
            bool result = true;

            if (!base.GetPositionAndSize(componentID, vUpdateComponentRectPos, vUpdateComponentRectSize))
            {
                return false;
            }
            if (!CompareVector(vUpdateComponentRectPos, pos))
            {
                result = UpdatePosition(componentID, pos);
            }
            if (size != null)
            {
                if (!CompareVector(vUpdateComponentRectSize, size))
                {
                    result = UpdateSize(componentID, size);
                }
            }
            base.GetScale(componentID, vUpdateComponentRectScale);
            if (scale != 0.0f)
            {
                vUpdateScale.X = vUpdateScale.Y = scale;
                vUpdateScale.Z = 1.0f;
                if (!CompareVector(vUpdateComponentRectScale, vUpdateScale))
                {
                    result = UpdateScale(componentID, vUpdateScale);
                }
            }
            vUpdateColor.A = opacity;
            UpdateColor(componentID, vUpdateColor); 
            return result;
        }

        public bool UpdateSize(uint componentID, Vector3 size)
        {
            bool result = false;
            if (!IsRunningOnMainThread)
            {
                result = base.BakeSize(componentID, size);
            }
            return result;
        }

        public void GetPositionAndSize(uint componentID, out Vector3 pos, out Vector3 size)
        {
            // Both outs are the class's shared fields, so a later call overwrites what an earlier
            // caller still holds.
            size = zeroVector3Size;
            pos = zeroVector3Pos;
            base.GetPositionAndSize(componentID, pos, size);
        }

        public bool UpdatePosition(uint componentID, Vector3 pos)
        {
            bool result = false;
            if (!IsRunningOnMainThread)
            {
                result = base.BakePosition(componentID, pos);
            }
            return result;
        }

        public bool UpdateScale(uint componentID, Vector3 scale)
        {
            bool result = false;
            if (!IsRunningOnMainThread)
            {
                result = base.BakeScale(componentID, scale);
            }
            return result;
        }

        public bool UpdateColor(uint componentID, Vector4 col)
        {
            bool result = false;
            if (!IsRunningOnMainThread)
            {
                result = base.BakeColor(componentID, col);
            }
            return result;
        }

        public bool UpdateOpacity(uint componentID, float opacity)
        {
            bool result = false;
            if (!IsRunningOnMainThread)
            {
                vUpdateColor.A = opacity;
                result = base.BakeColor(componentID, vUpdateColor);
            }
            return result;
        }
        /// <summary>
        /// Adds the diff to the current values: position (10, 20) with diff X 5 becomes (15, 20),
        /// and a Width of -3 shrinks the width by 3. Z is forced to 0 for both.
        /// </summary>
        public void UpdateComponentDiff(uint componentID, NListItemRect diff)
        {
            base.GetPositionAndSize(componentID, vUpdateComponentDiffPrePos, vUpdateComponentDiffPreSize);
            vUpdateComponentDiffPrePos.X += diff.X;
            vUpdateComponentDiffPrePos.Y += diff.Y;
            vUpdateComponentDiffPrePos.Z = 0;
            UpdatePosition(componentID, vUpdateComponentDiffPrePos);

            vUpdateComponentDiffPreSize.X += diff.Width;
            vUpdateComponentDiffPreSize.Y += diff.Height;
            vUpdateComponentDiffPreSize.Z = 0;
            UpdateSize(componentID, vUpdateComponentDiffPreSize);
        }

        public void TakeRenderCallbackOwnership(ref bool taken, int timeout)
        {
            // TryEnter sets taken only if the lock was acquired within timeout milliseconds.
            // Callers must pass taken as false and call ReleaseRenderCallbackOwnership only when
            // it comes back true.
            spinLock.TryEnter(timeout, ref taken);
        }

        public void ReleaseRenderCallbackOwnership()
        {
            spinLock.Exit();
        }

        internal void ApplyDiff(float diff)
        {
            // Shifting all three values moves a running animation by the same amount without
            // restarting it. For example, curr 40, sour 0 and dest 100 with diff 10 become 50, 10
            // and 110.
            scrollPosition.curr += diff;
            scrollPosition.sour += diff;
            scrollPosition.dest += diff;
            bUpdate = true;
        }

        #region Private methods
        private SPosition NewPosition
        {
            get
            {
                // Each read builds a fresh value at 0 with a zero-length Normal curve, so a new
                // callback starts at rest.
                SPosition tmp = new SPosition();
                tmp.Set(0, 0);
                tmp.curr = 0;
                tmp.ratio.SetDuration(0, CurveType.Normal);
                return tmp;
            }
        }
        #endregion Private methods
    }
}
