/*
 * Tweens ScalingObject's uniform localScale from StartScale to EndScale over ScaleTime seconds as
 * one step of a Sequence, using the EaseMethod and EaseType enums declared beside
 * MovingSequenceItem. ActivateAsync starts the base sound coroutine without waiting for it. Then,
 * each frame, it converts the accumulated Time.deltaTime into progress clamped to 0..1 and eases
 * between the two scalars. There is no Initialize override, so Sequence.Initialize leaves the
 * current scale untouched until the first frame writes a value near StartScale.
 */
using UnityEngine;
using System.Collections;
using System;
using CalterelEasing;

namespace Robots.Utils
{
    public class ScalingSequenceItem : SequenceItem
    {
        [SerializeField]
        public Transform ScalingObject;
        /// <summary>
        /// A single scalar is applied to all three axes, so any non-uniform scale is overwritten.
        /// </summary>
        [SerializeField]
        public float StartScale;
        [SerializeField]
        public float EndScale;
        [SerializeField]
        public EaseMethod EasingMethod;
        [SerializeField]
        public EaseType EasingType;
        /// <summary>
        /// Range bounds only the Inspector slider; a value of zero or less snaps straight to
        /// EndScale.
        /// </summary>
        [Range(0, 3)]
        [SerializeField]
        public float ScaleTime;

        public override IEnumerator ActivateAsync()
        {
            StartCoroutine(base.ActivateAsync());

            // Avoids dividing by zero in timer / ScaleTime.
            if (ScaleTime <= 0)
            {
                ScalingObject.localScale = Vector3.one * EndScale;
                yield break;
            }
             
            var timer = 0f;

            // timer is incremented before progress is computed, so the last pass clamps to 1 and
            // writes EndScale; for example, ScaleTime 1 with 0.3 s frames gives progress 0.3, 0.6,
            // 0.9, then 1.0 at timer 1.2, which ends the loop.
            while (timer <= ScaleTime)
            {
                timer += Time.deltaTime;
                var lerpVal = Mathf.Clamp01(timer / ScaleTime);
                // The inner switches have no default, so an unlisted EaseType writes scale 1
                // rather than StartScale.
                var newScale = 1.0f;

                switch (EasingMethod)
                {
                    case EaseMethod.None:
                        newScale = Mathf.Lerp(StartScale, EndScale, lerpVal);
                        break;

                    case EaseMethod.Back:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newScale = Back.EaseIn(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.Out:
                                newScale = Back.EaseOut(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.InOut:
                                newScale = Back.EaseInOut(StartScale, EndScale, lerpVal);
                                break;
                        }
                        break;

                    case EaseMethod.Quadratic:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newScale = Quadratic.EaseIn(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.Out:
                                newScale = Quadratic.EaseOut(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.InOut:
                                newScale = Quadratic.EaseInOut(StartScale, EndScale, lerpVal);
                                break;
                        }
                        break;

                    case EaseMethod.Bounce:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newScale = Bounce.EaseIn(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.Out:
                                newScale = Bounce.EaseOut(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.InOut:
                                newScale = Bounce.EaseInOut(StartScale, EndScale, lerpVal);
                                break;
                        }
                        break;

                    // Unlike in MovingSequenceItem, the Elastic calls here take only the two
                    // values and the progress.
                    case EaseMethod.Elastic:
                        switch (EasingType)
                        {
                            case EaseType.In:
                                newScale = Elastic.EaseIn(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.Out:
                                newScale = Elastic.EaseOut(StartScale, EndScale, lerpVal);
                                break;
                            case EaseType.InOut:
                                newScale = Elastic.EaseInOut(StartScale, EndScale, lerpVal);
                                break;
                        }
                        break;

                    default:
                        newScale = Mathf.Lerp(StartScale, EndScale, lerpVal);
                        break;
                }

                ScalingObject.localScale = Vector3.one * newScale;

                yield return null;
            }
        }
    }
}
