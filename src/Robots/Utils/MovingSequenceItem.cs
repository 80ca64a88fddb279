/*
 * Tweens MovementObject from Origin's position to Destination's over MovementTime seconds as one
 * step of a Sequence. Initialize snaps the object to Origin. ActivateAsync starts the base sound
 * coroutine without waiting for it. Then, each frame, it turns the accumulated Time.deltaTime into
 * progress clamped to 0..1 and maps that progress through the chosen EaseMethod and EaseType using
 * the CalterelEasing classes. Origin and Destination are read on every frame, so moving either one
 * mid-tween bends the path. ScalingSequenceItem uses the same two enums.
 */
using UnityEngine;
using System.Collections;
using System;
using CalterelEasing;

namespace Robots.Utils
{
    /// <summary>
    /// Easing curve family; None and any unlisted value fall back to linear Vector3.Lerp.
    /// </summary>
    public enum EaseMethod{
        None,
        Quadratic,
        Bounce,
        Back,
        Elastic,
    }

    /// <summary>
    /// Easing direction; Out is the zero default, so new items ease out unless this is changed.
    /// </summary>
    public enum EaseType{
        Out,
        In,
        InOut
    }

    public class MovingSequenceItem : SequenceItem
    {
        [SerializeField]
        public Transform MovementObject;
        [SerializeField]
        public Transform Origin;
        [SerializeField]
        public Transform Destination;
        [SerializeField]
        public EaseMethod EasingMethod;
        [SerializeField]
        public EaseType EasingType;
        /// <summary>
        /// Range bounds only the Inspector slider; a value of zero or less makes ActivateAsync jump
        /// straight to Destination.
        /// </summary>
        [Range(0, 5)]
        [SerializeField]
        public float MovementTime;

        /// <summary>
        /// Sequence.Initialize calls this, so a replay starts from Origin rather than from where
        /// the last run ended.
        /// </summary>
        public override void Initialize()
        {
            MovementObject.position = Origin.position;
        }

        public override IEnumerator ActivateAsync()
        {
            StartCoroutine(base.ActivateAsync());

            // Guards the timer / MovementTime division below against zero.
            if (MovementTime <= 0)
            {
                MovementObject.position = Destination.position;
                yield break;
            }
             
            var timer = 0f;

            // timer grows before it is used, so the last pass clamps progress to 1 and lands
            // exactly on Destination; for example, MovementTime 0.5 with 0.2 s frames gives
            // progress 0.4, 0.8, then 1.0 at timer 0.6, which ends the loop.
            while (timer <= MovementTime)
            {
                timer += Time.deltaTime;
                var lerpVal = Mathf.Clamp01(timer / MovementTime);
                // Stays at Origin if an unlisted EaseType falls through an inner switch.
                var newPos = Origin.position;

                switch (EasingMethod)
                {
                    case EaseMethod.None:
                        newPos = Vector3.Lerp(Origin.position, Destination.position, lerpVal);
                        break;

                    case EaseMethod.Back:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newPos = Back.EaseIn(Origin.position, Destination.position, lerpVal);
                                break;
                            case EaseType.Out:
                                newPos = Back.EaseOut(Origin.position, Destination.position, lerpVal);
                                break;
                            case EaseType.InOut:
                                newPos = Back.EaseInOut(Origin.position, Destination.position, lerpVal);
                                break;
                            default:
                                break;
                        }
                        break;

                    case EaseMethod.Quadratic:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newPos = Quadratic.EaseIn(Origin.position, Destination.position, lerpVal);
                                break;
                            case EaseType.Out:
                                newPos = Quadratic.EaseOut(Origin.position, Destination.position, lerpVal);
                                break;
                            case EaseType.InOut:
                                newPos = Quadratic.EaseInOut(Origin.position, Destination.position, lerpVal);
                                break;
                            default:
                                break;
                        }
                        break;

                    case EaseMethod.Bounce:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newPos = Bounce.EaseIn(Origin.position, Destination.position, lerpVal);
                                break;
                            case EaseType.Out:
                                newPos = Bounce.EaseOut(Origin.position, Destination.position, lerpVal);
                                break;
                            case EaseType.InOut:
                                newPos = Bounce.EaseInOut(Origin.position, Destination.position, lerpVal);
                                break;
                            default:
                                break;
                        }
                        break;

                    // Only the Elastic calls also pass 0f and MovementTime.
                    case EaseMethod.Elastic:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newPos = Elastic.EaseIn(Origin.position, Destination.position, lerpVal, 0f, MovementTime);
                                break;
                            case EaseType.Out:
                                newPos = Elastic.EaseOut(Origin.position, Destination.position, lerpVal, 0f, MovementTime);
                                break;
                            case EaseType.InOut:
                                newPos = Elastic.EaseInOut(Origin.position, Destination.position, lerpVal, 0f, MovementTime);
                                break;
                            default:
                                break;
                        }
                        break;

                    default:
                        newPos = Vector3.Lerp(Origin.position, Destination.position, lerpVal);
                        break;
                }

                MovementObject.position = newPos;

                // One step per frame; the coroutine ends after the pass that reaches progress 1.
                yield return null;
            }
        }
    }
}
