/*
 * Plays avatar motions on a Scene3D model, keeping one current animation per animation type and
 * one looping idle animation each for the BVH and JSON types. Initialize must run first because it
 * creates the dictionaries and the waiting list. A motion played through PlayMotion stops the idle
 * animation of its type, and its end callback restarts that idle loop and forwards the finish to
 * the motion. Idle motions whose data is not yet loaded are queued with AddIdleWaitingLoad and
 * installed by ProcessWaitingLoad or, later, by their MotionLoaded event. The global using makes
 * the Log delegates available across the project.
 */
global using static Tizen.TV.Graphics.Avatar.Log;
using System;
using System.Collections.Generic;
using Tizen.NUI.Scene3D;

namespace Tizen.TV.Graphics.Avatar
{
    // Player for avatar motion.
    internal class MotionPlayer : IDisposable
    {
        private Model model = null;
        private uint id = 0;
        private bool isNeedLoadIdleMotion = false;
        private List<AvatarMotion> idleMotionWaitingLoad = null;
        /// <summary>
        /// Keyed by type, so a new motion replaces only the current animation of its own type; the
        /// Gltf slot holds animations picked by index.
        /// </summary>
        private Dictionary<AnimationTypes, IAnimatable> currentAnimations;
        /// <summary>
        /// Has no Gltf key, so only BVH and JSON motions can become idle loops.
        /// </summary>
        private Dictionary<AnimationTypes, IAnimatable> idleAnimations;
        /// <summary>
        /// Applied to each animation just before it plays. SetMotionBlendPoint keeps it within
        /// [0,1], and a change affects only later plays.
        /// </summary>
        private float blendPoint = 0.03f;

        public void Initialize(Model model, uint id)
        {
            this.model = model;
            this.id = id;
            currentAnimations = new Dictionary<AnimationTypes, IAnimatable>
            {
                { AnimationTypes.Bvh, null },
                { AnimationTypes.Json, null },
                { AnimationTypes.Gltf, null },
            };
            idleAnimations = new Dictionary<AnimationTypes, IAnimatable>
            {
                { AnimationTypes.Bvh, null },
                { AnimationTypes.Json, null },
            };
            idleMotionWaitingLoad = new List<AvatarMotion>();
            I($"Avatar [{id}] - init motion player");
        }
        public void Deinitialize()
        {
            deinitialize(currentAnimations);
            deinitialize(idleAnimations);
            I($"Avatar [{id}] - deinit motion player");
        }
        public void PlayMotion(AvatarMotion motion, MotionLoopModes mode = MotionLoopModes.Once, float speed = 1f)
        {
            IAnimatable animation = generateAnimationFromMotion(motion);
            if (animation == null)
            {
                throw new Exception($"Avatar [{id}] - null animation generated");
            }
            // Disposing the replaced animation also unhooks its Finished handler, so its end
            // callback will not restart the idle loop.
            currentAnimations[animation.Type]?.Dispose();
            currentAnimations[animation.Type] = animation;
            // The idle loop of the same type is stopped while this motion plays and is restarted
            // from the end callback below.
            idleAnimations[animation.Type]?.Stop();
            currentAnimations[animation.Type]?.SetMotionBlendPoint(blendPoint);
            currentAnimations[animation.Type]?.Play(mode, () =>
            {
                // The callback reads idleAnimations when the motion finishes, so an idle motion
                // set during playback is the one that resumes.
                idleAnimations[animation.Type]?.SetMotionBlendPoint(blendPoint);
                idleAnimations[animation.Type]?.Play(MotionLoopModes.Loop);
                I($"Avatar [{id}] - finished animation [{animation.Type}], play idle animation [{idleAnimations[animation.Type] != null}]");
                motion.OnMotionFinished(motion, EventArgs.Empty);
            }, speed);
            I($"Avatar [{id}] - play motion: [{motion.Type}] [{motion.FileName}]");
        }
        public void PlayMotion(uint index = 0, MotionLoopModes mode = MotionLoopModes.Once, float speed = 1f)
        {
            // Indexes the model's own animations: with a count of 3, indices 0 to 2 play and 3
            // throws.
            if (index >= GetMotionCount())
            {
                throw new IndexOutOfRangeException("List index out of range");
            }
            // Unlike the motion overload, this path passes no end callback and leaves idle
            // animations running.
            currentAnimations[AnimationTypes.Gltf]?.Dispose();
            NUI.Animation animation = model.GetAnimation(index);
            if (animation == null)
            {
                throw new Exception($"Avatar [{id}] - failed to get animation");
            }
            currentAnimations[AnimationTypes.Gltf] = new GltfAnimation(animation, id);
            currentAnimations[AnimationTypes.Gltf]?.SetMotionBlendPoint(blendPoint);
            currentAnimations[AnimationTypes.Gltf]?.Play(mode, speed: speed);
            I($"Avatar [{id}] - play animation with index [{index}]");
        }

        public void StopMotion()
        {
            // Only current animations stop; idle loops keep playing.
            stopMotion(currentAnimations);
            I($"Avatar [{id}] - stop motion");
        }

        public void PauseMotion()
        {
            pauseMotion(currentAnimations);
            I($"Avatar [{id}] - pause motion");
            pauseMotion(idleAnimations);
            I($"Avatar [{id}] - pause idle motion");
        }

        public void ResumeMotion()
        {
            resumeMotion(currentAnimations);
            I($"Avatar [{id}] - resume motion");
            resumeMotion(idleAnimations);
            I($"Avatar [{id}] - resume idle motion");
        }

        public uint GetMotionCount()
        {
            uint ret = model.GetAnimationCount();
            I($"Avatar [{id}] - get motion count: [{ret}]");
            return ret;
        }

        public void SetIdleMotion(AvatarMotion motion)
        {
            IAnimatable animation = generateAnimationFromMotion(motion);
            if (animation == null)
            {
                throw new Exception($"Avatar [{id}] - null idle animation generated");
            }
            idleAnimations[animation.Type]?.Dispose();
            idleAnimations[animation.Type] = animation;
            // If a motion of this type is still playing, the idle loop is not started here; that
            // motion's end callback starts it when it finishes.
            if (currentAnimations[animation.Type] == null ||
                currentAnimations[animation.Type]?.States == NUI.Animation.States.Stopped)
            {
                idleAnimations[animation.Type]?.SetMotionBlendPoint(blendPoint);
                idleAnimations[animation.Type]?.Play(MotionLoopModes.Loop);
                I($"Avatar [{id}] - play idle animation [{idleAnimations[animation.Type] != null}]");
            }
            I($"Avatar [{id}] - idle motion: [{motion.Type}] [{motion.FileName}]");
        }

        public void AddIdleWaitingLoad(AvatarMotion motion)
        {
            // Duplicates are ignored, so a motion queued twice is processed once.
            if (idleMotionWaitingLoad.Contains(motion))
            {
                I($"Avatar [{id}] - already added to waiting load");
                return;
            }
            idleMotionWaitingLoad.Add(motion);
            isNeedLoadIdleMotion = true;
            I($"Avatar [{id}] - add to waiting load [{motion.FileName}]");
        }

        public void ProcessWaitingLoad()
        {
            if (!isNeedLoadIdleMotion)
            {
                I($"Avatar [{id}] - no motions in waiting load");
                return;
            }
            foreach (AvatarMotion motion in idleMotionWaitingLoad)
            {
                // A motion that is still loading is handed to OnMotionLoaded through its event
                // instead of being installed now.
                if (!motion.IsMotionLoaded)
                {
                    motion.MotionLoaded += OnMotionLoaded;
                    I($"Avatar [{id}] - register callback set idle motion when {motion.FileName} loaded");
                    continue;
                }
                // Loaded motions are installed in list order. For two motions of the same type,
                // the later one ends up as the idle loop and the earlier one is disposed.
                SetIdleMotion(motion);
            }
            isNeedLoadIdleMotion = false;
            // The list is cleared even for unloaded motions, because their event subscription now
            // carries them.
            idleMotionWaitingLoad.Clear();
            I($"Avatar [{id}] - idle loading done");
        }

        public void Dispose()
        {
            Deinitialize();
            I($"Avatar [{id}] - dispose motion player");
        }

        public float GetMotionBlendPoint()
        {
            I($"Avatar [{id}] - get motion blend point");
            return blendPoint;
        }

        public void SetMotionBlendPoint(float value)
        {
            if (value < 0f || value > 1f)
            {
                throw new ArgumentOutOfRangeException($"Value of MotionBlendPoint is invalid. MotionBlendPoint is a value between [0,1]");
            }
            blendPoint = value;
            I($"Avatar [{id}] - set motion blend point");
        }

        private void OnMotionLoaded(object sender, EventArgs e)
        {
            // Relies on sender being the AvatarMotion that raised MotionLoaded.
            var motion = sender as AvatarMotion;
            E($"Avatar [{id}] - set idle motion {motion?.FileName}");
            SetIdleMotion(motion);
        }

        private IAnimatable generateAnimationFromMotion(AvatarMotion motion)
        {
            I($"Avatar [{id}] - generate animation from [{motion.FileName}]");
            // The model builds the animation from the motion's data; a null result throws rather
            // than returning null.
            NUI.Animation animation = model.GenerateMotionDataAnimation(motion.MotionData);
            if (animation == null)
            {
                throw new Exception($"Avatar [{id}] - failed to generate animation");
            }
            if (motion.Type == MotionTypes.Bvh)
            {
                return new BvhAnimation(animation, id);
            }
            else if (motion.Type == MotionTypes.Json)
            {
                return new JsonAnimation(animation, id);
            }
            // Motion types other than BVH and JSON yield null, which both callers turn into an
            // exception.
            return null;
        }

        private void stopMotion(Dictionary<AnimationTypes, IAnimatable> animations)
        {
            foreach (var animation in animations.Values)
            {
                animation?.Stop();
            }
        }

        private void pauseMotion(Dictionary<AnimationTypes, IAnimatable> animations)
        {
            foreach (var animation in animations.Values)
            {
                animation?.Pause();
            }
        }

        private void resumeMotion(Dictionary<AnimationTypes, IAnimatable> animations)
        {
            foreach (var animation in animations.Values)
            {
                animation?.Resume();
            }
        }

        private void deinitialize(Dictionary<AnimationTypes, IAnimatable> animations)
        {
            foreach (var animation in animations.Values)
            {
                // Entries stay in the dictionaries. BaseAnimation.Dispose nulls its own animation,
                // so a repeated Deinitialize does nothing further.
                animation?.Dispose();
            }
        }
    }
}
