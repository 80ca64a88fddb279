/*
 * Multiplexer edit mode: Animator (the zero default) or Everything.
 */
namespace MelvoRo
{
	public enum MeshAnimatorMultiplexerEditMode
	{
		Animator = 0,
		Everything = 1
	}
}
