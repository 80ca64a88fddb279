/*
 * Chooses between the "Idle" and "Loop" animations from PlaybackSpeed. In Loop it advances frames
 * itself: it counts rendered frames and jumps the active animator one frame forward, wrapping at
 * the end, each time the count reaches the step interval.
 */
using MelvoRo;
using TalveLio;
using UnityEngine;

namespace Robots.Robot
{
	public class TorsoAnimator : TorsoController
	{
        // Animation playback speed scale
        [SerializeField]
        [Range(0, 5)]
        public float PlaybackSpeed;

        // Animators instance
        private MeshAnimatorMultiplexer m_Animators;

        // Public Accessors //

        // The torso animators
        public MeshAnimatorMultiplexer Animators
        {
            get
            {
                m_Animators = m_Animators ?? GetComponentInChildren<MeshAnimatorMultiplexer>();
                return m_Animators;
            }
        }

        // Public Methods //

        public override void ApplyUpdate()
        {
            UpdatePlayback();
        }

        // The number of frames since the last step
        private int FramesSinceStep { get; set; }

        // Private Methods //

        private void UpdatePlayback()
        {
            float idleThreshold = 0.05f;
            // Speeds below 0.05 show the idle animation and skip frame stepping.
            if (PlaybackSpeed < idleThreshold)
            {
                Animators.Solo(Animators.GetAnimator("Idle"));
            }
            else
            {
                Animators.Solo(Animators.GetAnimator("Loop"));
                Step();
            }
        }

        private void Step()
        {
            MeshAnimator animator = Animators.Animator;
            // The counter is incremented before the comparison, so an interval of 1 steps on every
            // call.
            if (++FramesSinceStep >= CalculateStepInterval(animator))
            {
                int nextFrameIndex = (animator.CurrentIndex + 1) % animator.Animation.Frames.Length;
                animator.Jump(nextFrameIndex);
                FramesSinceStep = 0;
            }
        }

        // The number of frames to wait before a new step
        private int CalculateStepInterval(MeshAnimator animator)
        {
            // Example: with targetFrameRate 60, speed 1.5 and 12 fps, 60/18 ≈ 3.33 rounds to 3
            // frames per step. A non-positive targetFrameRate gives a value of 1 or less, so the
            // animator steps every frame.
            return Mathf.Max(1, Mathf.RoundToInt(Application.targetFrameRate / (PlaybackSpeed * animator.Animation.FramesPerSecond)));
        }
	}
}
