namespace Torrotec.Framework
{
    /// <summary>
    /// Loads and saves the game preferences.
    /// </summary>
    public interface IGamePreferenceService
    {
        GamePreferences GetGamePreferences();

        void UpdateGamePreferences();
    }
}
