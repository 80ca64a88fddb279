/*
 * Empty component that only tags the object it is attached to.
 */
using UnityEngine;
 
namespace Robots.Pinata
{
	public class Find_PinataRope : MonoBehaviour
	{
	}
}
