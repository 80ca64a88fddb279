/*
 * Device class for scaling: Unknown as zero, Phone or Tablet.
 */
namespace ZenneVex 
{
	public enum ScaleDevice 
	{
		Unknown = 0,
		Phone = 1,
		Tablet = 2
	}
}
