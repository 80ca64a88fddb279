/*
 * Marks one sprinkle stick position; Find_SprinkleStickPositionsConfig gathers these Transforms,
 * each cached on first read.
 */
using UnityEngine;

namespace Robots.Cupcake
{
	public class Find_SprinkleStickPosition : MonoBehaviour 
	{		
		[System.NonSerialized]
		Transform				m_Transform;

		//------------
		// Properties
		//------------
		public Transform Transform
		{
			get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
		}
	}
}
