/*
 * Multiplexer states: Unknown as zero, then Generate and Ready.
 */
namespace MelvoRo
{
	public enum MeshAnimatorMultiplexerState
	{
		Unknown = 0,
		Generate = 1,
		Ready = 2
	}
}
