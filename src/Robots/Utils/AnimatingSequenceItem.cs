using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelvoRo;
using System;

namespace Robots.Utils
{
    [RequireComponent(typeof(MeshAnimatorMultiplexer))]
    public class AnimatingSequenceItem : SequenceItem
    {
        [SerializeField]
        public MeshAnimatorMultiplexer Mux;
        [SerializeField]
        public List<string> AnimationPool;
        [SerializeField]
        public List<string> AnimationOnCompletePool;

        /// <summary>
        /// Fires the base sound step without waiting for it, then picks and starts a random
        /// animation at once. An empty AnimationPool throws here, because Random.Range(0, 0)
        /// returns 0 and index 0 is out of range.
        /// </summary>
        public override IEnumerator ActivateAsync()
        {
            StartCoroutine(base.ActivateAsync());

            // Choose a random animation to play from our list.
            var animationName = AnimationPool[UnityEngine.Random.Range(0, AnimationPool.Count)];

            // Get the associated mesh animator.
            var animator = Mux.GetAnimator(animationName);

            // A name with no animator under Mux does nothing at all, and no message is logged on
            // this path.
            if (animator != null)
            {
                // If we have a second list (animationOnCompletePool) then add a mesh animator observer to the animator for callback
                if (AnimationOnCompletePool.Count > 0)
                {
                    // Reuses an observer already on the animator, so activating again does not
                    // stack components. Each activation does overwrite StopDelegate, so only the
                    // latest item gets the callback.
                    var observer = animator.gameObject.GetComponent<MeshAnimatorObserver>();
                    if (observer == null)
                        observer = animator.gameObject.AddComponent<MeshAnimatorObserver>();

                    observer.StopDelegate = (animatorThatStopped) =>
                        {
                            OnAnimationStop(animatorThatStopped);
                        };
                }
                // Solo the animator.
                Mux.Solo(animator);

                // Play the animator.
                animator.Play();
            }

            yield break;
        }

        /// <summary>
        /// Runs when the observed animator stops and plays a random follow-up from
        /// AnimationOnCompletePool. That pool is non-empty here, because the delegate is only set
        /// when Count is above zero.
        /// </summary>
        private void OnAnimationStop(MeshAnimator animatorThatStopped) /* Delegate from MeshAnimatorObserver. */
        {
            // Choose a random animation to play from our list.
            var animationName = AnimationOnCompletePool[UnityEngine.Random.Range(0, AnimationOnCompletePool.Count)];

            // Get the associated mesh animator.
            var animator = Mux.GetAnimator(animationName);

            if (animator != null)
            {
                // Solo the animator.
                Mux.Solo(animator);

                // Play the animator.
                animator.Play();
            }
            else {
                MonoBehaviour.print("Couldn't find animation " + animationName + " on " + Mux.gameObject.name);
            }
        }
    }
}
