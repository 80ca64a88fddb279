/*
 * Marker component for the pinata candy exit pose, found by type, with its Transform cached.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class Find_PinataCandyExitPosAndRotation : MonoBehaviour
	{
		private Transform m_Transform = null;
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }	
	}
}
