namespace GlobalGameScripts
{
    /// <summary>
    /// The stages a mini-game runs through: countdown, game, then score or failed, then info.
    /// </summary>
    public enum GlobalGameState
    {
        Countdown,
        Game,
        Score,
        Failed,
        Info
    }
}
