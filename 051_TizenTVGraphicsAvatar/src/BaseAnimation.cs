/*
 * Wraps one NUI Animation with play, stop, pause, resume and blend-point control, and logs each
 * action with the owning avatar id. The constructor subscribes to the animation's Finished event.
 * Play stores an optional callback that the Finished handler runs, so each Play replaces the
 * previous callback. Derived classes only supply the Type that MotionPlayer uses to file the
 * wrapper.
 */
using System;
using Tizen.NUI;
using static Tizen.TV.Graphics.Avatar.Log;

namespace Tizen.TV.Graphics.Avatar
{
    // Base animation for bvh, JSON animation and gltf animation.
    // It can't use directly but must use derived classes.
    internal class BaseAnimation : IAnimatable, IDisposable
    {
        private Animation animation = null;
        private uint id = 0;
        private Action endAction = null;

        public BaseAnimation(Animation animation, uint id)
        {
            this.animation = animation;
            // Subscribed here and removed only in Dispose, so the handler stays attached for as
            // long as the wrapper owns the animation.
            this.animation.Finished += OnMotionFinished;
            this.id = id;
        }

        public Animation.States States => animation.State;
        public virtual AnimationTypes Type { get; }

        public virtual void Play(MotionLoopModes mode, Action endAction = null, float speed = 1f)
        {
            animation.Looping = (mode == MotionLoopModes.Loop);
            // StopFinal makes a stop leave the animated properties at their end values.
            animation.EndAction = Animation.EndActions.StopFinal;
            animation.SpeedFactor = speed;
            animation.Play();
            this.endAction = endAction;
            I($"Avatar [{id}] - played: animation [{animation?.Id}] with speed {speed} and blendpoint {animation.BlendPoint}");
        }
        public virtual void Stop()
        {
            animation?.Stop();
            I($"Avatar [{id}] - stopped: animation [{animation?.Id}]");
        }
        public virtual void Pause()
        {
            animation?.Pause();
            I($"Avatar [{id}] - paused: animation [{animation?.Id}]");
        }
        public virtual void Resume()
        {
            // Only a paused animation is restarted; a stopped or never-played one is left as it
            // is.
            if (animation?.State == Animation.States.Paused)
            {
                animation.Play();
                I($"Avatar [{id}] - resumed: animation [{animation?.Id}]");
            }
        }
        public virtual void Dispose()
        {
            if (animation != null)
            {
                I($"Avatar [{id}] - disposed: animation [{animation?.Id}]");
                animation.Stop();
                animation.Finished -= OnMotionFinished;
                animation.Dispose();
                // Nulling the field makes a second Dispose a no-op. Stop, Pause and Resume
                // tolerate this through ?., but Play and SetMotionBlendPoint need an undisposed
                // instance.
                animation = null;
            }
        }

        public void SetMotionBlendPoint(float blendPoint)
        {
            animation.BlendPoint = blendPoint;
            I($"Avatar [{id}] - set motion blend point: animation [{animation?.Id}]");
        }

        private void OnMotionFinished(object sender, EventArgs e)
        {
            endAction?.Invoke();
            I($"Avatar [{id}] - [{animation?.Id}] finished, invoke endAction: [{endAction != null}]");
        }
    }
}
