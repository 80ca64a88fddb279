/*
 * Empty scene-level component with no fields or behaviour of its own.
 */
namespace Robots.Cupcake
{
	using UnityEngine;
	using Robots.Robot;

	public class CupcakeSceneController : MonoBehaviour
	{

	}
}
