/*
 * Marker component that lets other code find this container by type, caching its Transform.
 */
using UnityEngine;
 
namespace Robots.Pinata
{
	public class Find_PinataAndRopeContainer : MonoBehaviour
	{
		
		private Transform m_Transform = null;
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }
	}
}
