using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Motor that drives gears.
	/// </summary>
	public class PartMotor : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets an integer counting down every update. Gear motor should only respond while it is
		/// set for >0 frames.
		/// </summary>
		public int PoweredFrames { get; set; }
		/// <summary>
		/// Gets the rotational speed.
		/// </summary>
		public float Speed { get; private set; }
		/// <summary>
		/// Gets or sets the throttle - amount to multiply <see cref="Acceleration"/> by to change <see cref="Speed"/>.
		/// </summary>
		public float Throttle
		{
			get { return m_Throttle; }
			set { m_Throttle = Mathf.Clamp01(value); }
		}

		/// <summary>
		/// Increases <see cref="Speed"/> by <see cref="Acceleration"/> * <see cref="Throttle"/>.
		/// </summary>
		public void ApplyThrottle()
		{
			Speed += Throttle * Acceleration;
		}

		/// <summary>
		/// Updates power and friction. Should be called after applying throttle.
		/// </summary>
		public void ApplyUpdate()
		{
			ApplyPower();
			ApplyFriction();
		}

		void ApplyFriction()
		{
			// A friction of 5% each call. A speed of 10 with no power falls to 9.5, then 9.025.
			Speed *= (1f - Mathf.Clamp01(Friction));
		}

		void ApplyPower()
		{
			// The frame count only goes down here. After it reaches 0, throttle has no effect
			// until it is set again.
			if (PoweredFrames > 0)
			{
				PoweredFrames--;
				ApplyThrottle();
			}
		}

		float Acceleration { get { return 1f; } }
		float Friction { get { return 0.05f; } }

		float m_Throttle;
	}
}
