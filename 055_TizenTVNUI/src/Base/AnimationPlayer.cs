using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>The motion curves of the TV controls.</summary>
    public enum AnimationCurve
    {
        Basic,
        Linear,
        Out,
        SinInOut,
        Elastic,
    }

    /// <summary>The engine that runs an AnimationPlayer.</summary>
    public enum AnimatorType
    {
        NUIAnimator,
    }

    /// <summary>The preset TV motions of a control.</summary>
    public enum TVMotionType
    {
        None,
        FocusIn,
        FocusOut,
        DimIn,
        DimOut,
        PressFeedback,
        SelectIn,
        SelectOut,
    }

    /// <summary>
    /// An animation of TV controls: property animations with a motion curve, or one of the preset
    /// TV motions (focus in/out, dim in/out, press feedback, select in/out) played on its targets.
    /// </summary>
    public class AnimationPlayer : Animation
    {
        /// <summary>Scale of a focused control, and of a focused control on an enlarged screen.</summary>
        internal const float FocusScale = 1.05f;
        internal const float EnlargedFocusScale = 1.1f;

        private readonly List<View> targets = new List<View>();
        private bool enlarged;

        public AnimationPlayer(AnimatorType type) : base(0) { }

        public AnimationPlayer(int durationMilliSeconds, AnimatorType type) : base(durationMilliSeconds) { }

        public AnimationPlayer(View target, TVMotionType motionType, AnimatorType type) : base(0)
        {
            if (target != null)
            {
                targets.Add(target);
            }
            MotionType = motionType;
        }

        public AnimationPlayer(List<View> targetList, TVMotionType motionType, AnimatorType type) : base(0)
        {
            foreach (View view in targetList)
            {
                if (view != null)
                {
                    targets.Add(view);
                }
            }
            MotionType = motionType;
        }

        /// <summary>The preset motion that Play runs on the targets.</summary>
        public TVMotionType MotionType { get; set; } = TVMotionType.None;

        /// <summary>The curve of AnimateTo calls that name none.</summary>
        public AnimationCurve DefaultAnimationCurve { get; set; } = AnimationCurve.Basic;

        /// <summary>Focus motions grow more while the screen is enlarged.</summary>
        public void EnlargeUpdate(bool enlarge)
        {
            enlarged = enlarge;
        }

        public void AnimateTo(View target, string property, object destinationValue, AnimationCurve curve)
        {
            AnimateTo(target, property, destinationValue, 0, Duration, ToAlpha(curve));
        }

        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, AnimationCurve curve)
        {
            AnimateTo(target, property, destinationValue, startTime, endTime, ToAlpha(curve));
        }

        /// <summary>Plays the preset motion on the targets (if any), then the added animations.</summary>
        public new void Play()
        {
            if (MotionType != TVMotionType.None && targets.Count > 0)
            {
                Clear();
                foreach (View view in targets)
                {
                    AddMotion(view);
                }
            }
            base.Play();
        }

        private void AddMotion(View view)
        {
            float focusScale = enlarged ? EnlargedFocusScale : FocusScale;
            switch (MotionType)
            {
                case TVMotionType.FocusIn:
                    AnimateTo(view, "Scale", new Vector3(focusScale, focusScale, 1.0f), AnimationCurve.SinInOut);
                    break;
                case TVMotionType.FocusOut:
                case TVMotionType.PressFeedback:
                case TVMotionType.SelectOut:
                    AnimateTo(view, "Scale", new Vector3(1.0f, 1.0f, 1.0f), AnimationCurve.SinInOut);
                    break;
                case TVMotionType.SelectIn:
                    AnimateTo(view, "Scale", new Vector3(focusScale, focusScale, 1.0f), AnimationCurve.Basic);
                    break;
                case TVMotionType.DimIn:
                    AnimateTo(view, "Opacity", Constants.OPACITY_DIM, AnimationCurve.Basic);
                    break;
                case TVMotionType.DimOut:
                    AnimateTo(view, "Opacity", 1.0f, AnimationCurve.Basic);
                    break;
            }
        }

        private static AlphaFunction ToAlpha(AnimationCurve curve)
        {
            switch (curve)
            {
                case AnimationCurve.Linear:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear);
                case AnimationCurve.Out:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut);
                case AnimationCurve.SinInOut:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseInOutSine);
                case AnimationCurve.Elastic:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
                default:
                    return new AlphaFunction(AlphaFunction.BuiltinFunctions.Default);
            }
        }
    }
}
