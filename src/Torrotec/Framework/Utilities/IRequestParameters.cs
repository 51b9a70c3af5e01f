namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Gives the HTTP request parameters received from a browser context.
    /// </summary>
    public interface IRequestParameters
    {
        string GetValue(string key);

        bool HasKey(string key);
    }
}
