namespace JsonApi
{
	/// <summary>
	/// The name under which a link is kept in a document's links.
	/// </summary>
	public enum LinkType
	{
		Self,
		Related,
		First,
		Last,
		Next,
		Previous,
		About
	}
}
