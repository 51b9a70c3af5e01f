namespace Torrotec.Framework
{
    /// <summary>
    /// Stores game data on the session of a chosen level.
    /// </summary>
    public interface ISaveDataService
    {
        int CurrentObjectiveScore { get; set; }

        void DefineString(string name, SessionType sessionType);

        void SetString(string name, string value, SessionType sessionType);
    }
}
