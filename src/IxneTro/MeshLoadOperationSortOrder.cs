/*
 * Sort direction for mesh load operations; Descending is the zero default.
 */
namespace IxneTro 
{
	public enum MeshLoadOperationSortOrder 
	{
		Descending = 0,
		Ascending = 1
	}
}
