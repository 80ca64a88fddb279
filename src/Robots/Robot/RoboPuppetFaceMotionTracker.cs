/*
 * Turns each head's face-motion acceleration into pulls on the robot body. A head on the neck limb
 * tugs the torso at its neck socket. A head whose limb is not being dragged, dangled or triggered
 * pulls its limb end away from the limb's rest point. Input is scaled by InputGain and clamped
 * separately for torso and limbs.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class RoboPuppetFaceMotionTracker : MonoBehaviour
    {
        #region Editable Attributes

        [Range(0, 100), SerializeField] public float InputGain;
        [SerializeField, Range(0, 1)] public float TorsoOutputLimit = 0.2f;
        [Range(0, 1), SerializeField] public float LimbOutputLimit = 0.1f;

        #endregion

        #region Private Members

        private RoboPuppet m_Robot;

        #endregion

        #region Properties

        private RoboPuppet Robot
        {
            get { return m_Robot = m_Robot ?? this.GetComponent<RoboPuppet>(); }
        }

        #endregion

        #region Methods

        #region Public.API

        public void ApplyUpdate()
        {
            TrackFaceMotion();
        }

        #endregion

        #region Private.Methods.FaceMotion

        private void TrackFaceMotion()
        {
            foreach (var head in Robot.Heads)
            {
                TrackFaceMotion(head);
            }
        }

        private void TrackFaceMotion(Head head)
        {
            var limb = head.AttachedProng.Limb;
            var motion = head.FaceMotionTracker.Acceleration;

            if (limb.Type == LimbType.Neck)
                TrackMotionWithTorso(motion, limb);

            // A neck head whose limb is idle drives both the torso and its own limb in the same
            // frame.
            if (!limb.Dragger.IsActive &&
                !limb.Dangler.IsActive &&
                !limb.Triggerer.IsActive)
                TrackMotionWithLimb(motion, limb);
        }

        private void TrackMotionWithLimb(Vector2 motion, RoboLimb limb)
        {
            // Example: InputGain 10 and motion (0.05, 0) give (0.5, 0), which the default limit
            // clamps to length 0.1.
            motion = Vector2.ClampMagnitude(InputGain * motion, LimbOutputLimit);

            // The target is offset from the rest point, not from the limb's current end position.
            var target = limb.Restorer.RestPoint + motion;
            var strength = limb.Restorer.Strength;
            var limit = limb.Restorer.DistanceLimit;

            limb.Mover.PullEndToward(target, strength, limit);
        }

        private void TrackMotionWithTorso(Vector2 motion, RoboLimb limb)
        {
            // Same scaling as for limbs, but clamped to TorsoOutputLimit, 0.2 by default.
            motion = Vector2.ClampMagnitude(InputGain * motion, TorsoOutputLimit);

            var source = Robot.Torso.NeckSocket.Position;
            var target = source + motion;
            var strength = Robot.Torso.Restorer.Strength;

            Robot.Torso.Mover.Pull(source, target, strength);
        }

        #endregion

        #endregion
    }
}
