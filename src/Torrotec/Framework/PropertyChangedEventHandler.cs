namespace Torrotec.Framework
{
	/// <summary>
	/// Raised with the name and new value of a changed property.
	/// </summary>
	public delegate void PropertyChangedEventHandler(string propertyName, object value);
}
