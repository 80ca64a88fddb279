/*
 * Wobbles a pole by rewriting its up vector each frame for WobbleDuration seconds. Wobble restarts
 * the coroutine by name, so repeated hits begin again at full amplitude.
 */
namespace Robots.Cupcake
{
	using System.Collections;
	using UnityEngine;

	public class WobblyPoleMotion : MonoBehaviour
	{
		/// <summary>
		/// Adds up frame time across every wobble and is never reset here.
		/// </summary>
		public float time = 0;

		[UnityEngine.SerializeField]
		private float m_WobbleAmount;
		[UnityEngine.SerializeField]
		private float m_WobbleDuration = 0.4f;
		[UnityEngine.SerializeField]
		private float m_Frequency = 3;
		[UnityEngine.SerializeField]
		private bool m_StartLeft = true;
		
		private Transform m_Transform;
		private float m_OriginalState = Mathf.PI*0.5f;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		public float WobbleAmount
		{
			get { return m_WobbleAmount; }
		}
		public float WobbleDuration
		{
			get { return m_WobbleDuration; }
		}
		public float Frequency
		{
			get { return m_Frequency; }
		}
		public bool StartLeft
		{
			get { return m_StartLeft; }
		}

		public float OriginalState
		{
			get { return m_OriginalState; }
		}

		public void Wobble()
		{
			StopCoroutine("Wobbling");
			StartCoroutine("Wobbling");
		}

		IEnumerator Wobbling() 
		{
			for(float i = 0; i < WobbleDuration; i += Time.deltaTime)
			{
				float currentWobbleAmount = WobbleAmount - (i/WobbleDuration)*WobbleAmount;
				time += Time.deltaTime;
				// The base direction is the cos and sin of OriginalState, pi/2, which points
				// straight up. x is offset by a sine that completes Frequency cycles over the
				// wobble, with an amplitude that shrinks linearly to zero. The defaults give three
				// swings in 0.4 s, starting left when StartLeft is set.
				Transform.up = new Vector3(Mathf.Cos(OriginalState) + (StartLeft ? -1 : 1) * Mathf.Sin((i/WobbleDuration)*Mathf.PI*2*m_Frequency) * currentWobbleAmount, Mathf.Sin(OriginalState), 0);
				yield return null;
			}
		}
	}
}
