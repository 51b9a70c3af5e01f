namespace Torrotec.Framework.API.Endpoint
{
    /// <summary>
    /// The platform an application session runs on; its name is sent to the server.
    /// </summary>
    public enum Platforms
    {
        Unknown,
        Android,
        IOS,
        Linux,
        OSX,
        Windows,
        WebGL,
        WebPlayer,
        WUA,
        Editor
    }
}
