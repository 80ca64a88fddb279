/*
 * Scaling presets: None as zero, then Phone, Tablet or Custom.
 */
namespace ZenneVex 
{
	public enum ScalePreset 
	{
		None = 0,
		Phone = 1,
		Tablet = 2,
		Custom = 3
	}
}
