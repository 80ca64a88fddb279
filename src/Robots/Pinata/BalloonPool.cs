/*
 * Component pool for balloons; all of its behaviour comes from AbstractComponentPool.
 */
using UnityEngine;
using TalveLio;
namespace Robots.Pinata
{
	public class BalloonPool : AbstractComponentPool<Balloon> {
	}
}
