namespace Torrotec.Framework.API.Background
{
	/// <summary>
	/// Marks a worker that sends stored sessions to the server in the background.
	/// </summary>
	public interface IBackgroundService
	{
	}
}
