/*
 * Empty marker component with no data or behaviour of its own.
 */
using UnityEngine;

namespace Robots.Cupcake
{
	public class Find_RoboRandomLookAtTransform : MonoBehaviour 
	{
	}
}
