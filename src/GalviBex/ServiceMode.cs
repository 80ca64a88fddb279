/*
 * Service modes: Unknown as zero, then Local, Debug and Release.
 */
namespace GalviBex 
{
	public enum ServiceMode 
	{
		Unknown = 0,
		Local = 1,
		Debug = 2,
		Release = 3
	}
}
