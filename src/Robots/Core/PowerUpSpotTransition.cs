/*
 * Power-up spot transition that keeps DefaultSpotTransition's behaviour unchanged.
 */
namespace Robots.Core
{
	public class PowerUpSpotTransition : DefaultSpotTransition
	{
		public PowerUpSpotTransition() : base() { }
	}
}
