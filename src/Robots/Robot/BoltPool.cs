/*
 * Binds the generic component pool to Bolt, adding no behaviour.
 */
using TalveLio;

namespace Robots.Robot
{
	public class BoltPool : AbstractComponentPool<Bolt>
 	{
 	}
}
