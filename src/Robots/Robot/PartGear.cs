using System;
using UnityEngine;

namespace Robots.Robot
{
	/// <summary>
	/// Gear that is turned by a motor.
	/// </summary>
	public class PartGear : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets the gear rotation.
		/// </summary>
		public float Rotation
		{
			get
			{
				return m_Rotation;
			}
			set
			{
				SetRotation(value);
			}
		}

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

		/// <summary>
		/// Applies the given motor Speed x Ratio.
		/// </summary>
		/// <param name="motor">the motor component that provides PartMotor.Speed.</param>
		public void ApplyMotor(PartMotor motor)
		{
			// A Ratio of 0.5 with a motor speed of 10 turns the gear by 5 per call. An override of
			// SetRotation receives the full sum here, not the step.
			Rotation += Ratio * motor.Speed;
		}

		/// <summary>
		/// Inheritors should set the actual rotation.
		/// </summary>
		/// <param name="value">the updated value.</param>
		protected virtual void SetRotation(float value)
		{
			// Wraps the angle so it stays in range however long the motor runs.
			m_Rotation = TalveLio.MathUtil.WrappedAngle(value);
		}

		/// <summary>
		/// Speed ratio for the motor's Speed input.
		/// </summary>
		[SerializeField, Range(0f, 2f)]
		public float Ratio;

		/// <summary>
		/// The <see cref="Transform"/> component.
		/// </summary>
		Transform m_Transform;
		/// <summary>
		/// The wrapped gear rotation.
		/// </summary>
		float m_Rotation;
	}
}
