namespace JsonApi.Query
{
	/// <summary>
	/// The order of a sort field; descending fields are written with a leading "-".
	/// </summary>
	public enum SortMode
	{
		Ascending,
		Descending
	}
}
