/*
 * Marker component for a candy exit point; its Transform is fetched once, cached and not
 * serialized.
 */
using UnityEngine;

namespace Robots.Pinata
{
	public class Find_CandyExitTransform : MonoBehaviour
	{

		#region CachedFields
		
		[System.NonSerialized] private Transform m_Transform;
		
		#endregion

		#region Properties
		
		public Transform Transform { get { m_Transform = m_Transform ?? GetComponent<Transform>(); return m_Transform; } }

		#endregion
	}
}
