/*
 * Audio manager states: Unknown as zero, and Quit.
 */
namespace JalteTra 
{
	public enum AudioManagerState
	{
		Unknown = 0,
		Quit = 1
	}
}
