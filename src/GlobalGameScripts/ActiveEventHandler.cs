namespace GlobalGameScripts
{
    /// <summary>
    /// Raised when a game-state canvas group is shown or hidden.
    /// </summary>
    public delegate void ActiveEventHandler(bool active);
}
