/*
 * Tags a NUI animation taken from the model by index as AnimationTypes.Gltf; behavior comes from
 * BaseAnimation.
 */
using System;
using Tizen.NUI;
using static Tizen.TV.Graphics.Avatar.Log;

namespace Tizen.TV.Graphics.Avatar
{
    internal class GltfAnimation : BaseAnimation
    {
        public GltfAnimation(Animation animation, uint id) : base(animation, id)
        {
        }

        public override AnimationTypes Type => AnimationTypes.Gltf;
    }
}
