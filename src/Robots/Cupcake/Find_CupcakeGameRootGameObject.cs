/*
 * Marks the cupcake game's root object; CupcakeSpotController finds it by this component, and
 * Transform caches the GetComponent lookup.
 */
using UnityEngine;

namespace Robots.Cupcake
{
	public class Find_CupcakeGameRootGameObject : MonoBehaviour 
	{
		Transform					m_Transform;

		//------------
		// Properties
		//------------
		public Transform Transform
		{
			get { return m_Transform = m_Transform ?? GetComponent<Transform>(); }
		}
	}
}
