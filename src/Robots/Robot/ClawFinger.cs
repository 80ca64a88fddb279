/*
 * Turns the gear rotation into a swing of the finger's local z angle. The swing is scaled from the
 * angle the finger had when the scene started, so the finger oscillates between closed at zero and
 * twice its starting angle.
 */
using UnityEngine;
using TalveLio;

namespace Robots.Robot
{
    public class ClawFinger : PartGear
    {
        private float StartAngle
        {
            get;
            set;
        }

        protected override void SetRotation(float value)
        {
            // The base call runs first, and the transform is then set from Rotation as it stands
            // after that call.
            base.SetRotation(value);

            Transform.localEulerAngles = EulerFromGearRotation(Rotation);
        }

        //---------------------------- Unity Methods -----------------------------

        private void Start()
        {
            // Captured once at Start and wrapped, so later swings are always relative to the pose
            // the finger was authored in.
            StartAngle = MathUtil.WrappedAngle(Transform.localEulerAngles.z);
        }

        //---------------------------- Private Methods ---------------------------
        
        private Vector3 EulerFromGearRotation(float value)
        {
            // The angle is StartAngle times (1 + sin of the rotation in degrees). With StartAngle
            // 30, a rotation of 0 gives 30, 90 gives 60 and -90 gives 0.
            return StartAngle * (1 + Mathf.Sin(Mathf.Deg2Rad * value)) * Vector3.forward;
        }
    }
}
