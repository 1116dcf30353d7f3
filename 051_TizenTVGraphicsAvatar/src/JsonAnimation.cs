/*
 * Tags a NUI animation generated from JSON motion data as AnimationTypes.Json; behavior comes from
 * BaseAnimation.
 */
using System;
using Tizen.NUI;
using static Tizen.TV.Graphics.Avatar.Log;

namespace Tizen.TV.Graphics.Avatar
{
    internal class JsonAnimation : BaseAnimation
    {
        public JsonAnimation(Animation animation, uint id) : base(animation, id)
        {
        }

        public override AnimationTypes Type => AnimationTypes.Json;
    }
}
