/*
 * Face look toggle: Off (zero) or On.
 */
namespace Robots.Robot 
{
 	public enum FaceLookMode
 	{
 		Off				= 0,
 		On				= 1
 	}
}
