/*
 * Each frame, turns toward the target projected onto its own z plane, then blends up from the
 * previous up toward forward by 0.016 times Ease.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class LookAtTransformSmooth : MonoBehaviour 
	{
		[SerializeField] private Transform m_LookAtTransform;
		private Transform LookAtTransform => m_LookAtTransform;
		
		[SerializeField] private float m_Ease = 1;
		private float Ease => m_Ease;
		
		private void Update() 
		{
			Vector3 oldUp = transform.up; oldUp.z = 0;
			transform.LookAt(new Vector3(LookAtTransform.position.x, LookAtTransform.position.y, transform.position.z));
			transform.up = Vector3.Lerp(oldUp, transform.forward, .016f * Ease);
		}
	}
}
