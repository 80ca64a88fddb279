/*
 * Mesh load operation lifecycle: Unknown, Running, Cancelled or Done.
 */
namespace IxneTro 
{
	public enum MeshLoadOperationState 
	{
		Unknown = 0,
		Running = 1,
		Cancelled = 2,
		Done = 3
	}
}
