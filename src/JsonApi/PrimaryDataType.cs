namespace JsonApi
{
	/// <summary>
	/// Whether a document's primary data is one resource or a collection of them.
	/// </summary>
	public enum PrimaryDataType
	{
		SingleResource,
		ResourceCollection
	}
}
