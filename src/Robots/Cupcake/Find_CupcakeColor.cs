/*
 * Holds a colour set in the Inspector and exposes it read-only to code.
 */
using UnityEngine;

namespace Robots.Cupcake
{
	public class Find_CupcakeColor : MonoBehaviour 
	{
		[SerializeField]
		Color					m_Color;

		//Properties
		public Color Color
		{
			get { return m_Color; }
		}
	}
}
