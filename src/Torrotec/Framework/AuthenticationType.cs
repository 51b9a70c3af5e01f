namespace Torrotec.Framework
{
    /// <summary>
    /// How the player was logged in: by the server, by the cached credentials, or by a web token.
    /// </summary>
    public enum AuthenticationType
    {
        Remote,
        Cached,
        WebToken
    }
}
