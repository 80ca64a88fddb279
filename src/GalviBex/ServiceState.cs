/*
 * Service loading state: Unknown as zero, then Loading, Complete or Error.
 */
namespace GalviBex 
{
	public enum ServiceState
	{
		Unknown = 0,
		Loading = 1,
		Complete = 2,
		Error = 3
	}
}
