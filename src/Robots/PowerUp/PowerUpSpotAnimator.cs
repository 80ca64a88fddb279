/*
 * Slides the generator between its authored local position and a hidden marker. Start records the
 * authored position and snaps the generator to the marker, so it must run before AppearAsync.
 * AppearAsync waits AppearDelay, plays the generator's in sound and eases the generator in with
 * Elastic. DisappearAsync waits DisappearDelay and eases it back with Back.
 */
using UnityEngine;
using System.Collections;
using CalterelEasing;

namespace Robots.PowerUp
{
	public class PowerUpSpotAnimator : MonoBehaviour
	{
		#region Properties (2) 

		Vector3 GeneratorShowingPosition { get; set; }

		#endregion Properties 


		#region Fields (6) 

		[SerializeField, Range(0, 3), Header("Delay")]
		public float AppearDelay;
		[SerializeField, Range(0, 3)]
		public float DisappearDelay;

		[SerializeField, Header("Generator")]
		public Transform Generator;

		[SerializeField]
		public Transform GeneratorHiddenMarker;

		[SerializeField, Range(0, 3)]
		public float GeneratorAppearDuration;

		[SerializeField, Range(0, 3)]
		public float GeneratorDisappearDuration;

		#endregion Fields 
		#region Methods (4) 

		void Start()
		{
			GeneratorShowingPosition = this.Generator.localPosition;
			this.Generator.localPosition = GeneratorHiddenMarker.localPosition;
		}

		public IEnumerator AppearAsync(bool animated)
		{
			yield return new WaitForSeconds(AppearDelay);
			
			this.Generator.GetComponent<Generator>().PlayInSound();
			
			yield return StartCoroutine(ShowGeneratorAsync());
		}
		
		public IEnumerator DisappearAsync(bool animated)
		{
			yield return new WaitForSeconds(DisappearDelay);
			
			yield return StartCoroutine(HideGeneratorAsync());
		}

		IEnumerator ShowGeneratorAsync()
		{
			float seconds = 0;
			float t = 0;
			
			Vector3 from = GeneratorHiddenMarker.localPosition;
			Vector3 to = GeneratorShowingPosition;
			
			while (t < 1f) {
				seconds += Time.deltaTime;
				// t is elapsed time over duration, clamped, so the loop ends on the first frame
				// past the duration. For example, 0.5 s at 60 fps takes about 30 frames, and a
				// zero duration ends after one frame.
				t = Mathf.Clamp01(seconds / GeneratorAppearDuration);
				this.Generator.localPosition = Elastic.EaseOut(from, to, t, 0f, GeneratorAppearDuration);
				yield return null;
			}
		}

		IEnumerator HideGeneratorAsync()
		{
			float seconds = 0;
			float t = 0;
			
			Vector3 from = GeneratorShowingPosition;
			Vector3 to = GeneratorHiddenMarker.localPosition;
			
			while (t < 1f) {
				seconds += Time.deltaTime;
				t = Mathf.Clamp01(seconds / GeneratorDisappearDuration);
				this.Generator.localPosition = Back.EaseIn(from, to, t);
				yield return null;
			}
		}

		#endregion Methods 
	}
}
