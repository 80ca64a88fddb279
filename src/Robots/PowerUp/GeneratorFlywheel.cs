/*
 * Simulates a spinning flywheel: ApplyTorque adds to RotationVelocity, and each UpdateRotation
 * call damps that velocity and adds it to the z angle. PowerLevel maps the speed to 0..1.
 */
using UnityEngine;

namespace Robots.PowerUp
{
	public class GeneratorFlywheel : MonoBehaviour
	{
		#region Properties (4) 

		public float PowerLevel {
			get {
				return CalculatePowerLevel();
			}
		}

		public float Rotation {
			get {
				return TalveLio.MathUtil.WrappedAngle(Transform.eulerAngles.z);
			}
			private set {
				Transform.eulerAngles = value * Vector3.forward;
			}
		}

		public float RotationVelocity { get; private set; }

		public Transform Transform {
			get {
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		#endregion Properties 


		#region Fields (4) 

		[SerializeField, Range(0, 1)]
		public float Damping;
		[SerializeField, Range(0, 1)]
		public float Response;

		[SerializeField, Range(1, 20)]
		public float FullPowerRotationVelocity;
		Transform m_Transform;

		#endregion Fields 

		#region Methods (3) 

		public void ApplyTorque(float torque)
		{
			RotationVelocity += Response * torque;
		}

		public void UpdateRotation()
		{
			// Damping applies per call, not per second, so Damping 0.1 turns velocity 10 into 9.
			RotationVelocity *= Mathf.Clamp01(1.0f - Damping);
			Rotation += RotationVelocity;
		}

		float CalculatePowerLevel()
		{
			// Abs makes direction irrelevant, and speeds at or beyond FullPowerRotationVelocity
			// give full power: velocity -15 with full 10 clamps to ratio 1.
			float ratio = Mathf.Abs(RotationVelocity / FullPowerRotationVelocity);
			return CalterelEasing.Sine.EaseInOut(0f, 1f, Mathf.Clamp01(ratio));
		}

		#endregion Methods 
	}
}
