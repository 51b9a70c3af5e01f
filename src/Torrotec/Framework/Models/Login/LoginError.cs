namespace Torrotec.Framework.Models.Login
{
    /// <summary>
    /// Why a login failed; ErrorView shows a text for each.
    /// </summary>
    public enum LoginError
    {
        UnknownError,
        InvalidCredentials,
        InvalidUserRights,
        NoInternetConnection,
        ServerTimeout,
        UnknownServerError,
        ResponseParseError
    }
}
