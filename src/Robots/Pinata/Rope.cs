/*
 * Empty component that only tags the object it is attached to.
 */
using UnityEngine;
using Robots.Robot;

namespace Robots.Pinata
{
	public class Rope : MonoBehaviour
	{	
	}
}
