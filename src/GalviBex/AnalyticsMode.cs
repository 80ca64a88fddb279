/*
 * Analytics modes, with Unknown as the zero default, then Debug and Release.
 */
namespace GalviBex 
{
	public enum AnalyticsMode 
	{
		Unknown = 0,
		Debug = 1,
		Release = 2
	}
}
