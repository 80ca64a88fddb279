/*
 * Sways an object from side to side in local x along a sine wave whose phase advances with game
 * time, leaving local y and z untouched.
 */
using UnityEngine;
using System;
namespace Robots.Pinata
{
	public class Effect_LocalHorizontalSineMotion : MonoBehaviour {
		#region State
		Transform m_Transform;
		#endregion
		#region Inspector
		[SerializeField] float m_FrequencyMin = 1;
		[SerializeField] float m_FrequencyMax = 3;
		[SerializeField] float m_AmplitudeMin = 0.1f;
		[SerializeField] float m_AmplitudeMax = 0.5f;
		#endregion
		#region Accessors
		public Transform Transform { 
			get 
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		float Value { get; set; }
		float FrequencyMin { get { return m_FrequencyMin; } }
		float FrequencyMax { get { return m_FrequencyMax; } }
		float AmplitudeMin { get { return m_AmplitudeMin; } }
		float AmplitudeMax { get { return m_AmplitudeMax; } }
		float Frequency { get; set; }
		float Amplitude { get; set; }
		#endregion
		void Update () {
			Value += Time.deltaTime * Frequency;
			Transform.localPosition = new Vector3(Mathf.Sin(Value) * Amplitude, Transform.localPosition.y, Transform.localPosition.z);
		}
		/// <summary>
		/// Sets a random start phase between 0 and 2 pi, and picks frequency and amplitude from the
		/// inspector ranges; until this is called, frequency and amplitude are 0, so x stays at 0.
		/// </summary>
		public void RandomizeValue()
		{
			Value = UnityEngine.Random.Range(0, Mathf.PI * 2);
			Frequency = UnityEngine.Random.Range(FrequencyMin, FrequencyMax);
			Amplitude = UnityEngine.Random.Range(AmplitudeMin, AmplitudeMax);
		}
	}
}
