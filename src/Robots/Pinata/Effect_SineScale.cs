/*
 * Makes its object flutter by setting local y scale to the sine of a phase that advances each
 * frame at a random frequency.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class Effect_SineScale : MonoBehaviour
	{

		#region CachedFields
		
		private Transform m_Transform;
		
		#endregion

		#region SerializedFields
		
		[SerializeField] private float m_FrequencyMin = 0.2f;
		[SerializeField] private float m_FrequencyMax = 3f;
		
		#endregion

		#region Properties
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }

		private float CurrentValue { get; set; }
		private float Frequency { get; set; }
		
		[System.NonSerialized]
		private float TimeStep = 0.016f;
		
		#endregion
		// Update is called once per frame
		void Update () 
		{
			// Uses a fixed step of 0.016 rather than deltaTime; at frequency 1 one full cycle
			// takes about 393 frames.
			CurrentValue += TimeStep * Frequency;
			
			// Sine goes negative, so the y scale passes through zero and flips rather than only
			// shrinking.
			Transform.localScale = new Vector3(1, Mathf.Sin(CurrentValue), 1);
		}
		
		public void RandomizeFrequency()
		{
			Frequency = Random.Range(m_FrequencyMin, m_FrequencyMax);
			// Resetting the phase makes each shot start at scale zero.
			CurrentValue = 0;
		}
	}
}
