/*
 * Shows an unlock popup for a given part. Show parents the part under this object, zeroes the
 * part's and the starburst's scale, plays the sting if a child AudioSet exists, then starts
 * ShowAsync. After the delay, ShowAsync grows the starburst and then the part with an elastic ease
 * and turns on Plus. Update spins the starburst every frame while the object is active. Hide
 * shrinks the whole root to zero and deactivates it.
 */
using UnityEngine;
using System.Collections;
using CalterelEasing;

namespace Robots.TakePhoto {
	public class PartUnlock : MonoBehaviour {
		
		[SerializeField]
		public Transform Starburst;

		[SerializeField]
		public GameObject Plus;
		
		#region Properties
		
		private Transform m_Transform;
		public Transform Transform {
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		private Transform Part { get; set; }
		
		/// <summary>
		/// Degrees per second added around the z axis.
		/// </summary>
		private float StarburstRotationSpeed { get { return 12f; } }

		
		private JalteTra.AudioSet m_AudioSet;
		private JalteTra.AudioSet AudioSet
		{
			get
			{
				m_AudioSet = m_AudioSet ?? GetComponentInChildren<JalteTra.AudioSet>();
				return m_AudioSet;
			}
		}
		#endregion

		
		#region Lifecycle
		
		private void Update()
		{
			RotateStarburst();
		}
		
		#endregion
		
		public void Show(Transform part, float delay)
		{
			Starburst.localScale = Vector3.zero;
			// HideAsync leaves the root shrunk to nothing, so a later Show restores it.
			Transform.localScale = Vector3.one;
			gameObject.SetActive(true);
			
			Part = part;
			// As a child, the part shrinks along with the root in HideAsync.
			Part.parent = Transform;
			Part.localPosition = new Vector3(0f, 0f, -1f);
			Part.localScale = Vector3.zero;
			
			if (AudioSet != null) AudioSet.Play("Unlock Sting");
			
			StartCoroutine(ShowAsync(delay));
		}
		
		public void Hide()
		{
			StartCoroutine(HideAsync());
		}
		
		private void RotateStarburst()
		{
			Starburst.eulerAngles += Vector3.forward * Time.deltaTime * StarburstRotationSpeed;
		}
		
		private IEnumerator ShowAsync(float delay)
		{
			float timer = 0f;
			float showTime = 0.8f;
			float iconDelayTime = 0.15f;
			float plusAppearTime = 0.5f;
			bool plusHasAppeared = false;
			
			yield return new WaitForSeconds(delay);
			
			while (timer <= showTime)
			{
				timer += Time.deltaTime;
				Starburst.localScale = Vector3.one * Elastic.EaseOut(0f, 1f, timer / showTime, 1.25f, showTime);
				
				// The part runs 0.15 s behind the starburst, and the clamp holds it at zero until
				// then. At timer 0.5 the part uses 0.35 / 0.65, about 0.54 of its curve.
				float delayedTimer = Mathf.Clamp(timer - iconDelayTime, 0f, showTime);
				Part.localScale = Vector3.one * Elastic.EaseOut(0f, 1f, delayedTimer / (showTime - iconDelayTime), 1.25f, showTime);
				
				// The flag makes Plus turn on once, on the first frame that timer reaches 0.5 s.
				if (timer >= plusAppearTime && !plusHasAppeared)
				{
					Plus.SetActive(true);
					plusHasAppeared = true;
				}
				
				yield return null;
			}
		}
		
		private IEnumerator HideAsync()
		{
			Plus.SetActive(false);
			
			float hideTime = 0.3f;
			float timer = 0f;
			
			while (timer <= hideTime)
			{
				timer += Time.deltaTime;
				Transform.localScale = Vector3.one * Quadratic.EaseIn(1f, 0f, timer / hideTime);
				yield return null;
			}
			
			// Deactivating stops Update, so the starburst stops rotating until the next Show.
			gameObject.SetActive(false);
		}
	}
}
