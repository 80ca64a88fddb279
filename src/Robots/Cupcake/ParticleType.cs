/*
 * Particle kinds: frosting splat and smash, cupcake explode, and three music notes.
 */
namespace Robots.Cupcake
{
	public enum ParticleType
	{
		FrostingSplat = 0,
		FrostingSmash = 1,
		CupcakeExplode = 2,
		MusicNote_0 = 3,
		MusicNote_1 = 4,
		MusicNote_2 = 5,
	}
}
