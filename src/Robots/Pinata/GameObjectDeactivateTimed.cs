/*
 * Shows its object for a fixed time. Each Activate restarts the countdown, and once Delay seconds
 * of scaled time pass without another Activate, the object is hidden.
 */
using UnityEngine;
using System.Collections;

namespace Robots.Pinata
{
	public class GameObjectDeactivateTimed : MonoBehaviour
	{
		[SerializeField] private float m_Delay = 0.2f;
		private float Delay { get { return m_Delay; } }
		private Coroutine CurrentCountdownCoroutine { get; set; }
		
		public void Activate()
		{
			if(CurrentCountdownCoroutine != null)
			{
				StopCoroutine(CurrentCountdownCoroutine);
				CurrentCountdownCoroutine = null;
			}
			
			// Activation comes first because a coroutine cannot be started on an inactive object.
			// Hiding the object later also ends the coroutine.
			gameObject.SetActive(true);
			CurrentCountdownCoroutine = StartCoroutine(CountdownUpdate());
		}
		
		private void Deactivate()
		{
			gameObject.SetActive(false);
		}
		
		private IEnumerator CountdownUpdate()
		{
			yield return new WaitForSeconds(Delay);
			Deactivate();
			yield return null;
		}
	}
}
