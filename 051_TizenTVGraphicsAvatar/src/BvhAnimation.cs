/*
 * Tags a NUI animation generated from BVH motion data as AnimationTypes.Bvh; behavior comes from
 * BaseAnimation.
 */
using System;
using Tizen.NUI;
using static Tizen.TV.Graphics.Avatar.Log;

namespace Tizen.TV.Graphics.Avatar
{
    internal class BvhAnimation : BaseAnimation
    {
        public BvhAnimation(Animation animation, uint id) : base(animation, id)
        {
        }

        public override AnimationTypes Type => AnimationTypes.Bvh;
    }
}
