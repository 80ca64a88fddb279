/*
 * Marks the left confetti spawn point that ConfettiManager finds by type among its children.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class Find_ConfettiSpawnPosLeft : MonoBehaviour
	{
		
		private Transform m_Transform = null;
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }
	}
}
