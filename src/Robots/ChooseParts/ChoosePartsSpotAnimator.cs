using UnityEngine;
using System.Collections;
using CalterelEasing;

namespace Robots.ChooseParts
{
	/// <summary>
	/// Brings the spot's dispensers in from their hidden offset when the spot appears.
	/// </summary>
	public class ChoosePartsSpotAnimator : MonoBehaviour
	{
		#region Fields

		[SerializeField, Range(0, 3), Header("Delay")]
		public float AppearDelay;

		[SerializeField, Range(0, 3)]
		public float AppearDuration;

		[SerializeField, Header("Dispensers")]
		public Transform[] Dispensers;

		/// <summary>
		/// Where each dispenser waits before it comes in, relative to where the scene shows it.
		/// </summary>
		[SerializeField]
		public Vector3 HiddenOffset;

		Vector3[] m_ShowingPositions;

		#endregion

		#region Methods

		void Start()
		{
			// The positions set in the scene are kept as the showing positions before the
			// dispensers are moved out of view.
			m_ShowingPositions = new Vector3[Dispensers.Length];
			for (int i = 0; i < Dispensers.Length; i++) {
				m_ShowingPositions[i] = Dispensers[i].localPosition;
				Dispensers[i].localPosition = m_ShowingPositions[i] + HiddenOffset;
			}
		}

		public IEnumerator AppearAsync(bool animated)
		{
			if (animated) {
				yield return new WaitForSeconds(AppearDelay);
			}

			float seconds = 0;
			float t = animated ? 0 : 1;
			do {
				seconds += Time.deltaTime;
				if (animated) {
					t = Mathf.Clamp01(seconds / AppearDuration);
				}
				for (int i = 0; i < Dispensers.Length; i++) {
					Dispensers[i].localPosition = Back.EaseOut(m_ShowingPositions[i] + HiddenOffset, m_ShowingPositions[i], t);
				}
				if (t < 1f) {
					yield return null;
				}
			} while (t < 1f);
		}

		#endregion
	}
}
