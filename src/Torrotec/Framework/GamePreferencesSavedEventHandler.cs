namespace Torrotec.Framework
{
    /// <summary>
    /// Raised after the game preferences are saved.
    /// </summary>
    public delegate void GamePreferencesSavedEventHandler(GamePreferences gamePreferences);
}
