/*
 * Animates a pooled sparkle that grows, shrinks and returns itself to the pool. OnDepool resets it
 * to zero scale and picks a random full size; each frame a counter advances and selects the grow
 * phase, the shrink phase, or repooling once both durations have passed. The timing is counted in
 * frames, not seconds.
 */
using System;
using TalveLio;
using UnityEngine;

namespace Robots.Sparkles
{
    public class Sparkle : MonoBehaviour, IComponentPoolElement
    {
        [SerializeField][Range(1, 60)] public int GrowDurationInFrames;
        [SerializeField][Range(1, 60)] public int ShrinkDurationInFrames;
        [SerializeField][Range(0f, 2f)] public float ScaleMin;
        [SerializeField][Range(0f, 2f)] public float ScaleMax;

        public IComponentPool Pool { get; private set; }
        public float Scale
        {
            get { return Transform.localScale.x; }
            // The scale is always uniform, so the getter reads only the x component.
            set { Transform.localScale = value * Vector3.one; }
        }
        public Vector2 Position
        {
            get { return Transform.position; }
            set { Transform.position = (Vector3)value + Transform.position.z * Vector3.forward; }
        }
        public Transform Transform
        {
            get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
        }

        int FramesSinceDepool { get; set; }
        float FullScale { get; set; }

        void Update()
        {
            UpdateScale();
        }

        public void OnDepool(IComponentPool pool)
        {
            Pool = pool;
            Scale = 0f;
            FramesSinceDepool = 0;
            FullScale = UnityEngine.Random.Range(ScaleMin, ScaleMax);
        }

        public void OnRepool(IComponentPool pool)
        {
        }

        void UpdateScale()
        {
            FramesSinceDepool++;
            // With grow 10 and shrink 5: frames 1 to 9 grow, frames 10 to 14 shrink, and frame 15
            // repools; the counter is raised before the check, so no frame uses a count of zero.
            if (FramesSinceDepool < GrowDurationInFrames)
            {
                UpdateGrow();
            }
            else if (FramesSinceDepool < GrowDurationInFrames + ShrinkDurationInFrames)
            {
                UpdateShrink();
            }
            else
            {
                Pool.Repool(this);
            }
        }

        void UpdateGrow()
        {
            // Multiplying by 1f forces floating-point division; integer division would leave
            // progress at 0 until the end.
            var progress = FramesSinceDepool / (1f * GrowDurationInFrames);
            Scale = FullScale * CalterelEasing.Sine.EaseOut(0f, 1f, progress);
        }

        void UpdateShrink()
        {
            // Progress restarts at 0 when shrinking begins, easing the scale from full size toward
            // zero.
            var progress = (FramesSinceDepool - GrowDurationInFrames) / (1f * ShrinkDurationInFrames);
            Scale = FullScale * CalterelEasing.Sine.EaseIn(1f, 0f, progress);
        }

        Transform m_Transform;
    }
}
