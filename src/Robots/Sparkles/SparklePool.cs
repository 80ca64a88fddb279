/*
 * Pools Sparkle components through the generic component pool base class.
 */
using TalveLio;
using UnityEngine;

namespace Robots.Sparkles
{
    public class SparklePool : AbstractComponentPool<Sparkle> { }
}
