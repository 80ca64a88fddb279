/*
 * Eases its object's up direction back toward world up each frame.
 */
using UnityEngine;
using Robots.Robot;

namespace Robots.Pinata
{
	public class TransformLookUpSmooth : MonoBehaviour
	{
		
		#region CachedFields
		
		[System.NonSerialized] private Transform m_Transform = null;
		[SerializeField] private float m_Ease = 5f;
		
		#endregion

		#region Properties
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }
		
		private float Ease { get { return m_Ease; } }
		
		#endregion

		void Update()
		{
			// Each frame closes deltaTime times Ease of the remaining gap; at 60 fps with Ease 5
			// that is about 8 percent.
			Transform.up = Vector3.Lerp(Transform.up, Vector3.up, Time.deltaTime * Ease);
		}
	}
}
