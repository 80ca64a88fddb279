using System;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Class you can apply to a part dispenser.
	/// Calculates the acceleration of the dispenser's position, and uses it to add a wave motion to the limb that
	/// tracks said acceleration, causing it to sway.
	/// </summary>
	public class PartDispenserLimbSwayer : MonoBehaviour
	{
		/// <summary>
		/// Acceleration must exceed this threshold before it is applied to the limb.
		/// </summary>
		[SerializeField, Range(0f, 0.1f)]
		public float AccelerationThreshold;
		/// <summary>
		/// Clamps acceleration before adding it to the limb.
		/// </summary>
		[SerializeField, Range(0f, 1f)]
		public float AccelerationLimit;
		/// <summary>
		/// Multiplies the acceleration by the given amount.
		/// </summary>
		[SerializeField, Range(0f, 1f)]
		public float LimbSwayAmount;
		/// <summary>
		/// Blends the new velocity toward the previous velocity.
		/// </summary>
		[SerializeField, Range(0f, 1f)]
		public float VelocitySmoothing;

		/// <summary>
		/// Gets the transform component.
		/// </summary>
		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}

		public void ApplyUpdate(RoboLimb limb)
		{
			var position = (Vector2)Transform.position;
			// The motion since the last frame, measured from the Position set by OnEnable or the
			// previous update.
			var instVelocity = position - Position;
			// With a smoothing of 0.8, only 20% of the new motion is taken in each frame.
			var smoothVelocity = Vector2.Lerp(instVelocity, Velocity, VelocitySmoothing);
			// The acceleration is clamped to AccelerationLimit before it is tested against the
			// threshold.
			var acceleration = Vector2.ClampMagnitude(smoothVelocity - Velocity, AccelerationLimit);

			Position = position;
			Velocity = smoothVelocity;
			if (acceleration.sqrMagnitude > AccelerationThreshold * AccelerationThreshold)
			{
				ApplySwayForce(limb, acceleration);
			}
		}

		public void ResetPosition()
		{
			Position = Transform.position;
		}

		public void ResetVelocity()
		{
			Velocity = Vector2.zero;
		}

		/// <summary>
		/// Gets or sets the position from the previous update.
		/// </summary>
		Vector2 Position { get; set; }
		/// <summary>
		/// Gets or sets the velocity from the previous smoothed velocity update.
		/// </summary>
		Vector2 Velocity { get; set; }

		void OnEnable()
		{
			ResetPosition();
			ResetVelocity();
		}

		void ApplySwayForce(RoboLimb limb, Vector2 acceleration)
		{
			SwayLimb(limb, acceleration);
		}

		void SwayLimb(RoboLimb limb, Vector2 acceleration)
		{
			var mover = limb.Mover;
			// The sign is negative so the limb swings against the dispenser's motion, trailing
			// like a pendulum.
			var accelerationWaveForce = -LimbSwayAmount * acceleration;
			var accelerationWaveVelocity = mover.EndVelocity + accelerationWaveForce;
			var accelerationWaveEnd = limb.EndPoint + accelerationWaveVelocity;
			var accelerationWaveEndDelta = limb.Origin - accelerationWaveEnd;
			// A stretch only counts past the limb's rest length. Inside that length, no pull back
			// is added.
			var accelerationWaveStretch = accelerationWaveEndDelta.magnitude - limb.Length;
			if (accelerationWaveStretch > 0)
			{
				accelerationWaveForce += limb.Restorer.Strength * accelerationWaveStretch * accelerationWaveEndDelta.normalized;
			}
			mover.EndVelocity += accelerationWaveForce;
		}

		/// <summary>
		/// The <see cref="Transform"/> component.
		/// </summary>
		Transform m_Transform;
	}
}
