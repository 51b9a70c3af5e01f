/*
 * Declares the SparseFields query class, which has no members or behavior.
 */
namespace JsonApi.Query
{
	public class SparseFields
	{
	}
}
