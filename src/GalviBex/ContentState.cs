/*
 * Content states: Unknown as zero, then TurnOn, On, TurnOff and Off.
 */
namespace GalviBex 
{
	public enum ContentState 
	{
		Unknown = 0,
		TurnOn = 1,
		On = 2,
		TurnOff = 3,
		Off = 4
	}
}
