using System;
using UnityEngine;

namespace Robots.Robot
{
	public class EmitterItem_Star : EmitterItem
	{
		/// <summary>
		/// The velocity dampener of this star.
		/// </summary>
		[SerializeField, Range(0.01f, 1f)]
		private float m_VelocityDamper;

		/// <summary>
		/// The scale range of this star.
		/// </summary>
		[SerializeField]
		private Vector3 m_MinScale = new Vector3(1f, 1f, 1f);
		[SerializeField]
		private Vector3 m_MaxScale = new Vector3(1f, 1f, 1f);

		/// <summary>
		/// Velocity to apply per update.
		/// </summary>
		Vector3 Velocity { get; set; }

		/// <summary>
		/// The rotation of this star.
		/// </summary>
		Vector3 Rotation { get; set; }

		/// <summary>
		/// The rotation speed of this star.
		/// </summary>
		Vector3 RotationSpeed { get; set; }

		/// <summary>
		/// The min scale of this star.
		/// </summary>
		Vector3 MinScale { get { return m_MinScale; } }

		/// <summary>
		/// The max scale of this star.
		/// </summary>
		Vector3 MaxScale { get { return m_MaxScale; } }

		/// <summary>
		/// The velocity dampener ratio, where min = 0, max = 1.
		/// </summary>
		float VelocityDamper { get { return 1 - m_VelocityDamper; } }

		/// <summary>
		/// The rotation dampener ratio, where min = 0, max = 1.
		/// </summary>
		float RotationDamper { get { return 1 - m_VelocityDamper; } }

		/// <summary>
		/// The lifespan of this star before it is re-pooled.
		/// </summary>
		float LifeTime { get; set; }

		/// <summary>
		/// The time elapsed since the star was emitted.
		/// </summary>
		float ElapsedTimeSinceEmitted { get; set; }

		/// <summary>
		/// Starts the star with the given life time, velocity and rotation speed.
		/// </summary>
		/// <param name="lifeTime">The life time of this star before it is re-pooled</param>
		/// <param name="velocity">The velocity applied to the star per update.</param>
		/// <param name="rotationSpeed">The rotation speed applied to the star per update.</param>
		public void Emit(float lifeTime, Vector3 velocity, Vector3 rotationSpeed)
		{
			ElapsedTimeSinceEmitted = 0f;
			LifeTime = lifeTime;
			Velocity = velocity;
			RotationSpeed = rotationSpeed;
			Transform.eulerAngles = Vector3.zero;
		}

		void Update()
		{
			Transform.position += Velocity;
			// These factors are applied each frame, not scaled by time. A damper of 0.1 keeps 90%
			// of the speed per frame.
			Velocity *= VelocityDamper;

			Transform.eulerAngles += RotationSpeed;
			RotationSpeed *= RotationDamper;

			// Runs from 0 to 1 and back to 0 over the lifetime, so the star grows to MaxScale at
			// mid-life and shrinks again.
			var scaleRatio = Mathf.Sin(Mathf.PI * ElapsedTimeSinceEmitted / LifeTime);

			Transform.localScale = MinScale + (MaxScale - MinScale) * scaleRatio;

			ElapsedTimeSinceEmitted += Time.deltaTime;

			if (ElapsedTimeSinceEmitted >= LifeTime)
			{
				// Returns the star to the pool once its lifetime is over; PoolRef must be set by
				// the emitter first.
				PoolRef.Repool(this);
			}
		}
	}
}
