/*
 * Component pool of Sprinkle instances with no added behaviour.
 */
namespace Robots.Cupcake
{
	using UnityEngine;

	public class SprinklePool : TalveLio.AbstractComponentPool<Sprinkle>
	{

	}
}
