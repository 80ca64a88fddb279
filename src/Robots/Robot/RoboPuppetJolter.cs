/*
 * Applies an outward jolt from a world point. Every limb end gets a velocity kick pointing away
 * from the point, sized by its limb type. The torso gets a force at its anchor socket, also
 * pointing away from the point. Limbs are kicked before the torso, and a burst of bolts can
 * optionally be spawned at the point.
 */
using UnityEngine;

namespace Robots.Robot
{
    public class RoboPuppetJolter : MonoBehaviour
    {
        #region Editable Attributes

        [Range(0, 1), SerializeField] public float TorsoForce;
        [Range(0, 1), SerializeField] public float NeckForce;
        [Range(0, 1), SerializeField] public float ArmForce;
        [Range(0, 1), SerializeField] public float LegForce;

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

        public void ApplyJoltAt(Vector2 point)
        {
            ApplyJoltAt(point, false);
        }

        public void ApplyJoltAt(Vector2 point, bool spawnBolts)
        {
            JoltLimbs(point);
            JoltTorso(point);

            if (spawnBolts)
                Robot.BoltEmitter.CreateBurstAt(point);
        }

        #endregion

        #region Private.Methods

        private void JoltTorso(Vector2 point)
        {
            var delta = Robot.Torso.AnchorSocket.Position - point;
            // Unity's normalized returns zero for a near-zero vector, so a jolt exactly at the
            // anchor adds no torso force.
            var force = TorsoForce * delta.normalized;

            Robot.Torso.Mover.ApplyForceAt(force, Robot.Torso.AnchorSocket.Position);
        }

        private void JoltLimbs(Vector2 point)
        {
            foreach (var limb in Robot.Limbs)
            {
                JoltLimb(limb, point);
            }
        }

        private void JoltLimb(RoboLimb limb, Vector2 point)
        {
            // Added to the existing velocity, so repeated jolts stack.
            limb.Mover.EndVelocity += GetForceForLimb(limb, point);
        }

        private Vector2 GetForceForLimb(RoboLimb limb, Vector2 point)
        {
            float gain = 0;

            // Limb types not listed here keep a gain of 0 and get no kick.
            switch (limb.Type)
            {
                case LimbType.Neck:
                    gain = NeckForce;
                    break;
                case LimbType.ArmLeft:
                case LimbType.ArmRight:
                    gain = ArmForce;
                    break;
                case LimbType.LegLeft:
                case LimbType.LegRight:
                    gain = LegForce;
                    break;
            }

            // The kick's size equals the gain whatever the distance: a far limb is kicked as hard
            // as a near one.
            return gain * (limb.EndPoint - point).normalized;
        }

        #endregion

        #endregion
    }
}
