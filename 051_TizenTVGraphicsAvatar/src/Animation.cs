/*
 * Defines the animation kinds an avatar can play and the contract each playable animation meets:
 * play with a loop mode, end callback and speed, then stop, pause, resume and set a blend point.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Graphics.Avatar
{
    internal enum AnimationTypes
    {
        Bvh,
        Json, // lottie
        Gltf
    }

    //Interface
    internal interface IAnimatable : IDisposable
    {
        AnimationTypes Type { get; }
        Tizen.NUI.Animation.States States { get; }

        void Play(MotionLoopModes mode = MotionLoopModes.Once, Action endAction = null, float speed = 1.0f);
        void Stop();
        void Pause();
        void Resume();
        public void SetMotionBlendPoint(float blendPoint);
    }
}
