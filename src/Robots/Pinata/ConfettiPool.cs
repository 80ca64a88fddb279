/*
 * Pool of Confetti pieces, using the generic AbstractComponentPool with nothing added.
 */
using UnityEngine;
using TalveLio;

namespace Robots.Pinata
{
	public class ConfettiPool : AbstractComponentPool<Confetti>
	{
	}
}
