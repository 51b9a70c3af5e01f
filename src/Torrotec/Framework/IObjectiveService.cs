namespace Torrotec.Framework
{
    /// <summary>
    /// Starts and ends the objectives of a mission.
    /// </summary>
    public interface IObjectiveService
    {
        void StartObjective(Mission mission, int number);

        void EndObjective(MissionResult missionResult);
    }
}
