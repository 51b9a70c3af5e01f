namespace Torrotec.Framework
{
	/// <summary>
	/// Raised when the language changes, so localised texts and images refresh.
	/// </summary>
	public delegate void OnLanguageChanged();
}
