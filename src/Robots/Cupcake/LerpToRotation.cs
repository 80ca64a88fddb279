/*
 * Each frame eases the object's up axis toward RotateToVector by the fraction Time.deltaTime*Ease
 * of the remaining gap. With Ease 5 at 60 frames per second that is about 8% per frame, and Lerp
 * clamps the fraction at 1.
 */
namespace Robots.Cupcake
{
	using UnityEngine;
	
	public class LerpToRotation : MonoBehaviour
	{
		[System.NonSerialized]
		private Transform m_Transform;
		
		[UnityEngine.SerializeField]
		private Vector3 m_RotateToVector = Vector3.up;
		[UnityEngine.SerializeField]
		private float m_Ease = 5;

		public Transform Transform
		{
			get
			{
				m_Transform = m_Transform ?? GetComponent<Transform>();
				return m_Transform;
			}
		}
		
		public Vector3 RotateToVector
		{
			get { return m_RotateToVector; }
			set { m_RotateToVector = value; }
		}
		public float Ease
		{
			get { return m_Ease; }
			set { m_Ease = value; }
		}
		
		private void Update()
		{
			Transform.up = Vector3.Lerp(Transform.up, RotateToVector, Time.deltaTime*Ease);
		}
	}
}
