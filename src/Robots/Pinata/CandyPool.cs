/*
 * Pool of Candy objects, found by CandyManager among its children.
 */
using TalveLio;

namespace Robots.Pinata
{
	public class CandyPool : AbstractComponentPool<Candy>
	{
		
	}
}
