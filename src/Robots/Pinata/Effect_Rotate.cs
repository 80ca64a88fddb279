/*
 * Spins its object about the local z axis by a fixed random number of degrees each frame;
 * RandomizeRotationSpeed chooses that speed.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class Effect_Rotate : MonoBehaviour
	{
		#region CachedFields

		[System.NonSerialized]
		private Transform m_Transform = null;

		#endregion

		#region SerializedFields

		[SerializeField] private float m_MinRotationSpeed = 1f;
		/// <summary>
		/// With both bounds at the default 1, every piece spins at 1 degree per frame.
		/// </summary>
		[SerializeField] private float m_MaxRotationSpeed = 1f;
	
		#endregion

		#region Properties

		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }

		private float RotationSpeed { get; set; }
	
		private float MinRotationSpeed { get { return m_MinRotationSpeed; } }
		private float MaxRotationSpeed { get { return m_MaxRotationSpeed; } }

		#endregion


		#region MonoBehaviour Methods
		
		void Update () 
		{
			// Rotate works in local space by default. The speed is per frame, so the spin rate
			// depends on frame rate, and it stays zero until RandomizeRotationSpeed runs.
			Transform.Rotate(new Vector3(0, 0, RotationSpeed));
		}
		
		#endregion

		public void RandomizeRotationSpeed()
		{
			RotationSpeed = Random.Range(MinRotationSpeed, MaxRotationSpeed);
		}
	}
}
